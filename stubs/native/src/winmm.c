/*
 * A stand-in for the Windows winmm.dll MCI functions that the project calls: mciSendString and
 * mciGetErrorString. It answers as a machine with one wave-audio device that has no real sound:
 * one device open at a time under its alias ("open new" or "open FILE" of a WAV file, "type" and
 * "set ... time format" accepted, all times in milliseconds); record, play, pause, resume and
 * stop run on the clock; seek, delete from/to, status mode/length/position; save writes a real
 * WAV file (8 kHz, 16-bit mono) of the note's length with a generated tone; close.
 * Set STANDIN_NO_SOUND_DEVICE (any value) to answer as a machine with no sound device: opening
 * fails because none is installed, every command on an alias fails because nothing is open.
 * Built into libwinapi.so by ../build.sh; strings are UTF-8 (the DllImport gives no CharSet).
 * The codes are the MCI error numbers of the Windows SDK (MCIERR_BASE 256 + n).
 */
#define _GNU_SOURCE
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <time.h>

#define MCIERR_UNRECOGNIZED_KEYWORD    (256 + 3)
#define MCIERR_UNRECOGNIZED_COMMAND    (256 + 5)
#define MCIERR_INVALID_DEVICE_NAME     (256 + 7)
#define MCIERR_MISSING_COMMAND_STRING  (256 + 11)
#define MCIERR_FILE_NOT_FOUND          (256 + 19)
#define MCIERR_OUTOFRANGE              (256 + 26)
#define MCIERR_FILE_NOT_SAVED          (256 + 30)
#define MCIERR_DUPLICATE_ALIAS         (256 + 33)
#define MCIERR_INVALID_FILE            (256 + 40)
#define MCIERR_NEW_REQUIRES_ALIAS      (256 + 43)
#define MCIERR_FILENAME_REQUIRED       (256 + 48)
#define MCIERR_DEVICE_NOT_INSTALLED    (256 + 50)

#define RATE 8000

static const struct {
    uint32_t code;
    const char *text;
} messages[] = {
    { 0, "The command was carried out." },
    { MCIERR_UNRECOGNIZED_KEYWORD, "The command has a keyword that is not known." },
    { MCIERR_UNRECOGNIZED_COMMAND, "The command is not known." },
    { MCIERR_INVALID_DEVICE_NAME, "The device is not open or not known." },
    { MCIERR_MISSING_COMMAND_STRING, "No command was given." },
    { MCIERR_FILE_NOT_FOUND, "The file was not found." },
    { MCIERR_OUTOFRANGE, "The position is outside the recording." },
    { MCIERR_FILE_NOT_SAVED, "The file could not be saved." },
    { MCIERR_DUPLICATE_ALIAS, "A device is already open under that alias." },
    { MCIERR_INVALID_FILE, "The file is not a wave file." },
    { MCIERR_NEW_REQUIRES_ALIAS, "A new recording needs an alias." },
    { MCIERR_FILENAME_REQUIRED, "A file name is needed." },
    { MCIERR_DEVICE_NOT_INSTALLED, "No sound device is installed on this machine." },
};

/* The open device: its alias (empty when none is open), times in ms. */
static struct {
    char alias[128];
    enum { STOPPED, PLAYING, RECORDING, PAUSED } mode, paused;
    int64_t length, position, since;
} dev;

static const char *mode_names[] = { "stopped", "playing", "recording", "paused" };

static int64_t now_ms(void)
{
    struct timespec ts;
    clock_gettime(CLOCK_MONOTONIC, &ts);
    return (int64_t)ts.tv_sec * 1000 + ts.tv_nsec / 1000000;
}

/* Brings position and length up to the clock: recording inserts, playing stops at the end. */
static void advance(void)
{
    int64_t t = now_ms(), elapsed = t - dev.since;

    dev.since = t;
    if (dev.mode == RECORDING) {
        dev.length += elapsed;
        dev.position += elapsed;
    } else if (dev.mode == PLAYING) {
        dev.position += elapsed;
        if (dev.position >= dev.length) {
            dev.position = dev.length;
            dev.mode = STOPPED;
        }
    }
}

static void unix_path(char *path)
{
    for (; *path; path++)
        if (*path == '\\')
            *path = '/';
}

static void put32(unsigned char *p, uint32_t v)
{
    p[0] = v; p[1] = v >> 8; p[2] = v >> 16; p[3] = v >> 24;
}

