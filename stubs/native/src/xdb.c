/*
 * A stand-in for the imaging database SDK (dexxdb.dll and BANGLib.dll, the same entry points),
 * built as libxdb.so by ../build.sh. The SDK is opened with an access key given to XdbInit;
 * this stand-in accepts no key, so XdbOpen gives no database handle and every call that needs
 * a database, patient or image handle fails the way the SDK reports failure (no handle,
 * false, a non-zero result). Strings are UTF-8 (the DllImports give no CharSet).
 */
#include <stdint.h>
#include <stddef.h>

typedef int32_t BOOL;

/* XpatOpen/XpatUpdate result for "not done"; 0..2 are the SDK's success answers. */
#define XDB_RESULT_FAILED 0xFFFFFFFFu

/* The access key is never accepted, so nothing is kept. */
void XdbInit(const char *homePath, const char *user, const char *code)
{
}

void *XdbOpen(char *iniFilePath, uint32_t mode)
{
    return NULL;
}

void XdbClose(void *xdb)
{
}

void *XpatOpen(void *xdb, const char *patId, char *name, char *dob, uint32_t *gender, char *ssn,
               char *providerId, char *referrerId, uint32_t *result)
{
    if (result)
        *result = XDB_RESULT_FAILED;
    return NULL;
}

void *XpatUpdate(void *xdb, const char *patId, char *name, char *dob, uint32_t *gender, char *ssn,
                 char *providerId, char *referrerId, uint32_t *result)
{
    if (result)
        *result = XDB_RESULT_FAILED;
    return NULL;
}

void XpatClose(void *xpat)
{
}

BOOL XdbTryGetPatientInfo(void *xdb, const char *patId, char *name, char *dob, uint32_t *gender,
                          char *ssn, char *providerId, char *referrerId)
{
    return 0;
}

BOOL XpatTryAddImageFile(void *xpat, const char *path, int compression, int orientation, int type,
                         int teeth, const char *date, const char *time, const char *comment,
                         const char *sourceSystem, char *imageId)
{
    return 0;
}

BOOL XpatWasImageAdded(void *xpat, const char *date, const char *time, const char *sourceSystem)
{
    return 0;
}

BOOL XpatTryAddImage(void *xpat, void *image, int xsize, int ysize, int compression,
                     int orientation, int type, int teeth, const char *date, const char *time,
                     const char *comment, const char *sourceSystem, char *imageId)
{
    return 0;
}

/* 0 is success for this call; the list buffer is left empty. */
int XdbListProviderIds(void *xdb, char *idBuf, int bufLen)
{
    if (idBuf && bufLen > 0)
        idBuf[0] = '\0';
    return -1;
}

BOOL XdbTryGetProviderInfo(void *xdb, const char *providerId, char *name, const char *initials,
                           const char *licenseNo, const char *logoPath)
{
    return 0;
}

void XdbAddProvider(void *xdb, char *providerId)
{
}

void XdbSetProviderInfo(void *xdb, char *providerId, char *name, const char *initials,
                        const char *licenseNo, const char *logoPath)
{
}

void *XimgOpen(void *xpat, char *imageId)
{
    return NULL;
}

BOOL XimgTryAddAudioFile(void *ximg, const char *srcFilename)
{
    return 0;
}

void XimgClose(void *ximg)
{
}
