/*
 * Stand-in for the parts of Windows' user32.dll that the program calls. Built into
 * libuser32.dll.so, which Mono finds for "user32.dll". Hot keys and device notifications are
 * accepted and reported as registered; no message is ever delivered from here.
 */
#include <stdint.h>

int RegisterHotKey(void *hwnd, int id, unsigned int modifiers, unsigned int vk) { return 1; }

int UnregisterHotKey(void *hwnd, int id) { return 1; }

void *RegisterDeviceNotificationW(void *recipient, void *filter, unsigned int flags) { return (void *)1; }

void *RegisterDeviceNotification(void *recipient, void *filter, unsigned int flags) { return (void *)1; }
