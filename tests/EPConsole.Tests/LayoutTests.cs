/*
 * Checks how the form arranges bank inputs and panels. Dropping a file fills the three bank boxes
 * and ticks and decides whether the bank 1/2 panel shows. The bank-switch and expand-console
 * buttons resize panels and move the console to points the form keeps in private fields. Banks and
 * Mapped read state on the UI thread. Mapped goes through Mono's internal Hwnd by reflection to
 * tell whether a panel's X window is actually mapped.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace EPConsole.Tests
{
    public class LayoutTests
    {
        static void Drop(FormHost h, string file)
        {
            DataObject data = new DataObject(DataFormats.FileDrop, new[] { file });
            // The drop handler is called directly with a one-path FileDrop list, without any
            // DragEnter step.
            h.Call("MainForm_DragDrop", null, new DragEventArgs(data, 0, 0, 0, DragDropEffects.Link, DragDropEffects.Link));
        }

        /// <summary>Each bank's file name and tick, then whether the bank 1/2 panel is to show.</summary>
        static string Banks(FormHost h)
        {
            return Ui.Run(() =>
            {
                string s = "";
                for (int b = 0; b < 3; b++)
                    s += Path.GetFileName(h.Get<TextBox>("Bank" + b + "TextBox").Text) + (h.Get<CheckBox>("Bank" + b + "CheckBox").Checked ? "+ " : "- ");
                return s + h.Get("_showbank12Panel");
            });
        }

        /// <summary>Whether Mono has mapped the control's X window, so that it is drawn.</summary>
        static bool Mapped(Control c)
        {
            Type hwnd = typeof(Control).Assembly.GetType("System.Windows.Forms.Hwnd");
            object o = hwnd.GetMethod("ObjectFromHandle").Invoke(null, new object[] { c.Handle });
            return (bool)hwnd.GetProperty("Mapped", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(o);
        }

        [Fact]
        public void DroppedBankFileFillsItsSiblingsAndAHexFileClearsThem()
        {
            string d = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;
            // Every file holds only an end record, which is enough to be loaded.
            foreach (string n in new[] { "x.H00", "x.H01", "x.H02", "y.HEX" })
                File.WriteAllText(Path.Combine(d, n), ":00000001FF\n");
            try
            {
                using (FormHost h = new FormHost())
                {
                    // Dropping bank 1's file also fills banks 0 and 2 from the same base name and
                    // shows the panel.
                    Drop(h, Path.Combine(d, "x.H01"));
                    Assert.Equal("x.H00+ x.H01+ x.H02+ True", Banks(h));
                    Drop(h, Path.Combine(d, "y.HEX"));
                    // A .HEX file goes to bank 0 and empties and unticks banks 1 and 2, hiding the
                    // panel.
                    Assert.Equal("y.HEX+ - - False", Banks(h));
                }
            }
            finally
            {
                Directory.Delete(d, true);
            }
        }

        [Fact]
        public void BankPanelAndExpandedConsoleTakeTheirPlaces()
        {
            using (FormHost h = new FormHost())
            {
                Panel bank0 = h.Get<Panel>("Bank0Panel"), bank12 = h.Get<Panel>("Bank12Panel"), console = h.Get<Panel>("ConsolePanel");
                int b0 = h.Get<Size>("_szBank0Panel").Height, b12 = h.Get<Size>("_szBank12Panel").Height;
                // under0 is where the console sits when the bank 1/2 panel is hidden, under12 is
                // its place below that panel, and top is the first panel's place.
                Point under0 = h.Get<Point>("_ptBank12Panel"), under12 = h.Get<Point>("_ptConsolePanel"), top = h.Get<Point>("_ptBank0Panel");
                // Panel heights, the console's place, and whether the bank 1/2 panel is mapped.
                Func<string> layout = () => Ui.Run(() => bank0.Height + " " + bank12.Height + " " + console.Location + " " + Mapped(bank12));
                // The first layout may come late, after Shown, so the test waits for it before
                // pressing any button.
                Ui.WaitFor(() => console.Location == under0, 10000, "the first layout");

                h.Call("BankSwitchToolButton_Click");
                Assert.Equal(b0 + " " + b12 + " " + under12 + " True", layout());
                h.Call("ExpandConsoleToolButton_Click");
                // Expanding sets both bank panels to height 0, moves the console to the top and
                // unmaps the bank 1/2 panel.
                Assert.Equal("0 0 " + top + " False", layout());
                h.Call("ExpandConsoleToolButton_Click");
                h.Call("BankSwitchToolButton_Click");
                // Collapsing and switching back leaves the bank 1/2 panel at 0 and unmapped, with
                // the console under bank 0.
                Assert.Equal(b0 + " 0 " + under0 + " False", layout());
            }
        }
    }
}
