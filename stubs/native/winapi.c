/*
 * Stand-in for the parts of Windows that the program calls natively:
 * - user32.dll: hot keys and device notifications are accepted and reported as registered; no
 *   message is ever delivered from here. Found by Mono as libuser32.dll.so.
 * - kernel32.dll CreateFileW/CloseHandle and winusb.dll (found as libwinusb.dll.so): the
 *   programmer's USB interface. A device path such as
 *   \\?\USB#VID_177A&PID_FF00#ttyS92#{a5dcbf10-6530-11d2-901f-00c04fb951ed} opens the serial
 *   stand-in's pseudo-terminal named by its instance part (/dev/ttyS92), and the bulk pipes
 *   carry its bytes. Mono looks kernel32.dll up inside its own process, so CreateFileW and
 *   CloseHandle are found only when this library is LD_PRELOADed.
 */
#include <fcntl.h>
#include <poll.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>

int RegisterHotKey(void *hwnd, int id, unsigned int modifiers, unsigned int vk) { return 1; }

int UnregisterHotKey(void *hwnd, int id) { return 1; }

void *RegisterDeviceNotificationW(void *recipient, void *filter, unsigned int flags) { return (void *)1; }

void *RegisterDeviceNotification(void *recipient, void *filter, unsigned int flags) { return (void *)1; }

/* kernel32 */

#define INVALID_HANDLE_VALUE ((void *)(intptr_t)-1)

/* name is UTF-16 (Mono's CharSet.Unicode), not wchar_t. */
void *CreateFileW(const uint16_t *name, uint32_t access, uint32_t share, void *security,
                  uint32_t disposition, uint32_t flags, void *templ)
{
    char path[256] = "/dev/";
    size_t n = strlen(path);
    int hashes = 0, fd;

    for (; *name && hashes < 3; name++) {
        if (*name == '#')
            hashes++;
        else if (hashes == 2 && n < sizeof path - 1)
            path[n++] = (char)*name;
    }
    path[n] = 0;
    /* The serial stand-in has made its pty raw. */
    fd = open(path, O_RDWR | O_NOCTTY);
    return fd < 0 ? INVALID_HANDLE_VALUE : (void *)(intptr_t)fd;
}

int CloseHandle(void *handle)
{
    return close((int)(intptr_t)handle) == 0;
}

/* winusb */

#define PIPE_TRANSFER_TIMEOUT 0x03

struct winusb {
    int fd;
    uint32_t timeout[256];      /* ms per pipe id; 0 waits for ever, as in WinUSB */
};

int WinUsb_Initialize(void *device, void **usb)
{
    struct winusb *u = calloc(1, sizeof *u);

    u->fd = (int)(intptr_t)device;
    *usb = u;
    return 1;
}

int WinUsb_Free(void *usb)
{
    free(usb);
    return 1;
}

int WinUsb_SetPipePolicy(void *usb, uint8_t pipe, uint32_t policy, uint32_t length, void *value)
{
    if (policy == PIPE_TRANSFER_TIMEOUT)
        ((struct winusb *)usb)->timeout[pipe] = *(uint32_t *)value;
    return 1;
}

static int ready(struct winusb *u, uint8_t pipe, short events)
{
    struct pollfd p = { u->fd, events, 0 };

    return poll(&p, 1, u->timeout[pipe] ? (int)u->timeout[pipe] : -1) == 1 && (p.revents & events);
}

int WinUsb_WritePipe(void *usb, uint8_t pipe, const uint8_t *buf, uint32_t length, uint32_t *transferred,
                     void *overlapped)
{
    struct winusb *u = usb;
    uint32_t n = 0;
    ssize_t r;

    while (n < length && ready(u, pipe, POLLOUT) && (r = write(u->fd, buf + n, length - n)) > 0)
        n += r;
    *transferred = n;
    return n == length;
}

/* Returns what has arrived, at most length bytes, as a short packet ends a USB transfer. */
int WinUsb_ReadPipe(void *usb, uint8_t pipe, uint8_t *buf, uint32_t length, uint32_t *transferred,
                    void *overlapped)
{
    struct winusb *u = usb;
    ssize_t r = ready(u, pipe, POLLIN) ? read(u->fd, buf, length) : -1;

    *transferred = r > 0 ? (uint32_t)r : 0;
    return r > 0;
}
