/*
 * Stand-in for a real serial port's modem-control lines (an LD_PRELOAD shim), so that Mono's
 * System.IO.Ports.SerialPort can open a pseudo-terminal such as a socat pty pair.
 *
 * Mono sets DTR/RTS with TIOCMGET/TIOCMSET/TIOCMBIS/TIOCMBIC; a pty refuses those with ENOTTY and
 * SerialPort.Open() throws "Inappropriate ioctl for device". This library wraps ioctl(): when one
 * of those four requests fails with ENOTTY it answers success (TIOCMGET reports DTR|RTS|CTS|DSR|CD
 * set). Every other call goes to the real ioctl unchanged.
 *
 *   LD_PRELOAD=/path/to/libmodemshim.so mono Program.exe
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>
#include <termios.h>

typedef int (*real_ioctl_t)(int, unsigned long, ...);

static real_ioctl_t real_ioctl_fn(void)
{
    static real_ioctl_t real = 0;
    if (real == 0)
        real = (real_ioctl_t)dlsym(RTLD_NEXT, "ioctl");
    return real;
}

/* glibc declares ioctl(int, unsigned long, ...); musl uses int for the request. */
int ioctl(int fd, unsigned long request, ...)
{
    va_list ap;
    void *arg;
    int result, saved;
    real_ioctl_t real = real_ioctl_fn();

    va_start(ap, request);
    arg = va_arg(ap, void *);
    va_end(ap);

    if (real == 0) {
        errno = ENOSYS;
        return -1;
    }
    result = real(fd, request, arg);
    if (result == -1 && errno == ENOTTY) {
        saved = errno;
        switch (request) {
        case TIOCMGET:
            if (arg != 0)
                *(int *)arg = TIOCM_DTR | TIOCM_RTS | TIOCM_CTS | TIOCM_DSR | TIOCM_CD;
            errno = 0;
            return 0;
        case TIOCMSET:
        case TIOCMBIS:
        case TIOCMBIC:
            errno = 0;
            return 0;
        default:
            errno = saved;
            break;
        }
    }
    return result;
}
