using System;
using System.Reflection;
using System.Windows.Forms;

namespace EPConsole
{
    /// <summary>
    /// Shows the title, version, copyright and description set in the assembly's attributes.
    /// </summary>
    public partial class AboutBox : Form
    {
        public AboutBox()
        {
            // InitializeComponent must run first, since it creates the labels filled in below.
            InitializeComponent();

            Assembly a = Assembly.GetExecutingAssembly();
            string title = ((AssemblyTitleAttribute)Attribute.GetCustomAttribute(a, typeof(AssemblyTitleAttribute))).Title;
            this.Text = "About " + title;
            TitleLabel.Text = title;
            VersionLabel.Text = "Version " + a.GetName().Version.ToString();
            CopyrightLabel.Text = ((AssemblyCopyrightAttribute)Attribute.GetCustomAttribute(a, typeof(AssemblyCopyrightAttribute))).Copyright;
            DescriptionTextBox.Text = ((AssemblyDescriptionAttribute)Attribute.GetCustomAttribute(a, typeof(AssemblyDescriptionAttribute))).Description;
        }
    }
}
