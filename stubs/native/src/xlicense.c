/*
 * A stand-in for the Xlicense native library (component licensing), built as libxlicense.so by
 * ../build.sh. It always refuses: no component is licensed, on trial or registrable, and no
 * expiry date is given. The caller unmasks each answer as
 *   answer ^ (short)name[0..1] ^ (short)name[2..3] ^ mask-from-XlicenseInit
 * so the answer here is exactly the masking of 0, which the caller reads as unlicensed for
 * every component name (a constant answer would not be safe). Registration codes are ignored.
 * The practice name and phone are kept in memory for the process, as set.
 * Strings are UTF-8 (Ansi); buffers are the library's fixed 256 bytes.
 */
#include <stdint.h>
#include <string.h>

typedef int32_t BOOL;

#define XLICENSE_STRLEN 256

static char practice_name[XLICENSE_STRLEN];
static char practice_phone[XLICENSE_STRLEN];

static int32_t refuse(const char *name, uint8_t *expiry)
{
    uint8_t b[4] = { 0, 0, 0, 0 };
    const uint8_t *s = (const uint8_t *)(name ? name : "");
    size_t i;

    /* the caller takes the name's ASCII bytes: a non-ASCII character is one '?' */
    for (i = 0; i < 4 && *s; i++) {
        b[i] = *s < 0x80 ? *s : '?';
        if (*s++ >= 0x80)
            while ((*s & 0xC0) == 0x80)
                s++;
    }
    if (expiry)
        memset(expiry, 0, XLICENSE_STRLEN);
    /* the mask handed out by XlicenseInit is 0 */
    return (int32_t)(int16_t)(b[0] | b[1] << 8) ^ (int32_t)(int16_t)(b[2] | b[3] << 8);
}

int32_t XlicenseInit(const char *homePath, const char *user, const char *code, const char *dataPath)
{
    return 0;
}

int32_t XlicenseRegisterComponent(const char *name, uint8_t *expiry, const char *code)
{
    return refuse(name, expiry);
}

int32_t XlicenseTestComponent(const char *name, uint8_t *expiry)
{
    return refuse(name, expiry);
}

int32_t XlicenseUseComponent(const char *name, uint8_t *expiry)
{
    return refuse(name, expiry);
}

static BOOL get(const char *stored, char *buffer)
{
    if (!buffer || !stored[0])
        return 0;
    strcpy(buffer, stored);
    return 1;
}

static void set(char *stored, const char *value)
{
    if (value) {
        strncpy(stored, value, XLICENSE_STRLEN - 1);
        stored[XLICENSE_STRLEN - 1] = '\0';
    }
}

BOOL XlicenseTryGetPracticeName(char *buffer)
{
    return get(practice_name, buffer);
}

BOOL XlicenseTryGetPracticePhone(char *buffer)
{
    return get(practice_phone, buffer);
}

void XlicenseSetPracticeName(const char *name)
{
    set(practice_name, name);
}

void XlicenseSetPracticePhone(const char *phone)
{
    set(practice_phone, phone);
}
