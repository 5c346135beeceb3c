/*
 * A stand-in for the Xfile native library (reading and writing the imaging program's own image
 * file format), built as libxfile.so by ../build.sh. The library is opened with a licence key
 * given to XfileInit; this stand-in accepts no key (the code passes the placeholder
 * XFILE_LICENSE_KEY), so every call fails the way the library reports failure: no image,
 * false, a non-zero check result, nothing written. Text outputs that the callers read whatever
 * the result are left empty. Strings are UTF-8 (Ansi).
 */
#include <stdint.h>
#include <stddef.h>

typedef int32_t BOOL;

static void empty(char *buffer)
{
    if (buffer)
        buffer[0] = '\0';
}

/* The key is never accepted, so nothing is kept. */
void XfileInit(const char *homePath, const char *user, const char *key)
{
}

void XfileReleaseBuffers(void)
{
}

void *XfileReadImg(const char *path)
{
    return NULL;
}

void XfileFreeImg(void *img)
{
}

BOOL XfileTryReadPatientInfo(const char *path, char *externalId, char *patientName, char *dateOfBirth,
                             char *providerName)
{
    return 0;
}

BOOL XfileTryReadPracticeInfo(const char *path, char *practiceName)
{
    return 0;
}

BOOL XfileReadNotes(const char *path, char *description, int descriptionSize, char *annotations,
                    int annotationsSize)
{
    empty(description);
    empty(annotations);
    return 0;
}

BOOL XfileTryReadTeeth(const char *path, int *teeth)
{
    return 0;
}

BOOL XfileTryReadImageParams(const char *path, char *mparams)
{
    return 0;
}

BOOL XfileTryReadAcquisitionDateTime(const char *path, char *date, char *time)
{
    return 0;
}

BOOL XfileTryReadPixelSpacing(const char *path, int *width, int *height)
{
    return 0;
}

BOOL XfileTryReadOriLux(const char *path, int *rotation, int *lx, int *ly, int *ux, int *uy, int *hue,
                        int *sat)
{
    return 0;
}

BOOL XfileTryReadBlackWhite(const char *path, int *black, int *white)
{
    return 0;
}

BOOL XfileTryReadCrownPos(const char *path, char *crownPos)
{
    return 0;
}

BOOL XfileTryReadSOPInstanceUID(const char *path, char *uid)
{
    return 0;
}

/* 0 would mean an unaltered original. */
int XfileCheckCrc(const char *path)
{
    return -1;
}

BOOL XfileScanNotesTag(const char *data, char *description, int descriptionSize, char *annotations,
                       int annotationsSize)
{
    empty(description);
    empty(annotations);
    return 0;
}

BOOL XfileMakeNotesTag(char *dest, int destSize, const char *description, const char *annotations)
{
    empty(dest);
    return 0;
}

BOOL XfileScanOriLuxTag(const char *data, int *rotation, int *lx, int *ly, int *ux, int *uy, int *hue,
                        int *sat)
{
    return 0;
}

BOOL XfileMakeOriLuxTag(char *dest, int rotation, int lx, int ly, int ux, int uy, int hue, int sat)
{
    empty(dest);
    return 0;
}

BOOL XfileTryScanParamsTag(const char *params, char *manufacturer, char *modelName, char *serialNumber,
                           char *firmwareVersion, char *softwareVersion, char *imageValues, int *kvp,
                           int *ma, int *ms, int *dap)
{
    return 0;
}

BOOL XfileMakeParamsTag(char *dest, const char *manufacturer, const char *modelName,
                        const char *serialNumber, const char *firmwareVersion,
                        const char *softwareVersion, const char *imageValues, int kvp, int ma, int ms,
                        int dap)
{
    empty(dest);
    return 0;
}

BOOL XfileMatchesCrcValue(const uint8_t *data, int size, uint16_t crc)
{
    return 0;
}

uint16_t XfileCompCrcValue(const uint8_t *data, int size)
{
    return 0;
}

BOOL XfileSetPatientInfo(const char *externalId, const char *patientName, const char *dateOfBirth,
                         int gender, const char *providerName)
{
    return 0;
}

BOOL XfileSetDeviceInfo(const char *manufacturer, const char *modelName, const char *serialNumber,
                        const char *technology)
{
    return 0;
}

BOOL XfileSetPracticeInfo(const char *practiceName)
{
    return 0;
}

BOOL XfileSetSOPInstanceUID(const char *uid)
{
    return 0;
}

BOOL XfileSetStationValues(const char *stationName, const char *other)
{
    return 0;
}

BOOL XfileOriginalImageFollows(void)
{
    return 0;
}

BOOL XfileWrite(const void *img, int pitchX, int pitchY, int compression, int type, int rotation,
                int teeth, const char *date, const char *time, const char *description,
                const char *mparams, const char *path)
{
    return 0;
}

BOOL XfileUpdateOriLux(const char *path, int rotation, int lx, int ly, int ux, int uy, int hue, int sat)
{
    return 0;
}

BOOL XfileUpdateBlackWhite(const char *path, int black, int white)
{
    return 0;
}

BOOL XfileUpdateCrownPos(const char *path, const char *crownPos)
{
    return 0;
}

BOOL XfileUpdateNotes(const char *path, const char *description, const char *annotations)
{
    return 0;
}
