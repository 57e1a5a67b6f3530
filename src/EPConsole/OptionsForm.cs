// PLACEHOLDER (to be written by the options helper)
using System.Windows.Forms;
namespace EPConsole
{
    public class OptionsForm : Form
    {
        public OptionsForm(Options o) { }
        public void GetOption(ref Options o) { }
    }
    public class AboutBox : Form { }
}
