/*
 * Checks that MainForm opens visible, with the StandIn port /dev/ttyS90 listed in PortSelector and
 * 57600 shown as the baud rate.
 */
using System.Windows.Forms;
using Xunit;

namespace EPConsole.Tests
{
    public class StartTests
    {
        [Fact]
        public void MainWindowOpensWithTheStandInPortListed()
        {
            using (new StandIn("/dev/ttyS90", ""))
            using (FormHost host = new FormHost())
            {
                ToolStripComboBox ports = host.Get<ToolStripComboBox>("PortSelector");
                ToolStripComboBox bauds = host.Get<ToolStripComboBox>("BaudRateToolComboBox");
                // The combo box items are read on the UI thread through Ui.Run.
                Assert.True(Ui.Run(() => ports.Items.Contains("/dev/ttyS90")));
                Assert.Equal("57600", Ui.Run(() => bauds.Text));
                Assert.True(Ui.Run(() => host.Form.Visible));
            }
        }
    }
}
