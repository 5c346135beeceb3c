/*
 * A stand-in for the Windows user32.dll functions that the project calls. It answers as a
 * desktop with no other programs on it: the window handles that Mono's WinForms hands out are
 * not native windows, so no handle names a window here, enumeration finds none and every call
 * on a window or menu fails as Windows reports it for a handle that is not one.
 * Built into libwinapi.so by ../build.sh; strings are UTF-8 (no CharSet, Ansi or Auto).
 */
#include <stdint.h>
#include <stddef.h>

typedef int32_t BOOL;
typedef void *HWND;
typedef int (*WNDENUMPROC)(HWND hwnd, intptr_t lParam);

intptr_t SendMessage(HWND hwnd, uint32_t msg, intptr_t wParam, intptr_t lParam)
{
    return 0;
}

BOOL RedrawWindow(HWND hwnd, const void *updateRect, void *updateRegion, uint32_t flags)
{
    return 0;
}

/* No .cur/.ani loader: the cursor is not loaded. */
void *LoadCursorFromFile(const char *fileName)
{
    return NULL;
}

/* No top-level windows: the callback is never called. */
BOOL EnumWindows(WNDENUMPROC callback, intptr_t lParam)
{
    return 1;
}

int GetWindowTextLength(HWND hwnd)
{
    return 0;
}

int GetWindowText(HWND hwnd, char *text, int maxCount)
{
    if (text && maxCount > 0)
        text[0] = '\0';
    return 0;
}

BOOL IsIconic(HWND hwnd)
{
    return 0;
}

BOOL ShowWindowAsync(HWND hwnd, int cmdShow)
{
    return 0;
}

HWND GetLastActivePopup(HWND hwnd)
{
    return NULL;
}

BOOL SetForegroundWindow(HWND hwnd)
{
    return 0;
}

void *GetSystemMenu(HWND hwnd, BOOL revert)
{
    return NULL;
}

int GetMenuItemCount(void *menu)
{
    return -1;
}

BOOL RemoveMenu(void *menu, int position, int flags)
{
    return 0;
}
