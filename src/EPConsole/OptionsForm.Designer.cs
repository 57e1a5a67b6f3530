namespace EPConsole
{
    partial class OptionsForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.OperationGroupBox = new System.Windows.Forms.GroupBox();
            this.ConsoleGroupBox = new System.Windows.Forms.GroupBox();
            this.ColorGroupBox = new System.Windows.Forms.GroupBox();
            this.AutoVerifyCheckBox = new System.Windows.Forms.CheckBox();
            this.AutoProgramCheckBox = new System.Windows.Forms.CheckBox();
            this.AutoStartConsoleCheckBox = new System.Windows.Forms.CheckBox();
            this.AutoClearConsoleCheckBox = new System.Windows.Forms.CheckBox();
            this.IsDisplayOperationTimeCheckBox = new System.Windows.Forms.CheckBox();
            this.IsDisplayRxCheckBox = new System.Windows.Forms.CheckBox();
            this.IsSaveRxCheckBox = new System.Windows.Forms.CheckBox();
            this.IsDisplayTimeCheckBox = new System.Windows.Forms.CheckBox();
            this.IsDisplayTxCheckBox = new System.Windows.Forms.CheckBox();
            this.IsSaveTxCheckBox = new System.Windows.Forms.CheckBox();
            this.RxSampleLabel = new System.Windows.Forms.Label();
            this.TxSampleLabel = new System.Windows.Forms.Label();
            this.TimeSampleLabel = new System.Windows.Forms.Label();
            this.BGLabel = new System.Windows.Forms.Label();
            this.RxColorButton = new System.Windows.Forms.Button();
            this.RxFontButton = new System.Windows.Forms.Button();
            this.TxColorButton = new System.Windows.Forms.Button();
            this.TxFontButton = new System.Windows.Forms.Button();
            this.TimeColorButton = new System.Windows.Forms.Button();
            this.TimeFontButton = new System.Windows.Forms.Button();
            this.BGColorButton = new System.Windows.Forms.Button();
            this.OKButton = new System.Windows.Forms.Button();
            this.CancelOptionButton = new System.Windows.Forms.Button();
            this.ColorDialog = new System.Windows.Forms.ColorDialog();
            this.FontDialog = new System.Windows.Forms.FontDialog();
            this.OperationGroupBox.SuspendLayout();
            this.ConsoleGroupBox.SuspendLayout();
            this.ColorGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // OperationGroupBox
            // 
            this.OperationGroupBox.Controls.Add(this.AutoVerifyCheckBox);
            this.OperationGroupBox.Controls.Add(this.AutoProgramCheckBox);
            this.OperationGroupBox.Controls.Add(this.AutoStartConsoleCheckBox);
            this.OperationGroupBox.Controls.Add(this.AutoClearConsoleCheckBox);
            this.OperationGroupBox.Controls.Add(this.IsDisplayOperationTimeCheckBox);
            this.OperationGroupBox.Location = new System.Drawing.Point(12, 12);
            this.OperationGroupBox.Name = "OperationGroupBox";
            this.OperationGroupBox.Size = new System.Drawing.Size(456, 96);
            this.OperationGroupBox.TabIndex = 0;
            this.OperationGroupBox.TabStop = false;
            this.OperationGroupBox.Text = "Operation";
            // 
            // AutoVerifyCheckBox
            // 
            this.AutoVerifyCheckBox.AutoSize = true;
            this.AutoVerifyCheckBox.Location = new System.Drawing.Point(12, 22);
            this.AutoVerifyCheckBox.Name = "AutoVerifyCheckBox";
            this.AutoVerifyCheckBox.TabIndex = 1;
            this.AutoVerifyCheckBox.Text = "Verify after programming";
            this.AutoVerifyCheckBox.UseVisualStyleBackColor = true;
            // 
            // AutoProgramCheckBox
            // 
            this.AutoProgramCheckBox.AutoSize = true;
            this.AutoProgramCheckBox.Location = new System.Drawing.Point(12, 46);
            this.AutoProgramCheckBox.Name = "AutoProgramCheckBox";
            this.AutoProgramCheckBox.TabIndex = 2;
            this.AutoProgramCheckBox.Text = "Program when the target asks";
            this.AutoProgramCheckBox.UseVisualStyleBackColor = true;
            // 
            // AutoStartConsoleCheckBox
            // 
            this.AutoStartConsoleCheckBox.AutoSize = true;
            this.AutoStartConsoleCheckBox.Location = new System.Drawing.Point(12, 70);
            this.AutoStartConsoleCheckBox.Name = "AutoStartConsoleCheckBox";
            this.AutoStartConsoleCheckBox.TabIndex = 3;
            this.AutoStartConsoleCheckBox.Text = "Start the console after programming";
            this.AutoStartConsoleCheckBox.UseVisualStyleBackColor = true;
            // 
            // AutoClearConsoleCheckBox
            // 
            this.AutoClearConsoleCheckBox.AutoSize = true;
            this.AutoClearConsoleCheckBox.Location = new System.Drawing.Point(244, 22);
            this.AutoClearConsoleCheckBox.Name = "AutoClearConsoleCheckBox";
            this.AutoClearConsoleCheckBox.TabIndex = 4;
            this.AutoClearConsoleCheckBox.Text = "Clear the console when it starts";
            this.AutoClearConsoleCheckBox.UseVisualStyleBackColor = true;
            // 
            // IsDisplayOperationTimeCheckBox
            // 
            this.IsDisplayOperationTimeCheckBox.AutoSize = true;
            this.IsDisplayOperationTimeCheckBox.Location = new System.Drawing.Point(244, 46);
            this.IsDisplayOperationTimeCheckBox.Name = "IsDisplayOperationTimeCheckBox";
            this.IsDisplayOperationTimeCheckBox.TabIndex = 5;
            this.IsDisplayOperationTimeCheckBox.Text = "Show the time of messages";
            this.IsDisplayOperationTimeCheckBox.UseVisualStyleBackColor = true;
            // 
            // ConsoleGroupBox
            // 
            this.ConsoleGroupBox.Controls.Add(this.IsDisplayRxCheckBox);
            this.ConsoleGroupBox.Controls.Add(this.IsSaveRxCheckBox);
            this.ConsoleGroupBox.Controls.Add(this.IsDisplayTimeCheckBox);
            this.ConsoleGroupBox.Controls.Add(this.IsDisplayTxCheckBox);
            this.ConsoleGroupBox.Controls.Add(this.IsSaveTxCheckBox);
            this.ConsoleGroupBox.Location = new System.Drawing.Point(12, 116);
            this.ConsoleGroupBox.Name = "ConsoleGroupBox";
            this.ConsoleGroupBox.Size = new System.Drawing.Size(456, 96);
            this.ConsoleGroupBox.TabIndex = 6;
            this.ConsoleGroupBox.TabStop = false;
            this.ConsoleGroupBox.Text = "Console";
            // 
            // IsDisplayRxCheckBox
            // 
            this.IsDisplayRxCheckBox.AutoSize = true;
            this.IsDisplayRxCheckBox.Location = new System.Drawing.Point(12, 22);
            this.IsDisplayRxCheckBox.Name = "IsDisplayRxCheckBox";
            this.IsDisplayRxCheckBox.TabIndex = 7;
            this.IsDisplayRxCheckBox.Text = "Show received data";
            this.IsDisplayRxCheckBox.UseVisualStyleBackColor = true;
            // 
            // IsSaveRxCheckBox
            // 
            this.IsSaveRxCheckBox.AutoSize = true;
            this.IsSaveRxCheckBox.Location = new System.Drawing.Point(12, 46);
            this.IsSaveRxCheckBox.Name = "IsSaveRxCheckBox";
            this.IsSaveRxCheckBox.TabIndex = 8;
            this.IsSaveRxCheckBox.Text = "Save received data to the log";
            this.IsSaveRxCheckBox.UseVisualStyleBackColor = true;
            // 
            // IsDisplayTimeCheckBox
            // 
            this.IsDisplayTimeCheckBox.AutoSize = true;
            this.IsDisplayTimeCheckBox.Location = new System.Drawing.Point(12, 70);
            this.IsDisplayTimeCheckBox.Name = "IsDisplayTimeCheckBox";
            this.IsDisplayTimeCheckBox.TabIndex = 9;
            this.IsDisplayTimeCheckBox.Text = "Show the time of received data";
            this.IsDisplayTimeCheckBox.UseVisualStyleBackColor = true;
            // 
            // IsDisplayTxCheckBox
            // 
            this.IsDisplayTxCheckBox.AutoSize = true;
            this.IsDisplayTxCheckBox.Location = new System.Drawing.Point(244, 22);
            this.IsDisplayTxCheckBox.Name = "IsDisplayTxCheckBox";
            this.IsDisplayTxCheckBox.TabIndex = 10;
            this.IsDisplayTxCheckBox.Text = "Show sent data";
            this.IsDisplayTxCheckBox.UseVisualStyleBackColor = true;
            // 
            // IsSaveTxCheckBox
            // 
            this.IsSaveTxCheckBox.AutoSize = true;
            this.IsSaveTxCheckBox.Location = new System.Drawing.Point(244, 46);
            this.IsSaveTxCheckBox.Name = "IsSaveTxCheckBox";
            this.IsSaveTxCheckBox.TabIndex = 11;
            this.IsSaveTxCheckBox.Text = "Save sent data to the log";
            this.IsSaveTxCheckBox.UseVisualStyleBackColor = true;
            // 
            // ColorGroupBox
            // 
            this.ColorGroupBox.Controls.Add(this.RxSampleLabel);
            this.ColorGroupBox.Controls.Add(this.TxSampleLabel);
            this.ColorGroupBox.Controls.Add(this.TimeSampleLabel);
            this.ColorGroupBox.Controls.Add(this.BGLabel);
            this.ColorGroupBox.Controls.Add(this.RxColorButton);
            this.ColorGroupBox.Controls.Add(this.RxFontButton);
            this.ColorGroupBox.Controls.Add(this.TxColorButton);
            this.ColorGroupBox.Controls.Add(this.TxFontButton);
            this.ColorGroupBox.Controls.Add(this.TimeColorButton);
            this.ColorGroupBox.Controls.Add(this.TimeFontButton);
            this.ColorGroupBox.Controls.Add(this.BGColorButton);
            this.ColorGroupBox.Location = new System.Drawing.Point(12, 220);
            this.ColorGroupBox.Name = "ColorGroupBox";
            this.ColorGroupBox.Size = new System.Drawing.Size(456, 158);
            this.ColorGroupBox.TabIndex = 12;
            this.ColorGroupBox.TabStop = false;
            this.ColorGroupBox.Text = "Colors and fonts";
            // 
            // RxSampleLabel
            // 
            this.RxSampleLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.RxSampleLabel.Location = new System.Drawing.Point(12, 22);
            this.RxSampleLabel.Name = "RxSampleLabel";
            this.RxSampleLabel.Size = new System.Drawing.Size(222, 28);
            this.RxSampleLabel.TabIndex = 13;
            this.RxSampleLabel.Text = "Received text";
            this.RxSampleLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // RxColorButton
            // 
            this.RxColorButton.Location = new System.Drawing.Point(244, 22);
            this.RxColorButton.Name = "RxColorButton";
            this.RxColorButton.Size = new System.Drawing.Size(96, 28);
            this.RxColorButton.TabIndex = 14;
            this.RxColorButton.Text = "Color...";
            this.RxColorButton.UseVisualStyleBackColor = true;
            this.RxColorButton.Click += new System.EventHandler(this.RxColorButton_Click);
            // 
            // RxFontButton
            // 
            this.RxFontButton.Location = new System.Drawing.Point(346, 22);
            this.RxFontButton.Name = "RxFontButton";
            this.RxFontButton.Size = new System.Drawing.Size(96, 28);
            this.RxFontButton.TabIndex = 15;
            this.RxFontButton.Text = "Font...";
            this.RxFontButton.UseVisualStyleBackColor = true;
            this.RxFontButton.Click += new System.EventHandler(this.RxFontButton_Click);
            // 
            // TxSampleLabel
            // 
            this.TxSampleLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.TxSampleLabel.Location = new System.Drawing.Point(12, 56);
            this.TxSampleLabel.Name = "TxSampleLabel";
            this.TxSampleLabel.Size = new System.Drawing.Size(222, 28);
            this.TxSampleLabel.TabIndex = 16;
            this.TxSampleLabel.Text = "Sent text";
            this.TxSampleLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // TxColorButton
            // 
            this.TxColorButton.Location = new System.Drawing.Point(244, 56);
            this.TxColorButton.Name = "TxColorButton";
            this.TxColorButton.Size = new System.Drawing.Size(96, 28);
            this.TxColorButton.TabIndex = 17;
            this.TxColorButton.Text = "Color...";
            this.TxColorButton.UseVisualStyleBackColor = true;
            this.TxColorButton.Click += new System.EventHandler(this.TxColorButton_Click);
            // 
            // TxFontButton
            // 
            this.TxFontButton.Location = new System.Drawing.Point(346, 56);
            this.TxFontButton.Name = "TxFontButton";
            this.TxFontButton.Size = new System.Drawing.Size(96, 28);
            this.TxFontButton.TabIndex = 18;
            this.TxFontButton.Text = "Font...";
            this.TxFontButton.UseVisualStyleBackColor = true;
            this.TxFontButton.Click += new System.EventHandler(this.TxFontButton_Click);
            // 
            // TimeSampleLabel
            // 
            this.TimeSampleLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.TimeSampleLabel.Location = new System.Drawing.Point(12, 90);
            this.TimeSampleLabel.Name = "TimeSampleLabel";
            this.TimeSampleLabel.Size = new System.Drawing.Size(222, 28);
            this.TimeSampleLabel.TabIndex = 19;
            this.TimeSampleLabel.Text = "[12:00:00:000] Time";
            this.TimeSampleLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // TimeColorButton
            // 
            this.TimeColorButton.Location = new System.Drawing.Point(244, 90);
            this.TimeColorButton.Name = "TimeColorButton";
            this.TimeColorButton.Size = new System.Drawing.Size(96, 28);
            this.TimeColorButton.TabIndex = 20;
            this.TimeColorButton.Text = "Color...";
            this.TimeColorButton.UseVisualStyleBackColor = true;
            this.TimeColorButton.Click += new System.EventHandler(this.TimeColorButton_Click);
            // 
            // TimeFontButton
            // 
            this.TimeFontButton.Location = new System.Drawing.Point(346, 90);
            this.TimeFontButton.Name = "TimeFontButton";
            this.TimeFontButton.Size = new System.Drawing.Size(96, 28);
            this.TimeFontButton.TabIndex = 21;
            this.TimeFontButton.Text = "Font...";
            this.TimeFontButton.UseVisualStyleBackColor = true;
            this.TimeFontButton.Click += new System.EventHandler(this.TimeFontButton_Click);
            // 
            // BGLabel
            // 
            this.BGLabel.Location = new System.Drawing.Point(12, 124);
            this.BGLabel.Name = "BGLabel";
            this.BGLabel.Size = new System.Drawing.Size(222, 28);
            this.BGLabel.TabIndex = 22;
            this.BGLabel.Text = "Background";
            this.BGLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // BGColorButton
            // 
            this.BGColorButton.Location = new System.Drawing.Point(244, 124);
            this.BGColorButton.Name = "BGColorButton";
            this.BGColorButton.Size = new System.Drawing.Size(96, 28);
            this.BGColorButton.TabIndex = 23;
            this.BGColorButton.Text = "Color...";
            this.BGColorButton.UseVisualStyleBackColor = true;
            this.BGColorButton.Click += new System.EventHandler(this.BGColorButton_Click);
            // 
            // OKButton
            // 
            this.OKButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.OKButton.Location = new System.Drawing.Point(282, 390);
            this.OKButton.Name = "OKButton";
            this.OKButton.Size = new System.Drawing.Size(90, 28);
            this.OKButton.TabIndex = 24;
            this.OKButton.Text = "OK";
            this.OKButton.UseVisualStyleBackColor = true;
            // 
            // CancelOptionButton
            // 
            this.CancelOptionButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.CancelOptionButton.Location = new System.Drawing.Point(378, 390);
            this.CancelOptionButton.Name = "CancelOptionButton";
            this.CancelOptionButton.Size = new System.Drawing.Size(90, 28);
            this.CancelOptionButton.TabIndex = 25;
            this.CancelOptionButton.Text = "Cancel";
            this.CancelOptionButton.UseVisualStyleBackColor = true;
            // 
            // OptionsForm
            // 
            this.AcceptButton = this.OKButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.CancelOptionButton;
            this.ClientSize = new System.Drawing.Size(480, 430);
            this.Controls.Add(this.OperationGroupBox);
            this.Controls.Add(this.ConsoleGroupBox);
            this.Controls.Add(this.ColorGroupBox);
            this.Controls.Add(this.OKButton);
            this.Controls.Add(this.CancelOptionButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "OptionsForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Options";
            this.OperationGroupBox.ResumeLayout(false);
            this.OperationGroupBox.PerformLayout();
            this.ConsoleGroupBox.ResumeLayout(false);
            this.ConsoleGroupBox.PerformLayout();
            this.ColorGroupBox.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox OperationGroupBox;
        private System.Windows.Forms.GroupBox ConsoleGroupBox;
        private System.Windows.Forms.GroupBox ColorGroupBox;
        private System.Windows.Forms.CheckBox AutoVerifyCheckBox;
        private System.Windows.Forms.CheckBox AutoProgramCheckBox;
        private System.Windows.Forms.CheckBox AutoStartConsoleCheckBox;
        private System.Windows.Forms.CheckBox AutoClearConsoleCheckBox;
        private System.Windows.Forms.CheckBox IsDisplayOperationTimeCheckBox;
        private System.Windows.Forms.CheckBox IsDisplayRxCheckBox;
        private System.Windows.Forms.CheckBox IsSaveRxCheckBox;
        private System.Windows.Forms.CheckBox IsDisplayTimeCheckBox;
        private System.Windows.Forms.CheckBox IsDisplayTxCheckBox;
        private System.Windows.Forms.CheckBox IsSaveTxCheckBox;
        private System.Windows.Forms.Label RxSampleLabel;
        private System.Windows.Forms.Label TxSampleLabel;
        private System.Windows.Forms.Label TimeSampleLabel;
        private System.Windows.Forms.Label BGLabel;
        private System.Windows.Forms.Button RxColorButton;
        private System.Windows.Forms.Button RxFontButton;
        private System.Windows.Forms.Button TxColorButton;
        private System.Windows.Forms.Button TxFontButton;
        private System.Windows.Forms.Button TimeColorButton;
        private System.Windows.Forms.Button TimeFontButton;
        private System.Windows.Forms.Button BGColorButton;
        private System.Windows.Forms.Button OKButton;
        private System.Windows.Forms.Button CancelOptionButton;
        private System.Windows.Forms.ColorDialog ColorDialog;
        private System.Windows.Forms.FontDialog FontDialog;
    }
}
