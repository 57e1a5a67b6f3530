/*
 * Drives MainForm's Options dialog, a Program run with no bank chosen, and the About box through a
 * FormHost, reading private fields by reflection. Open posts a toolbar handler and polls
 * Application.OpenForms for a visible dialog of the wanted type. The test then changes that
 * dialog's controls on the UI thread through Ui.Run. The options test also checks the stored user
 * settings and a second FormHost, and resets the settings afterwards.
 */
using System.Configuration;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace EPConsole.Tests
{
    public class OptionsTests
    {
        /// <summary>
        /// Reads a private instance field by name; a wrong name makes GetField return null and the
        /// GetValue call throw, so a renamed control fails the test at once.
        /// </summary>
        static T F<T>(object o, string field)
        {
            return (T)o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);
        }

        /// <summary>Properties.Settings.Default (internal).</summary>
        static ApplicationSettingsBase Settings
        {
            // The Settings class is internal to the application assembly, so it is found by name
            // and its static Default property is read with a null target.
            get { return (ApplicationSettingsBase)typeof(MainForm).Assembly.GetType("EPConsole.Properties.Settings").GetProperty("Default").GetValue(null); }
        }

        /// <summary>Runs a toolbar handler that shows a dialog and waits for the dialog.</summary>
        static T Open<T>(FormHost host, string handler) where T : Form
        {
            T dlg = null;
            // Posted rather than run, so the test thread can keep polling while the handler's
            // dialog is open; the poll gives up after 10000 ms, naming the dialog type.
            Ui.Post(() => host.Call(handler));
            Ui.WaitFor(() => (dlg = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible)) != null, 10000, typeof(T).Name);
            return dlg;
        }

        [Fact]
        public void OptionsApplyAndAreLoadedAgainAtNextStart()
        {
            try
            {
                using (FormHost host = new FormHost())
                {
                    OptionsForm dlg = Open<OptionsForm>(host, "OptionsToolButton_Click");
                    Ui.Run(() =>
                    {
                        F<CheckBox>(dlg, "AutoProgramCheckBox").Checked = true;
                        F<Label>(dlg, "RxSampleLabel").BackColor = Color.Green;
                        F<Button>(dlg, "OKButton").PerformClick();
                    });
                    Ui.WaitFor(() => !dlg.Visible, 10000, "the dialog to close");
                    Assert.Equal(Color.Green, Ui.Run(() => host.Get<RichTextBox>("CharRichTextBox").BackColor));
                    Assert.True(host.Get<Options>("_option").AutoProgram);
                }
                // Reload drops the in-memory values and reads the stored ones, so these asserts
                // show that the OK click saved the settings and did not only change them.
                Settings.Reload();
                Assert.Equal(true, Settings["AutoProgram"]);
                Assert.Equal(Color.Green, Settings["BGColor"]);
                // A fresh host builds a new MainForm, whose _option must load the saved values.
                using (FormHost next = new FormHost())
                {
                    Options o = next.Get<Options>("_option");
                    Assert.True(o.AutoProgram);
                    Assert.Equal(Color.Green, o.BGColor);
                }
            }
            finally
            {
                // Reset restores the defaults and Save writes them, so the green background and
                // AutoProgram do not carry into later tests even when an assert above failed.
                Settings.Reset();
                Settings.Save();
            }
        }

        [Fact]
        public void ProgramWithNoBankCheckedShowsItsError()
        {
            using (FormHost host = new FormHost())
            {
                host.Set("portname", "/dev/ttyS90");
                Ui.Run(() =>
                {
                    // With Bank0 to Bank2 all cleared, the run must stop with the bank-select
                    // message and leave the host not Busy.
                    host.Get<CheckBox>("Bank0CheckBox").Checked = false;
                    host.Get<CheckBox>("Bank1CheckBox").Checked = false;
                    host.Get<CheckBox>("Bank2CheckBox").Checked = false;
                });
                host.Call("ProgramToolButton_Click");
                Assert.StartsWith(Msg.GetStr(MsgId.ERR_BANK_SELECT), host.Status);
                Assert.False(host.Busy);
            }
        }

        [Fact]
        public void AboutBoxShowsTitleAndVersionAndClosesWithOk()
        {
            using (FormHost host = new FormHost())
            {
                AboutBox about = Open<AboutBox>(host, "AboutToolButton_Click");
                Assembly a = typeof(MainForm).Assembly;
                Assert.Equal(a.GetCustomAttribute<AssemblyTitleAttribute>().Title, Ui.Run(() => F<Label>(about, "TitleLabel").Text));
                Assert.Contains(a.GetName().Version.ToString(), Ui.Run(() => F<Label>(about, "VersionLabel").Text));
                Ui.Run(() => F<Button>(about, "OKButton").PerformClick());
                Ui.WaitFor(() => !about.Visible, 10000, "the about box to close");
            }
        }
    }
}
