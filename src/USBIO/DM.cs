using System;
using System.Runtime.InteropServices;
using System.Text;

namespace USBIO
{
    /// <summary>
    /// Device management: the WM_DEVICECHANGE message, its broadcast structures as Windows lays
    /// them out, and RegisterDeviceNotification of user32.dll.
    /// </summary>
    public static class DM
    {
        public const int WM_DEVICECHANGE = 0x0219;
        public const int DBT_DEVICEARRIVAL = 0x8000;
        public const int DBT_DEVICEREMOVECOMPLETE = 0x8004;
        public const int DBT_DEVTYP_DEVICEINTERFACE = 0x00000005;

        [StructLayout(LayoutKind.Sequential)]
        public struct DEV_BROADCAST_DEVICEINTERFACE
        {
            public int dbcc_size;
            public int dbcc_devicetype;
            public int dbcc_reserved;
            public Guid dbcc_classguid;
            public short dbcc_name;
        }

        [StructLayout(LayoutKind.Sequential)]
        public class DEV_BROADCAST_HDR
        {
            public int dbch_size;
            public int dbch_devicetype;
            public int dbch_reserved;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct DEV_BROADCAST_DEVICEINTERFACE_1
        {
            public int dbcc_size;
            public int dbcc_devicetype;
            public int dbcc_reserved;
            public Guid dbcc_classguid;
            // 255 UTF-16 chars, marshalled as bytes: Mono reads a char array as UTF-8 whatever
            // the CharSet, which garbles the name.
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2 * 255)]
            byte[] name;

            public char[] dbcc_name { get { return Encoding.Unicode.GetChars(name); } }
        }

        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern IntPtr RegisterDeviceNotification(IntPtr hRecipient, IntPtr NotificationFilter, UInt32 Flags);
    }
}
