namespace EPConsole
{
    partial class MainForm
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.ConsolePanel = new System.Windows.Forms.Panel();
            this.ConsoleTabControl = new System.Windows.Forms.TabControl();
            this.CharTabPage = new System.Windows.Forms.TabPage();
            this.CharRichTextBox = new System.Windows.Forms.RichTextBox();
            this.HexTabPage = new System.Windows.Forms.TabPage();
            this.HexRichTextBox = new System.Windows.Forms.RichTextBox();
            this.Bank0Panel = new System.Windows.Forms.Panel();
            this.Bank0CheckBox = new System.Windows.Forms.CheckBox();
            this.Bank0TextBox = new System.Windows.Forms.TextBox();
            this.Bank0Button = new System.Windows.Forms.Button();
            this.Bank12Panel = new System.Windows.Forms.Panel();
            this.Bank2Button = new System.Windows.Forms.Button();
            this.Bank1CheckBox = new System.Windows.Forms.CheckBox();
            this.Bank2CheckBox = new System.Windows.Forms.CheckBox();
            this.Bank2TextBox = new System.Windows.Forms.TextBox();
            this.Bank1TextBox = new System.Windows.Forms.TextBox();
            this.Bank1Button = new System.Windows.Forms.Button();
            this.ToolBarStrip = new System.Windows.Forms.ToolStrip();
            this.PortSelector = new System.Windows.Forms.ToolStripComboBox();
            this.BaudRateToolComboBox = new System.Windows.Forms.ToolStripComboBox();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.ProgramToolButton = new System.Windows.Forms.ToolStripButton();
            this.VerifyToolButton = new System.Windows.Forms.ToolStripButton();
            this.ReadToolButton = new System.Windows.Forms.ToolStripButton();
            this.CnacelToolButton = new System.Windows.Forms.ToolStripButton();
            this.BankSwitchToolButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.StartConsoleToolButton = new System.Windows.Forms.ToolStripButton();
            this.StopConsoleToolButton = new System.Windows.Forms.ToolStripButton();
            this.EnableTx_toolStripButton = new System.Windows.Forms.ToolStripButton();
            this.ClearConsoleToolButton = new System.Windows.Forms.ToolStripButton();
            this.SaveConsoleToolButton = new System.Windows.Forms.ToolStripButton();
            this.ExpandConsoleToolButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.OptionsToolButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.AboutToolButton = new System.Windows.Forms.ToolStripButton();
            this.StatusStrip = new System.Windows.Forms.StatusStrip();
            this.ProgressStatusBar = new System.Windows.Forms.ToolStripProgressBar();
            this.MessageStatusBar = new System.Windows.Forms.ToolStripStatusLabel();
            this.MCUIDStatusBar = new System.Windows.Forms.ToolStripStatusLabel();
            this.OpenFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.SaveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.BackgroundWorker = new System.ComponentModel.BackgroundWorker();
            this.ConsolePanel.SuspendLayout();
            this.ConsoleTabControl.SuspendLayout();
            this.CharTabPage.SuspendLayout();
            this.HexTabPage.SuspendLayout();
            this.Bank0Panel.SuspendLayout();
            this.Bank12Panel.SuspendLayout();
            this.ToolBarStrip.SuspendLayout();
            this.StatusStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // ConsolePanel
            // 
            this.ConsolePanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ConsolePanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ConsolePanel.BackColor = System.Drawing.SystemColors.ControlLight;
            this.ConsolePanel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.ConsolePanel.Controls.Add(this.ConsoleTabControl);
            this.ConsolePanel.Location = new System.Drawing.Point(0, 174);
            this.ConsolePanel.Margin = new System.Windows.Forms.Padding(4);
            this.ConsolePanel.Name = "ConsolePanel";
            this.ConsolePanel.Padding = new System.Windows.Forms.Padding(4);
            this.ConsolePanel.Size = new System.Drawing.Size(992, 403);
            this.ConsolePanel.TabIndex = 4;
            // 
            // ConsoleTabControl
            // 
            this.ConsoleTabControl.Controls.Add(this.CharTabPage);
            this.ConsoleTabControl.Controls.Add(this.HexTabPage);
            this.ConsoleTabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ConsoleTabControl.Font = new System.Drawing.Font("Courier New", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ConsoleTabControl.Location = new System.Drawing.Point(4, 4);
            this.ConsoleTabControl.Margin = new System.Windows.Forms.Padding(4);
            this.ConsoleTabControl.Name = "ConsoleTabControl";
            this.ConsoleTabControl.SelectedIndex = 0;
            this.ConsoleTabControl.Size = new System.Drawing.Size(980, 391);
            this.ConsoleTabControl.TabIndex = 0;
            // 
            // CharTabPage
            // 
            this.CharTabPage.Controls.Add(this.CharRichTextBox);
            this.CharTabPage.Location = new System.Drawing.Point(4, 26);
            this.CharTabPage.Margin = new System.Windows.Forms.Padding(4);
            this.CharTabPage.Name = "CharTabPage";
            this.CharTabPage.Padding = new System.Windows.Forms.Padding(4);
            this.CharTabPage.Size = new System.Drawing.Size(972, 361);
            this.CharTabPage.TabIndex = 0;
            this.CharTabPage.Text = "CHAR";
            this.CharTabPage.UseVisualStyleBackColor = true;
            // 
            // CharRichTextBox
            // 
            this.CharRichTextBox.AutoWordSelection = true;
            this.CharRichTextBox.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.CharRichTextBox.Cursor = System.Windows.Forms.Cursors.IBeam;
            this.CharRichTextBox.DetectUrls = false;
            this.CharRichTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.CharRichTextBox.Font = new System.Drawing.Font("Courier New", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.CharRichTextBox.ForeColor = System.Drawing.SystemColors.ControlText;
            this.CharRichTextBox.ImeMode = System.Windows.Forms.ImeMode.Off;
            this.CharRichTextBox.Location = new System.Drawing.Point(4, 4);
            this.CharRichTextBox.Margin = new System.Windows.Forms.Padding(0);
            this.CharRichTextBox.Name = "CharRichTextBox";
            this.CharRichTextBox.ReadOnly = true;
            this.CharRichTextBox.ShowSelectionMargin = true;
            this.CharRichTextBox.Size = new System.Drawing.Size(964, 353);
            this.CharRichTextBox.TabIndex = 0;
            this.CharRichTextBox.Text = "";
            this.CharRichTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.CharRichTextBox_KeyPress);
            // 
            // HexTabPage
            // 
            this.HexTabPage.Controls.Add(this.HexRichTextBox);
            this.HexTabPage.Location = new System.Drawing.Point(4, 26);
            this.HexTabPage.Margin = new System.Windows.Forms.Padding(4);
            this.HexTabPage.Name = "HexTabPage";
            this.HexTabPage.Padding = new System.Windows.Forms.Padding(4);
            this.HexTabPage.Size = new System.Drawing.Size(972, 361);
            this.HexTabPage.TabIndex = 1;
            this.HexTabPage.Text = "HEX";
            this.HexTabPage.UseVisualStyleBackColor = true;
            // 
            // HexRichTextBox
            // 
            this.HexRichTextBox.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.HexRichTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.HexRichTextBox.Location = new System.Drawing.Point(4, 4);
            this.HexRichTextBox.Margin = new System.Windows.Forms.Padding(4);
            this.HexRichTextBox.Name = "HexRichTextBox";
            this.HexRichTextBox.ReadOnly = true;
            this.HexRichTextBox.ShowSelectionMargin = true;
            this.HexRichTextBox.Size = new System.Drawing.Size(964, 353);
            this.HexRichTextBox.TabIndex = 1;
            this.HexRichTextBox.Text = "";
            // 
            // Bank0Panel
            // 
            this.Bank0Panel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.Bank0Panel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Bank0Panel.BackColor = System.Drawing.SystemColors.GradientInactiveCaption;
            this.Bank0Panel.Controls.Add(this.Bank0CheckBox);
            this.Bank0Panel.Controls.Add(this.Bank0TextBox);
            this.Bank0Panel.Controls.Add(this.Bank0Button);
            this.Bank0Panel.Location = new System.Drawing.Point(0, 56);
            this.Bank0Panel.Margin = new System.Windows.Forms.Padding(0);
            this.Bank0Panel.Name = "Bank0Panel";
            this.Bank0Panel.Size = new System.Drawing.Size(992, 39);
            this.Bank0Panel.TabIndex = 7;
            // 
            // Bank0CheckBox
            // 
            this.Bank0CheckBox.AutoSize = true;
            this.Bank0CheckBox.Font = new System.Drawing.Font("Batang", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Bank0CheckBox.ForeColor = System.Drawing.SystemColors.HotTrack;
            this.Bank0CheckBox.Location = new System.Drawing.Point(36, 15);
            this.Bank0CheckBox.Margin = new System.Windows.Forms.Padding(4);
            this.Bank0CheckBox.Name = "Bank0CheckBox";
            this.Bank0CheckBox.Size = new System.Drawing.Size(78, 19);
            this.Bank0CheckBox.TabIndex = 5;
            this.Bank0CheckBox.Text = "BANK 0";
            this.Bank0CheckBox.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.Bank0CheckBox.UseVisualStyleBackColor = true;
            // 
            // Bank0TextBox
            // 
            this.Bank0TextBox.Location = new System.Drawing.Point(136, 8);
            this.Bank0TextBox.Margin = new System.Windows.Forms.Padding(4);
            this.Bank0TextBox.Name = "Bank0TextBox";
            this.Bank0TextBox.Size = new System.Drawing.Size(732, 25);
            this.Bank0TextBox.TabIndex = 6;
            this.Bank0TextBox.TextChanged += new System.EventHandler(this.Bank0TextBox_TextChanged);
            // 
            // Bank0Button
            // 
            this.Bank0Button.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.Bank0Button.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Bank0Button.ForeColor = System.Drawing.SystemColors.HotTrack;
            this.Bank0Button.Location = new System.Drawing.Point(919, 9);
            this.Bank0Button.Margin = new System.Windows.Forms.Padding(4);
            this.Bank0Button.Name = "Bank0Button";
            this.Bank0Button.Size = new System.Drawing.Size(61, 28);
            this.Bank0Button.TabIndex = 10;
            this.Bank0Button.Text = "&FILE";
            this.Bank0Button.UseVisualStyleBackColor = true;
            this.Bank0Button.Click += new System.EventHandler(this.Bank0Button_Click);
            // 
            // Bank12Panel
            // 
            this.Bank12Panel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.Bank12Panel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Bank12Panel.BackColor = System.Drawing.SystemColors.GradientInactiveCaption;
            this.Bank12Panel.Controls.Add(this.Bank2Button);
            this.Bank12Panel.Controls.Add(this.Bank1CheckBox);
            this.Bank12Panel.Controls.Add(this.Bank2CheckBox);
            this.Bank12Panel.Controls.Add(this.Bank2TextBox);
            this.Bank12Panel.Controls.Add(this.Bank1TextBox);
            this.Bank12Panel.Controls.Add(this.Bank1Button);
            this.Bank12Panel.Location = new System.Drawing.Point(0, 95);
            this.Bank12Panel.Margin = new System.Windows.Forms.Padding(0);
            this.Bank12Panel.Name = "Bank12Panel";
            this.Bank12Panel.Size = new System.Drawing.Size(993, 80);
            this.Bank12Panel.TabIndex = 3;
            // 
            // Bank2Button
            // 
            this.Bank2Button.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.Bank2Button.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Bank2Button.ForeColor = System.Drawing.SystemColors.HotTrack;
            this.Bank2Button.Location = new System.Drawing.Point(920, 45);
            this.Bank2Button.Margin = new System.Windows.Forms.Padding(4);
            this.Bank2Button.Name = "Bank2Button";
            this.Bank2Button.Size = new System.Drawing.Size(61, 28);
            this.Bank2Button.TabIndex = 9;
            this.Bank2Button.Text = "FILE";
            this.Bank2Button.UseVisualStyleBackColor = true;
            this.Bank2Button.Click += new System.EventHandler(this.Bank2Button_Click);
            // 
            // Bank1CheckBox
            // 
            this.Bank1CheckBox.AutoSize = true;
            this.Bank1CheckBox.Font = new System.Drawing.Font("Batang", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Bank1CheckBox.ForeColor = System.Drawing.SystemColors.HotTrack;
            this.Bank1CheckBox.Location = new System.Drawing.Point(36, 16);
            this.Bank1CheckBox.Margin = new System.Windows.Forms.Padding(4);
            this.Bank1CheckBox.Name = "Bank1CheckBox";
            this.Bank1CheckBox.Size = new System.Drawing.Size(78, 19);
            this.Bank1CheckBox.TabIndex = 3;
            this.Bank1CheckBox.Text = "BANK 1";
            this.Bank1CheckBox.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.Bank1CheckBox.UseVisualStyleBackColor = true;
            // 
            // Bank2CheckBox
            // 
            this.Bank2CheckBox.AutoSize = true;
            this.Bank2CheckBox.Font = new System.Drawing.Font("Batang", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Bank2CheckBox.ForeColor = System.Drawing.SystemColors.HotTrack;
            this.Bank2CheckBox.Location = new System.Drawing.Point(36, 51);
            this.Bank2CheckBox.Margin = new System.Windows.Forms.Padding(4);
            this.Bank2CheckBox.Name = "Bank2CheckBox";
            this.Bank2CheckBox.Size = new System.Drawing.Size(78, 19);
            this.Bank2CheckBox.TabIndex = 4;
            this.Bank2CheckBox.Text = "BANK 2";
            this.Bank2CheckBox.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.Bank2CheckBox.UseVisualStyleBackColor = true;
            // 
            // Bank2TextBox
            // 
            this.Bank2TextBox.Location = new System.Drawing.Point(136, 44);
            this.Bank2TextBox.Margin = new System.Windows.Forms.Padding(4);
            this.Bank2TextBox.Name = "Bank2TextBox";
            this.Bank2TextBox.Size = new System.Drawing.Size(732, 25);
            this.Bank2TextBox.TabIndex = 8;
            // 
            // Bank1TextBox
            // 
            this.Bank1TextBox.Location = new System.Drawing.Point(136, 9);
            this.Bank1TextBox.Margin = new System.Windows.Forms.Padding(4);
            this.Bank1TextBox.Name = "Bank1TextBox";
            this.Bank1TextBox.Size = new System.Drawing.Size(732, 25);
            this.Bank1TextBox.TabIndex = 7;
            // 
            // Bank1Button
            // 
            this.Bank1Button.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.Bank1Button.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Bank1Button.ForeColor = System.Drawing.SystemColors.HotTrack;
            this.Bank1Button.Location = new System.Drawing.Point(920, 9);
            this.Bank1Button.Margin = new System.Windows.Forms.Padding(4);
            this.Bank1Button.Name = "Bank1Button";
            this.Bank1Button.Size = new System.Drawing.Size(61, 28);
            this.Bank1Button.TabIndex = 11;
            this.Bank1Button.Text = "FILE";
            this.Bank1Button.UseVisualStyleBackColor = true;
            this.Bank1Button.Click += new System.EventHandler(this.Bank1Button_Click);
            // 
            // ToolBarStrip
            // 
            this.ToolBarStrip.BackColor = System.Drawing.SystemColors.GradientInactiveCaption;
            this.ToolBarStrip.GripMargin = new System.Windows.Forms.Padding(0);
            this.ToolBarStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.ToolBarStrip.ImageScalingSize = new System.Drawing.Size(32, 32);
            this.ToolBarStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.PortSelector,
            this.BaudRateToolComboBox,
            this.toolStripSeparator1,
            this.ProgramToolButton,
            this.VerifyToolButton,
            this.ReadToolButton,
            this.CnacelToolButton,
            this.BankSwitchToolButton,
            this.toolStripSeparator2,
            this.StartConsoleToolButton,
            this.StopConsoleToolButton,
            this.EnableTx_toolStripButton,
            this.ClearConsoleToolButton,
            this.SaveConsoleToolButton,
            this.ExpandConsoleToolButton,
            this.toolStripSeparator3,
            this.OptionsToolButton,
            this.toolStripSeparator4,
            this.AboutToolButton});
            this.ToolBarStrip.Location = new System.Drawing.Point(0, 0);
            this.ToolBarStrip.Name = "ToolBarStrip";
            this.ToolBarStrip.Padding = new System.Windows.Forms.Padding(4);
            this.ToolBarStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
            this.ToolBarStrip.Size = new System.Drawing.Size(992, 47);
            this.ToolBarStrip.Stretch = true;
            this.ToolBarStrip.TabIndex = 5;
            this.ToolBarStrip.Text = "toolStrip1";
            // 
            // PortSelector
            // 
            this.PortSelector.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.PortSelector.Font = new System.Drawing.Font("Courier New", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.PortSelector.Name = "PortSelector";
            this.PortSelector.Size = new System.Drawing.Size(119, 39);
            this.PortSelector.ToolTipText = "Select COM Port";
            this.PortSelector.SelectedIndexChanged += new System.EventHandler(this.PortToolComboBox_SelectedIndexChanged_1);
            // 
            // BaudRateToolComboBox
            // 
            this.BaudRateToolComboBox.AutoToolTip = true;
            this.BaudRateToolComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.BaudRateToolComboBox.Font = new System.Drawing.Font("Courier New", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.BaudRateToolComboBox.Items.AddRange(new object[] {
            "115200",
            "57600",
            "38400",
            "28800",
            "14400",
            "19200",
            "9600",
            "4800",
            "2400",
            "1200",
            "600"});
            this.BaudRateToolComboBox.Name = "BaudRateToolComboBox";
            this.BaudRateToolComboBox.Size = new System.Drawing.Size(119, 39);
            this.BaudRateToolComboBox.ToolTipText = "Select Baudrate";
            this.BaudRateToolComboBox.SelectedIndexChanged += new System.EventHandler(this.BaudRateToolComboBox_SelectedIndexChanged);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Margin = new System.Windows.Forms.Padding(3);
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 33);
            // 
            // ProgramToolButton
            // 
            this.ProgramToolButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.ProgramToolButton.Image = ((System.Drawing.Image)(resources.GetObject("ProgramToolButton.Image")));
            this.ProgramToolButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.ProgramToolButton.Name = "ProgramToolButton";
            this.ProgramToolButton.Size = new System.Drawing.Size(36, 36);
            this.ProgramToolButton.Text = "&Program MCU";
            this.ProgramToolButton.ToolTipText = "Program MCU (Alt+F1)";
            this.ProgramToolButton.Click += new System.EventHandler(this.ProgramToolButton_Click);
            // 
            // VerifyToolButton
            // 
            this.VerifyToolButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.VerifyToolButton.Image = ((System.Drawing.Image)(resources.GetObject("VerifyToolButton.Image")));
            this.VerifyToolButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.VerifyToolButton.Name = "VerifyToolButton";
            this.VerifyToolButton.Size = new System.Drawing.Size(36, 36);
            this.VerifyToolButton.Text = "Verify MCU (Alt+F2)";
            this.VerifyToolButton.Click += new System.EventHandler(this.VerifyToolButton_Click);
            // 
            // ReadToolButton
            // 
            this.ReadToolButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.ReadToolButton.Enabled = false;
            this.ReadToolButton.Image = ((System.Drawing.Image)(resources.GetObject("ReadToolButton.Image")));
            this.ReadToolButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.ReadToolButton.Name = "ReadToolButton";
            this.ReadToolButton.Size = new System.Drawing.Size(36, 36);
            this.ReadToolButton.Text = "Read MCU (Alt+F3)";
            this.ReadToolButton.Click += new System.EventHandler(this.ReadToolButton_Click);
            // 
            // CnacelToolButton
            // 
            this.CnacelToolButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.CnacelToolButton.Image = ((System.Drawing.Image)(resources.GetObject("CnacelToolButton.Image")));
            this.CnacelToolButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.CnacelToolButton.Name = "CnacelToolButton";
            this.CnacelToolButton.Size = new System.Drawing.Size(36, 36);
            this.CnacelToolButton.Text = "Cancel Operation (Alt+F4)";
            this.CnacelToolButton.Click += new System.EventHandler(this.CnacelToolButton_Click);
            // 
            // BankSwitchToolButton
            // 
            this.BankSwitchToolButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.BankSwitchToolButton.Image = ((System.Drawing.Image)(resources.GetObject("BankSwitchToolButton.Image")));
            this.BankSwitchToolButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.BankSwitchToolButton.Name = "BankSwitchToolButton";
            this.BankSwitchToolButton.Size = new System.Drawing.Size(36, 36);
            this.BankSwitchToolButton.Text = "Show/Hide Bank1 Bank2 File Path (Alt+F5)";
            this.BankSwitchToolButton.Click += new System.EventHandler(this.BankSwitchToolButton_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Margin = new System.Windows.Forms.Padding(3);
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 33);
            // 
            // StartConsoleToolButton
            // 
            this.StartConsoleToolButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.StartConsoleToolButton.Image = ((System.Drawing.Image)(resources.GetObject("StartConsoleToolButton.Image")));
            this.StartConsoleToolButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.StartConsoleToolButton.Name = "StartConsoleToolButton";
            this.StartConsoleToolButton.Size = new System.Drawing.Size(36, 36);
            this.StartConsoleToolButton.Text = "Start Console (Alt+F6)";
            this.StartConsoleToolButton.Click += new System.EventHandler(this.StartConsoleToolButton_Click);
            // 
            // StopConsoleToolButton
            // 
            this.StopConsoleToolButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.StopConsoleToolButton.Enabled = false;
            this.StopConsoleToolButton.Image = ((System.Drawing.Image)(resources.GetObject("StopConsoleToolButton.Image")));
            this.StopConsoleToolButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.StopConsoleToolButton.Name = "StopConsoleToolButton";
            this.StopConsoleToolButton.Size = new System.Drawing.Size(36, 36);
            this.StopConsoleToolButton.Text = "Stop Console (Alt+F7)";
            this.StopConsoleToolButton.Click += new System.EventHandler(this.StopConsoleToolButton_Click);
            // 
            // EnableTx_toolStripButton
            // 
            this.EnableTx_toolStripButton.CheckOnClick = true;
            this.EnableTx_toolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.EnableTx_toolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("EnableTx_toolStripButton.Image")));
            this.EnableTx_toolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.EnableTx_toolStripButton.Name = "EnableTx_toolStripButton";
            this.EnableTx_toolStripButton.Size = new System.Drawing.Size(36, 36);
            this.EnableTx_toolStripButton.Text = "Enable Console Input (Alt+F8)";
            this.EnableTx_toolStripButton.Click += new System.EventHandler(this.EnableTx_toolStripButton_Click);
            // 
            // ClearConsoleToolButton
            // 
            this.ClearConsoleToolButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.ClearConsoleToolButton.Image = ((System.Drawing.Image)(resources.GetObject("ClearConsoleToolButton.Image")));
            this.ClearConsoleToolButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.ClearConsoleToolButton.Name = "ClearConsoleToolButton";
            this.ClearConsoleToolButton.Size = new System.Drawing.Size(36, 36);
            this.ClearConsoleToolButton.Text = "Clear Console (Alt+F9)";
            this.ClearConsoleToolButton.Click += new System.EventHandler(this.ClearConsoleToolButton_Click);
            // 
            // SaveConsoleToolButton
            // 
            this.SaveConsoleToolButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.SaveConsoleToolButton.Image = ((System.Drawing.Image)(resources.GetObject("SaveConsoleToolButton.Image")));
            this.SaveConsoleToolButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.SaveConsoleToolButton.Name = "SaveConsoleToolButton";
            this.SaveConsoleToolButton.Size = new System.Drawing.Size(36, 36);
            this.SaveConsoleToolButton.Text = "Save Console (Alt+F10)";
            this.SaveConsoleToolButton.Click += new System.EventHandler(this.SaveConsoleToolButton_Click);
            // 
            // ExpandConsoleToolButton
            // 
            this.ExpandConsoleToolButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.ExpandConsoleToolButton.Image = ((System.Drawing.Image)(resources.GetObject("ExpandConsoleToolButton.Image")));
            this.ExpandConsoleToolButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.ExpandConsoleToolButton.Name = "ExpandConsoleToolButton";
            this.ExpandConsoleToolButton.Size = new System.Drawing.Size(36, 36);
            this.ExpandConsoleToolButton.Text = "Expand Console (Alt+F11)";
            this.ExpandConsoleToolButton.Click += new System.EventHandler(this.ExpandConsoleToolButton_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Margin = new System.Windows.Forms.Padding(3);
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(6, 33);
            // 
            // OptionsToolButton
            // 
            this.OptionsToolButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.OptionsToolButton.Image = ((System.Drawing.Image)(resources.GetObject("OptionsToolButton.Image")));
            this.OptionsToolButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.OptionsToolButton.Name = "OptionsToolButton";
            this.OptionsToolButton.Size = new System.Drawing.Size(36, 36);
            this.OptionsToolButton.Text = "Options (Alt+F12)";
            this.OptionsToolButton.Click += new System.EventHandler(this.OptionsToolButton_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Margin = new System.Windows.Forms.Padding(3);
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(6, 33);
            // 
            // AboutToolButton
            // 
            this.AboutToolButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.AboutToolButton.Image = ((System.Drawing.Image)(resources.GetObject("AboutToolButton.Image")));
            this.AboutToolButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.AboutToolButton.Name = "AboutToolButton";
            this.AboutToolButton.Size = new System.Drawing.Size(36, 36);
            this.AboutToolButton.Text = "&About(Alt + A)";
            this.AboutToolButton.Click += new System.EventHandler(this.AboutToolButton_Click);
            // 
            // StatusStrip
            // 
            this.StatusStrip.AutoSize = false;
            this.StatusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ProgressStatusBar,
            this.MessageStatusBar,
            this.MCUIDStatusBar});
            this.StatusStrip.Location = new System.Drawing.Point(0, 580);
            this.StatusStrip.Name = "StatusStrip";
            this.StatusStrip.Padding = new System.Windows.Forms.Padding(1, 0, 19, 0);
            this.StatusStrip.Size = new System.Drawing.Size(992, 28);
            this.StatusStrip.TabIndex = 6;
            this.StatusStrip.Text = "statusStrip1";
            // 
            // ProgressStatusBar
            // 
            this.ProgressStatusBar.AutoSize = false;
            this.ProgressStatusBar.AutoToolTip = true;
            this.ProgressStatusBar.Name = "ProgressStatusBar";
            this.ProgressStatusBar.Size = new System.Drawing.Size(400, 22);
            this.ProgressStatusBar.Step = 1;
            this.ProgressStatusBar.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            this.ProgressStatusBar.ToolTipText = "Progress";
            // 
            // MessageStatusBar
            // 
            this.MessageStatusBar.AutoSize = false;
            this.MessageStatusBar.AutoToolTip = true;
            this.MessageStatusBar.Font = new System.Drawing.Font("Batang", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.MessageStatusBar.Name = "MessageStatusBar";
            this.MessageStatusBar.Size = new System.Drawing.Size(300, 23);
            this.MessageStatusBar.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // MCUIDStatusBar
            // 
            this.MCUIDStatusBar.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
            this.MCUIDStatusBar.Name = "MCUIDStatusBar";
            this.MCUIDStatusBar.Overflow = System.Windows.Forms.ToolStripItemOverflow.Never;
            this.MCUIDStatusBar.Padding = new System.Windows.Forms.Padding(1);
            this.MCUIDStatusBar.Size = new System.Drawing.Size(270, 23);
            this.MCUIDStatusBar.Spring = true;
            this.MCUIDStatusBar.Text = "           ";
            // 
            // BackgroundWorker
            // 
            this.BackgroundWorker.WorkerReportsProgress = true;
            this.BackgroundWorker.WorkerSupportsCancellation = true;
            this.BackgroundWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.UARTBackgroundWorker_DoWork);
            this.BackgroundWorker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.UARTBackgroundWorker_ProgressChanged);
            this.BackgroundWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.UARTBackgroundWorker_RunWorkerCompleted);
            // 
            // MainForm
            // 
            this.AllowDrop = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(992, 608);
            this.Controls.Add(this.Bank0Panel);
            this.Controls.Add(this.StatusStrip);
            this.Controls.Add(this.ToolBarStrip);
            this.Controls.Add(this.Bank12Panel);
            this.Controls.Add(this.ConsolePanel);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "MainForm";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.Text = "EPConsole 3.7R";
            this.Activated += new System.EventHandler(this.MainForm_Activated);
            this.Deactivate += new System.EventHandler(this.Form1_Leave);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
            this.Load += new System.EventHandler(this.Form1_Load);
            this.Shown += new System.EventHandler(this.Form1_Shown);
            this.DragDrop += new System.Windows.Forms.DragEventHandler(this.MainForm_DragDrop);
            this.DragEnter += new System.Windows.Forms.DragEventHandler(this.MainForm_DragEnter);
            this.Resize += new System.EventHandler(this.Form1_SizeChanged);
            this.ConsolePanel.ResumeLayout(false);
            this.ConsoleTabControl.ResumeLayout(false);
            this.CharTabPage.ResumeLayout(false);
            this.HexTabPage.ResumeLayout(false);
            this.Bank0Panel.ResumeLayout(false);
            this.Bank0Panel.PerformLayout();
            this.Bank12Panel.ResumeLayout(false);
            this.Bank12Panel.PerformLayout();
            this.ToolBarStrip.ResumeLayout(false);
            this.ToolBarStrip.PerformLayout();
            this.StatusStrip.ResumeLayout(false);
            this.StatusStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Panel ConsolePanel;
        private System.Windows.Forms.Panel Bank12Panel;
        private System.Windows.Forms.ToolStrip ToolBarStrip;
        private System.Windows.Forms.ToolStripComboBox PortSelector;
        private System.Windows.Forms.ToolStripComboBox BaudRateToolComboBox;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton ProgramToolButton;
        private System.Windows.Forms.ToolStripButton VerifyToolButton;
        private System.Windows.Forms.ToolStripButton ReadToolButton;
        private System.Windows.Forms.ToolStripButton CnacelToolButton;
        private System.Windows.Forms.ToolStripButton BankSwitchToolButton;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripButton StartConsoleToolButton;
        private System.Windows.Forms.ToolStripButton ClearConsoleToolButton;
        private System.Windows.Forms.ToolStripButton ExpandConsoleToolButton;
        private System.Windows.Forms.Button Bank2Button;
        private System.Windows.Forms.Button Bank1Button;
        private System.Windows.Forms.Button Bank0Button;
        private System.Windows.Forms.CheckBox Bank1CheckBox;
        private System.Windows.Forms.TextBox Bank2TextBox;
        private System.Windows.Forms.TextBox Bank0TextBox;
        private System.Windows.Forms.CheckBox Bank2CheckBox;
        private System.Windows.Forms.CheckBox Bank0CheckBox;
        private System.Windows.Forms.TextBox Bank1TextBox;
        private System.Windows.Forms.StatusStrip StatusStrip;
        private System.Windows.Forms.Panel Bank0Panel;
        private System.Windows.Forms.TabControl ConsoleTabControl;
        private System.Windows.Forms.TabPage CharTabPage;
        private System.Windows.Forms.TabPage HexTabPage;
        private System.Windows.Forms.RichTextBox HexRichTextBox;
        private System.Windows.Forms.OpenFileDialog OpenFileDialog;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripButton OptionsToolButton;
        private System.Windows.Forms.ToolStripButton SaveConsoleToolButton;
        private System.Windows.Forms.SaveFileDialog SaveFileDialog;
        private System.Windows.Forms.ToolStripProgressBar ProgressStatusBar;
        private System.Windows.Forms.ToolStripStatusLabel MessageStatusBar;
        private System.Windows.Forms.ToolStripStatusLabel MCUIDStatusBar;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripButton AboutToolButton;
        private System.ComponentModel.BackgroundWorker BackgroundWorker;
        private System.Windows.Forms.ToolStripButton StopConsoleToolButton;
        private System.Windows.Forms.ToolStripButton EnableTx_toolStripButton;
        private System.Windows.Forms.RichTextBox CharRichTextBox;
    }
}
