/* Stand-in for the Windows CE system library coredll.dll (only the calls the
 * program uses). Built with gcc into an ELF shared object named "coredll.dll",
 * which Mono loads from the folder of the calling assembly.
 *
 * Build: gcc -shared -fPIC -O2 -o coredll.dll coredll.c
 */
#include <time.h>

/* Window handling does not exist here: report success and do nothing. */
int ShowWindow(void *hWnd, int nCmdShow)
{
    (void)hWnd;
    (void)nCmdShow;
    return 1;
}

/* Milliseconds from a monotonic clock (wraps at 2^32 like the real one). */
unsigned int GetTickCount(void)
{
    struct timespec ts;
    clock_gettime(CLOCK_MONOTONIC, &ts);
    return (unsigned int)((unsigned long long)ts.tv_sec * 1000ULL + ts.tv_nsec / 1000000);
}
