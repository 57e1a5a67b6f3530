/*
 * Main window logic for a programming tool and serial console. The user picks a port, a baud rate
 * and up to three hex files (banks 0, 1 and 2), then starts work from toolbar buttons, the Alt+F1
 * to Alt+F12 hot keys or drag and drop. All device work runs on one BackgroundWorker, whose DoWork
 * dispatches on _op to the console loop (ConsoleRead), to program/verify (GoProgVerify) or to
 * read-back (GoRead); each of these talks to the target through an FCBase object built by
 * InitialFC. Only one operation runs at a time: a request made while the console runs is stored in
 * _nextop, the worker is cancelled, and UARTBackgroundWorker_RunWorkerCompleted then starts the
 * queued operation, closes the form, or chains console and programming automatically. Worker code
 * reports status through ICPReport, which turns messages into ReportProgress calls handled on the
 * UI thread, while console bytes reach the rich text boxes through Invoke.
 */
using System;
using System.Drawing.Text;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.IO.Ports;
using System.Threading;
using System.Text;
using System.Collections.Generic;
using System.Management;
using System.Runtime.InteropServices;
using System.Media;
using USBIO;

namespace EPConsole
{
    /// <summary>
    /// Console Form Class
    /// </summary>
    public partial class MainForm : Form
    {
        #region Member Variable Definition
        /// <summary>
        /// Const Panel Parameter
        /// </summary>
        private Point _ptBank0Panel = new Point(0, 0);
        /// <summary>
        /// Together with _ptBank0Panel, these hold the panel layout that Form1_Load computes.
        /// ReLayoutPanel restores panel heights and the console position from these values after a
        /// panel has been collapsed to height 0.
        /// </summary>
        private Point _ptBank12Panel = new Point(0, 0);
        private Size _szBank0Panel = new Size(0, 0);
        private Size _szBank12Panel = new Size(0, 0);
        private Point _ptConsolePanel = new Point(0, 0);
        /// <summary>
        /// Const ControlFactor
        /// </summary>
        private const double ProgressBarSizeFactor = 0.42, MessageBarSizeFactor = 0.42, PathTextBoxSizeFactor = 0.75, MCUIDBarSizeFactor = 0.14;
        /// <summary>
        /// Const ButtonSpace
        /// </summary>
        private const int ButtonSpace = 15;
        /// <summary>
        /// ConsoleOperation List
        /// </summary>
        private Queue _txqueue = new Queue();

        /// <summary>
        /// Variable Parameter
        /// </summary>
        private string _port = "";
        /// <summary>
        /// Replaced in Form1_Load by the baud rate parsed from the selector, and again on every
        /// selector change; it is used whenever a port is opened.
        /// </summary>
        private int _baudrate = 57600;
        /// <summary>
        /// Any port name containing this text is treated as a USB programming port. InitialFC then
        /// builds a USBFC for it, and the console Start button is disabled for it.
        /// </summary>
        private readonly string USBNAME = "USB";
        /// <summary>
        /// Substrings matched against instance names and device interface names. The first marks a
        /// virtual COM port whose interface path is kept in column 1 of ports; the other two are
        /// the interfaces whose changes PortChange defers during a USB operation.
        /// </summary>
        private readonly string VirtualCOMInterFaceName = "Vid_177a&Pid_0003";
        private readonly string USB0InterFaceName = "Vid_177a&Pid_ff00";
        private readonly string USB1InterFaceName = "Vid_177a&Pid_ff01";
        /// <summary>
        /// Number of consecutive pattern bytes that ConsoleRead must see before it ends the console
        /// so that programming can start.
        /// </summary>
        private readonly int ICPCOUNTER = 10;
        /// <summary>
        /// A device change held back by PortChange while a USB operation runs, together with its
        /// interface name in _interFacename; UARTBackgroundWorker_RunWorkerCompleted replays it.
        /// </summary>
        private PORTCHANGE _portStatus = PORTCHANGE.NONE;
        private string _interFacename = "";
        /// <summary>
        /// _op is the operation the worker is running or last ran. _nextop is what
        /// RunWorkerCompleted should do after a cancel: start another operation, close the form
        /// (CLOSEAP) or nothing (NONE).
        /// </summary>
        private OPTYPE _op = OPTYPE.NONE;
        private OPTYPE _nextop = OPTYPE.NONE;
        /// <summary>
        /// Destination chosen in ReadToolButton_Click before a read starts; GoRead derives its
        /// output format and file names from it.
        /// </summary>
        private string _readpath = "";

        /// <summary>
        /// Layout flags read by ReLayoutPanel, and the console-input flag that ConsoleRead reads
        /// from the worker thread.
        /// </summary>
        private bool _expandConsolePanel;
        private bool _showbank12Panel;
        private bool _enabletx;
        /// <summary>
        /// Name of the selected port, copied from PortSelector by its SelectedIndexChanged handler;
        /// it stays null until the first selection.
        /// </summary>
        private string portname;
        /// <summary>
        /// One row per port: column 0 is the name shown in PortSelector, and column 1 is the open
        /// path that InitialFC uses for USB ports, or a virtual COM interface path.
        /// </summary>
        private string[,] ports;

        /// <summary>
        /// Console serial port; it exists only while ConsoleRead runs and is closed and set to null
        /// in its finally block.
        /// </summary>
        private SerialPort _sp;
        /// <summary>
        /// Controller for the current program, verify or read run; InitialFC creates it and the
        /// run's finally block closes it and sets it to null.
        /// </summary>
        private FCBase _fc;        
        /// <summary>
        /// Reporter shared by all worker code; created in Form1_Load around BackgroundWorker.
        /// </summary>
        private ICPReport _report;

        /// <summary>
        /// Options read by both the UI thread and the worker; OptionsToolButton_Click replaces its
        /// values under a lock on it.
        /// </summary>
        private Options _option = new Options();
        /// <summary>
        /// Console log writer, opened by ConsoleRead or DisplayDataToConsole and closed in
        /// ConsoleRead's finally block.
        /// </summary>
        private StreamWriter log;
        /// <summary>
        /// Regular Parameter
        /// </summary>
        private string _maincaption = "";
        /// <summary>
        /// Red notice appended to a console view each time DisplayDataToConsole trims it.
        /// </summary>
        private string DISPLAYOVERFLOW = Environment.NewLine + "***Display Buffer Overflow***" + Environment.NewLine;
        private const byte BUFDEFAULTVALUE = 0xFF;
        private const string LOGFILE = "log.txt";
        private const int NOCHANGE_PORT = 0, ADD_PORT = 1, REMOVE_PORT = 2;
        /// <summary>
        /// Number of characters kept in a console view after a trim: 65536.
        /// </summary>
        private const int ConsoleBufferSize = 64 * 1024;

        /// <summary>
        /// Size of one bank image in bytes (65536), and so the size of the program buffer.
        /// </summary>
        private const UInt32 BANKSIZE = 0x10000;
        /// <summary>
        /// Highest address written on the non-banked path: 0x77FF for IDs containing EPF031, and
        /// 0xEFFF otherwise.
        /// </summary>
        private const UInt16 MAX_3A_3B_ADDR = 0xEFFF, MAX_3D_ADDR = 0x77FF;
        /// <summary>
        /// Set by GoProgVerify from the MCU ID and read by ProgVeify.
        /// </summary>
        private UInt16 _max_sb_addr;
        #endregion

        #region SYSTEM EVENT
        /// <summary>
        /// Builds the controls, fills the port selector from FCBase.EnumPort and registers for
        /// device notifications. It then queries the WMI class MSSerial_PortName to attach an
        /// interface path to each port whose instance name contains VirtualCOMInterFaceName. Any
        /// WMI failure is swallowed, which leaves column 1 of ports as EnumPort returned it.
        /// </summary>
        public MainForm()
        {
            InitializeComponent();

            ports = EnumPort();
            // Selecting index 0 raises SelectedIndexChanged, whose handler copies the first port
            // name into portname.
            InitialPortSelector(0);

            InitializeNotification();

            #region Enum USB Device Interface
            try
            {
                SelectQuery query = new SelectQuery("SELECT * FROM MSSerial_PortName");
                ManagementObjectSearcher searcher = new ManagementObjectSearcher("root\\WMI", query.QueryString);
                foreach (ManagementObject mo in searcher.Get())
                {
                    string InstanceName = mo["InstanceName"].ToString();
                    if (InstanceName.Contains(VirtualCOMInterFaceName))
                    {
                        string PortName = mo["PortName"].ToString();
                        for(int x=0;x<ports.GetLength(0);x++)
                        {
                            if (ports[x, 0] == PortName)
                            {
                                // The instance name is turned into its '#'-separated form and cut
                                // at its last '_'; for example, 'USB\Vid_177a&Pid_0003\6&1a2b_0'
                                // becomes 'USB#Vid_177a&Pid_0003#6&1a2b'. PortChange later tests
                                // ifname.Contains against this stored value to recognise when this
                                // port is removed.
                                InstanceName = InstanceName.Replace('\\', '#');
                                int index = InstanceName.LastIndexOf('_');
                                InstanceName = InstanceName.Remove(index);
                                ports[x, 1] = InstanceName;
                                break;
                            }
                        }                        
                    }
                }
            }
            catch (Exception)
            {
            }
            #endregion
        }
        /// <summary>
        /// Initialize Notification
        /// </summary>
        private void InitializeNotification()
        {
            //Register For USB Notification 
            DM.DEV_BROADCAST_DEVICEINTERFACE mBroadcastDeviceType = new DM.DEV_BROADCAST_DEVICEINTERFACE();
           

            #region Register USB Device
            // RegisterDeviceNotification reads the structure from unmanaged memory. The structure
            // is therefore sized with Marshal.SizeOf and copied into an AllocHGlobal buffer, which
            // is freed once the call returns. Flag 0 asks for WM_DEVICECHANGE messages sent to
            // this window's Handle, and WndProc passes them to OnDeviceChange.
            mBroadcastDeviceType.dbcc_size = Marshal.SizeOf(mBroadcastDeviceType);
            mBroadcastDeviceType.dbcc_devicetype = DM.DBT_DEVTYP_DEVICEINTERFACE;
            Guid HidGuid = new Guid("a5dcbf10-6530-11d2-901f-00c04fb951ed");
            mBroadcastDeviceType.dbcc_classguid = HidGuid;
            IntPtr ip = Marshal.AllocHGlobal(mBroadcastDeviceType.dbcc_size);
            Marshal.StructureToPtr(mBroadcastDeviceType, ip, true);
            NotificationHandle_HID = DM.RegisterDeviceNotification(Handle, ip, (UInt32)0);
            // A zero handle means the registration failed. The Win32 error code is shown in the
            // status bar, and the form still starts without that notification class.
            if (NotificationHandle_HID == IntPtr.Zero)
            {
                WriteErr("RegisterDeviceNotification Error, Error Code : " + Marshal.GetLastWin32Error());
            }
            Marshal.FreeHGlobal(ip);
            #endregion

            #region Register COMPort
            // The same structure is reused with only the class GUID changed, which makes a second,
            // independent registration; events from both classes arrive at OnDeviceChange.
            Guid ClassGuidCOM = new Guid("86e0d1e0-8089-11d0-9ce4-08003e301f73");
            mBroadcastDeviceType.dbcc_classguid = ClassGuidCOM;
            ip = Marshal.AllocHGlobal(mBroadcastDeviceType.dbcc_size);
            Marshal.StructureToPtr(mBroadcastDeviceType, ip, true);
            NotificationHandle_COM = DM.RegisterDeviceNotification(Handle, ip, (UInt32)0);
            if (NotificationHandle_COM == IntPtr.Zero)
            {
                WriteErr("RegisterDeviceNotification Error, Error Code : " + Marshal.GetLastWin32Error());
            }
            Marshal.FreeHGlobal(ip);
            #endregion
            
        }

        /// <summary>
        /// Handles returned by the two RegisterDeviceNotification calls.
        /// </summary>
        private IntPtr NotificationHandle_COM = new IntPtr();
        private IntPtr NotificationHandle_HID = new IntPtr();

