/*
 * A stand-in for the Windows gdi32.dll function that the project calls: DeleteObject.
 * Built into libwinapi.so by ../build.sh (Mono's own map sends gdi32 to libgdiplus, which has
 * no DeleteObject). There are no GDI objects here to free: a handle is accepted as deleted,
 * a NULL handle fails as on Windows.
 */
#include <stdint.h>

int32_t DeleteObject(void *object)
{
    return object != 0;
}
