/*
 * Stands in for the Windows user32.dll under Mono on Linux, where it does not exist.
 * Exports the entry points that CaptureScreen.PlatformInvokeUSER32 declares, each doing
 * nothing: no windows are found, reparented or drawn, handles are NULL and metrics are 0.
 * Built as libuser32stub.so and mapped from user32.dll by a <dllmap> in bririvel.exe.config.
 */

#include <stddef.h>

void *FindWindowW(const void *class_name, const void *window_name)
{
    (void)class_name;
    (void)window_name;
    return NULL;
}

void *FindWindowA(const char *class_name, const char *window_name)
{
    (void)class_name;
    (void)window_name;
    return NULL;
}

void *SetParent(void *child, void *new_parent)
{
    (void)child;
    (void)new_parent;
    return NULL;
}

void *GetDC(void *window)
{
    (void)window;
    return NULL;
}

int ReleaseDC(void *window, void *dc)
{
    (void)window;
    (void)dc;
    return 0;
}

int GetSystemMetrics(int index)
{
    (void)index;
    return 0;
}
