/*
 * Stand-in for the modem lines, the transmit queue and the removal of a real serial port, for use with
 * LD_PRELOAD, so Mono's SerialPort can work a pseudo-terminal.
 * Mono's SerialPort sets DTR and RTS when it opens a port, and Linux answers TIOCMGET/TIOCMSET
 * with ENOTTY on a pseudo-terminal, so the open fails. Where the real ioctl refuses TIOCMGET,
 * TIOCMSET, TIOCMBIS or TIOCMBIC with ENOTTY, this answers as a port with modem lines would: DTR
 * and RTS are kept per fd, CTS, DSR and CD are reported asserted. Every other call goes to the
 * real ioctl.
 * DiscardOutBuffer (tcflush TCOFLUSH) on a pty slave also drops bytes written before it that the
 * other side has not read yet; on Windows those bytes have left the port once Write returns. So
 * on a pty slave TCOFLUSH does nothing (TCIOFLUSH flushes input only).
 * A read on a pty slave whose master has gone (the stand-in stopped) fails with EIO, as a read on
 * a port whose device was removed does on Windows; Linux reads 0 from it, and Mono's
 * SerialPort.Read then returns 0 bytes for ever.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <poll.h>
#include <stdarg.h>
#include <sys/ioctl.h>
#include <sys/stat.h>
#include <sys/sysmacros.h>
#include <termios.h>
#include <unistd.h>

#define MAXFD 4096

static int (*real_ioctl)(int, unsigned long, void *);
static int lines[MAXFD];     /* DTR/RTS per fd, kept as ~bits so 0 means "both set" */

int ioctl(int fd, unsigned long req, ...)
{
    va_list ap;
    void *arg;
    int r, *v, cur;

    va_start(ap, req);
    arg = va_arg(ap, void *);
    va_end(ap);
    if (!real_ioctl)
        real_ioctl = (int (*)(int, unsigned long, void *))dlsym(RTLD_NEXT, "ioctl");

    r = real_ioctl(fd, req, arg);
    if (r != -1 || errno != ENOTTY || fd < 0 || fd >= MAXFD ||
        (req != TIOCMGET && req != TIOCMSET && req != TIOCMBIS && req != TIOCMBIC) || !isatty(fd))
        return r;

    v = (int *)arg;
    cur = ~lines[fd] & (TIOCM_DTR | TIOCM_RTS);
    if (req == TIOCMGET)
        *v = cur | TIOCM_CTS | TIOCM_DSR | TIOCM_CD;
    else if (req == TIOCMSET)
        cur = *v;
    else if (req == TIOCMBIS)
        cur |= *v;
    else
        cur &= ~*v;
    lines[fd] = ~cur & (TIOCM_DTR | TIOCM_RTS);
    return 0;
}

/* Majors 136 to 143 are the Unix98 pty slaves. */
static int pty_slave(int fd)
{
    struct stat st;

    return fstat(fd, &st) == 0 && S_ISCHR(st.st_mode) && major(st.st_rdev) >= 136 && major(st.st_rdev) <= 143;
}

int tcflush(int fd, int queue)
{
    static int (*real_tcflush)(int, int);

    if (!real_tcflush)
        real_tcflush = (int (*)(int, int))dlsym(RTLD_NEXT, "tcflush");
    if (queue != TCIFLUSH && pty_slave(fd))
    {
        if (queue == TCOFLUSH)
            return 0;
        queue = TCIFLUSH;
    }
    return real_tcflush(fd, queue);
}

ssize_t read(int fd, void *buf, size_t count)
{
    static ssize_t (*real_read)(int, void *, size_t);
    struct pollfd p = { fd, POLLIN, 0 };
    ssize_t r;

    if (!real_read)
        real_read = (ssize_t (*)(int, void *, size_t))dlsym(RTLD_NEXT, "read");
    r = real_read(fd, buf, count);
    if (r == 0 && count > 0 && pty_slave(fd) && poll(&p, 1, 0) == 1 && (p.revents & POLLHUP))
    {
        errno = EIO;
        return -1;
    }
    return r;
}
