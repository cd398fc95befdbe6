/*
 * LD_PRELOAD shim for serial runs on pseudo-terminals. Mono's SerialPort sets and reads the modem
 * lines (DTR, RTS) when it opens a port; a pseudo-terminal refuses those ioctls, and the open
 * fails. This shim answers TIOCMGET, TIOCMSET, TIOCMBIS and TIOCMBIC with success (no lines set)
 * when the device refuses them, and passes every other call through unchanged.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <stdarg.h>
#include <stddef.h>
#include <sys/ioctl.h>

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, ...);
    va_list ap;
    void *arg;
    int result;

    va_start(ap, request);
    arg = va_arg(ap, void *);
    va_end(ap);
    if (real_ioctl == NULL)
        real_ioctl = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
    result = real_ioctl(fd, request, arg);
    if (result == -1 && (request == TIOCMGET || request == TIOCMSET || request == TIOCMBIS || request == TIOCMBIC)) {
        if (request == TIOCMGET && arg != NULL)
            *(int *)arg = 0;
        return 0;
    }
    return result;
}