        /// <summary>
        /// Sends the exception message through ICPReport.WriteErr, so it reaches the status bar as
        /// a worker progress report handled by UARTBackgroundWorker_ProgressChanged.
        /// </summary>
        private void HandleException(Exception ex)
        {
            _report.WriteErr(ex.Message);
        }

        /// <summary>
        /// Initialize Port Selector
        /// </summary>
        private void InitialPortSelector(int idx)
        {
            // Refills the selector from column 0 of ports and selects idx. An empty ports array
            // skips the selection; an idx beyond the list throws, and HandleException reports it.
            try
            {
                PortSelector.Items.Clear();
                if (ports != null && ports.Length > 0)
                {
                    for (int i = 0; i < ports.GetLength(0); i++)
                    {
                        PortSelector.Items.Add(ports[i, 0]);
                    }
                    PortSelector.SelectedIndex = idx;
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// Flattens the list from FCBase.EnumPort, casting each entry to string[,] and reading its
        /// first row, into one n×2 array. Column 0 is the port name and column 1 the second value
        /// InitialFC may open with. No ports gives a 0×2 array.
        /// </summary>
        private string[,] EnumPort()
        {
            ArrayList array = FCBase.EnumPort();
            string[,] result = new string[array.Count, 2];
            for (int i = 0; i < array.Count; i++)
            {
                string[,] temp = (string[,])array[i];
                result[i, 0] = temp[0, 0];
                result[i, 1] = temp[0, 1];
            }

            return result;
        }

        /// <summary>
        /// Form Load Event
        /// </summary>
        private void Form1_Load(object sender, EventArgs e)
        {
            // Stacks Bank0Panel, Bank12Panel and ConsolePanel directly below the toolbar. The
            // console gets whatever client height is left after the toolbar, both bank panels and
            // the status strip.
            Bank0Panel.Location = new Point(0, ToolBarStrip.Height);
            Bank12Panel.Location = new Point(0, ToolBarStrip.Height + Bank0Panel.Height);
            ConsolePanel.Location = new Point(0, ToolBarStrip.Height + Bank0Panel.Height + Bank12Panel.Height);

            Bank0Panel.Width = this.ClientSize.Width;
            Bank12Panel.Width = this.ClientSize.Width;
            ConsolePanel.Width = this.ClientSize.Width;
            ConsolePanel.Height = this.ClientSize.Height - (ToolBarStrip.Height + Bank0Panel.Height + Bank12Panel.Height + StatusStrip.Height);

            // ReLayoutPanel returns to these saved positions and sizes, so they must be recorded
            // here, before any panel is collapsed to height 0.
            this._ptBank0Panel = Bank0Panel.Location;
            this._ptBank12Panel = Bank12Panel.Location;
            this._szBank0Panel = Bank0Panel.Size;
            this._szBank12Panel = Bank12Panel.Size;
            this._ptConsolePanel = ConsolePanel.Location;

            // Each path box takes 75% of its panel width, and each FILE button sits ButtonSpace
            // (15) pixels to its right; a 992-pixel panel gives a 744-pixel box and a button at
            // box X + 759.
            Bank0TextBox.Width = (int)(Bank0Panel.Width * PathTextBoxSizeFactor);
            Bank1TextBox.Width = (int)(Bank12Panel.Width * PathTextBoxSizeFactor);
            Bank2TextBox.Width = (int)(Bank12Panel.Width * PathTextBoxSizeFactor);

            Bank0Button.Height = Bank0TextBox.Height;
            Bank1Button.Height = Bank1TextBox.Height;
            Bank2Button.Height = Bank2TextBox.Height;

            Bank0Button.Location = new Point(Bank0TextBox.Location.X + Bank0TextBox.Width + ButtonSpace, Bank0TextBox.Location.Y);
            Bank1Button.Location = new Point(Bank1TextBox.Location.X + Bank1TextBox.Width + ButtonSpace, Bank1TextBox.Location.Y);
            Bank2Button.Location = new Point(Bank2TextBox.Location.X + Bank2TextBox.Width + ButtonSpace, Bank2TextBox.Location.Y);

            // The status strip is split into a 42% progress bar, a 42% message label and a 14% MCU
            // ID label; a 992-pixel strip gives 416, 416 and 138 pixels.
            ProgressStatusBar.Width = (int)(StatusStrip.Width * ProgressBarSizeFactor);
            MessageStatusBar.Width = (int)(StatusStrip.Width * MessageBarSizeFactor);
            MCUIDStatusBar.Width = (int)(StatusStrip.Width * MCUIDBarSizeFactor);

            // Index 1 of the designer's list is 57600, the same as the field's initial value; the
            // assignment also raises BaudRateToolComboBox_SelectedIndexChanged.
            this.BaudRateToolComboBox.SelectedIndex = 1;
            _baudrate = int.Parse(BaudRateToolComboBox.SelectedItem.ToString());

            // _report must exist before any operation starts, because GoProgVerify, GoRead and
            // HandleException all report through it.
            _report = new ICPReport(BackgroundWorker);
            _maincaption = this.Text;
           
            // Saved settings are copied into _option one by one. If reading them throws, the
            // fields not yet copied keep the values Options starts with.
            try
            {
                _option.AutoVerify = Properties.Settings.Default.AutoVerify;
                _option.AutoProgram = Properties.Settings.Default.AutoProgram;
                _option.AutoStartConsole = Properties.Settings.Default.AutoStartConsole;
                _option.AutoClearConsole = Properties.Settings.Default.AutoClearConsole;
                _option.IsDisplayRx = Properties.Settings.Default.IsDisplayRx;
                _option.IsSaveRx = Properties.Settings.Default.IsSaveRx;
                _option.IsDisplayTx = Properties.Settings.Default.IsdisplayTx;
                _option.IsSaveTx = Properties.Settings.Default.IsSaveTx;
                _option.IsDisplayTime = Properties.Settings.Default.IsDisplayTime;
                _option.IsDisplayOperationTime = Properties.Settings.Default.IsDisplayOperationTime;
                _option.RxColor = Properties.Settings.Default.RxColor;
                _option.TxColor = Properties.Settings.Default.TxColor;
                _option.TimeColor = Properties.Settings.Default.TimeColor;
                _option.BGColor = Properties.Settings.Default.BGColor;
                _option.RxFont = Properties.Settings.Default.RxFont;
                _option.TxFont = Properties.Settings.Default.TxFont;
                _option.TimeFont = Properties.Settings.Default.TimeFont;
            }
            catch
            {
            }

            CharRichTextBox.BackColor = _option.BGColor;
            HexRichTextBox.BackColor = _option.BGColor;
        }

        /// <summary>
        /// Applies the Form1_Load width and proportion rules again on every resize. The console
        /// height uses the bank panels' current heights, so a collapsed panel (height 0) leaves its
        /// space to the console. The saved layout fields are not updated here.
        /// </summary>
        private void Form1_SizeChanged(object sender, EventArgs e)
        {
            Bank0Panel.Width = this.ClientSize.Width;
            Bank12Panel.Width = this.ClientSize.Width;
            ConsolePanel.Width = this.ClientSize.Width;
            ConsolePanel.Height = this.ClientSize.Height - (ToolBarStrip.Height + Bank0Panel.Height + Bank12Panel.Height + StatusStrip.Height);

            Bank0TextBox.Width = (int)(Bank0Panel.Width * PathTextBoxSizeFactor);
            Bank1TextBox.Width = (int)(Bank12Panel.Width * PathTextBoxSizeFactor);
            Bank2TextBox.Width = (int)(Bank12Panel.Width * PathTextBoxSizeFactor);

            Bank0Button.Location = new Point(Bank0TextBox.Location.X + Bank0TextBox.Width + ButtonSpace, Bank0TextBox.Location.Y);
            Bank1Button.Location = new Point(Bank1TextBox.Location.X + Bank1TextBox.Width + ButtonSpace, Bank1TextBox.Location.Y);
            Bank2Button.Location = new Point(Bank2TextBox.Location.X + Bank2TextBox.Width + ButtonSpace, Bank2TextBox.Location.Y);

            CharRichTextBox.AutoScrollOffset = new Point(CharRichTextBox.Top + CharRichTextBox.Height, CharRichTextBox.Bottom + CharRichTextBox.Width);

            ProgressStatusBar.Width = (int)(StatusStrip.Width * ProgressBarSizeFactor);
            MessageStatusBar.Width = (int)(StatusStrip.Width * MessageBarSizeFactor);
            MCUIDStatusBar.Width = (int)(StatusStrip.Width * MCUIDBarSizeFactor);
        }

        /// <summary>
        /// Toggles between the normal layout and a console-only layout; ReLayoutPanel applies the
        /// new state.
        /// </summary>
        private void ExpandConsoleToolButton_Click(object sender, EventArgs e)
        {
            this._expandConsolePanel = !this._expandConsolePanel;
            ReLayoutPanel();
        }

        /// <summary>
        /// Accepts any file drop with the Link effect; the extension is checked only later, in
        /// MainForm_DragDrop.
        /// </summary>
        private void MainForm_DragEnter(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
                // Allow file drop
                e.Effect = DragDropEffects.Link;
            else
                // Deny anything else
                e.Effect = DragDropEffects.None;
        }

        /// <summary>
        /// Only the first dropped file is used, and its extension is compared after ToUpper. A .HEX
        /// file becomes the single bank 0 image, clearing banks 1 and 2 and hiding their panel. A
        /// .H00, .H01 or .H02 file fills its own bank, AutoFillBankPath fills the sibling banks,
        /// and the bank 1/2 panel is shown. Any other extension is ignored without a message.
        /// </summary>
        private void MainForm_DragDrop(object sender, DragEventArgs e)
        {
            string f = ((Array)e.Data.GetData(DataFormats.FileDrop)).GetValue(0).ToString();
            string ex = Path.GetExtension(f);
            if (Path.HasExtension(f))
            {
                if (".HEX" == ex.ToUpper() || ".H00" == ex.ToUpper() || ".H01" == ex.ToUpper() || ".H02" == ex.ToUpper())
                {
                    if (".HEX" == ex.ToUpper())
                    {
                        Bank0TextBox.Text = f;
                        Bank0CheckBox.Checked = true;
                        Bank1CheckBox.Checked = false;
                        Bank2CheckBox.Checked = false;
                        Bank1TextBox.Text = "";
                        Bank2TextBox.Text = "";                        
                        _showbank12Panel = false;
                    }
                    else
                    {
                        if (".H00" == ex.ToUpper())
                        {
                            Bank0TextBox.Text = f;
                            Bank0CheckBox.Checked = true;
                            AutoFillBankPath(f);
                        }
                        else if (".H01" == ex.ToUpper())
                        {
                            Bank1TextBox.Text = f;
                            Bank1CheckBox.Checked = true;
                            AutoFillBankPath(f);
                        }
                        else if (".H02" == ex.ToUpper())
                        {
                            Bank2TextBox.Text = f;
                            Bank2CheckBox.Checked = true;
                            AutoFillBankPath(f);
                        }
                        _showbank12Panel = true;
                    }
                    _expandConsolePanel = false;
                    // Brings the window to the front after a drop from another application; if the
                    // form was not already active this raises Activated, which registers the hot
                    // keys.
                    this.Activate();
                    ReLayoutPanel();
                }
            }
        }

        /// <summary>
        /// Applies _expandConsolePanel and _showbank12Panel. Expanded mode collapses both bank
        /// panels to height 0 and moves the console to Bank0Panel's saved spot. Otherwise bank 0 is
        /// restored, and bank 1/2 is either restored (with the console at its saved spot) or
        /// collapsed (with the console moved up to Bank12Panel's spot). The console height is then
        /// recomputed so that the panels and strips fill the client area.
        /// </summary>
        private void ReLayoutPanel()
        {
            try
            {
                if (this._expandConsolePanel)
                {
                    Bank0Panel.Height = 0;
                    Bank12Panel.Height = 0;
                    ConsolePanel.Location = _ptBank0Panel;
                }
                else
                {
                    Bank0Panel.Height = _szBank0Panel.Height;
                    if (this._showbank12Panel)
                    {
                        Bank12Panel.Height = _szBank12Panel.Height;
                        // Mono does not map again a panel that was shrunk to 0 before the window
                        // was; hiding and showing it does.
                        Bank12Panel.Hide();
                        Bank12Panel.Show();
                        ConsolePanel.Location = _ptConsolePanel;
                    }
                    else
                    {
                        Bank12Panel.Height = 0;
                        ConsolePanel.Location = _ptBank12Panel;
                    }
                }
                ConsolePanel.Height = this.ClientSize.Height - (ToolBarStrip.Height + Bank0Panel.Height + Bank12Panel.Height + StatusStrip.Height);
            }
            catch (Exception ex)
            {
                this.WriteErr(ex.Message);
            }
        }

        /// <summary>
        /// Looks beside a bank file for the other two bank files by swapping the extension; for
        /// example, 'fw.h01' checks 'fw.H00' and 'fw.H02'. Each sibling found is filled in and
        /// checked, and each missing one has its path cleared and its bank unchecked, so paths from
        /// an earlier set never stay selected. The bank of srcfile itself is left to the caller.
        /// </summary>
        private void AutoFillBankPath(string srcfile)
        {
            if (Path.HasExtension(srcfile))
            {
                string ext = Path.GetExtension(srcfile);
                string newfile = "";
                if (".H00" == ext.ToUpper())
                {
                    newfile = Path.ChangeExtension(srcfile, ".H01");
                    if (File.Exists(newfile))
                    {
                        Bank1TextBox.Text = newfile;
                        Bank1CheckBox.Checked = true;
                    }
                    else
                    {
                        Bank1TextBox.Text = "";
                        Bank1CheckBox.Checked = false;
                    }

                    newfile = Path.ChangeExtension(srcfile, ".H02");
                    if (File.Exists(newfile))
                    {
                        Bank2TextBox.Text = newfile;
                        Bank2CheckBox.Checked = true;
                    }
                    else
                    {
                        Bank2TextBox.Text = "";
                        Bank2CheckBox.Checked = false;
                    }
                }
                else if (".H01" == ext.ToUpper())
                {
                    newfile = Path.ChangeExtension(srcfile, ".H00");
                    if (File.Exists(newfile))
                    {
                        Bank0TextBox.Text = newfile;
                        Bank0CheckBox.Checked = true;
                    }
                    else
                    {
                        Bank0TextBox.Text = "";
                        Bank0CheckBox.Checked = false;
                    }

                    newfile = Path.ChangeExtension(srcfile, ".H02");
                    if (File.Exists(newfile))
                    {
                        Bank2TextBox.Text = newfile;
                        Bank2CheckBox.Checked = true;
                    }
                    else
                    {
                        Bank2TextBox.Text = "";
                        Bank2CheckBox.Checked = false;
                    }
                }
                else if (".H02" == ext.ToUpper())
                {
                    newfile = Path.ChangeExtension(srcfile, ".H00");
                    if (File.Exists(newfile))
                    {
                        Bank0TextBox.Text = newfile;
                        Bank0CheckBox.Checked = true;
                    }
                    else
                    {
                        Bank0TextBox.Text = "";
                        Bank0CheckBox.Checked = false;
                    }

                    newfile = Path.ChangeExtension(srcfile, ".H01");
                    if (File.Exists(newfile))
                    {
                        Bank1TextBox.Text = newfile;
                        Bank1CheckBox.Checked = true;
                    }
                    else
                    {
                        Bank1TextBox.Text = "";
                        Bank1CheckBox.Checked = false;
                    }
                }
            }
        }

        /// <summary>
        /// Starts in the compact layout, with bank 0 visible and bank 1/2 and the expanded console
        /// off. It runs after Form1_Load has saved the layout that ReLayoutPanel needs.
        /// </summary>
        private void Form1_Shown(object sender, EventArgs e)
        {
            _expandConsolePanel = false;
            _showbank12Panel = false;
            ReLayoutPanel();
        }

        /// <summary>
        /// Shows or hides the bank 1/2 path panel; the console moves to fill the space.
        /// </summary>
        private void BankSwitchToolButton_Click(object sender, EventArgs e)
        {
            _showbank12Panel = !this._showbank12Panel;
            ReLayoutPanel();
        }

        /// <summary>
        /// Bank 0 takes either a single .HEX file or a .H00 file. For .HEX the stored path is
        /// upper-cased and banks 1 and 2 are cleared and hidden; for anything else the bank 1/2
        /// panel is shown and sibling .H01/.H02 files are looked up. In both cases the console is
        /// un-expanded so the new path is visible.
        /// </summary>
        private void Bank0Button_Click(object sender, EventArgs e)
        {
            #region Exam Code
            OpenFileDialog.Filter = "Hex File(*.HEX, *.H00)|*.HEX;*.H00";
            if (DialogResult.OK == OpenFileDialog.ShowDialog())
            {
                string ext = Path.GetExtension(OpenFileDialog.FileName).ToUpper();
                Bank0TextBox.Text = OpenFileDialog.FileName;
                Bank0CheckBox.Checked = true;
                if (".HEX" == ext)
                {
                    Bank0TextBox.Text = OpenFileDialog.FileName.ToUpper();
                    Bank0CheckBox.Checked = true;
                    Bank1CheckBox.Checked = false;
                    Bank2CheckBox.Checked = false;
                    Bank1TextBox.Text = "";
                    Bank2TextBox.Text = "";
                    _showbank12Panel = false;
                }
                else
                {
                    _showbank12Panel = true;
                    AutoFillBankPath(OpenFileDialog.FileName);
                }
                _expandConsolePanel = false;                
                ReLayoutPanel();
            }
            #endregion
        }

        /// <summary>
        /// Picks a bank 1 file, checks bank 1, and fills banks 0 and 2 from files beside it; the
        /// panel layout is not changed.
        /// </summary>
        private void Bank1Button_Click(object sender, EventArgs e)
        {
            #region Exam Code
            OpenFileDialog.Filter = "Hex File(*.H01)|*.H01";
            if (DialogResult.OK == OpenFileDialog.ShowDialog())
            {
                Bank1TextBox.Text = OpenFileDialog.FileName;
                Bank1CheckBox.Checked = true;
                AutoFillBankPath(OpenFileDialog.FileName);
            }
            #endregion
        }

        /// <summary>
        /// Picks a bank 2 file, checks bank 2, and fills banks 0 and 1 from files beside it; the
        /// panel layout is not changed.
        /// </summary>
        private void Bank2Button_Click(object sender, EventArgs e)
        {
            #region Exam Code
            OpenFileDialog.Filter = "Hex File(*.H02)|*.H02";
            if (DialogResult.OK == OpenFileDialog.ShowDialog())
            {
                Bank2TextBox.Text = OpenFileDialog.FileName;
                Bank2CheckBox.Checked = true;
                AutoFillBankPath(OpenFileDialog.FileName);
            }
            #endregion
        }

        /// <summary>
        /// Empties both console views; the log file, if one is open, is not affected.
        /// </summary>
        private void ClearConsoleToolButton_Click(object sender, EventArgs e)
        {
            CharRichTextBox.Clear();
            HexRichTextBox.Clear();
        }

        /// <summary>
        /// Ignored while any operation runs. Otherwise it needs a selected port, and then starts
        /// the console loop on the worker.
        /// </summary>
        private void StartConsoleToolButton_Click(object sender, EventArgs e)
        {
            if (BackgroundWorker.IsBusy)
                return;

            if (portname == null || portname == string.Empty)
            {
                WriteErr(Msg.GetStr(MsgId.ERR_NO_PORT));
                return;
            }

            _op = OPTYPE.CONSOLE;
            BackgroundWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Worker-thread console loop. It opens portname at _baudrate and then, on each pass, sends
        /// queued keystrokes (when input is enabled) and shows received bytes. It runs until
        /// cancellation is requested or the auto-program pattern arrives. Leaving because of the
        /// pattern returns normally without a cancel, and UARTBackgroundWorker_RunWorkerCompleted
        /// treats that as a request to program.
        /// </summary>
        private void ConsoleRead()
        {
            object l;

            // Disables Start and enables Stop on the UI thread before the port is opened.
            SetStarConsoleBT(false);
            try
            {
                // Counts consecutive pattern bytes; it is declared outside the loop so a run of
                // them can span several reads.
                int index = 0;
                _sp = new SerialPort(portname, _baudrate);
                _sp.ReadBufferSize = 1024;
                _sp.ReadTimeout = 100;
                _sp.Open();
                // Bytes left in the driver from an earlier session are discarded, so the console
                // shows only data arriving from now on.
                _sp.DiscardInBuffer();
                _sp.DiscardOutBuffer();

                byte[] pendData = null;
                bool enabletx = false;
                // ClearConsole marshals to the UI thread because this code runs on the worker.
                if (_option.AutoClearConsole)
                    this.ClearConsole();
                if (_option.IsSaveRx || _option.IsSaveTx)
                {
                    // One log per port, named after it, such as 'COM3_log.txt' in the current
                    // directory; a file of that name is overwritten.
                    log = new StreamWriter(portname + "_log.txt");
                }
                while (!BackgroundWorker.CancellationPending)
                {
                    #region Console Write
                    // The flag is copied once per pass, so the whole send step uses one value even
                    // if the UI thread toggles it meanwhile.
                    lock (l = _enabletx)
                    {
                        enabletx = _enabletx;
                    }

                    if (enabletx)
                    {
                        // All queued bytes are drained under the queue lock, the same lock that
                        // CharRichTextBox_KeyPress and EnableTx_toolStripButton_Click take; the
                        // port write happens after the lock is released.
                        lock (_txqueue)
                        {
                            int c = _txqueue.Count;
                            if (c > 0)
                            {
                                pendData = new byte[c];
                                for (int i = 0; i < c; i++)
                                {
                                    pendData[i] = (byte)_txqueue.Dequeue();
                                }
                            }
                        }

                        if (pendData != null && pendData.Length > 0)
                        {
                            try
                            {
                                // pendData is set to null only after a successful write; after a
                                // write timeout it stays set, so the next pass retries it if no
                                // new bytes were queued.
                                _sp.Write(pendData, 0, pendData.Length);
                                if (_option.IsDisplayTx)
                                    ShowConsoleMsg(pendData, false);

                                pendData = null;
                            }
                            catch (TimeoutException)
                            {
                            }
                        }
                    }
                    #endregion

                    // Reads exactly the number of bytes the driver reports as waiting, so the read
                    // does not wait for the 100 ms timeout set above.
                    if (_sp.BytesToRead != 0)
                    {
                        #region Consol Read
                        try
                        {
                            int readlen = _sp.BytesToRead;
                            byte[] recvdata = new byte[readlen];
                            _sp.Read(recvdata, 0, readlen);

                            if (_option.IsDisplayRx)
                                ShowConsoleMsg(recvdata, true);

                            #region ICP
                            // Auto-program trigger: ICPCOUNTER (10) consecutive bytes from the set
                            // '=', ':', '<', ';' end the loop. For example, '=====' in one read
                            // leaves index at 5, and ':::::' in the next read brings it to 10 and
                            // breaks out; any other byte in between resets index to 0.
                            if (_option.AutoProgram)
                            {
                                for (int i = 0; i < readlen; i++)
                                {
                                    if (recvdata[i] == (byte)'=' ||
                                        recvdata[i] == (byte)':' ||
                                        recvdata[i] == (byte)'<' ||
                                        recvdata[i] == (byte)';')
                                    {
                                        index++;
                                        if (index >= ICPCOUNTER)
                                        {
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        index = 0;
                                    }
                                }
                                if (index >= ICPCOUNTER)
                                {
                                    // This break leaves the while loop itself, so the console ends
                                    // without CancellationPending being set.
                                    break;
                                }
                            }
                            #endregion
                        }
                        catch (TimeoutException)
                        {
                        }
                        #endregion
                    }
                    // A 1 ms sleep between passes keeps the polling loop from running continuously
                    // while it still checks the cancel flag often.
                    System.Threading.Thread.Sleep(1);
                }
            }
            catch (Exception ex)
            {
                // The rethrow keeps only the message; BackgroundWorker hands it to
                // RunWorkerCompleted as e.Error, which shows it in the status bar.
                throw new Exception(ex.Message);
            }
            finally
            {
                // Runs on every exit, whether normal, cancelled or failed. The buttons are reset
                // first, then the log is flushed and closed and the port is closed and dropped, so
                // a later console or operation can open the same port.
                SetStarConsoleBT(true);
                if (log != null)
                {
                    log.Flush();
                    log.Close();
                    log = null;
                }
                if (_sp != null && _sp.IsOpen)
                    _sp.Close();
                _sp = null;
                System.Threading.Thread.Sleep(10);
            }
        }

        /// <summary>
        /// Appends one block of bytes to both views on the UI thread. The HEX tab gets each byte as
        /// two hex digits and a space, and the CHAR tab gets ASCII text, both in the Rx or Tx font
        /// and colour; received blocks get a timestamp line first when that option is on. Callers
        /// pass only non-empty arrays, which dat[0] relies on.
        /// </summary>
        private void DisplayDataToConsole(byte[] dat, bool isrx)
        {
            string strTime = "";
            if (_option.IsDisplayTime)
            {
                if (isrx)
                {
                    DateTime now = DateTime.Now;
                    // The timestamp starts a new line in the form [HH:MM:SS:mmm]; for example,
                    // 09:05:03.042 prints '[09:05:03:042] '. Sent data gets no timestamp.
                    strTime = Environment.NewLine + string.Format("[{0:D2}:{1:D2}:{2:D2}:{3:D3}] ", now.Hour, now.Minute, now.Second, now.Millisecond);

                    CharRichTextBox.SelectionStart = CharRichTextBox.TextLength;
                    HexRichTextBox.SelectionStart = HexRichTextBox.TextLength;

                    CharRichTextBox.SelectionFont = _option.TimeFont;
                    CharRichTextBox.SelectionColor = _option.TimeColor;
                    HexRichTextBox.SelectionFont = _option.TimeFont;
                    HexRichTextBox.SelectionColor = _option.TimeColor;

                    HexRichTextBox.AppendText(strTime);
                    CharRichTextBox.AppendText(strTime);
                }
            }

            // The hex text is built from the bytes as they came, before the CR/LF changes below;
            // for example, {0x41, 0x0D} gives '41 0D '.
            string strHex = "";
            for (int i = 0; i < dat.Length; i++)
            {
                strHex += string.Format("{0:X2} ", dat[i]);
            }
            string strChar = "";
            // A block that starts with LF gets a CR in front of it in a new array, and a block
            // that ends in CR has that byte changed to 0; for example, {0x0A, 0x42} becomes {0x0D,
            // 0x0A, 0x42}. When no CR is added, the change to the last byte is made in the
            // caller's own array.
            if (10 == dat[0])
            {
                byte[] d = new byte[dat.Length + 1];
                d[0] = 13; Array.Copy(dat, 0, d, 1, dat.Length);
                dat = d;
            }
            if (13 == dat[dat.Length - 1])
                dat[dat.Length - 1] = 0;

            // ASCIIEncoding turns each byte above 0x7F into '?'.
            ASCIIEncoding encode = new ASCIIEncoding();
            strChar += encode.GetString(dat);

            // Trim rule: once a view holds 131072 (128 K) characters, only its last 65536
            // characters are kept, taken as RTF so colours survive, and a red overflow notice is
            // appended. The view then grows back toward 131072 before the next trim.
            if (CharRichTextBox.TextLength >= 1024 * 128)
            {
                CharRichTextBox.Select(CharRichTextBox.TextLength - ConsoleBufferSize, ConsoleBufferSize);
                CharRichTextBox.Rtf = CharRichTextBox.SelectedRtf;
                CharRichTextBox.SelectionStart = CharRichTextBox.TextLength;
                CharRichTextBox.SelectionColor = Color.Red;
                CharRichTextBox.AppendText(DISPLAYOVERFLOW);
            }
            if (HexRichTextBox.TextLength >= 1024 * 128)
            {
                HexRichTextBox.Select(HexRichTextBox.TextLength - ConsoleBufferSize, ConsoleBufferSize);
                HexRichTextBox.Rtf = HexRichTextBox.SelectedRtf;
                HexRichTextBox.SelectionStart = HexRichTextBox.TextLength;
                HexRichTextBox.SelectionColor = Color.Red;
                HexRichTextBox.AppendText(DISPLAYOVERFLOW);
            }

            // The caret is moved to the end and the Rx or Tx style is set there, so the AppendText
            // calls below use that style.
            CharRichTextBox.SelectionStart = CharRichTextBox.TextLength;
            HexRichTextBox.SelectionStart = HexRichTextBox.TextLength;

            CharRichTextBox.SelectionFont = isrx ? _option.RxFont : _option.TxFont;
            CharRichTextBox.SelectionColor = isrx ? _option.RxColor : _option.TxColor;
            HexRichTextBox.SelectionFont = isrx ? _option.RxFont : _option.TxFont;
            HexRichTextBox.SelectionColor = isrx ? _option.RxColor : _option.TxColor;


            HexRichTextBox.AppendText(strHex);
            CharRichTextBox.AppendText(strChar);
            CharRichTextBox.SelectionStart = CharRichTextBox.TextLength;
            HexRichTextBox.SelectionStart = HexRichTextBox.TextLength;
            CharRichTextBox.Focus();
            HexRichTextBox.Focus();
            // Only the character form is written to the log. If ConsoleRead did not open a log,
            // because saving was off when the console started, the log is opened here under the
            // same port-based name.
            if ((isrx && _option.IsSaveRx) || (!isrx && _option.IsSaveTx))
            {
                if (log == null)
                    log = new StreamWriter(portname + "_log.txt");
                log.Write(strChar);
            }
        }

        /// <summary>
        /// Shows a normal status message in the default text colour. With IsDisplayOperationTime
        /// set, a non-empty message gets the time appended, so 'Done' becomes 'Done [14:02:07] ';
        /// an empty string clears the label without a time.
        /// </summary>
        public void WriteMsg(string msg)
        {
            MessageStatusBar.ForeColor = SystemColors.ControlText;
            if (msg != "" && _option.IsDisplayOperationTime)
            {
                DateTime now = DateTime.Now;
                msg = string.Format("{0} [{1:D2}:{2:D2}:{3:D2}] ", msg, now.Hour, now.Minute, now.Second);
            }
            MessageStatusBar.Text = msg;
        }

        /// <summary>
        /// Formats the message like WriteMsg, but plays the system Hand sound and shows the text in
        /// red; the label stays red until the next WriteMsg.
        /// </summary>
        public void WriteErr(string msg)
        {
            SystemSounds.Hand.Play();
            MessageStatusBar.ForeColor = Color.Red;
            if (msg != "" && _option.IsDisplayOperationTime)
            {
                DateTime now = DateTime.Now;
                msg = string.Format("{0} [{1:D2}:{2:D2}:{3:D2}] ", msg, now.Hour, now.Minute, now.Second);
            }
            MessageStatusBar.Text = msg;
        }

        /// <summary>
        /// Saves the tab in view: the HEX tab (index 1), or otherwise the CHAR tab. The first
        /// filter entry saves plain text and the second saves RTF with colours and fonts; a failure
        /// is shown in the status bar instead of being thrown.
        /// </summary>
        private void SaveConsoleToolButton_Click(object sender, EventArgs e)
        {
            #region Save Console Content
            SaveFileDialog.Filter = "TEXT(*.txt)|*.txt|Rich Text Format(*.rtf)|*.rtf";
            SaveFileDialog.Title = "Save Console Content";
            if (DialogResult.OK == SaveFileDialog.ShowDialog())
            {
                try
                {
                    RichTextBoxStreamType type = SaveFileDialog.FilterIndex == 1 ? RichTextBoxStreamType.PlainText : RichTextBoxStreamType.RichText;
                    if (ConsoleTabControl.SelectedIndex == 1)
                    {
                        HexRichTextBox.SaveFile(SaveFileDialog.FileName, type);
                    }
                    else
                    {
                        CharRichTextBox.SaveFile(SaveFileDialog.FileName, type);
                    }
                }
                catch (Exception es)
                {
                    WriteErr(Msg.GetStr(MsgId.ERR_SAVE_CONSOLE) + ": " + es.Message);
                }
            }
            #endregion
        }

        /// <summary>
        /// Device-change messages go to OnDeviceChange, and hot-key messages go to CheckHotKey with
        /// the id registered in RegisterHotKey; every message, handled or not, is still passed to
        /// the base Form handler.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == DM.WM_DEVICECHANGE)
            {
                OnDeviceChange(ref m);
            }
            else if (m.Msg == HotKey.WM_HOTKEY)
            {
                CheckHotKey(m.WParam.ToInt32());
            }

            base.WndProc(ref m);
        }

        /// <summary>
        /// Uses only arrival and removal-complete events whose header type is a device interface.
        /// It then reads the full structure to get the interface name and tells PortChange whether
        /// a device was added.
        /// </summary>
        private void OnDeviceChange(ref Message m)
        {
            //If NewDeviceArrived or DeviceRemoveComplete
            if ((int)m.WParam == DM.DBT_DEVICEARRIVAL || (int)m.WParam == DM.DBT_DEVICEREMOVECOMPLETE)
            {
                DM.DEV_BROADCAST_HDR DevType = (DM.DEV_BROADCAST_HDR)Marshal.PtrToStructure(m.LParam, typeof(DM.DEV_BROADCAST_HDR));
                if (DevType != null)
                {
                    if (DM.DBT_DEVTYP_DEVICEINTERFACE == DevType.dbch_devicetype)
                    {
                        #region  Detect USB Device

                        DM.DEV_BROADCAST_DEVICEINTERFACE_1 DevInf = (DM.DEV_BROADCAST_DEVICEINTERFACE_1)Marshal.PtrToStructure(m.LParam, typeof(DM.DEV_BROADCAST_DEVICEINTERFACE_1));


                        // The character count is taken as (dbch_size - 32) / 2, reading the name
                        // as two-byte characters; a dbch_size of 132 gives 50 characters.
                        string strname = new String(DevInf.dbcc_name, 0, (DevType.dbch_size - 32) / 2);

                        PortChange((int)m.WParam == DM.DBT_DEVICEARRIVAL, strname);
                        #endregion
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds ports after a device arrives or leaves and selects a suitable entry. While a
        /// program, verify or read runs over a USB port, changes to the USB0/USB1 interfaces are
        /// only recorded in _portStatus and _interFacename, and
        /// UARTBackgroundWorker_RunWorkerCompleted replays them once the run ends. Any other change
        /// rebuilds the list at once.
        /// </summary>
        private void PortChange(bool isaddport, string ifname)
        {
            if (BackgroundWorker.IsBusy)
            {
                if ((_op == OPTYPE.PROG || _op == OPTYPE.PROGVERIFY || _op == OPTYPE.READ || _op == OPTYPE.VERIFY) && portname.Contains(USBNAME))
                {
                    if (ifname.Contains(this.USB0InterFaceName) || ifname.Contains(this.USB1InterFaceName))
                    {
                        _portStatus = isaddport ? PORTCHANGE.ADD : PORTCHANGE.REMOVE;
                        _interFacename = ifname;
                        return;
                    }
                }
            }

            // Clearing the deferred state here also clears it when this call is itself the replay.
            _portStatus = PORTCHANGE.NONE;
            try
            {
                string[,] nports = EnumPort();
                string status = "";
                int index = 0;
                // Interface paths containing VirtualCOMInterFaceName are carried from the old list
                // into the new one by port name, so a fresh enumeration keeps the paths that the
                // constructor or an earlier arrival stored.
                for (int x = 0; x < ports.GetLength(0); x++)
                {
                    if (ports[x, 1].Contains(VirtualCOMInterFaceName))
                    {
                        for (int y = 0; y < nports.GetLength(0); y++)
                        {
                            if (ports[x, 0] == nports[y, 0])
                            {
                                nports[y, 1] = ports[x, 1];
                                break;
                            }
                        }
                    }
                }

                if (isaddport)
                {
                    #region Find out Add USB Device
                    // The new port is the first entry of nports whose name is not in ports. It
                    // becomes the selection, and if the event's interface name is a virtual COM
                    // one it is stored as that port's path; for example, old {COM1, COM3} and new
                    // {COM1, COM3, COM7} select COM7.
                    int i = 0;
                    for (; i < nports.GetLength(0); i++)
                    {
                        int j = 0;
                        for (; j < ports.GetLength(0); j++)
                        {
                            if (nports[i, 0] == ports[j, 0])
                            {
                                break;
                            }
                        }
                        if (j == ports.GetLength(0))
                        {
                            index = i;
                            if (ifname.Contains(VirtualCOMInterFaceName))
                            {
                                nports[i, 1] = ifname;
                            }
                            break;
                        }
                    }

                    // If no new name was found, or an operation is running, the selection stays on
                    // portname. While the worker is busy, a different selection would make
                    // PortToolComboBox_SelectedIndexChanged_1 cancel it.
                    if (i == nports.GetLength(0) || BackgroundWorker.IsBusy)
                    {
                        for (int j = 0; j < nports.GetLength(0); j++)
                        {
                            if (portname == nports[j,0])
                            {
                                index = j;
                                break;
                            }
                        }
                    }
                    status = Msg.GetStr(MsgId.PORT_ADD);
                    #endregion
                }
                else
                {
                    #region Find out Remove Port
                    //USB Device Remove While Operation Busy
                    if (BackgroundWorker.IsBusy && ifname.Contains(this.VirtualCOMInterFaceName))
                    {
                        // If the removed interface belongs to the port in use, the running
                        // operation is cancelled with nothing queued, and that port is left out of
                        // the new list. newp has one row fewer than the old list and takes the
                        // other entries of nports in order.
                        for (int i = 0; i < ports.GetLength(0); i++)
                        {
                            if (ports[i, 0] == portname &&
                                ifname.Contains(ports[i, 1]))
                            {
                                _nextop = OPTYPE.NONE;
                                BackgroundWorker.CancelAsync();
                                string[,] newp = new string[ports.GetLength(0) - 1, 2];
                                int x = 0, y = 0;
                                for (; x < nports.GetLength(0); x++)
                                {
                                    if (nports[x, 0] != portname)
                                    {
                                        if (y < ports.GetLength(0) - 1)
                                        {
                                            newp[y, 0] = nports[x, 0];
                                            newp[y, 1] = nports[x, 1];
                                            y++;
                                        }
                                    }
                                }
                                nports = newp;
                                break;
                            }
                        }
                    }

                    // After a removal, the selection follows portname if it is still listed;
                    // otherwise index stays 0 and the first port is selected.
                    for (int x = 0; x < nports.GetLength(0); x++)
                    {
                        if (portname == nports[x,0])
                        {
                            index = x;

                            break;
                        }
                    }
                    status = Msg.GetStr(MsgId.PROT_REMOVE);
                    #endregion
                }

                // A status message is shown only when the number of ports changed.
                if (ports.GetLength(0) != nports.GetLength(0))
                {
                    WriteMsg(status);
                }
                // ports is replaced before the selector is refilled, because InitialPortSelector
                // reads this field.
                ports = nports;
                InitialPortSelector(index);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// Creates the controller for portname and returns the path to open it with. A name
        /// containing 'USB' gets a USBFC and its stored path from column 1; any other name gets an
        /// RS232FC and the port name itself. With no port selected it throws the no-port message.
        /// </summary>
        private string InitialFC()
        {
            if (portname == null || portname == "")
                throw new Exception(Msg.GetStr(MsgId.ERR_NO_PORT));

            string path = "";
            for (int i = 0; i < ports.Length; i++)
            {
                if (ports[i, 0] == portname)
                {
                    if (portname.Contains(USBNAME))
                    {
                        _fc = new USBFC(portname);
                        path = ports[i, 1];
                    }
                    else
                    {
                        _fc = new RS232FC();
                        path = ports[i, 0];
                    }
                    break;
                }
            }
            return path;
        }

        /// <summary>
        /// Copies the selected name into portname when it differs. A change while any operation
        /// runs cancels that operation with nothing queued and returns. Otherwise Start is enabled
        /// only for names without 'USB', and Stop is set to the opposite.
        /// </summary>
        private void PortToolComboBox_SelectedIndexChanged_1(object sender, EventArgs e)
        {
            string selectedportname = string.Empty;
            if (PortSelector.Items.Count > 0 && PortSelector.SelectedIndex != -1)
            {
                selectedportname = String.Format("{0}", PortSelector.SelectedItem);
            }

            if (selectedportname != portname)
            {
                portname = selectedportname;
                if (BackgroundWorker.IsBusy)
                {
                    _nextop = OPTYPE.NONE;
                    BackgroundWorker.CancelAsync();
                    return;
                }
                StartConsoleToolButton.Enabled = !selectedportname.Contains(USBNAME);
                StopConsoleToolButton.Enabled = !StartConsoleToolButton.Enabled;
            }
        }

        /// <summary>
        /// Changing the rate while the console runs stops the console, so it opens the port at the
        /// new rate when started again; program, verify and read read _baudrate only when they open
        /// their port.
        /// </summary>
        private void BaudRateToolComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            _baudrate = int.Parse(BaudRateToolComboBox.SelectedItem.ToString());
            if (BackgroundWorker.IsBusy && _op == OPTYPE.CONSOLE)
            {
                _nextop = OPTYPE.NONE;
                BackgroundWorker.CancelAsync();
            }
        }

        /// <summary>
        /// Closing while the worker runs is refused once: the worker is cancelled with CLOSEAP
        /// queued, and RunWorkerCompleted calls Close again, which then goes through because the
        /// worker is no longer busy.
        /// </summary>
        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (BackgroundWorker.IsBusy)
            {
                _nextop = OPTYPE.CLOSEAP;
                BackgroundWorker.CancelAsync();
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Sets the Start/Stop buttons from any thread. From the worker it runs UpdateConsoleBT
        /// through Invoke, which blocks until the UI thread has run it. Port names containing 'USB'
        /// leave the buttons unchanged, and exceptions are swallowed.
        /// </summary>
        void SetStarConsoleBT(bool s)
        {
            try
            {
                if (this.InvokeRequired)
                {
                    object[] paras = new object[2];
                    paras[0] = this;
                    paras[1] = s;
                    this.Invoke(new SetStartConsleBTHandler(this.UpdateConsoleBT), paras);
                }
                else if (!portname.Contains(USBNAME))
                {
                    this.StartConsoleToolButton.Enabled = s;
                    this.StopConsoleToolButton.Enabled = !s;
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Clears both views from any thread by invoking CleanConsole on the UI thread; errors are
        /// ignored.
        /// </summary>
        void ClearConsole()
        {
            try
            {
                if (this.InvokeRequired)
                {
                    this.Invoke(new ClearConsoleHandler(this.CleanConsole), null);
                }
                else
                {
                    this.CleanConsole();
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Signature used to Invoke CleanConsole.
        /// </summary>
        private delegate void ClearConsoleHandler();

        void CleanConsole()
        {
            CharRichTextBox.Clear();
            HexRichTextBox.Clear();
        }

        /// <summary>
        /// UI-thread half of SetStarConsoleBT: Start gets s and Stop gets its opposite, except for
        /// USB port names.
        /// </summary>
        private void UpdateConsoleBT(object sender, bool s)
        {
            bool enable = (bool)s;
            if (!portname.Contains(USBNAME))
            {
                this.StartConsoleToolButton.Enabled = enable;
                this.StopConsoleToolButton.Enabled = !enable;
            }
        }
        /// <summary>
        /// Carries a byte block and its direction through Invoke to UpdateConsole.
        /// </summary>
        private class ConsoleRXEvent : EventArgs
        {
            public ConsoleRXEvent(byte[] dat, bool isrx)
            {
                _dat = dat;
                _isrx = isrx;
            }

            public byte[] _dat;
            public bool _isrx = true;
        }

        /// <summary>
        /// Called from the console worker. Invoke blocks the loop until the block is on screen, so
        /// the loop never runs ahead of the display. Errors are dropped, so a display failure does
        /// not stop the console.
        /// </summary>
        private void ShowConsoleMsg(byte[] dat, bool isrx)
        {
            try
            {
                if (this.InvokeRequired)
                {
                    ConsoleRXEvent e = new ConsoleRXEvent(dat, isrx);
                    object[] paras = new object[2];
                    paras[0] = this;
                    paras[1] = e;
                    this.Invoke(new ConsleRXEventHandler(UpdateConsole), paras);
                }
                else
                {
                    DisplayDataToConsole(dat, isrx);
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Signature used to Invoke UpdateConsole with a ConsoleRXEvent.
        /// </summary>
        private delegate void ConsleRXEventHandler(object sender, ConsoleRXEvent e);

        private void UpdateConsole(object sender, ConsoleRXEvent e)
        {
            DisplayDataToConsole(e._dat, e._isrx);
        }
        #endregion

        /// <summary>
        /// Passes reports from worker code to the UI. Progress is sent as a percentage with no
        /// state; the other reports use percentage -1 and a new ICPReport carrying a type and text.
        /// UARTBackgroundWorker_ProgressChanged tells them apart by whether UserState is null, and
        /// shows every type other than MESSAGE and ERROR in the MCU ID label.
        /// </summary>
        private class ICPReport
        {
            public enum ReportType
            {
                MESSAGE = 0x00,
                ERROR = 0x01,
                MCUID = 0x02,
                CONSOLE = 0x03,
            };

            ReportType _type;
            BackgroundWorker _bgworker;
            string _message = string.Empty;
            public ICPReport(BackgroundWorker bgworker)
            {
                _bgworker = bgworker;
            }

            /// <summary>
            /// p is a 0–100 percentage that goes straight to the progress bar.
            /// </summary>
            public void WriteProgress(int p)
            {
                _bgworker.ReportProgress(p, null);
            }

            public void WriteMsg(string m)
            {
                // Each report is a new object: ProgressChanged reads it later on the UI thread,
                // after the worker may have reported again.
                _bgworker.ReportProgress(-1, new ICPReport(_bgworker) { _type = ReportType.MESSAGE, _message = m });
            }

            public void WriteErr(string m)
            {
                _bgworker.ReportProgress(-1, new ICPReport(_bgworker) { _type = ReportType.ERROR, _message = m });
            }

            public void WriteMCUID(string m)
            {
                _bgworker.ReportProgress(-1, new ICPReport(_bgworker) { _type = ReportType.MCUID, _message = m });
            }


            public ReportType type { get { return _type; } }
            public string message { get { return _message; } }
        }

        /// <summary>
        /// Checks the port and bank selection, then runs program, or program-and-verify when
        /// AutoVerify is set. If the console is running, the operation is queued in _nextop and the
        /// console is cancelled, and RunWorkerCompleted starts it; while any other operation runs
        /// the click does nothing.
        /// </summary>
        private void ProgramToolButton_Click(object sender, EventArgs e)
        {
            if (portname == null || portname == string.Empty)
            {
                WriteErr(Msg.GetStr(MsgId.ERR_NO_PORT));
                return;
            }

            if (!Bank0CheckBox.Checked &&
                !Bank1CheckBox.Checked &&
                !Bank2CheckBox.Checked)
            {
                WriteErr(Msg.GetStr(MsgId.ERR_BANK_SELECT));
                return;
            }

            if (BackgroundWorker.IsBusy)
            {
                if (_op == OPTYPE.CONSOLE)
                {
                    _nextop = _option.AutoVerify ? OPTYPE.PROGVERIFY : OPTYPE.PROG;
                    BackgroundWorker.CancelAsync();
                }
                return;
            }

            _op = _option.AutoVerify ? OPTYPE.PROGVERIFY : OPTYPE.PROG;
            BackgroundWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Worker-side program/verify. It opens the controller, enters ICP mode, reads the MCU ID
        /// and chooses a path from its text. IDs containing EPF025, EPF035 or EPF036 take up to
        /// three banks, each loaded into the 64 KB buffer and handled by ProgVeifyBank. Any other
        /// ID takes bank 0 only, through ProgVeify, with the end address capped by _max_sb_addr.
        /// _op decides whether blocks are written, read back and compared, or both.
        /// </summary>
        private void GoProgVerify()
        {
            try
            {
                #region Exam Code
                // The result text grows as banks finish; for example, 'Program and Verify BANK0
                // BANK2 OK!' when banks 0 and 2 are checked.
                string text = "Program and Verify ";
                if (_op == OPTYPE.VERIFY)
                    text = "Verify ";
                else  if (_op == OPTYPE.PROG)
                    text = "Program ";

                byte[] dat = new byte[BANKSIZE];
                uint saddr = 0, len = 0;

                _report.WriteMsg("");
                _port = InitialFC();
                _report.WriteMsg(Msg.GetStr(MsgId.PORT_OPEN));
                _fc.Open(_port, _baudrate);

                _report.WriteMsg(Msg.GetStr(MsgId.ENTER_ICP));
                _fc.EnterICP();

                _report.WriteMsg(Msg.GetStr(MsgId.READ_MCUID));
                string mcu = _fc.GetMCUID();
                _report.WriteMCUID(mcu);

                // Sets the end-address cap for the non-banked path: 0x77FF when the ID contains
                // EPF031, and 0xEFFF otherwise.
                _max_sb_addr = mcu.Contains("EPF031") ? MAX_3D_ADDR : MAX_3A_3B_ADDR;
                if (mcu.Contains("EPF025") || mcu.Contains("EPF035") || mcu.Contains("EPF036"))
                {
                    if (!BackgroundWorker.CancellationPending && Bank0CheckBox.Checked)
                    {
                        _report.WriteMsg(Msg.GetStr(MsgId.FILE_OPEN) + ":" + Bank0TextBox.Text);
                        // The buffer is refilled with 0xFF before each file, so addresses the file
                        // does not set are written as 0xFF rather than as bytes left from the
                        // previous bank.
                        for (int i = 0; i < dat.Length; i++) dat[i] = BUFDEFAULTVALUE;
                        LoadFile(Bank0TextBox.Text, dat, out saddr, out len);
                        ProgVeifyBank(0, dat, saddr, len);
                        text += "BANK0 ";
                    }

                    if (!BackgroundWorker.CancellationPending && Bank1CheckBox.Checked)
                    {
                        _report.WriteMsg(Msg.GetStr(MsgId.FILE_OPEN) + ":" + Bank1TextBox.Text);
                        for (int i = 0; i < dat.Length; i++) dat[i] = BUFDEFAULTVALUE;
                        LoadFile(Bank1TextBox.Text, dat, out saddr, out len);
                        ProgVeifyBank(1, dat, saddr, len);
                        text += "BANK1 ";
                    }

                    if (!BackgroundWorker.CancellationPending && Bank2CheckBox.Checked)
                    {
                        _report.WriteMsg(Msg.GetStr(MsgId.FILE_OPEN) + ":" + Bank2TextBox.Text);
                        for (int i = 0; i < dat.Length; i++) dat[i] = BUFDEFAULTVALUE;
                        LoadFile(Bank2TextBox.Text, dat, out saddr, out len);
                        ProgVeifyBank(2, dat, saddr, len);
                        text += "BANK2 ";
                    }
                }
                else
                {
                    if (!BackgroundWorker.CancellationPending && Bank0CheckBox.Checked)
                    {
                        for (int i = 0; i < dat.Length; i++) dat[i] = BUFDEFAULTVALUE;
                        LoadFile(Bank0TextBox.Text, dat, out saddr, out len);
                        ProgVeify(dat, saddr, len);
                        text += "BANK0 ";
                    }
                }

                // After a cancel the success sound and message are skipped, and RunWorkerCompleted
                // shows the cancel message instead.
                if (!BackgroundWorker.CancellationPending)
                {
                    text += "OK!";
                    SystemSounds.Asterisk.Play();
                    _report.WriteMsg(text);
                }
                #endregion
            }
            catch (System.IO.IOException ex)
            {
                // Each catch block rethrows a plain Exception with the same message. The finally
                // block closes and drops the controller on every outcome, so the next operation
                // builds a fresh one.
                throw new Exception(ex.Message);
            }
            catch (System.InvalidOperationException exp)
            {
                throw new Exception(exp.Message);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
            finally
            {
                if (_fc != null)
                    _fc.Close();
                _fc = null;
            }
        }

        /// <summary>
        /// Writes and/or verifies one bank from buf, one FCBase.BLOCKSIZE block at a time, after
        /// SetBank selects the bank. The caller passes LoadFile's len output as eaddr, and the
        /// blocks run from saddr's block through eaddr's block inclusive. A read-back mismatch
        /// throws at once with the address, the offset and both bytes.
        /// </summary>
        private void ProgVeifyBank(byte bank, byte[] buf, uint saddr, uint eaddr)
        {
            #region UV3 Source Code
            // Blocks from 0x7000 to 0x7FFF are skipped.
            UInt16 reservedEndBlock = (UInt16)((32 * 1024 - 1) / FCBase.BLOCKSIZE);
            // Both bounds are block indexes, obtained by dividing byte addresses by
            // FCBase.BLOCKSIZE.
            UInt16 reservedStartBlock = (UInt16)(0x7000 / FCBase.BLOCKSIZE);

            // For banks 1 and 2 work never starts below 0x8000 (32 * 1024): a file starting at
            // 0x1000 is raised to 0x8000, while bank 0 keeps its own start.
            if (bank != 0)
                saddr = saddr < 32 * 1024 ? 32 * 1024 : saddr;
            byte sblk = (byte)(saddr / FCBase.BLOCKSIZE);
            byte eblk = (byte)(eaddr / FCBase.BLOCKSIZE);
            byte[] wrbuf = new byte[FCBase.BLOCKSIZE];
            byte[] rdbuf = new byte[FCBase.BLOCKSIZE];
            // total counts every block in the range, skipped ones included, and counter advances
            // for each of them, so progress reaches 100% on the last block; the 3rd of 12 blocks
            // reports 25.
            byte total = (byte)(eblk - sblk + 1);
            byte counter = 1;
            UInt16 addr = 0;

            _report.WriteMsg(Msg.GetStr(MsgId.SET_BANK) + " : " + bank);
            _fc.SetBank(bank);
            for (byte i = sblk; i <= eblk && !BackgroundWorker.CancellationPending; i++)
            {
                if (i < reservedStartBlock || i > reservedEndBlock)
                {
                    addr = (UInt16)(i * FCBase.BLOCKSIZE);
                    _report.WriteProgress((int)(((double)counter / (double)total) * 100));
                    // addr is the block's byte offset both in buf and on the target.
                    Array.Copy(buf, addr, wrbuf, 0, FCBase.BLOCKSIZE);
                    _fc.SetAddress(addr);
                    // PROG and PROGVERIFY write; PROGVERIFY and VERIFY read back and compare.
                    // VERIFY therefore never writes and PROG never reads.
                    if (_op != OPTYPE.VERIFY)
                    {
                        _report.WriteMsg(string.Format("Write Bank:{0},Block:{1},Address:0x{2:X04}", bank, i, addr));
                        _fc.WriteBlock(wrbuf);
                    }

                    if (_op != OPTYPE.PROG)
                    {
                        _report.WriteMsg(string.Format("Read  Bank:{0},Block:{1},Address:0x{2:X04}", bank, i, addr));
                        _fc.ReadBlock(rdbuf);

                        _report.WriteMsg(string.Format("Verify  Bank:{0},Block:{1},Address:0x{2:X04}", bank, i, addr));
                        for (int x = 0; x < rdbuf.Length; x++)
                        {
                            if (rdbuf[x] != wrbuf[x])
                            {
                                // The address is printed in decimal and the two bytes in hex.
                                throw new Exception(string.Format("Verify Error,Address:{0},idx:{3},Write:{1:X02},Read:{2:X02}", addr, wrbuf[x], rdbuf[x], x));
                            }
                        }
                    }
                }
                ++counter;
            }
            #endregion
        }

        /// <summary>
        /// Non-banked counterpart of ProgVeifyBank, with no bank selection and no skipped range.
        /// The end is first capped to _max_sb_addr, so an end of 0xF500 becomes 0x77FF on an EPF031
        /// target and 0xEFFF on others.
        /// </summary>
        private void ProgVeify(byte[] buf, uint saddr, uint eaddr)
        {
            #region MAL Source Code
            if (eaddr > _max_sb_addr)
                eaddr = _max_sb_addr;

            byte sblk = (byte)(saddr / FCBase.BLOCKSIZE);
            byte eblk = (byte)(eaddr / FCBase.BLOCKSIZE);
            byte[] wrbuf = new byte[FCBase.BLOCKSIZE];
            byte[] rdbuf = new byte[FCBase.BLOCKSIZE];
            byte total = (byte)(eblk - sblk + 1);
            byte counter = 1;
            UInt16 addr = 0;

            for (byte i = sblk; i <= eblk && !BackgroundWorker.CancellationPending; i++)
            {
                _report.WriteProgress((int)(((double)counter / (double)total) * 100));

                addr = (UInt16)(i * FCBase.BLOCKSIZE);
                Array.Copy(buf, addr, wrbuf, 0, FCBase.BLOCKSIZE);
                _fc.SetAddress(addr);
                if (_op != OPTYPE.VERIFY)
                {
                    _report.WriteMsg(string.Format("Write Block:{0},Address:0x{1:X04}", i, addr));
                    _fc.WriteBlock(wrbuf);
                }

                if (_op != OPTYPE.PROG)
                {
                    _report.WriteMsg(string.Format("Read Block:{0},Address:0x{1:X04}", i, addr));
                    _fc.ReadBlock(rdbuf);

                    _report.WriteMsg(string.Format("Verify Block:{0},Address:0x{1:X04}", i, addr));
                    for (int x = 0; x < rdbuf.Length; x++)
                    {
                        if (rdbuf[x] != wrbuf[x])
                        {
                            throw new Exception(string.Format("Verify Error,Address:{0},idx:{3},Write:{1:X02},Read:{2:X02}", addr, wrbuf[x], rdbuf[x], x));
                        }
                    }
                }
                ++counter;
            }
            #endregion
        }

        /// <summary>
        /// Checks the path, then parses the file into buf with HexFile, returning the start and len
        /// values the parser gives. An empty path and a missing file each throw their own message,
        /// which reaches the status bar through e.Error.
        /// </summary>
        private void LoadFile(string file, byte[] buf, out uint saddr, out uint len)
        {
            if (string.IsNullOrEmpty(file))
            {
                throw new Exception(Msg.GetStr(MsgId.ERR_FILE_NOT_SPECIFIED));
            }
            if (!File.Exists(file))
            {
                throw new Exception(Msg.GetStr(MsgId.ERR_FILE_NOT_EXIST));
            }

            IFilePaser filepaser = new HexFile();
            filepaser.read(file, buf, out saddr, out len);
        }

        /// <summary>
        /// Cancels only program, verify or read; the console is stopped through
        /// StopConsoleToolButton_Click instead.
        /// </summary>
        private void CnacelToolButton_Click(object sender, EventArgs e)
        {
            if (_op != OPTYPE.CONSOLE && BackgroundWorker.IsBusy)
                BackgroundWorker.CancelAsync();
        }

        /// <summary>
        /// Uses the same checks and queuing rules as ProgramToolButton_Click for a verify-only run,
        /// which reads blocks back and compares them with the files without writing.
        /// </summary>
        private void VerifyToolButton_Click(object sender, EventArgs e)
        {
            if (portname == null || portname == string.Empty)
            {
                WriteErr(Msg.GetStr(MsgId.ERR_NO_PORT));
                return;
            }

            if (!Bank0CheckBox.Checked &&
                !Bank1CheckBox.Checked &&
                !Bank2CheckBox.Checked)
            {
                WriteErr(Msg.GetStr(MsgId.ERR_BANK_SELECT));
                return;
            }

            if (BackgroundWorker.IsBusy)
            {
                if (_op == OPTYPE.CONSOLE)
                {
                    _nextop = OPTYPE.VERIFY;
                    BackgroundWorker.CancelAsync();
                }
                return;
            }

            _op = OPTYPE.VERIFY;
            BackgroundWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Shows the about box modally.
        /// </summary>
        private void AboutToolButton_Click(object sender, EventArgs e)
        {
            AboutBox about = new AboutBox();
            about.ShowDialog();
        }

        /// <summary>
        /// Shows OptionsForm with the current options. On OK the new values are copied into _option
        /// under its lock, applied to the views' current selection style and background, and saved
        /// to the user settings. A save failure is ignored, and the new values still apply for this
        /// session.
        /// </summary>
        private void OptionsToolButton_Click(object sender, EventArgs e)
        {
            OptionsForm di = new OptionsForm(this._option);
            if (di.ShowDialog() == DialogResult.OK)
            {
                lock (_option)
                {
                    di.GetOption(ref _option);
                }

                CharRichTextBox.SelectionFont = _option.RxFont;
                CharRichTextBox.SelectionColor = _option.RxColor;
                CharRichTextBox.BackColor = _option.BGColor;

                HexRichTextBox.SelectionFont = _option.RxFont;
                HexRichTextBox.SelectionColor = _option.RxColor;
                HexRichTextBox.BackColor = _option.BGColor;
                try
                {
                    Properties.Settings.Default.AutoVerify = _option.AutoVerify;
                    Properties.Settings.Default.AutoProgram = _option.AutoProgram;
                    Properties.Settings.Default.AutoStartConsole = _option.AutoStartConsole;
                    Properties.Settings.Default.AutoClearConsole = _option.AutoClearConsole;
                    Properties.Settings.Default.IsDisplayRx = _option.IsDisplayRx;
                    Properties.Settings.Default.IsSaveRx = _option.IsSaveRx;
                    Properties.Settings.Default.IsdisplayTx = _option.IsDisplayTx;
                    Properties.Settings.Default.IsSaveTx = _option.IsSaveTx;
                    Properties.Settings.Default.IsDisplayTime = _option.IsDisplayTime;
                    Properties.Settings.Default.IsDisplayOperationTime = _option.IsDisplayOperationTime;
                    Properties.Settings.Default.RxColor = _option.RxColor;
                    Properties.Settings.Default.TxColor = _option.TxColor;
                    Properties.Settings.Default.TimeColor = _option.TimeColor;
                    Properties.Settings.Default.BGColor = _option.BGColor;
                    Properties.Settings.Default.RxFont = _option.RxFont;
                    Properties.Settings.Default.TxFont = _option.TxFont;
                    Properties.Settings.Default.TimeFont = _option.TimeFont;
                    Properties.Settings.Default.Save();
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Asks for the destination first, because its extension decides GoRead's output format;
        /// the path is kept in _readpath. While the console runs, the read is queued and the
        /// console cancelled; while any other operation runs the click does nothing, and a
        /// cancelled dialog starts nothing.
        /// </summary>
        private void ReadToolButton_Click(object sender, EventArgs e)
        {
            if (portname == null || portname == string.Empty)
            {
                WriteErr(Msg.GetStr(MsgId.ERR_NO_PORT));
                return;
            }

            if (BackgroundWorker.IsBusy)
            {
                if (_op == OPTYPE.CONSOLE)
                {
                    SaveFileDialog.Filter = "HEX(*.HEX)|*.HEX|BIN(*.BIN)|*.bin|TEXT(*.TXT)|*.txt";
                    SaveFileDialog.Title = "Read and Save MCU Content";
                    if (DialogResult.OK == SaveFileDialog.ShowDialog())
                    {
                        _readpath = SaveFileDialog.FileName;
                        _nextop = OPTYPE.READ;
                        BackgroundWorker.CancelAsync();
                    }
                }
                return;
            }

            SaveFileDialog.Filter = "HEX(*.HEX)|*.HEX|BIN(*.BIN)|*.bin|TEXT(*.TXT)|*.txt";
            SaveFileDialog.Title = "Read and Save MCU Content";
            if (DialogResult.OK == SaveFileDialog.ShowDialog())
            {
                _readpath = SaveFileDialog.FileName;
                _op = OPTYPE.READ;
                BackgroundWorker.RunWorkerAsync();
            }

        }

        /// <summary>
        /// Worker-side read-back. It opens the controller, enters ICP mode, reads the MCU ID, then
        /// reads each bank into a 0xFF-filled buffer and writes it with a parser chosen from
        /// _readpath's extension. Banked targets (EPF025, EPF035, EPF036) read banks 0, 1 and 2;
        /// others read bank 0 only.
        /// </summary>
        private void GoRead()
        {
            try
            {
                #region Exam Code
                string text = "Read ";
                byte[] dat = null;
                byte[] dat2 = null;
                IFilePaser fp = null;

                // The base name keeps the directory: 'C:\out\fw.HEX' gives the name 'C:\out\fw'
                // and the extension '.HEX'.
                string dir = Path.GetDirectoryName(_readpath);
                string name = dir + "\\" + Path.GetFileNameWithoutExtension(_readpath);
                string ext = Path.GetExtension(_readpath);
                _report.WriteProgress(0);
                _port = InitialFC();
                _report.WriteMsg(Msg.GetStr(MsgId.PORT_OPEN));
                _fc.Open(_port, _baudrate);

                _report.WriteMsg(Msg.GetStr(MsgId.ENTER_ICP));
                _fc.EnterICP();

                _report.WriteMsg(Msg.GetStr(MsgId.READ_MCUID));
                string mcu = _fc.GetMCUID();
                _report.WriteMCUID(mcu);

                // One bank is 0x8000 bytes for an ID containing EPF031 and 0x10000 bytes
                // otherwise.
                dat = mcu.Contains("EPF031")?(new byte[BANKSIZE/2]):(new byte[BANKSIZE]);
                
                // The format is chosen by a case-sensitive substring of the extension: one
                // containing 'H' uses HexFile, one containing 'bin' uses BinFile, and anything
                // else uses TextFile. For binary or text output on a banked target, dat2 holds all
                // three banks back to back: 3 × 0x10000 = 196608 bytes.
                if (ext.Contains("H"))
                {
                    fp = new HexFile();
                }
                else if (ext.Contains("bin"))
                {
                    fp = new BinFile();
                    if (mcu.Contains("EPF025") || mcu.Contains("EPF035") || mcu.Contains("EPF036"))
                    {
                        dat2 = new byte[3 * 0x10000];
                    }
                }
                else
                {
                    fp = new TextFile();
                    if (mcu.Contains("EPF025") || mcu.Contains("EPF035") || mcu.Contains("EPF036"))
                    {
                        dat2 = new byte[3 * 0x10000];
                    }
                }

                if (mcu.Contains("EPF025") || mcu.Contains("EPF035") || mcu.Contains("EPF036"))
                {
                    if (!BackgroundWorker.CancellationPending)
                    {
                        for (int i = 0; i < dat.Length; i++)
                            dat[i] = BUFDEFAULTVALUE;

                        ReadBank(0, dat);
                        text += "BANK0 ";

                        // Hex output writes each bank to its own file beside the chosen one, with
                        // extension .H00, .H01 or .H02, rather than to _readpath itself. Binary
                        // and text output copy the bank into dat2 at offset bank × 0x10000
                        // instead.
                        if (dat2 == null)
                            fp.write(name + ".H00", dat);
                        else
                            Array.Copy(dat, 0, dat2, 0L, dat.Length);
                    }

                    if (!BackgroundWorker.CancellationPending)
                    {
                        for (int i = 0; i < dat.Length; i++)
                            dat[i] = BUFDEFAULTVALUE;
                        ReadBank(1, dat);
                        text += "BANK1 ";
                        if (dat2 == null)
                            fp.write(name + ".H01", dat);
                        else
                            Array.Copy(dat, 0L, dat2, 0x10000L, dat.Length);
                    }

                    if (!BackgroundWorker.CancellationPending)
                    {
                        for (int i = 0; i < dat.Length; i++)
                            dat[i] = BUFDEFAULTVALUE;
                        ReadBank(2, dat);
                        text += "BANK2 ";
                        if (dat2 == null)
                            fp.write(name + ".H02", dat);
                        else
                            Array.Copy(dat, 0L, dat2, 0x20000L, dat.Length);
                    }

                    // dat2 is written even if a later bank was cancelled; banks never read stay as
                    // zero bytes in the file.
                    if (dat2 != null)
                    {
                        fp.write(_readpath, dat2);
                    }
                }
                else
                {
                    if (!BackgroundWorker.CancellationPending)
                    {
                        for (int i = 0; i < dat.Length; i++)
                            dat[i] = BUFDEFAULTVALUE;
                        ReadBank(0, dat);
                        text += "BANK0 ";
                        fp.write(_readpath, dat);
                    }
                }

                if (!BackgroundWorker.CancellationPending)
                {
                    text += "OK!";
                    SystemSounds.Asterisk.Play();
                    _report.WriteMsg(text);
                }
                #endregion
            }
            catch (System.IO.IOException ex)
            {
                throw new Exception(ex.Message);
            }
            catch (System.InvalidOperationException exp)
            {
                throw new Exception(exp.Message);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
            finally
            {
                if (_fc != null)
                    _fc.Close();
                _fc = null;
            }
        }

        /// <summary>
        /// Selects the bank and reads buf.Length bytes from address 0 in whole blocks, copying each
        /// one into place. If buf.Length is not a multiple of BLOCKSIZE, a last block is read in
        /// full but only its first remain bytes are kept. A cancel stops between blocks and leaves
        /// the rest of buf as the caller filled it.
        /// </summary>
        private void ReadBank(Byte bank, byte[] buf)
        {
            UInt16 addr = 0;

            byte[] rdblk = new byte[FCBase.BLOCKSIZE];

            _fc.SetBank(bank);

            int i;
            int len = buf.Length / FCBase.BLOCKSIZE;
            for (i = 0; i < len && !BackgroundWorker.CancellationPending; i++)
            {
                _report.WriteProgress((int)(((double)(i + 1) / (double)len) * 100));

                _report.WriteMsg(string.Format("Read Bank:{0},Block:{1},Address:0x{2:X04}", bank, i, addr));
                _fc.SetAddress(addr);
                _fc.ReadBlock(rdblk);
                Array.Copy(rdblk, 0, buf, i * FCBase.BLOCKSIZE, FCBase.BLOCKSIZE);

                addr += FCBase.BLOCKSIZE;
            }

            int remain = buf.Length % (int)FCBase.BLOCKSIZE;
            if (remain != 0)
            {
                _report.WriteMsg(string.Format("Read Bank:{0},Block:{1},Address:0x{2:X04}", bank, i, addr));
                _fc.SetAddress(addr);
                _fc.ReadBlock(rdblk);
                Array.Copy(rdblk, 0, buf, i * FCBase.BLOCKSIZE, remain);

                addr += FCBase.BLOCKSIZE;
            }
        }

        /// <summary>
        /// Runs on the worker thread and dispatches on _op: CONSOLE goes to ConsoleRead, PROG,
        /// PROGVERIFY and VERIFY go to GoProgVerify, and anything else (READ) goes to GoRead.
        /// Exceptions escape, so BackgroundWorker reports them as e.Error.
        /// </summary>
        private void UARTBackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            if (_op == OPTYPE.CONSOLE)
                ConsoleRead();
            else if (_op == OPTYPE.VERIFY || _op == OPTYPE.PROGVERIFY || _op == OPTYPE.PROG)
                GoProgVerify();
            else
                GoRead();

            // Setting e.Cancel makes RunWorkerCompleted take its cancelled branch even though the
            // method returned normally; an exception thrown earlier skips this step.
            if (BackgroundWorker.CancellationPending == true)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Runs on the UI thread. A report with state shows its text as a status message, an error
        /// or the MCU ID; a report without state sets the progress bar. While a cancel is pending
        /// every report is dropped, so late messages from the stopping operation are not shown.
        /// </summary>
        private void UARTBackgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            ICPReport report = (ICPReport)e.UserState;

            if (!BackgroundWorker.CancellationPending)
            {
                if (report != null)
                {
                    if (report.type == ICPReport.ReportType.MESSAGE)
                    {
                        WriteMsg(report.message);
                    }
                    else if (report.type == ICPReport.ReportType.ERROR)
                    {
                        WriteErr(report.message);
                    }
                    else
                    {
                        MCUIDStatusBar.Text = report.message;
                    }
                }
                else
                {
                    if (e.ProgressPercentage >= 0)
                        ProgressStatusBar.Value = e.ProgressPercentage;
                }
            }
        }

        /// <summary>
        /// Runs on the UI thread after each worker run and decides what happens next. A port change
        /// deferred by PortChange is applied first. For the console, a cancel either closes the
        /// form (CLOSEAP) or starts the queued operation; a normal end means the auto-program
        /// pattern arrived, and programming starts on a non-USB port with a bank checked. For other
        /// operations, a cancel closes the form or shows the cancel message, an error shows its
        /// text, and a successful program may start the console.
        /// </summary>
        private void UARTBackgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (_portStatus == PORTCHANGE.ADD || _portStatus == PORTCHANGE.REMOVE)
            {
                PortChange(_portStatus == PORTCHANGE.ADD, _interFacename);
                _portStatus = PORTCHANGE.NONE;
            }

            switch (_op)
            {
                case OPTYPE.CONSOLE:
                    #region Console
                    if (e.Cancelled)
                    {
                        if (_nextop == OPTYPE.CLOSEAP)
                        {
                            this.Close();
                            return;
                        }
                        else if (_nextop != OPTYPE.CONSOLE && _nextop != OPTYPE.NONE)
                        {
                            // The new run starts with _op already set, and _nextop is reset only
                            // afterwards; a queued READ therefore runs GoRead with the _readpath
                            // chosen when it was queued.
                            _op = _nextop;
                            BackgroundWorker.RunWorkerAsync();
                            _nextop = OPTYPE.NONE;
                            return;
                        }
                    }
                    else
                    {
                        // An error ends the chain here; nothing else starts.
                        if (e.Error != null)
                        {
                            WriteErr(e.Error.Message);
                            return;
                        }

                        if (!portname.Contains(USBNAME))
                        {
                            if (portname == string.Empty)
                            {
                                WriteErr(Msg.GetStr(MsgId.ERR_NO_PORT));
                                return;
                            }

                            if (!Bank0CheckBox.Checked &&
                                !Bank1CheckBox.Checked &&
                                !Bank2CheckBox.Checked)
                            {
                                WriteErr(Msg.GetStr(MsgId.ERR_BANK_SELECT));
                                return;
                            }

                            // The program run uses the current bank selection and files, as a
                            // Program click would. Its success can restart the console through
                            // AutoStartConsole, which lets the pattern trigger programming again.
                            _op = _option.AutoVerify ? OPTYPE.PROGVERIFY : OPTYPE.PROG;
                            BackgroundWorker.RunWorkerAsync();
                        }
                    }
                    #endregion
                    break;
                default:
                    #region Command
                    if (e.Cancelled)
                    {
                        if (_nextop == OPTYPE.CLOSEAP)
                        {
                            this.Close();
                            return;
                        }
                        WriteErr(Msg.GetStr(MsgId.CANCEL));
                    }
                    else
                    {
                        if (e.Error != null)
                        {
                            WriteErr(e.Error.Message);
                        }
                        else
                        {
                            #region Auto Start Console
                            // Only program runs chain back to the console. Verify and read leave
                            // it stopped, and a USB port never gets a console.
                            if ((_op == OPTYPE.PROG || _op == OPTYPE.PROGVERIFY) && _option.AutoStartConsole && !portname.Contains(USBNAME))
                            {
                                if (portname == string.Empty)
                                {
                                    WriteErr(Msg.GetStr(MsgId.ERR_NO_PORT));
                                    return;
                                }
                                _op = OPTYPE.CONSOLE;
                                BackgroundWorker.RunWorkerAsync();
                            }
                            #endregion
                        }
                    }
                    #endregion
                    break;
            }
        }

        /// <summary>
        /// Stops the console only, with nothing queued; ConsoleRead's finally block closes the port
        /// and resets the buttons.
        /// </summary>
        private void StopConsoleToolButton_Click(object sender, EventArgs e)
        {
            if (BackgroundWorker.IsBusy && _op == OPTYPE.CONSOLE)
            {
                _nextop = OPTYPE.NONE;
                BackgroundWorker.CancelAsync();
            }
        }

        /// <summary>
        /// Sets the window caption to the base caption followed by two spaces and the bank 0 path
        /// in brackets, for example '... [C:\fw.HEX]'.
        /// </summary>
        private void Bank0TextBox_TextChanged(object sender, EventArgs e)
        {
            this.Text = string.Format("{0}  [{1}]", _maincaption, Bank0TextBox.Text);
        }

        /// <summary>
        /// Turns console input on or off. ConsoleRead reads _enabletx on each pass, CharRichTextBox
        /// is read-only only while input is off, and the queue is emptied either way, so keys typed
        /// before the switch are never sent after it.
        /// </summary>
        private void EnableTx_toolStripButton_Click(object sender, EventArgs e)
        {
            object l;
            lock (l = _enabletx)
            {
                _enabletx = EnableTx_toolStripButton.Checked;
            }

            CharRichTextBox.ReadOnly = !_enabletx;
            lock (_txqueue)
            {
                _txqueue.Clear();
            }
        }

        /// <summary>
        /// Queues each typed character as one byte, the low 8 bits of the char (pressing Enter
        /// queues 0x0D), while the console runs with input enabled. e.Handled is always set, so
        /// typed keys never appear in the box directly; they appear only as Tx data, when
        /// IsDisplayTx is on, after ConsoleRead has sent them.
        /// </summary>
        private void CharRichTextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (BackgroundWorker.IsBusy && (_op == OPTYPE.CONSOLE) && _enabletx)
            {
                lock (_txqueue)
                {
                    _txqueue.Enqueue((byte)e.KeyChar);
                }
            }
            e.Handled = true;
        }

        /// <summary>
        /// Maps hot-key ids 101–112 (Alt+F1 to Alt+F12, as registered in RegisterHotKey) to the
        /// matching toolbar handlers, called with a null sender and null args; unknown ids are
        /// ignored.
        /// </summary>
        private void CheckHotKey(int id)
        {
            switch (id)
            {
                case 101:
                    // ALT+F1
                    ProgramToolButton_Click(null, null);
                    break;

                case 102:
                    // ALT+F2
                    VerifyToolButton_Click(null, null);
                    break;

                case 103:
                    // ALT+F3
                    ReadToolButton_Click(null, null);
                    break;

                case 104:
                    // ALT+F4
                    CnacelToolButton_Click(null, null);
                    break;

                case 105:
                    // ALT+F5
                    BankSwitchToolButton_Click(null, null);
                    break;

                case 106:
                    // ALT+F6
                    StartConsoleToolButton_Click(null, null);
                    break;

                case 107:
                    // ALT+F7
                    StopConsoleToolButton_Click(null, null);
                    break;

                case 108:
                    // ALT+F8
                    EnableTx_toolStripButton.Checked = !EnableTx_toolStripButton.Checked;
                    EnableTx_toolStripButton_Click(null, null);
                    break;

                case 109:
                    // ALT+F9
                    ClearConsoleToolButton_Click(null, null);
                    break;

                case 110:
                    // ALT+F10
                    SaveConsoleToolButton_Click(null, null);
                    break;

                case 111:
                    // ALT+F11
                    ExpandConsoleToolButton_Click(null, null);
                    break;

                case 112:
                    // ALT+F12
                    OptionsToolButton_Click(null, null);
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Registers Alt+F1 to Alt+F12 on this window with ids 101–112; WndProc receives them as
        /// WM_HOTKEY with the id in WParam.
        /// </summary>
        private void RegisterHotKey()
        {
            HotKey.RegisterHotKey(Handle, 101, HotKey.KeyModifiers.Alt, Keys.F1);
            HotKey.RegisterHotKey(Handle, 102, HotKey.KeyModifiers.Alt, Keys.F2);
            HotKey.RegisterHotKey(Handle, 103, HotKey.KeyModifiers.Alt, Keys.F3);
            HotKey.RegisterHotKey(Handle, 104, HotKey.KeyModifiers.Alt, Keys.F4);
            HotKey.RegisterHotKey(Handle, 105, HotKey.KeyModifiers.Alt, Keys.F5);
            HotKey.RegisterHotKey(Handle, 106, HotKey.KeyModifiers.Alt, Keys.F6);
            HotKey.RegisterHotKey(Handle, 107, HotKey.KeyModifiers.Alt, Keys.F7);
            HotKey.RegisterHotKey(Handle, 108, HotKey.KeyModifiers.Alt, Keys.F8);
            HotKey.RegisterHotKey(Handle, 109, HotKey.KeyModifiers.Alt, Keys.F9);
            HotKey.RegisterHotKey(Handle, 110, HotKey.KeyModifiers.Alt, Keys.F10);
            HotKey.RegisterHotKey(Handle, 111, HotKey.KeyModifiers.Alt, Keys.F11);
            HotKey.RegisterHotKey(Handle, 112, HotKey.KeyModifiers.Alt, Keys.F12);
        }

        /// <summary>
        /// Hot keys are registered each time the form is activated and released on Deactivate, so
        /// the Alt+F keys reach other applications while this one is in the background.
        /// </summary>
        private void MainForm_Activated(object sender, EventArgs e)
        {
            RegisterHotKey();
        }

        /// <summary>
        /// Bound to Deactivate in the designer; releases all twelve ids that RegisterHotKey took.
        /// </summary>
        private void Form1_Leave(object sender, EventArgs e)
        {
            HotKey.UnregisterHotKey(Handle, 101);
            HotKey.UnregisterHotKey(Handle, 102);
            HotKey.UnregisterHotKey(Handle, 103);
            HotKey.UnregisterHotKey(Handle, 104);
            HotKey.UnregisterHotKey(Handle, 105);
            HotKey.UnregisterHotKey(Handle, 106);
            HotKey.UnregisterHotKey(Handle, 107);
            HotKey.UnregisterHotKey(Handle, 108);
            HotKey.UnregisterHotKey(Handle, 109);
            HotKey.UnregisterHotKey(Handle, 110);
            HotKey.UnregisterHotKey(Handle, 111);
            HotKey.UnregisterHotKey(Handle, 112);
        }

        /// <summary>
        /// Kinds of worker run: PROG writes, VERIFY reads back and compares, PROGVERIFY does both,
        /// READ saves target content, and CONSOLE runs the serial terminal. CLOSEAP is used only in
        /// _nextop, to close the form after a cancel, and NONE means nothing is queued.
        /// </summary>
        private enum OPTYPE
        {
            PROG = 0x00,
            PROGVERIFY = 0x01,
            VERIFY = 0x02,
            READ = 0x03,
            CONSOLE = 0x04,
            CLOSEAP = 0x05,
            NONE = 0x06,
        };

        /// <summary>
        /// State of a device change that PortChange deferred during a USB operation; NONE means
        /// nothing is pending.
        /// </summary>
        private enum PORTCHANGE
        {
            ADD = 0x00,
            REMOVE = 0x01,
            NONE = 0x02,
        }
        
        /// <summary>
        /// Signature used to Invoke UpdateConsoleBT from the worker thread.
        /// </summary>
        private delegate void SetStartConsleBTHandler(object sender, bool s);
    }
}