static uint32_t get32(const unsigned char *p)
{
    return p[0] | p[1] << 8 | p[2] << 16 | (uint32_t)p[3] << 24;
}

/* The length in ms of a WAV file: its data size over the byte rate of its fmt chunk. */
static uint32_t open_wave(char *file)
{
    unsigned char head[12], chunk[8], fmt[16];
    uint32_t rate = 0, size;
    FILE *f;

    unix_path(file);
    if (!(f = fopen(file, "rb")))
        return MCIERR_FILE_NOT_FOUND;
    if (fread(head, 1, 12, f) != 12 || memcmp(head, "RIFF", 4) || memcmp(head + 8, "WAVE", 4)) {
        fclose(f);
        return MCIERR_INVALID_FILE;
    }
    while (fread(chunk, 1, 8, f) == 8) {
        size = get32(chunk + 4);
        if (!memcmp(chunk, "fmt ", 4) && size >= 16 && fread(fmt, 1, 16, f) == 16) {
            rate = get32(fmt + 8);
            fseek(f, size - 16 + (size & 1), SEEK_CUR);
        } else if (!memcmp(chunk, "data", 4) && rate) {
            fclose(f);
            dev.length = (int64_t)size * 1000 / rate;
            return 0;
        } else {
            fseek(f, size + (size & 1), SEEK_CUR);
        }
    }
    fclose(f);
    return MCIERR_INVALID_FILE;
}

/* Writes the note as a WAV file: a 500 Hz triangle tone as long as the recording. */
static uint32_t save_wave(char *file)
{
    uint32_t samples = (uint32_t)(dev.length * RATE / 1000), i;
    unsigned char head[44];
    FILE *f;
    int ok;

    unix_path(file);
    if (!(f = fopen(file, "wb")))
        return MCIERR_FILE_NOT_SAVED;
    memcpy(head, "RIFF", 4);
    put32(head + 4, 36 + samples * 2);
    memcpy(head + 8, "WAVEfmt ", 8);
    put32(head + 16, 16);
    put32(head + 20, 1 | 1 << 16);          /* PCM, one channel */
    put32(head + 24, RATE);
    put32(head + 28, RATE * 2);
    put32(head + 32, 2 | 16 << 16);         /* block of 2 bytes, 16 bits a sample */
    memcpy(head + 36, "data", 4);
    put32(head + 40, samples * 2);
    ok = fwrite(head, 1, 44, f) == 44;
    for (i = 0; ok && i < samples; i++) {
        int phase = i % 16, value = (phase < 8 ? phase : 16 - phase) * 2000 - 8000;
        unsigned char sample[2] = { (unsigned char)value, (unsigned char)(value >> 8) };
        ok = fwrite(sample, 1, 2, f) == 2;
    }
    ok = fclose(f) == 0 && ok;
    return ok ? 0 : MCIERR_FILE_NOT_SAVED;
}

static int number(const char *text, int64_t *value)
{
    char *end;

    if (!text)
        return 0;
    *value = strtoll(text, &end, 10);
    return *end == '\0';
}

static uint32_t command_open(char **tok, int n)
{
    const char *alias = NULL;
    int i;
    uint32_t result = 0;

    if (getenv("STANDIN_NO_SOUND_DEVICE"))
        return MCIERR_DEVICE_NOT_INSTALLED;
    if (n < 2)
        return MCIERR_FILENAME_REQUIRED;
    for (i = 2; i + 1 < n; i++)
        if (strcasecmp(tok[i], "alias") == 0)
            alias = tok[i + 1];
    if (dev.alias[0])
        return MCIERR_DUPLICATE_ALIAS;
    if (strcasecmp(tok[1], "new") == 0) {
        if (!alias)
            return MCIERR_NEW_REQUIRES_ALIAS;
        dev.length = 0;
    } else if ((result = open_wave(tok[1])) != 0) {
        return result;
    }
    snprintf(dev.alias, sizeof dev.alias, "%s", alias ? alias : tok[1]);
    dev.position = 0;
    dev.mode = STOPPED;
    return 0;
}

