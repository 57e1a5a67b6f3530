/*
 * Stand-in for the parts of Windows that the program calls natively:
 * - user32.dll (found by Mono as libuser32.dll.so): hot keys and device notifications. A
 *   registered hot key is grabbed on the X display's root window (Num and Caps Lock aside), and a
 *   press of it reaches the window as WM_HOTKEY. The grab freezes the keyboard until that press
 *   has been taken, then gives it back, so that every later key event, the release of Alt among
 *   them, goes to Mono as before: Mono's own record of the keys held stays right, as Windows
 *   leaves the keyboard as it was after a hot key. A device interface is present while a file in
 *   $TMPDIR/devinterfaces (the serial stand-in writes it) holds its path; when one appears or goes,
 *   each window registered for its class gets WM_DEVICECHANGE with a DEV_BROADCAST_DEVICEINTERFACE.
 *   Both messages go into Mono's queue as the ClientMessage that Mono's X11 driver takes for a
 *   posted message, sent by one thread on its own X connection.
 * - kernel32.dll CreateFileW/CloseHandle and winusb.dll (found as libwinusb.dll.so): the
 *   programmer's USB interface. A device path such as
 *   \\?\USB#VID_177A&PID_FF00#ttyS92#{a5dcbf10-6530-11d2-901f-00c04fb951ed} opens the serial
 *   stand-in's pseudo-terminal named by its instance part (/dev/ttyS92), and the bulk pipes
 *   carry its bytes. Mono looks kernel32.dll up inside its own process, so CreateFileW and
 *   CloseHandle are found only when this library is LD_PRELOADed.
 */
#include <dirent.h>
#include <fcntl.h>
#include <limits.h>
#include <poll.h>
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <sys/inotify.h>
#include <sys/mman.h>
#include <sys/stat.h>
#include <unistd.h>
#include <X11/Xlib.h>
#include <X11/keysym.h>

/* user32 */

#define WM_HOTKEY 0x0312
#define WM_DEVICECHANGE 0x0219
#define DBT_DEVICEARRIVAL 0x8000
#define DBT_DEVICEREMOVECOMPLETE 0x8004
#define DBT_DEVTYP_DEVICEINTERFACE 5
#define VK_F1 0x70
#define VK_F24 0x87
#define MAXNAME 255             /* chars of an interface path, as DEV_BROADCAST_DEVICEINTERFACE_1 */

struct hotkey { unsigned long hwnd; int id; unsigned int mods, vk, xmods; KeyCode code; };
struct notification { unsigned long hwnd; uint8_t guid[16]; char cls[40]; };
struct device { char file[NAME_MAX + 1]; char path[MAXNAME]; };

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static Display *dpy;
static Atom post;
static int watch, grab_failed;
static char dir[PATH_MAX];
static struct hotkey hotkeys[64];
static struct notification notifications[16];
static struct device devices[64];
static int nhotkeys, nnotifications;
/*
 * Messages in flight; a slot is reused only after 32 more, long after WndProc has read it. The
 * posted lParam travels in a 32-bit field of the ClientMessage, so they lie below 2 GiB.
 */
static uint8_t (*broadcasts)[28 + 2 * (MAXNAME + 1)];
static int nextbroadcast;

static const unsigned int lockmasks[4] = { 0, LockMask, Mod2Mask, LockMask | Mod2Mask };

/* Posts a message to a window of Mono's, as its X11 driver's PostMessage does. */
static void post_message(unsigned long hwnd, long msg, long wparam, long lparam)
{
    XEvent e;

    memset(&e, 0, sizeof e);
    e.xclient.type = ClientMessage;
    e.xclient.window = hwnd;
    e.xclient.message_type = post;
    e.xclient.format = 32;
    e.xclient.data.l[0] = (long)hwnd;
    e.xclient.data.l[1] = msg;
    e.xclient.data.l[2] = wparam;
    e.xclient.data.l[3] = lparam;
    XSendEvent(dpy, hwnd, False, NoEventMask, &e);
    XFlush(dpy);
}

