/*
 * Stand-in for the Windows DLL calls of Days.LrdUtility under Mono: shlwapi's
 * StrFormatByteSize64, kernel32's GetDiskFreeSpaceEx and user32's GetForegroundWindow and
 * GetWindowThreadProcessId. Days.LrdUtility.dll.config maps those DLLs onto this library.
 * The desktop is not rebuilt: a window is known by its owner's process id, and the
 * foreground window is the calling process's own.
 */
#include <stdint.h>
#include <stdio.h>
#include <string.h>
#include <sys/statvfs.h>
#include <unistd.h>

/* Under 1 KB "N bytes"; else three significant figures, truncated, e.g. "1.50 KB", "117 MB". */
char *StrFormatByteSize64(uint64_t size, char *buf, unsigned int len)
{
    static const char *units[] = { "KB", "MB", "GB", "TB", "PB", "EB" };
    double value;
    double scale;
    int unit = 0;
    int decimals;

    if (buf == NULL || len == 0)
        return buf;
    if (size < 1024) {
        snprintf(buf, len, "%llu bytes", (unsigned long long)size);
        return buf;
    }
    value = (double)size / 1024.0;
    while (value >= 1000.0 && unit < 5) {
        value /= 1024.0;
        unit++;
    }
    decimals = value < 10.0 ? 2 : value < 100.0 ? 1 : 0;
    scale = decimals == 2 ? 100.0 : decimals == 1 ? 10.0 : 1.0;
    value = (double)(uint64_t)(value * scale) / scale;
    snprintf(buf, len, "%.*f %s", decimals, value, units[unit]);
    return buf;
}

/* statvfs of the folder; a Windows path may use backslashes. */
int GetDiskFreeSpaceEx(const char *dir, uint64_t *free_for_caller, uint64_t *total, uint64_t *total_free)
{
    char path[4096];
    struct statvfs st;
    char *p;

    if (free_for_caller) *free_for_caller = 0;
    if (total) *total = 0;
    if (total_free) *total_free = 0;
    snprintf(path, sizeof(path), "%s", dir ? dir : ".");
    for (p = path; *p; p++)
        if (*p == '\\')
            *p = '/';
    if (statvfs(path, &st) != 0)
        return 0;
    if (free_for_caller) *free_for_caller = (uint64_t)st.f_bavail * st.f_frsize;
    if (total) *total = (uint64_t)st.f_blocks * st.f_frsize;
    if (total_free) *total_free = (uint64_t)st.f_bfree * st.f_frsize;
    return 1;
}

void *GetForegroundWindow(void)
{
    return (void *)(intptr_t)getpid();
}

unsigned int GetWindowThreadProcessId(void *hwnd, int *pid)
{
    if (pid)
        *pid = (int)(intptr_t)hwnd;
    return (unsigned int)(intptr_t)hwnd;
}
