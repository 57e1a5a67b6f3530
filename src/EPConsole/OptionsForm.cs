/*
 * Lets the user edit an Options object in a modal dialog. The constructor copies every field into
 * a check box or sample label, and the buttons change those labels through one shared colour
 * dialog and one shared font dialog. GetOption then copies the controls back into the object.
 * Nothing reaches the Options object until GetOption is called, so a caller that skips it leaves
 * the object unchanged.
 */
using System;
using System.Windows.Forms;

namespace EPConsole
{
    /// <summary>
    /// Shows the options and lets the user change them. Each sample label holds the colour and
    /// font of its kind of console text; their background is the console background colour.
    /// </summary>
    public partial class OptionsForm : Form
    {
        public OptionsForm(Options o)
        {
            InitializeComponent();

            AutoVerifyCheckBox.Checked = o.AutoVerify;
            AutoProgramCheckBox.Checked = o.AutoProgram;
            AutoStartConsoleCheckBox.Checked = o.AutoStartConsole;
            AutoClearConsoleCheckBox.Checked = o.AutoClearConsole;
            IsDisplayRxCheckBox.Checked = o.IsDisplayRx;
            IsSaveRxCheckBox.Checked = o.IsSaveRx;
            IsDisplayTxCheckBox.Checked = o.IsDisplayTx;
            IsSaveTxCheckBox.Checked = o.IsSaveTx;
            IsDisplayTimeCheckBox.Checked = o.IsDisplayTime;
            IsDisplayOperationTimeCheckBox.Checked = o.IsDisplayOperationTime;

            // Colours and fonts are kept on the sample labels rather than in fields, so the labels
            // preview the result and are also where GetOption reads the values.
            RxSampleLabel.ForeColor = o.RxColor;
            TxSampleLabel.ForeColor = o.TxColor;
            TimeSampleLabel.ForeColor = o.TimeColor;
            RxSampleLabel.BackColor = o.BGColor;
            TxSampleLabel.BackColor = o.BGColor;
            TimeSampleLabel.BackColor = o.BGColor;
            RxSampleLabel.Font = o.RxFont;
            TxSampleLabel.Font = o.TxFont;
            TimeSampleLabel.Font = o.TimeFont;
        }

        /// <summary>
        /// Copies the values the dialog holds into o.
        /// </summary>
        public void GetOption(ref Options o)
        {
            // Options is a class, so these assignments change the caller's object; ref would only
            // matter if o were reassigned, which this method never does.
            o.AutoVerify = AutoVerifyCheckBox.Checked;
            o.AutoProgram = AutoProgramCheckBox.Checked;
            o.AutoStartConsole = AutoStartConsoleCheckBox.Checked;
            o.AutoClearConsole = AutoClearConsoleCheckBox.Checked;
            o.IsDisplayRx = IsDisplayRxCheckBox.Checked;
            o.IsSaveRx = IsSaveRxCheckBox.Checked;
            o.IsDisplayTx = IsDisplayTxCheckBox.Checked;
            o.IsSaveTx = IsSaveTxCheckBox.Checked;
            o.IsDisplayTime = IsDisplayTimeCheckBox.Checked;
            o.IsDisplayOperationTime = IsDisplayOperationTimeCheckBox.Checked;

            o.RxColor = RxSampleLabel.ForeColor;
            o.TxColor = TxSampleLabel.ForeColor;
            o.TimeColor = TimeSampleLabel.ForeColor;
            // Only the received-text label's background is read; it equals the other two because
            // the constructor and BGColorButton_Click always set all three together.
            o.BGColor = RxSampleLabel.BackColor;
            o.RxFont = RxSampleLabel.Font;
            o.TxFont = TxSampleLabel.Font;
            o.TimeFont = TimeSampleLabel.Font;
        }

        private void RxColorButton_Click(object sender, EventArgs e)
        {
            // The shared dialog is seeded with the current colour so it opens on it; on Cancel the
            // label keeps its colour.
            ColorDialog.Color = RxSampleLabel.ForeColor;
            if (ColorDialog.ShowDialog() == DialogResult.OK)
                RxSampleLabel.ForeColor = ColorDialog.Color;
        }

        private void TxColorButton_Click(object sender, EventArgs e)
        {
            ColorDialog.Color = TxSampleLabel.ForeColor;
            if (ColorDialog.ShowDialog() == DialogResult.OK)
                TxSampleLabel.ForeColor = ColorDialog.Color;
        }

        private void TimeColorButton_Click(object sender, EventArgs e)
        {
            ColorDialog.Color = TimeSampleLabel.ForeColor;
            if (ColorDialog.ShowDialog() == DialogResult.OK)
                TimeSampleLabel.ForeColor = ColorDialog.Color;
        }

        private void BGColorButton_Click(object sender, EventArgs e)
        {
            // One background is read because all three labels share it, and a chosen colour is
            // written to all three to keep them equal.
            ColorDialog.Color = RxSampleLabel.BackColor;
            if (ColorDialog.ShowDialog() == DialogResult.OK)
            {
                RxSampleLabel.BackColor = ColorDialog.Color;
                TxSampleLabel.BackColor = ColorDialog.Color;
                TimeSampleLabel.BackColor = ColorDialog.Color;
            }
        }

        private void RxFontButton_Click(object sender, EventArgs e)
        {
            // The same FontDialog serves all three font buttons, so it is reseeded with each
            // label's font before it opens, and Cancel leaves the label unchanged.
            FontDialog.Font = RxSampleLabel.Font;
            if (FontDialog.ShowDialog() == DialogResult.OK)
                RxSampleLabel.Font = FontDialog.Font;
        }

        private void TxFontButton_Click(object sender, EventArgs e)
        {
            FontDialog.Font = TxSampleLabel.Font;
            if (FontDialog.ShowDialog() == DialogResult.OK)
                TxSampleLabel.Font = FontDialog.Font;
        }

        private void TimeFontButton_Click(object sender, EventArgs e)
        {
            // As with the other font buttons, the time label's font changes only when the dialog
            // returns OK.
            FontDialog.Font = TimeSampleLabel.Font;
            if (FontDialog.ShowDialog() == DialogResult.OK)
                TimeSampleLabel.Font = FontDialog.Font;
        }
    }
}
