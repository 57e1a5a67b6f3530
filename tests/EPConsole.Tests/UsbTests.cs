/*
 * Tests FCBase.EnumPort against registry entries the tests write under HKLM, then runs a Program
 * with Auto Verify through the USB0 port. Interface adds a device-interface entry with its
 * SymbolicLink and Linked values, and Remove deletes it. The bridge test writes PortName values
 * under a USB Enum key. Each test removes what it wrote in a finally block, and Names reads one
 * column of each entry EnumPort returns.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace EPConsole.Tests
{
    public class UsbTests
    {
        const string Guid = "{a5dcbf10-6530-11d2-901f-00c04fb951ed}";
        const string Classes = @"SYSTEM\CurrentControlSet\Control\DeviceClasses\" + Guid + @"\";
        const string Bridge = @"SYSTEM\CurrentControlSet\Enum\USB\VID_177A&PID_0003\";

        /// <summary>Adds an interface entry as Windows does on arrival; returns its device path.</summary>
        static string Interface(string dev, string inst, int linked)
        {
            // The key name is the device path with each backslash turned into '#'; Linked goes
            // under #\Control and SymbolicLink under #, as separate keys.
            string link = @"\\?\USB#" + dev + "#" + inst + "#" + Guid;
            using (RegistryKey k = Registry.LocalMachine.CreateSubKey(Classes + link.Replace('\\', '#') + @"\#\Control"))
                k.SetValue("Linked", linked, RegistryValueKind.DWord);
            using (RegistryKey k = Registry.LocalMachine.CreateSubKey(Classes + link.Replace('\\', '#') + @"\#"))
                k.SetValue("SymbolicLink", link);
            return link;
        }

        static void Remove(string link)
        {
            // With false, a missing key is not an error.
            Registry.LocalMachine.DeleteSubKeyTree(Classes + link.Replace('\\', '#'), false);
        }

        static List<string> Names(int column)
        {
            List<string> l = new List<string>();
            foreach (string[,] p in FCBase.EnumPort())
                l.Add(p[0, column]);
            return l;
        }

        [Fact]
        public void EnumPortListsOnlyLinkedProgrammerInterfaces()
        {
            // Only the first entry is linked and has VID_177A, here in lower case; the second has
            // Linked 0 and the third another VID, so neither may become USB1.
            string[] links = { Interface("vid_177a&pid_ff01", "a", 1), Interface("VID_177A&PID_FF00", "b", 0),
                Interface("VID_046D&PID_C52B", "c", 1) };
            try
            {
                List<string> names = Names(0), paths = Names(1);
                Assert.Equal("USB0", names[0]);
                Assert.Equal(links[0], paths[0]);
                Assert.DoesNotContain("USB1", names);
            }
            finally
            {
                foreach (string l in links)
                    Remove(l);
            }
        }

        [Fact]
        public void BridgePortsFollowUsbAndSkipSerialPortNames()
        {
            // Needs at least one serial port name; with none, [0] throws.
            string serial = SerialPort.GetPortNames()[0];
            using (RegistryKey k = Registry.LocalMachine.CreateSubKey(Bridge + @"a\Device Parameters"))
                k.SetValue("PortName", "COM7");
            using (RegistryKey k = Registry.LocalMachine.CreateSubKey(Bridge + @"b\Device Parameters"))
                k.SetValue("PortName", serial);
            try
            {
                List<string> names = Names(0);
                Assert.Equal(0, names.IndexOf("COM7"));
                Assert.Equal("COM7", Names(1)[0]);
                // The serial port named by bridge entry b must be listed once, not again as a
                // bridge port.
                Assert.Equal(names.IndexOf(serial), names.LastIndexOf(serial));
            }
            finally
            {
                Registry.LocalMachine.DeleteSubKeyTree(Bridge, false);
            }
        }

        /// <summary>Program with Auto Verify on USB0, a stand-in started with args on /dev/ttyS96.</summary>
        static string Program(string args, bool register)
        {
            string hex = Path.GetTempFileName();
            // One byte at 0x0000, one at 0x03FF, then the end record.
            File.WriteAllText(hex, ":0100000041BE\n:0103FF0042BB\n:00000001FF\n");
            string link = null;
            try
            {
                using (new StandIn("/dev/ttyS96", args))
                {
                    if (register)
                        link = Interface("VID_177A&PID_FF00", "ttyS96", 1);
                    Ui.WaitFor(() => Names(0).Contains("USB0"), 10000, "USB0");
                    using (FormHost host = new FormHost())
                    {
                        ToolStripComboBox ports = host.Get<ToolStripComboBox>("PortSelector");
                        TextBox file = host.Get<TextBox>("Bank0TextBox");
                        CheckBox bank0 = host.Get<CheckBox>("Bank0CheckBox");
                        host.Get<Options>("_option").AutoVerify = true;
                        Ui.Run(() => { ports.SelectedItem = "USB0"; file.Text = hex; bank0.Checked = true; });
                        // With USB0 selected, the console button must be disabled.
                        Assert.False(Ui.Run(() => host.Get<ToolStripButton>("StartConsoleToolButton").Enabled));
                        host.Call("ProgramToolButton_Click");
                        host.WaitIdle(30000);
                        return host.Status;
                    }
                }
            }
            finally
            {
                File.Delete(hex);
                // The interface entry is removed only if this call added it.
                if (link != null)
                    Remove(link);
            }
        }

        [Fact]
        public void ProgramWithAutoVerifyThroughUsb0()
        {
            Assert.StartsWith("Program and Verify BANK0 OK! [", Program("--usb", false));
        }

        /// <summary>A loader that announces its command set does not echo UART_BB enter.</summary>
        [Fact]
        public void NoEchoFailsToEnterIcp()
        {
            Assert.StartsWith("Failed to enter ICP mode [", Program("--set 3A --loader", true));
        }
    }
}
