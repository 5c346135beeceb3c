/*
 * A stand-in for the Windows kernel32.dll functions that the project calls:
 * GetPrivateProfileString and WritePrivateProfileString on real INI files,
 * RtlMoveMemory (also as MoveMemory) and GetShortPathName. Built into libwinapi.so by ../build.sh
 * and mapped with <dllmap> in ../config/<assembly>.dll.config.
 * Strings are UTF-8 (DllImport with no CharSet, Ansi or Auto).
 * File paths may use backslashes; they are read as '/'.
 */
#define _GNU_SOURCE
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <sys/stat.h>

typedef uint32_t DWORD;
typedef int32_t BOOL;

/* The lines of an INI file, without their line ends. */
typedef struct {
    char **line;
    size_t n, cap;
    int crlf;
} ini_t;

static char *unix_path(const char *path)
{
    char *p = strdup(path), *c;
    if (p)
        for (c = p; *c; c++)
            if (*c == '\\')
                *c = '/';
    return p;
}

static int ini_insert(ini_t *ini, size_t at, const char *text)
{
    char *copy = strdup(text);
    if (!copy)
        return 0;
    if (ini->n == ini->cap) {
        size_t cap = ini->cap ? ini->cap * 2 : 32;
        char **grown = realloc(ini->line, cap * sizeof *grown);
        if (!grown) {
            free(copy);
            return 0;
        }
        ini->line = grown;
        ini->cap = cap;
    }
    memmove(ini->line + at + 1, ini->line + at, (ini->n - at) * sizeof *ini->line);
    ini->line[at] = copy;
    ini->n++;
    return 1;
}

static void ini_remove(ini_t *ini, size_t from, size_t to)
{
    size_t i;
    for (i = from; i < to; i++)
        free(ini->line[i]);
    memmove(ini->line + from, ini->line + to, (ini->n - to) * sizeof *ini->line);
    ini->n -= to - from;
}

static void ini_free(ini_t *ini)
{
    ini_remove(ini, 0, ini->n);
    free(ini->line);
}

/* Loads the file's lines; an absent file gives no lines and 0. New files get CRLF like Windows. */
static int ini_load(const char *path, ini_t *ini)
{
    FILE *f = fopen(path, "rb");
    char *buf = NULL;
    size_t size = 0;
    ssize_t got;

    memset(ini, 0, sizeof *ini);
    ini->crlf = 1;
    if (!f)
        return 0;
    ini->crlf = 0;
    while ((got = getline(&buf, &size, f)) != -1) {
        while (got > 0 && (buf[got - 1] == '\n' || buf[got - 1] == '\r')) {
            if (buf[got - 1] == '\r')
                ini->crlf = 1;
            buf[--got] = '\0';
        }
        ini_insert(ini, ini->n, buf);
    }
    free(buf);
    fclose(f);
    return 1;
}

static BOOL ini_save(const char *path, const ini_t *ini)
{
    FILE *f = fopen(path, "wb");
    size_t i;
    int ok;

    if (!f)
        return 0;
    for (i = 0; i < ini->n; i++)
        fprintf(f, "%s%s", ini->line[i], ini->crlf ? "\r\n" : "\n");
    ok = !ferror(f);
    return fclose(f) == 0 && ok;
}

static int blank(char c)
{
    return c == ' ' || c == '\t';
}

/* Trims blanks off [*s, *s + *len). */
static void trim(const char **s, size_t *len)
{
    while (*len && blank(**s)) {
        (*s)++;
        (*len)--;
    }
    while (*len && blank((*s)[*len - 1]))
        (*len)--;
}

static int same(const char *s, size_t len, const char *name)
{
    size_t nlen = strlen(name);
    trim(&name, &nlen);
    return len == nlen && strncasecmp(s, name, len) == 0;
}

/* 1 if the line is a section header ([name]); *match tells whether it names the given section. */
static int section_header(const char *line, const char *name, int *match)
{
    const char *end, *s = line;
    size_t len = strlen(s);

    trim(&s, &len);
    if (!len || *s != '[' || !(end = memchr(s, ']', len)))
        return 0;
    s++;
    len = (size_t)(end - s);
    trim(&s, &len);
    *match = same(s, len, name);
    return 1;
}

/* The text after '=' when the line holds the given key, else NULL. */
static const char *key_value(const char *line, const char *key)
{
    const char *s = line, *eq = strchr(line, '=');
    size_t len;

    while (blank(*s))
        s++;
    if (!eq || *s == ';')
        return NULL;
    len = (size_t)(eq - s);
    trim(&s, &len);
    return same(s, len, key) ? eq + 1 : NULL;
}