uint32_t mciSendString(const char *command, char *returnString, uint32_t returnSize, void *callback)
{
    char *copy, *tok[16], *word, *end;
    int n = 0;
    int64_t from = 0, to = 0;
    uint32_t result = 0;

    if (returnString && returnSize > 0)
        returnString[0] = '\0';
    if (!command || !(copy = strdup(command)))
        return MCIERR_MISSING_COMMAND_STRING;
    /* words split at blanks; a word in double quotes (a file name with blanks) is one word */
    for (word = copy + strspn(copy, " \t"); *word && n < 16; word = end + 1 + strspn(end + 1, " \t")) {
        end = *word == '"' ? strchr(++word, '"') : word + strcspn(word, " \t");
        tok[n++] = word;
        if (!end || !*end)
            break;
        *end = '\0';
    }

    if (n == 0)
        result = MCIERR_MISSING_COMMAND_STRING;
    else if (strcasecmp(tok[0], "open") == 0)
        result = command_open(tok, n);
    else if (n < 2 || !dev.alias[0] || strcasecmp(tok[1], dev.alias) != 0)
        result = MCIERR_INVALID_DEVICE_NAME;
    else {
        advance();
        if (strcasecmp(tok[0], "close") == 0)
            dev.alias[0] = '\0';
        else if (strcasecmp(tok[0], "set") == 0) {
            /* the time format: always milliseconds here */
        }
        else if (strcasecmp(tok[0], "record") == 0)
            dev.mode = RECORDING;
        else if (strcasecmp(tok[0], "play") == 0)
            dev.mode = dev.position < dev.length ? PLAYING : STOPPED;
        else if (strcasecmp(tok[0], "stop") == 0)
            dev.mode = STOPPED;
        else if (strcasecmp(tok[0], "pause") == 0) {
            if (dev.mode == PLAYING || dev.mode == RECORDING) {
                dev.paused = dev.mode;
                dev.mode = PAUSED;
            }
        } else if (strcasecmp(tok[0], "resume") == 0) {
            if (dev.mode == PAUSED)
                dev.mode = dev.paused;
        } else if (strcasecmp(tok[0], "seek") == 0) {
            if (n != 4 || strcasecmp(tok[2], "to") != 0 || !number(tok[3], &to))
                result = MCIERR_UNRECOGNIZED_KEYWORD;
            if (result == 0 && (to < 0 || to > dev.length))
                result = MCIERR_OUTOFRANGE;
            if (result == 0) {
                dev.mode = STOPPED;
                dev.position = to;
            }
        } else if (strcasecmp(tok[0], "delete") == 0) {
            if (n != 6 || strcasecmp(tok[2], "from") != 0 || strcasecmp(tok[4], "to") != 0
                || !number(tok[3], &from) || !number(tok[5], &to))
                result = MCIERR_UNRECOGNIZED_KEYWORD;
            else if (from < 0 || to < from || to > dev.length)
                result = MCIERR_OUTOFRANGE;
            else {
                dev.mode = STOPPED;
                dev.length -= to - from;
                if (dev.position > to)
                    dev.position -= to - from;
                else if (dev.position > from)
                    dev.position = from;
            }
        } else if (strcasecmp(tok[0], "save") == 0)
            result = n < 3 ? MCIERR_FILENAME_REQUIRED : save_wave(tok[2]);
        else if (strcasecmp(tok[0], "status") == 0) {
            char reply[32] = "";
            if (n != 3)
                result = MCIERR_UNRECOGNIZED_KEYWORD;
            else if (strcasecmp(tok[2], "mode") == 0)
                snprintf(reply, sizeof reply, "%s", mode_names[dev.mode]);
            else if (strcasecmp(tok[2], "length") == 0)
                snprintf(reply, sizeof reply, "%lld", (long long)dev.length);
            else if (strcasecmp(tok[2], "position") == 0)
                snprintf(reply, sizeof reply, "%lld", (long long)dev.position);
            else
                result = MCIERR_UNRECOGNIZED_KEYWORD;
            if (result == 0 && returnString && returnSize > 0)
                snprintf(returnString, returnSize, "%s", reply);
        } else
            result = MCIERR_UNRECOGNIZED_COMMAND;
    }
    free(copy);
    return result;
}

int32_t mciGetErrorString(uint32_t code, char *text, uint32_t size)
{
    size_t i, len;

    if (!text || size == 0)
        return 0;
    text[0] = '\0';
    for (i = 0; i < sizeof messages / sizeof messages[0]; i++) {
        if (messages[i].code == code) {
            len = strlen(messages[i].text);
            if (len > size - 1)
                len = size - 1;
            memcpy(text, messages[i].text, len);
            text[len] = '\0';
            return 1;
        }
    }
    return 0;
}
