/*
 * Hands MainForm's private WndProc hand-built Windows messages, hot keys and device changes, and
 * checks the port list, status text and worker state that follow. Send invokes WndProc on the
 * calling thread, so every use runs inside Ui.Run, where the form's controls live. Device builds
 * the notification block in unmanaged memory around that call. The removal tests check state
 * twice: inside the same UI turn that started Program, and again after the worker has ended.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using USBIO;
using Xunit;

namespace EPConsole.Tests
{
    /// <summary>
    /// The tests hand WM_HOTKEY and WM_DEVICECHANGE to WndProc themselves, as Windows would send
    /// them; their stand-ins announce nothing to the forms.
    /// </summary>
    public class DeviceTests
    {
        /// <summary>
        /// Paired with the "USB0" entry in the last test's ports table; Vcom is the name announced
        /// when serial ports arrive or go.
        /// </summary>
        const string Usb0 = @"\\?\USB#Vid_177a&Pid_ff00#1#{a5dcbf10-6530-11d2-901f-00c04fb951ed}";
        const string Vcom = @"\\?\USB#Vid_177a&Pid_0003#1#{86e0d1e0-8089-11d0-9ce4-08003e301f73}";

        static void Send(FormHost h, int msg, int wparam, IntPtr lparam)
        {
            object[] args = { Message.Create(h.Form.Handle, msg, (IntPtr)wparam, lparam) };
            typeof(MainForm).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(h.Form, args);
        }

        /// <summary>
        /// WM_DEVICECHANGE with a DEV_BROADCAST_DEVICEINTERFACE_W block as Windows lays it out:
        /// size, device type, reserved, class GUID, then the UTF-16 name at offset 28.
        /// </summary>
        static void Device(FormHost h, int evt, string name)
        {
            // The 28-byte header plus room for up to 255 UTF-16 characters; both names here are
            // shorter than that.
            IntPtr p = Marshal.AllocHGlobal(28 + 2 * 255);
            Marshal.WriteInt32(p, 0, 32 + 2 * name.Length);
            Marshal.WriteInt32(p, 4, DM.DBT_DEVTYP_DEVICEINTERFACE);
            Marshal.Copy(name.ToCharArray(), 0, p + 28, name.Length);
            Send(h, DM.WM_DEVICECHANGE, evt, p);
            // The block is freed as soon as Send returns, so the form has to read it during
            // WndProc.
            Marshal.FreeHGlobal(p);
        }

        static ToolStripComboBox Ports(FormHost h) { return h.Get<ToolStripComboBox>("PortSelector"); }

        [Fact]
        public void HotKeysRunTheirButtons()
        {
            using (FormHost host = new FormHost())
            {
                // One UI turn, so a late Shown cannot reset the panels in between. Panel heights
                // are not checked: under Mono on X11 a change to or from 0 does not always hold.
                string r = Ui.Run(() =>
                {
                    // Hot key 105 sets _showbank12Panel and 111 sets _expandConsolePanel; both are
                    // read back in the same turn.
                    Send(host, HotKey.WM_HOTKEY, 105, IntPtr.Zero);
                    string s = host.Get("_showbank12Panel") + " ";
                    Send(host, HotKey.WM_HOTKEY, 111, IntPtr.Zero);
                    return s + host.Get("_expandConsolePanel");
                });
                Assert.Equal("True True", r);
            }
        }

        [Fact]
        public void ArrivalAndRemovalRebuildThePortList()
        {
            // This port exists before the form is built, so it is in the initial list and can be
            // reselected later.
            using (StandIn kept = new StandIn("/dev/ttyS94", ""))
            using (FormHost host = new FormHost())
            {
                ToolStripComboBox ports = Ports(host);
                string port = "/dev/ttyS91";
                using (new StandIn(port, ""))
                {
                    // On arrival the form rescans and selects the new port, with a status
                    // beginning with the PORT_ADD text.
                    Ui.Run(() => Device(host, DM.DBT_DEVICEARRIVAL, Vcom));
                    Assert.Equal(port, Ui.Run(() => ports.Text));
                    Assert.StartsWith(Msg.GetStr(MsgId.PORT_ADD), host.Status);
                    // The selection is moved back to the kept port before the new port's StandIn
                    // goes away.
                    Ui.Run(() => ports.SelectedItem = kept.Port);
                }
                // The removal comes after the StandIn has deleted its port, so the rebuilt list
                // drops it while the selection stays on the kept port.
                Ui.Run(() => Device(host, DM.DBT_DEVICEREMOVECOMPLETE, Vcom));
                Assert.False(Ui.Run(() => ports.Items.Contains(port)));
                Assert.Equal(kept.Port, Ui.Run(() => ports.Text));
                Assert.StartsWith(Msg.GetStr(MsgId.PROT_REMOVE), host.Status);
            }
        }

        [Fact]
        public void RemovingTheBusyVirtualComPortCancelsTheOperation()
        {
            using (FormHost host = new FormHost())
            using (StandIn s = new StandIn("/dev/ttyS91", "--loader"))
            {
                ToolStripComboBox ports = Ports(host);
                Ui.Run(() => Device(host, DM.DBT_DEVICEARRIVAL, Vcom));
                // Program is started and the port removed in one UI turn, so the worker cannot
                // finish in between; removing the busy port must request cancellation.
                Assert.True(Ui.Run(() =>
                {
                    host.Get<CheckBox>("Bank0CheckBox").Checked = true;
                    host.Call("ProgramToolButton_Click");
                    Device(host, DM.DBT_DEVICEREMOVECOMPLETE, Vcom);
                    return host.Get<BackgroundWorker>("BackgroundWorker").CancellationPending;
                }));
                host.WaitIdle(10000);
                Assert.False(Ui.Run(() => ports.Items.Contains(s.Port)));
            }
        }

        [Fact]
        public void UsbInterfaceChangeDuringAnOperationWaitsForItsEnd()
        {
            using (FormHost host = new FormHost())
            {
                string[,] fake = { { "USB0", Usb0 } };
                // Replaces the ports table with one USB entry, which InitialPortSelector(0) puts
                // into the selector.
                host.Set("ports", fake);
                host.Call("InitialPortSelector", 0);
                // While Program runs, the removal is held back: the table object is unchanged, the
                // interface name is recorded and _portStatus is REMOVE.
                bool held = Ui.Run(() =>
                {
                    host.Get<CheckBox>("Bank0CheckBox").Checked = true;
                    host.Call("ProgramToolButton_Click");
                    Device(host, DM.DBT_DEVICEREMOVECOMPLETE, Usb0);
                    return host.Busy && host.Get("ports") == fake && (string)host.Get("_interFacename") == Usb0
                        && host.Get("_portStatus").ToString() == "REMOVE";
                });
                Assert.True(held);
                host.WaitIdle(10000);
                // Once the worker ends, the held change is applied: status goes back to NONE and a
                // new table object replaces the old one.
                Assert.Equal("NONE", host.Get("_portStatus").ToString());
                Assert.NotSame(fake, host.Get("ports"));
            }
        }
    }
}