/* Finds the section's header line (-1 if absent), its end, and the key's line within it (-1). */
static void ini_find(const ini_t *ini, const char *section, const char *key,
                     long *head, size_t *end, long *at)
{
    size_t i;
    int match;

    *head = *at = -1;
    *end = ini->n;
    for (i = 0; i < ini->n; i++) {
        if (section_header(ini->line[i], section, &match)) {
            if (*head >= 0) {
                *end = i;
                return;
            }
            if (match)
                *head = (long)i;
        } else if (*head >= 0 && *at < 0 && key && key_value(ini->line[i], key)) {
            *at = (long)i;
        }
    }
}

DWORD GetPrivateProfileString(const char *section, const char *key, const char *def,
                              char *out, DWORD size, const char *file)
{
    ini_t ini;
    long head = -1, at = -1;
    size_t end, len;
    const char *value = NULL;
    char *path;

    if (!out || size == 0)
        return 0;
    memset(&ini, 0, sizeof ini);
    if (section && key && file && (path = unix_path(file))) {
        ini_load(path, &ini);
        free(path);
        ini_find(&ini, section, key, &head, &end, &at);
    }
    if (at >= 0) {
        value = key_value(ini.line[at], key);
        len = strlen(value);
        trim(&value, &len);
        if (len >= 2 && (value[0] == '"' || value[0] == '\'') && value[len - 1] == value[0]) {
            value++;
            len -= 2;
        }
    } else {
        value = def ? def : "";
        len = strlen(value);
        while (len && blank(value[len - 1]))
            len--;
    }
    if (len > size - 1)
        len = size - 1;
    memcpy(out, value, len);
    out[len] = '\0';
    ini_free(&ini);
    return (DWORD)len;
}

/* A NULL value deletes the key, a NULL key deletes the whole section. */
BOOL WritePrivateProfileString(const char *section, const char *key, const char *value,
                               const char *file)
{
    ini_t ini;
    long head, at;
    size_t end, ins;
    char *path, *text = NULL;
    BOOL ok = 1;
    int changed = 1;

    if (!section || !file || !(path = unix_path(file)))
        return 0;
    ini_load(path, &ini);
    ini_find(&ini, section, key, &head, &end, &at);
    if (!key) {
        if (head >= 0)
            ini_remove(&ini, (size_t)head, end);
        else
            changed = 0;
    } else if (!value) {
        if (at >= 0)
            ini_remove(&ini, (size_t)at, (size_t)at + 1);
        else
            changed = 0;
    } else if (asprintf(&text, "%s=%s", key, value) < 0) {
        text = NULL;
        ok = changed = 0;
    } else if (at >= 0) {
        free(ini.line[at]);
        ini.line[at] = text;
        text = NULL;
    } else if (head >= 0) {
        /* after the section's last non-blank line */
        for (ins = end; ins > (size_t)head + 1 && ini.line[ins - 1][strspn(ini.line[ins - 1], " \t")] == '\0'; ins--)
            ;
        ok = ini_insert(&ini, ins, text);
    } else {
        char *header;
        if (asprintf(&header, "[%s]", section) < 0)
            header = NULL;
        ok = header && ini_insert(&ini, ini.n, header) && ini_insert(&ini, ini.n, text);
        free(header);
    }
    if (ok && changed)
        ok = ini_save(path, &ini);
    free(text);
    free(path);
    ini_free(&ini);
    return ok;
}

void RtlMoveMemory(void *dest, const void *src, int size)
{
    if (size > 0)
        memmove(dest, src, (size_t)size);
}

/* the same function under the name that the Windows headers give it */
void MoveMemory(void *dest, const void *src, int size) __attribute__((alias("RtlMoveMemory")));

/* Linux has no short names: an existing file's short name is the path as given. */
DWORD GetShortPathName(const char *longPath, char *shortPath, DWORD size)
{
    struct stat st;
    char *path;
    size_t len;
    int found;

    if (!longPath || !(path = unix_path(longPath)))
        return 0;
    found = stat(path, &st) == 0;
    free(path);
    if (!found)
        return 0;
    len = strlen(longPath);
    if (!shortPath || len + 1 > size)
        return (DWORD)(len + 1);
    memcpy(shortPath, longPath, len + 1);
    return (DWORD)len;
}
