/*
 * Runs Program, Verify, Read and Cancel through MainForm's toolbar handlers against a StandIn on
 * /dev/ttyS95 started with --loader and a command set. Each test builds Intel HEX files in its own
 * temp folder with Hex and picks the port with Open. It then fills the bank text boxes and checks,
 * calls a handler, waits for the host to go idle and checks the status text. Read-back files are
 * parsed into 64 KiB images filled with 0xFF and compared with the source file's image, after
 * blanking the ranges the part does not hold. Other tests close the form or cancel mid-run and
 * check that the port ends up closed.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Xunit;

namespace EPConsole.Tests
{
    /// <summary>
    /// Program, Verify, Read and Cancel through MainForm against the serial stand-in in its loader.
    /// </summary>
    public class ProgramTests : IDisposable
    {
        const string Port = "/dev/ttyS95";
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own empty folder named
        /// by a new GUID, and Dispose deletes it with its files.
        /// </summary>
        readonly string d = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;

        public void Dispose() { Directory.Delete(d, true); }

        static FormHost Open()
        {
            FormHost h = new FormHost();
            Ui.Run(() => h.Get<ToolStripComboBox>("PortSelector").SelectedItem = Port);
            return h;
        }

        /// <summary>A HEX file with one 16-byte record at each address.</summary>
        static string Hex(string path, params int[] addrs)
        {
            StringBuilder sb = new StringBuilder();
            foreach (int a in addrs)
            {
                // The checksum starts as length 16 plus the address's high and low bytes, kept mod
                // 256. For a = 0x0000 the data bytes are 0 to 15, so the sum is 16 + 120 = 136 =
                // 0x88 and the checksum written is 0x78.
                byte sum = (byte)(16 + (a >> 8) + a);
                sb.AppendFormat(":10{0:X4}00", a);
                for (int i = 0; i < 16; i++)
                {
                    // The data depends on the address: a = 0x7600 gives 1888 * 3 = 5664, whose low
                    // byte is 0x20, so the first byte is 0x20. Records at different addresses hold
                    // different bytes, so a block at the wrong address would not match.
                    byte b = (byte)(a / 16 * 3 + i);
                    sb.Append(b.ToString("X2"));
                    sum += b;
                }
                // Two's complement of the sum, so all bytes of the record add to zero mod 256.
                sb.AppendLine(((byte)-sum).ToString("X2"));
            }
            // The end-of-file record closes every file.
            File.WriteAllText(path, sb + ":00000001FF\n");
            return path;
        }

        static byte[] Image(IFilePaser p, string file)
        {
            // Starts from 0xFF in all 64 KiB, so addresses no record covers compare as 0xFF; the
            // start and length the parser reports are not used.
            byte[] buf = new byte[0x10000];
            for (int i = 0; i < buf.Length; i++) buf[i] = 0xFF;
            uint s, l;
            p.read(file, buf, out s, out l);
            return buf;
        }

        static void Run(FormHost h, string op, string file)
        {
            Ui.Run(() =>
            {
                h.Get<TextBox>("Bank0TextBox").Text = file;
                h.Get<CheckBox>("Bank0CheckBox").Checked = true;
            });
            h.Call(op);
            h.WaitIdle(20000);
        }

        static void Read(FormHost h, string path, int filter)
        {
            // Answers the Read handler's save dialog with the given path and filter index; the
            // callers pass 1 with .HEX, 2 with .bin and 3 with .txt names.
            h.AnswerFileDialog("ReadToolButton_Click", "SaveFileDialog", path, filter);
            h.WaitIdle(20000);
            Assert.Matches("^Read .*OK!", h.Status);
        }

        /// <summary>3A's byte-by-byte read is checked by the verify; its 64 KiB read back is too slow.</summary>
        [Theory]
        [InlineData("3A", "", false)]
        [InlineData("3B", "", true)]
        [InlineData("3D", "", true)]
        [InlineData("3C", "", true)]
        [InlineData("3C", "--silent", true)]
        public void ProgramVerifiesAndReadsBackEachSet(string set, string extra, bool readBack)
        {
            using (new StandIn(Port, "--loader --set " + set + " " + extra))
            using (FormHost h = Open())
            {
                // With Auto Verify on, a good run ends with "Program and Verify".
                h.Get<Options>("_option").AutoVerify = true;
                // 0x7800 is past 3D's last address 0x77FF.
                string hex = Hex(Path.Combine(d, "a.HEX"), 0x7600, 0x7800);
                Run(h, "ProgramToolButton_Click", hex);
                Assert.StartsWith("Program and Verify BANK0 OK!", h.Status);
                if (!readBack)
                    return;
                Read(h, Path.Combine(d, "r.bin"), 2);
                byte[] want = Image(new HexFile(), hex);
                // 3D reads back only 0x8000 bytes, so the expected image is cut there, and the
                // record at 0x7800, beyond the part, reads back as 0xFF.
                if (set == "3D")
                {
                    Array.Resize(ref want, 0x8000);
                    for (int i = 0x7800; i < 0x8000; i++) want[i] = 0xFF;
                }
                Assert.Equal(want, File.ReadAllBytes(Path.Combine(d, "r.bin")));
            }
        }

        [Fact]
        public void ThreeBankPartSkipsReservedRangesAndReadsIntoThreeFiles()
        {
            using (new StandIn(Port, "--loader --set 3C --id EPF035"))
            using (FormHost h = Open())
            {
                h.Get<Options>("_option").AutoVerify = true;
                string[] f = {
                    Hex(Path.Combine(d, "p.H00"), 0x6E00, 0x7000),
                    Hex(Path.Combine(d, "p.H01"), 0x7E00, 0x8000),
                    Hex(Path.Combine(d, "p.H02"), 0x1000, 0x8200) };
                Ui.Run(() =>
                {
                    // Bank n gets the file p.H0n and is checked.
                    for (int b = 0; b < 3; b++)
                    {
                        h.Get<TextBox>("Bank" + b + "TextBox").Text = f[b];
                        h.Get<CheckBox>("Bank" + b + "CheckBox").Checked = true;
                    }
                });
                h.Call("ProgramToolButton_Click");
                h.WaitIdle(20000);
                Assert.StartsWith("Program and Verify BANK0 BANK1 BANK2 OK!", h.Status);
                Read(h, Path.Combine(d, "r.HEX"), 1);
                for (int b = 0; b < 3; b++)
                {
                    byte[] want = Image(new HexFile(), f[b]);
                    // Blanks what the part does not keep: 0x7000 to 0x7FFF in bank 0, and 0x0000
                    // to 0x7FFF in banks 1 and 2. Bank 0 thus keeps only its 0x6E00 record, bank 1
                    // only 0x8000 and bank 2 only 0x8200.
                    for (int i = b == 0 ? 0x7000 : 0; i < 0x8000; i++) want[i] = 0xFF;
                    // Reading three banks into r.HEX gives one file per bank, r.H00 to r.H02.
                    Assert.Equal(want, Image(new HexFile(), Path.Combine(d, "r.H0" + b)));
                }
            }
        }

        [Fact]
        public void VerifyMismatchReportsTheBlockAddress()
        {
            using (new StandIn(Port, "--loader --set 3C"))
            using (FormHost h = Open())
            {
                // Off, so Program runs alone and the two Verify runs can be checked by themselves.
                h.Get<Options>("_option").AutoVerify = false;
                Run(h, "ProgramToolButton_Click", Hex(Path.Combine(d, "a.HEX"), 0x0000, 0x0200));
                Assert.StartsWith("Program BANK0 OK!", h.Status);
                Run(h, "VerifyToolButton_Click", Path.Combine(d, "a.HEX"));
                Assert.StartsWith("Verify BANK0 OK!", h.Status);
                Run(h, "VerifyToolButton_Click", Hex(Path.Combine(d, "b.HEX"), 0x0000, 0x0210));
                // b.HEX has no record at 0x0200, so its byte there is the 0xFF fill while the part
                // holds a.HEX's data; the first differing block is at 512 = 0x200, index 0.
                Assert.StartsWith("Verify Error,Address:512,idx:0,Write:FF,", h.Status);
            }
        }

        [Theory]
        [InlineData("r.HEX", 1)]
        [InlineData("r.txt", 3)]
        public void ReadWritesTheChosenFormat(string name, int filter)
        {
            using (new StandIn(Port, "--loader --set 3C"))
            using (FormHost h = Open())
            {
                string hex = Hex(Path.Combine(d, "a.HEX"), 0x0100, 0x0400);
                Run(h, "ProgramToolButton_Click", hex);
                Assert.Contains("OK!", h.Status);
                Read(h, Path.Combine(d, name), filter);
                // Filter 1 is parsed as HEX and filter 3 as text; either must give the image of
                // the programmed file.
                IFilePaser p = filter == 1 ? new HexFile() : (IFilePaser)new TextFile();
                Assert.Equal(Image(new HexFile(), hex), Image(p, Path.Combine(d, name)));
            }
        }

        /// <summary>The form stays until the worker has stopped and closed its port.</summary>
        [Fact]
        public void ClosingWhileTheConsoleOrAProgramRunsCancelsItThenCloses()
        {
            using (new StandIn(Port, "--loader --set 3A"))
            {
                foreach (string op in new[] { "StartConsoleToolButton_Click", "ProgramToolButton_Click" })
                {
                    FormHost h = Open();
                    // Records at 0x0000 and 0xEE00 on the byte-by-byte 3A set keep the run going
                    // long enough to close the form while the port is open.
                    string hex = Hex(Path.Combine(d, "a.HEX"), 0x0000, 0xEE00);
                    Ui.Run(() =>
                    {
                        h.Get<TextBox>("Bank0TextBox").Text = hex;
                        h.Get<CheckBox>("Bank0CheckBox").Checked = true;
                    });
                    h.Call(op);
                    // The console's port, or the one RS232FC holds for the Program.
                    System.IO.Ports.SerialPort sp = null;
                    Ui.WaitFor(() =>
                    {
                        object fc = h.Get("_fc");
                        // While a Program runs, the port is the _sp field of _fc; otherwise the
                        // host's own _sp is read.
                        sp = (System.IO.Ports.SerialPort)(fc == null ? h.Get("_sp") : fc.GetType().GetField("_sp", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(fc));
                        return sp != null && sp.IsOpen;
                    }, 10000, "the port");
                    Assert.True(Ui.Run(() =>
                    {
                        // Close must be held off at first: the form stays visible with the
                        // worker's cancel pending, and is disposed only after the worker ends.
                        h.Form.Close();
                        return h.Form.Visible && h.Get<BackgroundWorker>("BackgroundWorker").CancellationPending;
                    }));
                    Ui.WaitFor(() => h.Form.IsDisposed, 20000, "the form to close");
                    // The port taken before Close must be closed once the form is gone.
                    Assert.False(sp.IsOpen);
                }
            }
        }

        /// <summary>
        /// A log file, bank file or read-back file that cannot be opened ends the console, Program
        /// or Read with its error, and the port is closed.
        /// </summary>
        [Fact]
        public void AFileErrorEndsTheRunAndClosesThePort()
        {
            string hex = Hex(Path.Combine(d, "a.HEX"), 0x0000);
            using (StandIn s = new StandIn(Port, "--loader --set 3C"))
            using (FormHost h = Open())
            {
                // Turns on saving of received data, so starting the console opens the log file
                // named after the port.
                h.Get<Options>("_option").IsSaveRx = true;
                // The log file is locked during a console run and the bank file during a Program
                // run, each with FileShare.None, so the run cannot open it and its status must
                // name that file.
                foreach (string file in new[] { Port + "_log.txt", hex })
                {
                    // Held by another writer, as by an editor.
                    using (new FileStream(file, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None))
                        Run(h, file == hex ? "ProgramToolButton_Click" : "StartConsoleToolButton_Click", hex);
                    Assert.Contains(file, h.Status);
                    // After the failure the port must no longer be held.
                    Assert.False(s.HeldOpen(), file);
                }
                File.Delete(Port + "_log.txt");
                // No file can be created under /proc/self, so Read must fail on this path and
                // report it.
                h.AnswerFileDialog("ReadToolButton_Click", "SaveFileDialog", "/proc/self/r.bin", 2);
                h.WaitIdle(20000);
                Assert.Contains("/proc/self/r.bin", h.Status);
                Assert.False(s.HeldOpen());
            }
        }

        /// <summary>Each report reaches the UI, however late the UI takes them.</summary>
        [Fact]
        public void ReportsQueuedWhileTheUiIsBusyKeepTheirOwnText()
        {
            using (new StandIn(Port, "--loader --set 3C"))
            using (FormHost h = Open())
            {
                Ui.Run(() =>
                {
                    h.Get<TextBox>("Bank0TextBox").Text = Hex(Path.Combine(d, "a.HEX"), 0x0000);
                    h.Get<CheckBox>("Bank0CheckBox").Checked = true;
                    h.Call("ProgramToolButton_Click");
                    // Program starts on the UI thread, which then sleeps 3 s, so the worker's
                    // reports queue until the UI is free; each must still show its own text.
                    System.Threading.Thread.Sleep(3000);
                });
                h.WaitIdle(20000);
                Assert.Contains("OK!", h.Status);
                // With no --id given, the MCU ID shown must be EPF011 after the queued reports are
                // handled.
                Assert.Equal("EPF011", Ui.Run(() => h.Get<ToolStripStatusLabel>("MCUIDStatusBar").Text));
            }
        }

        [Fact]
        public void CancelStopsALongRead()
        {
            using (new StandIn(Port, "--loader --set 3A"))
            using (FormHost h = Open())
            {
                h.AnswerFileDialog("ReadToolButton_Click", "SaveFileDialog", Path.Combine(d, "r.bin"), 2);
                // Cancel is sent only after the Read reports a block, so it stops a read that is
                // under way.
                Ui.WaitFor(() => h.Status.StartsWith("Read Bank:0,Block:"), 10000, "the read");
                h.Call("CnacelToolButton_Click");
                h.WaitIdle(10000);
                Assert.StartsWith(Msg.GetStr(MsgId.CANCEL), h.Status);
            }
        }
    }
}
