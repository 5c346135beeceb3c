/*
 * A stand-in for the Xfilter native library (image filters of the imaging program), built as
 * libxfilter.so by ../build.sh. Its one called function, XfilterTryFindCrownPos, finds no
 * crown position: it returns false and leaves the position text empty and the black and
 * white levels as they were.
 */
#include <stdint.h>
#include <stddef.h>

typedef int32_t BOOL;

BOOL XfilterTryFindCrownPos(void *img, char *position, int *black, int *white)
{
    if (position)
        position[0] = '\0';
    return 0;
}
