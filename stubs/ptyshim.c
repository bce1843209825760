/* Stand-in for a real serial port driver: LD_PRELOAD shim that lets Mono's
 * System.IO.Ports.SerialPort open a Linux pseudo-terminal (socat pty) as "COMn".
 *
 * - Modem-line ioctls (TIOCMGET/TIOCMSET/TIOCMBIS/TIOCMBIC) that fail with ENOTTY
 *   succeed; TIOCMGET reports DTR|RTS|CTS|DSR.
 * - tcsetattr that fails with EINVAL succeeds.
 * - On a pty slave, PARENB is mirrored into CMSPAR (and CMSPAR cleared without
 *   PARENB), because the pty driver drops PARENB but keeps CMSPAR and PARODD:
 *   this way the device stand-in can still tell Even parity from None.
 *
 * Build: gcc -shared -fPIC -O2 -o ptyshim.so ptyshim.c -ldl
 * Use:   LD_PRELOAD=/path/to/ptyshim.so mono prog.exe
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>
#include <sys/stat.h>
#include <sys/sysmacros.h>
#include <termios.h>

/* Unix98 pty slaves (/dev/pts/N) use majors 136..143. */
static int is_pty_slave(int fd)
{
    struct stat st;
    if (fstat(fd, &st) != 0 || !S_ISCHR(st.st_mode))
        return 0;
    return major(st.st_rdev) >= 136 && major(st.st_rdev) <= 143;
}

int ioctl(int fd, unsigned long req, ...)
{
    static int (*real)(int, unsigned long, void *);
    va_list ap;
    va_start(ap, req);
    void *arg = va_arg(ap, void *);
    va_end(ap);
    if (!real)
        real = (int (*)(int, unsigned long, void *))dlsym(RTLD_NEXT, "ioctl");
    int r = real(fd, req, arg);
    if (r < 0 && errno == ENOTTY &&
        (req == TIOCMGET || req == TIOCMSET || req == TIOCMBIS || req == TIOCMBIC)) {
        if (req == TIOCMGET && arg)
            *(int *)arg = TIOCM_DTR | TIOCM_RTS | TIOCM_CTS | TIOCM_DSR;
        return 0;
    }
    return r;
}

int tcsetattr(int fd, int act, const struct termios *t)
{
    static int (*real)(int, int, const struct termios *);
    if (!real)
        real = (int (*)(int, int, const struct termios *))dlsym(RTLD_NEXT, "tcsetattr");
    struct termios copy;
    if (t && is_pty_slave(fd)) {
        copy = *t;
        if (copy.c_cflag & PARENB)
            copy.c_cflag |= CMSPAR;
        else
            copy.c_cflag &= ~CMSPAR;
        t = &copy;
    }
    int r = real(fd, act, t);
    if (r < 0 && errno == EINVAL)
        return 0;
    return r;
}