/* Tells each window registered for the class that ends the path that it arrived or went. */
static void broadcast(const char *path, int event)
{
    const char *cls = strrchr(path, '{');
    size_t i, n = strlen(path);

    for (int k = 0; cls && k < nnotifications; k++) {
        uint8_t *b = broadcasts[nextbroadcast];

        if (strcasecmp(cls, notifications[k].cls) != 0)
            continue;
        nextbroadcast = (nextbroadcast + 1) % 32;
        memset(b, 0, sizeof broadcasts[0]);
        *(int32_t *)b = (int32_t)(32 + 2 * n);
        *(int32_t *)(b + 4) = DBT_DEVTYP_DEVICEINTERFACE;
        memcpy(b + 12, notifications[k].guid, 16);
        for (i = 0; i < n; i++)
            ((uint16_t *)(b + 28))[i] = (uint8_t)path[i];
        post_message(notifications[k].hwnd, WM_DEVICECHANGE, event, (long)b);
    }
}

/* A file written in dir: the interface it names is present; a file gone: its interface went. */
static void device_changed(const char *file, int present)
{
    char full[PATH_MAX], path[MAXNAME] = "";
    struct device *d = NULL, *free_slot = NULL;
    FILE *f;

    if (present) {
        snprintf(full, sizeof full, "%s/%s", dir, file);
        if ((f = fopen(full, "r")) == NULL)
            return;
        if (!fgets(path, sizeof path, f))
            path[0] = 0;
        fclose(f);
        path[strcspn(path, "\r\n")] = 0;
    }
    for (int i = 0; i < 64; i++) {
        if (devices[i].file[0] && strcmp(devices[i].file, file) == 0)
            d = &devices[i];
        else if (!devices[i].file[0] && !free_slot)
            free_slot = &devices[i];
    }
    if (path[0]) {
        if (!d && !(d = free_slot))
            return;
        snprintf(d->file, sizeof d->file, "%s", file);
        snprintf(d->path, sizeof d->path, "%s", path);
        broadcast(path, DBT_DEVICEARRIVAL);
    } else if (d) {
        broadcast(d->path, DBT_DEVICEREMOVECOMPLETE);
        d->file[0] = 0;
    }
}

static void *deliver(void *unused)
{
    struct pollfd p[2] = { { ConnectionNumber(dpy), POLLIN, 0 }, { watch, POLLIN, 0 } };
    char buf[4096] __attribute__((aligned(__alignof__(struct inotify_event))));
    XEvent e;

    for (;;) {
        pthread_mutex_lock(&lock);
        while (XPending(dpy)) {
            XNextEvent(dpy, &e);
            /* Gives the keyboard back at once: the keys that follow go where they would have. */
            if (e.type == KeyPress)
                XUngrabKeyboard(dpy, CurrentTime);
            for (int i = 0; e.type == KeyPress && i < nhotkeys; i++)
                if (hotkeys[i].code == e.xkey.keycode &&
                    hotkeys[i].xmods == (e.xkey.state & (ShiftMask | ControlMask | Mod1Mask | Mod4Mask)))
                    post_message(hotkeys[i].hwnd, WM_HOTKEY, hotkeys[i].id, hotkeys[i].mods | hotkeys[i].vk << 16);
        }
        pthread_mutex_unlock(&lock);
        /* The timeout catches events that a registration's round trip has queued. */
        if (poll(p, 2, 100) > 0 && (p[1].revents & POLLIN)) {
            ssize_t n = read(watch, buf, sizeof buf);

            pthread_mutex_lock(&lock);
            for (char *c = buf; n > 0 && c < buf + n; c += sizeof(struct inotify_event) + ((struct inotify_event *)c)->len) {
                struct inotify_event *ev = (struct inotify_event *)c;

                if (ev->len && ev->name[0] != '.')
                    device_changed(ev->name, (ev->mask & (IN_CLOSE_WRITE | IN_MOVED_TO)) != 0);
            }
            pthread_mutex_unlock(&lock);
        }
    }
    return NULL;
}

/* With the lock held: the X connection and the thread that delivers, made on the first call. */
static int start(void)
{
    pthread_t t;
    DIR *d;
    struct dirent *de;
    const char *tmp = getenv("TMPDIR");

    if (dpy)
        return 1;
    for (uintptr_t a = 0x10000000; !broadcasts && a < 0x80000000; a += 0x10000000) {
        void *p = mmap((void *)a, 32 * sizeof *broadcasts, PROT_READ | PROT_WRITE, MAP_PRIVATE | MAP_ANONYMOUS, -1, 0);

        if (p != MAP_FAILED && (uintptr_t)p + 32 * sizeof *broadcasts <= 0x80000000)
            broadcasts = p;
        else if (p != MAP_FAILED)
            munmap(p, 32 * sizeof *broadcasts);
    }
    if (!broadcasts || (dpy = XOpenDisplay(NULL)) == NULL)
        return 0;
    post = XInternAtom(dpy, "_SWF_PostMessageAtom", False);
    snprintf(dir, sizeof dir, "%s/devinterfaces", tmp && *tmp ? tmp : "/tmp");
    mkdir(dir, 0777);
    watch = inotify_init1(IN_NONBLOCK | IN_CLOEXEC);
    inotify_add_watch(watch, dir, IN_CLOSE_WRITE | IN_MOVED_TO | IN_DELETE | IN_MOVED_FROM);
    /* What is already present was there before any window registered: it is not announced. */
    if ((d = opendir(dir)) != NULL) {
        while ((de = readdir(d)) != NULL)
            if (de->d_name[0] != '.')
                device_changed(de->d_name, 1);
        closedir(d);
    }
    pthread_create(&t, NULL, deliver, NULL);
    return 1;
}

