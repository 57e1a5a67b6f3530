/*
 * Exercises the serial console end to end. Each test starts a StandIn process on Port, builds a
 * FormHost with an Options object it keeps, starts the console, and feeds keystrokes through the
 * CHAR view's KeyPress handler. It then polls the UI thread for echoed text, status messages or
 * worker state. Open must come before Start, because Open installs the Options and selects Port,
 * and tests change fields of o after Open, before starting. Disposing the host ends any running
 * worker, so each test leaves the form idle for the next one.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Xunit;

namespace EPConsole.Tests
{
    public class ConsoleTests
    {
        /// <summary>
        /// Also the prefix of the receive log path, Port + "_log.txt", that the first test reads
        /// and deletes.
        /// </summary>
        const string Port = "/dev/ttyS93";

        /// <summary>A form on Port with default options, saving and operation times off.</summary>
        static FormHost Open(out Options o)
        {
            FormHost host = new FormHost();
            o = new Options();
            o.IsSaveRx = o.IsDisplayOperationTime = false;
            // The form gets the test's own object through the private field, so later changes to o
            // reach the form without any setter.
            host.Set("_option", o);
            Ui.Run(() => host.Get<ToolStripComboBox>("PortSelector").SelectedItem = Port);
            return host;
        }

        static void Start(FormHost host)
        {
            host.Call("StartConsoleToolButton_Click");
            // The start handler returns before the console runs, so the wait uses the Stop button
            // becoming enabled as the sign that the console is up.
            Ui.WaitFor(() => host.Get<ToolStripButton>("StopConsoleToolButton").Enabled, 30000, "the console");
        }

        /// <summary>Keys typed into the CHAR view, all queued before the console sends any.</summary>
        static void Type(FormHost host, string keys)
        {
            // All keys go through in one Invoke, so the UI thread handles every KeyPress call
            // before any other queued message, such as an echo, can run.
            Ui.Run(() =>
            {
                foreach (char c in keys)
                    host.Call("CharRichTextBox_KeyPress", null, new KeyPressEventArgs(c));
            });
        }

        /// <summary>
        /// Only timestamps that follow a newline are removed: "a\n[12:34:56:789] b" becomes "ab",
        /// but a timestamp at the very start of the text stays.
        /// </summary>
        static string NoTimes(string s) { return Regex.Replace(s, @"\n\[\d\d:\d\d:\d\d:\d{3}\] ", ""); }

        [Fact]
        public void TypedKeysGoOutAndTheEchoShowsInBothViewsInTheOptionsStyleAndInTheLog()
        {
            using (new StandIn(Port, ""))
            using (FormHost host = Open(out Options o))
            {
                RichTextBox chr = host.Get<RichTextBox>("CharRichTextBox"), hex = host.Get<RichTextBox>("HexRichTextBox");
                // These are set after Open and before Start, on the same object the form holds.
                o.IsDisplayTx = o.IsSaveRx = o.IsSaveTx = o.IsDisplayTime = true;
                o.RxColor = Color.Green;
                o.RxFont = new Font("Courier New", 12F, FontStyle.Bold);
                Start(host);
                // Transmit has to be on before typing; the second test does the same by clicking
                // the EnableTx button.
                host.Call("CheckHotKey", 108); // Alt+F8: Enable Tx
                Type(host, "hi");
                // The view shows both the sent "hi" and the echoed "hi", with timestamps stripped
                // because IsDisplayTime is on.
                Ui.WaitFor(() => NoTimes(chr.Text) == "hihi", 30000, "the echo");
                host.Call("StopConsoleToolButton_Click");
                // The log is read only after the worker has ended, once the console run is over.
                host.WaitIdle(30000);
                string log = File.ReadAllText(Port + "_log.txt");
                File.Delete(Port + "_log.txt");

                // The log holds no timestamps and has both directions, because IsSaveRx and
                // IsSaveTx are both set.
                Assert.Equal("hihi", log);
                // Each byte appears as two hex digits and a space: 'h' is 68 and 'i' is 69, so
                // four bytes give twelve characters.
                Assert.Equal("68 69 68 69 ", NoTimes(hex.Text));
                Ui.Run(() =>
                {
                    // The first character is the sent text, drawn blue; the last is received text,
                    // drawn in RxColor with the bold RxFont.
                    chr.Select(0, 1);
                    Assert.Equal(Color.Blue, chr.SelectionColor);
                    chr.Select(chr.TextLength - 1, 1);
                    Assert.Equal(Color.Green, chr.SelectionColor);
                    Assert.True(chr.SelectionFont.Bold);
                    // The first timestamp followed by 'h' is found, and its '[' must be red.
                    Match m = Regex.Match(chr.Text, @"\[\d\d:\d\d:\d\d:\d{3}\] h");
                    Assert.True(m.Success, chr.Text);
                    chr.Select(m.Index, 1);
                    Assert.Equal(Color.Red, chr.SelectionColor);
                });
            }
        }

        /// <summary>
        /// '!' sends the target to its loader, whose set-3C markers ('<') end the console; Program
        /// runs on bank 0 and the console starts again, cleared. Verify then stops it and runs.
        /// </summary>
        [Fact]
        public void MarkerRunProgramsAndRestartsTheConsole()
        {
            string file = Path.GetTempFileName();
            // Holds one data record and an end record. The data record has count 01, address 0000,
            // type 00 and data 41; its checksum BE is the two's complement of 01+41=42.
            File.WriteAllText(file, ":0100000041BE\n:00000001FF\n");
            using (new StandIn(Port, "--set 3C"))
            using (FormHost host = Open(out Options o))
            {
                RichTextBox chr = host.Get<RichTextBox>("CharRichTextBox");
                // AutoProgram lets the markers start Program; the other two options restart the
                // console afterwards and clear it.
                o.AutoProgram = o.AutoStartConsole = o.AutoClearConsole = true;
                Ui.Run(() =>
                {
                    host.Get<TextBox>("Bank0TextBox").Text = file;
                    host.Get<CheckBox>("Bank0CheckBox").Checked = true;
                });
                Start(host);
                Ui.Run(() => host.Get<ToolStripButton>("EnableTx_toolStripButton").PerformClick());
                Type(host, "!");
                // The wait accepts any status ending in "OK!", and the next line then checks the
                // exact text.
                Ui.WaitFor(() => host.Status.EndsWith("OK!"), 30000, "Program");
                Assert.Equal("Program and Verify BANK0 OK!", host.Status);
                // The restart is seen as a busy worker whose _op is CONSOLE, together with an
                // empty CHAR view.
                Ui.WaitFor(() => host.Busy && host.Get("_op").ToString() == "CONSOLE" && chr.TextLength == 0, 30000, "the console again");

                host.Call("VerifyToolButton_Click");
                host.WaitIdle(30000);
                Assert.Equal("Verify BANK0 OK!", host.Status);
            }
            File.Delete(file);
        }

        /// <summary>
        /// Ten markers in a row, of any of '=', ':', '<', ';', end the console even when split
        /// across two reads; any other byte starts the count again.
        /// </summary>
        [Fact]
        public void MarkerCountCarriesAcrossReadsAndRestartsOnOtherBytes()
        {
            using (new StandIn(Port, ""))
            using (FormHost host = Open(out Options o))
            {
                RichTextBox hex = host.Get<RichTextBox>("HexRichTextBox");
                o.AutoProgram = true;
                Start(host);
                host.Call("CheckHotKey", 108);
                // Nine colons, then 'x', which resets the count, then four colons: 14 bytes, with
                // the count standing at 4 afterwards.
                Type(host, ":::::::::x::::");
                // Each byte takes three characters in the HEX view, so all 14 echoes have arrived
                // at 42 characters.
                Ui.WaitFor(() => hex.TextLength == 14 * 3, 30000, "the first echo");
                // Four markers do not end the console.
                Assert.True(host.Busy);
                // Six more markers bring the count to 4 + 6 = 10, in a separate read.
                Type(host, "<<;===");
                host.WaitIdle(30000);
                // AutoProgram is on but no bank is ticked, so ending the console leads to the
                // bank-selection error.
                Assert.Equal(Msg.GetStr(MsgId.ERR_BANK_SELECT), host.Status);
            }
        }

        [Fact]
        public void SaveWritesTheVisibleTabAsTextOrRtfAndClearEmptiesBoth()
        {
            string txt = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".txt"), rtf = Path.ChangeExtension(txt, ".rtf");
            // No StandIn is needed, because the data goes straight into the views.
            using (FormHost host = Open(out Options o))
            {
                RichTextBox chr = host.Get<RichTextBox>("CharRichTextBox"), hex = host.Get<RichTextBox>("HexRichTextBox");
                host.Call("DisplayDataToConsole", new byte[] { 0x41, 0x0A, 0x42 }, true);
                // Filter 1 with the CHAR tab showing writes plain text, "A\nB".
                host.AnswerFileDialog("SaveConsoleToolButton_Click", "SaveFileDialog", txt, 1);
                Ui.WaitFor(() => File.Exists(txt), 30000, "the txt");
                // Tab 1 shows the HEX view, and filter 2 writes it as RTF containing "41 0A 42".
                Ui.Run(() => host.Get<TabControl>("ConsoleTabControl").SelectedIndex = 1);
                host.AnswerFileDialog("SaveConsoleToolButton_Click", "SaveFileDialog", rtf, 2);
                Ui.WaitFor(() => File.Exists(rtf), 30000, "the rtf");

                Assert.Equal("A\nB", File.ReadAllText(txt));
                string r = File.ReadAllText(rtf);
                Assert.StartsWith(@"{\rtf", r);
                Assert.Contains("41 0A 42", r);
                host.Call("ClearConsoleToolButton_Click");
                // The sum is 0 only if both views are empty.
                Assert.Equal(0, Ui.Run(() => chr.TextLength + hex.TextLength));
            }
            File.Delete(txt);
            File.Delete(rtf);
        }

        [Fact]
        public void BaudOrPortChangeStopsTheConsoleAndUsbPortsOfferNone()
        {
            using (new StandIn(Port, ""))
            using (FormHost host = Open(out Options o))
            {
                ToolStripComboBox ports = host.Get<ToolStripComboBox>("PortSelector");
                ToolStripButton start = host.Get<ToolStripButton>("StartConsoleToolButton");
                Start(host);
                // A baud change must stop the console, which WaitIdle confirms by the worker
                // ending.
                Ui.Run(() => host.Get<ToolStripComboBox>("BaudRateToolComboBox").SelectedIndex = 2);
                host.WaitIdle(30000);
                Start(host);
                Ui.Run(() => { ports.Items.Add("USB0"); ports.SelectedItem = "USB0"; });
                host.WaitIdle(30000);
                Assert.False(Ui.Run(() => start.Enabled));
                Ui.Run(() => ports.SelectedItem = Port);
                Assert.True(Ui.Run(() => start.Enabled));
            }
        }
    }
}
