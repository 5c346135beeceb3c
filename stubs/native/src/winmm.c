/*
 * A stand-in for the Windows winmm.dll MCI functions that the project calls: mciSendString and
 * mciGetErrorString. It answers as a machine with no sound device: opening a device fails
 * because none is installed, every command on an alias fails because nothing is open.
 * Built into libwinapi.so by ../build.sh; strings are UTF-8 (the DllImport gives no CharSet).
 * The codes are the MCI error numbers of the Windows SDK (MCIERR_BASE 256 + n).
 */
#include <stdint.h>
#include <string.h>
#include <strings.h>

#define MCIERR_INVALID_DEVICE_NAME     (256 + 7)
#define MCIERR_MISSING_COMMAND_STRING  (256 + 11)
#define MCIERR_DEVICE_NOT_INSTALLED    (256 + 50)

static const struct {
    uint32_t code;
    const char *text;
} messages[] = {
    { 0, "The command was carried out." },
    { MCIERR_INVALID_DEVICE_NAME, "The device is not open or not known." },
    { MCIERR_MISSING_COMMAND_STRING, "No command was given." },
    { MCIERR_DEVICE_NOT_INSTALLED, "No sound device is installed on this machine." },
};

uint32_t mciSendString(const char *command, char *returnString, uint32_t returnSize, void *callback)
{
    size_t len;

    if (returnString && returnSize > 0)
        returnString[0] = '\0';
    if (!command)
        return MCIERR_MISSING_COMMAND_STRING;
    command += strspn(command, " \t");
    len = strcspn(command, " \t");
    if (len == 0)
        return MCIERR_MISSING_COMMAND_STRING;
    if (len == 4 && strncasecmp(command, "open", 4) == 0)
        return MCIERR_DEVICE_NOT_INSTALLED;
    return MCIERR_INVALID_DEVICE_NAME;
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