static int on_grab_error(Display *d, XErrorEvent *e)
{
    grab_failed = 1;
    return 0;
}

static void ungrab(struct hotkey *h)
{
    for (int i = 0; i < 4; i++)
        XUngrabKey(dpy, h->code, h->xmods | lockmasks[i], DefaultRootWindow(dpy));
}

/* Fails, as on Windows, when the id or the key is already registered, or another client has it. */
int RegisterHotKey(void *hwnd, int id, unsigned int modifiers, unsigned int vk)
{
    struct hotkey h = { (unsigned long)hwnd, id, modifiers, vk, 0, 0 };
    int (*old)(Display *, XErrorEvent *);
    int ok = 0;

    pthread_mutex_lock(&lock);
    if (vk < VK_F1 || vk > VK_F24 || nhotkeys == 64 || !start())
        goto out;
    h.xmods = (modifiers & 1 ? Mod1Mask : 0) | (modifiers & 2 ? ControlMask : 0) |
              (modifiers & 4 ? ShiftMask : 0) | (modifiers & 8 ? Mod4Mask : 0);
    h.code = XKeysymToKeycode(dpy, XK_F1 + (vk - VK_F1));
    for (int i = 0; i < nhotkeys; i++)
        if ((hotkeys[i].hwnd == h.hwnd && hotkeys[i].id == id) ||
            (hotkeys[i].code == h.code && hotkeys[i].xmods == h.xmods))
            goto out;
    grab_failed = 0;
    old = XSetErrorHandler(on_grab_error);
    for (int i = 0; i < 4; i++)
        XGrabKey(dpy, h.code, h.xmods | lockmasks[i], DefaultRootWindow(dpy), False, GrabModeAsync, GrabModeSync);
    XSync(dpy, False);
    XSetErrorHandler(old);
    if (grab_failed)
        ungrab(&h);
    else
        hotkeys[nhotkeys++] = h;
    XFlush(dpy);
    ok = !grab_failed;
out:
    pthread_mutex_unlock(&lock);
    return ok;
}

int UnregisterHotKey(void *hwnd, int id)
{
    int ok = 0;

    pthread_mutex_lock(&lock);
    for (int i = 0; i < nhotkeys; i++)
        if (hotkeys[i].hwnd == (unsigned long)hwnd && hotkeys[i].id == id) {
            ungrab(&hotkeys[i]);
            XFlush(dpy);
            hotkeys[i] = hotkeys[--nhotkeys];
            ok = 1;
            break;
        }
    pthread_mutex_unlock(&lock);
    return ok;
}

/* filter is a DEV_BROADCAST_DEVICEINTERFACE: its class GUID is at offset 12. */
void *RegisterDeviceNotificationW(void *recipient, void *filter, unsigned int flags)
{
    const uint8_t *g = (const uint8_t *)filter + 12;
    struct notification *n;
    void *handle = NULL;

    pthread_mutex_lock(&lock);
    if (nnotifications < 16 && start()) {
        n = &notifications[nnotifications];
        n->hwnd = (unsigned long)recipient;
        memcpy(n->guid, g, 16);
        snprintf(n->cls, sizeof n->cls, "{%08x-%04x-%04x-%02x%02x-%02x%02x%02x%02x%02x%02x}",
                 *(const uint32_t *)g, *(const uint16_t *)(g + 4), *(const uint16_t *)(g + 6),
                 g[8], g[9], g[10], g[11], g[12], g[13], g[14], g[15]);
        handle = (void *)(intptr_t)++nnotifications;
    }
    pthread_mutex_unlock(&lock);
    return handle;
}

void *RegisterDeviceNotification(void *recipient, void *filter, unsigned int flags)
{
    return RegisterDeviceNotificationW(recipient, filter, flags);
}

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
