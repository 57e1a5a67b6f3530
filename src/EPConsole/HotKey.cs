/*
 * Declares the user32 calls that register and release a window's system-wide hot key, and the
 * message number that window then receives.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace EPConsole
{
    /// <summary>
    /// System-wide hot keys of user32.dll.
    /// </summary>
    public static class HotKey
    {
        public const int WM_HOTKEY = 0x0312;

        /// <summary>
        /// Flags lets modifiers combine bitwise, so Ctrl | Shift gives 6.
        /// </summary>
        [Flags]
        public enum KeyModifiers
        {
            None = 0,
            Alt = 1,
            Ctrl = 2,
            Shift = 4,
            WindowsKey = 8
        }

        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool RegisterHotKey(IntPtr hWnd, int id, KeyModifiers fsModifiers, Keys vk);

        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool UnregisterHotKey(IntPtr hWnd, int id);
    }
}
