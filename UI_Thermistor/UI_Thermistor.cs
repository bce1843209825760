/*
 * Builds and runs a configuration window for one analog input module that supports user-defined
 * thermistor curves. Each tab page holds a child control, and every child control reads or writes
 * the module through the same CIO object. The constructor subscribes to the static EventCenter
 * events and calls ConfigID, which fills the data format list, creates the child controls and
 * removes the tab pages the module lacks. Load then reads versions, the module configuration, the
 * display format and the first user-defined type code. The first Activated event sets the shared
 * flags and enters RunMonitor, which refreshes the AI, WDT and alarm controls until runFlag is
 * cleared. The user type tab solves a 3x3 system with lineq to turn three resistance/temperature
 * pairs into A, B and C coefficients, then writes their 32-bit hex form to a type code from 0x70
 * to 0x77.
 */
namespace LANNOTRA
{
    #region
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Reflection;
    #endregion

    /// <summary>
    /// Configuration window for one module. gIO is shared with every child control. From its first
    /// activation until it closes, the window runs a polling loop on the UI thread.
    /// </summary>
    public class UI_Thermistor : Form
    {
        #region Ctrl
        /// <summary>
        /// AI readout on the AI page. Each monitor pass calls its UpdateAI, and the channel type
        /// codes it returns are passed on to both alarm controls.
        /// </summary>
        private AICtrl ai = null;
        /// <summary>
        /// Configuration control on page 0. GetConfig fills useTT and useFF at load, SetFFBit
        /// receives data format changes, and UpdateModuleConfig performs the write started by the
        /// Setting button.
        /// </summary>
        private ConfigCtrl ioConfig = null;
        /// <summary>
        /// Created only when the module ID contains "7005"; otherwise it stays null and hasWDT
        /// keeps the monitor loop from touching it.
        /// </summary>
        private WDTCtrl wdt = null;
        /// <summary>
        /// Temperature offset control, placed directly to the right of ai on the AI page.
        /// </summary>
        private TemperOffsetCtrl temper = null;
        /// <summary>
        /// Alarm type code control; like alarmDO and wdt, it exists only in the 7005 branch of
        /// ConfigID.
        /// </summary>
        private MultiAIAlarmCtrl aiAlarm = null;
        /// <summary>
        /// DO/alarm status control, refreshed each monitor pass with the channel type codes from
        /// ai.
        /// </summary>
        private MultiDOAlarmCtrl alarmDO = null;
        /// <summary>
        /// Created for remote or slotted modules that are not ru87K. It is only used under isRemote
        /// and not ru87K, which is a subset of the condition that creates it.
        /// </summary>
        private iniComment iniCtrl = null;
        /// <summary>
        /// Name and version of the executing assembly, set in the constructor and listed first on
        /// the About page.
        /// </summary>
        public string assemName = string.Empty;
        public string assemVer = string.Empty;
        #endregion

        #region Declare variables
        /// <summary>
        /// Assigned in the constructor and again by LoadConfig. The same object is handed to every
        /// child control.
        /// </summary>
        CIO gIO = null;
        /// <summary>
        /// useTT and useFF are filled by reference from ioConfig.GetConfig during Load.
        /// </summary>
        byte useTT = 0x00;
        byte useFF = 0x00;
        /// <summary>
        /// True only in the 7005 branch of ConfigID; RunMonitor updates the WDT and both alarm
        /// controls only while it is set.
        /// </summary>
        bool hasWDT = false;
        /// <summary>
        /// Passed to AICtrl; ConfigID sets it to true before constructing the control.
        /// </summary>
        bool multiTypeCode = false;
        /// <summary>
        /// Low two FF bits as recorded by LoadConfig, kept in FF bit form rather than as the combo
        /// index.
        /// </summary>
        short useDataFormat = 0x00;
        /// <summary>
        /// Starts as a 256-byte buffer handed to AICtrl. Each monitor pass replaces this reference
        /// with the array returned by UpdateAI.
        /// </summary>
        byte[] useChannelTypeCode = new byte[256];
        /// <summary>
        /// Replaced in ConfigID by the 21-entry list of codes the AI control may offer.
        /// </summary>
        byte[] supportChannelTypeCode = new byte[256];
        /// <summary>
        /// frmActivated makes sure only the first Activated event starts RunMonitor. activated
        /// gates the event handlers. Both are set together on that event and cleared together in
        /// Closing.
        /// </summary>
        bool frmActivated = false;
        bool activated = false;
        /// <summary>
        /// Loop condition of RunMonitor. It is cleared by Exit, Closing, a grade 2 config event, a
        /// failed configuration write, or an exception escaping the loop.
        /// </summary>
        private bool runFlag = false;
        /// <summary>
        /// Copy of the constructor's offline argument, passed to every child control that ConfigID
        /// creates.
        /// </summary>
        bool OfflineFlag = false;
        /// <summary>
        /// These four capability flags are passed to ConfigCtrl. ConfigID sets the first three to
        /// true and leaves supportModuleTypeCode false.
        /// </summary>
        private bool supportParity = false;
        private bool supportDelay = false;
        private bool supportModbusEngineer = false;
        bool supportModuleTypeCode = false;
        #endregion

        #region Designer controls
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TabPage tbEvent;
        private System.Windows.Forms.CheckBox ckLogOption;
        private System.Windows.Forms.Button btnSaveEvent;
        private System.Windows.Forms.ListBox lstEvent;
        private System.Windows.Forms.Button btnClear;
        private System.Windows.Forms.TabPage tabUserDefineRange;
        private System.Windows.Forms.TabPage tabWDT;
        private System.Windows.Forms.StatusBar statusBar;
        private System.Windows.Forms.TabPage tabDO;
        private System.Windows.Forms.TabPage tbConfiguration;
        private System.Windows.Forms.PictureBox picF;
        private System.Windows.Forms.RadioButton rdoF;
        private System.Windows.Forms.PictureBox picC;
        private System.Windows.Forms.RadioButton rdoC;
        private System.Windows.Forms.Label lbDisplayFormat;
        private System.Windows.Forms.Label lbDataFormat;
        private System.Windows.Forms.ComboBox cboDataFormat;
        private System.Windows.Forms.Button btnSetting;
        private System.Windows.Forms.TabPage tabAlarm;
        private System.Windows.Forms.TabControl tabAI;
        private System.Windows.Forms.TabPage tbAI;
        private System.Windows.Forms.TabPage tbAbout;
        private System.Windows.Forms.ListBox lstAbout;
        private System.Windows.Forms.Label lbWDTTimeout;
        private System.Windows.Forms.TabControl tabUserDefine;
        private System.Windows.Forms.TabPage tabCoefficients;
        private System.Windows.Forms.TabPage tabResistor;
        private System.Windows.Forms.Label lbCoeffInfor;
        private System.Windows.Forms.TextBox txtCFloat;
        private System.Windows.Forms.TextBox txtBFloat;
        private System.Windows.Forms.TextBox txtAFloat;
        private System.Windows.Forms.Label lbC;
        private System.Windows.Forms.Label lbB;
        private System.Windows.Forms.Label lbA;
        private System.Windows.Forms.TextBox txtCHex;
        private System.Windows.Forms.TextBox txtBHex;
        private System.Windows.Forms.TextBox txtAHex;
        private System.Windows.Forms.Label lbUserTypeCode;
        private System.Windows.Forms.ComboBox cboUserTypeCode;
        private System.Windows.Forms.Button btnCalculate;
        private System.Windows.Forms.Button btnClearUserCoeff;
        private System.Windows.Forms.Button btnSetUserType;
        private System.Windows.Forms.TabPage tabHelp;
        private System.Windows.Forms.TextBox txtUserTypeHelp;
        private System.Windows.Forms.Label lbHexFormat;
        private System.Windows.Forms.Label lbFloatFormat;
        private System.Windows.Forms.Label lbTemperature;
        private System.Windows.Forms.Label lbResistorValue;
        private System.Windows.Forms.TextBox txtT3;
        private System.Windows.Forms.TextBox txtT2;
        private System.Windows.Forms.TextBox txtT1;
        private System.Windows.Forms.TextBox txtR3;
        private System.Windows.Forms.TextBox txtR2;
        private System.Windows.Forms.TextBox txtR1;
        private System.Windows.Forms.Label lbR3;
        private System.Windows.Forms.Label lbR2;
        private System.Windows.Forms.Label lbR1;
        private System.Windows.Forms.Label lbResistorInfor;
        private System.Windows.Forms.Button btnExit;
        private System.Windows.Forms.SaveFileDialog saveDlg;
        private System.Windows.Forms.Label lbT3;
        private System.Windows.Forms.Label lbT2;
        private System.Windows.Forms.Label lbT1;
        private System.Windows.Forms.PictureBox picTempC;
        #endregion

        #region IO Related
        /// <summary>
        /// Converts the module's firmware through Utility.ToFirmware. The title bar and the service
        /// command log name show the result as four hex digits.
        /// </summary>
        private int Firmware
        {
            get
            {
                return Utility.ToFirmware(gIO.module.Firmware);
            }
        }
        /// <summary>
        /// Module ID used for the title bar, the 7005 check, log entries, the log file name and
        /// language lookup.
        /// </summary>
        private String ID
        {
            get
            {
                return gIO.module.ID;
            }
        }
        /// <summary>
        /// Read-through channel counts from gIO.module.
        /// </summary>
        private Int16 AICh
        {
            get
            {
                return gIO.module.aiCh;
            }
        }
        private Int16 DOCh
        {
            get
            {
                return gIO.module.doCh;
            }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// The order matters. isOffline must be set before ConfigID, and InitializeComponent must
        /// run before ConfigID because ConfigID fills designer-created controls and tab pages.
        /// </summary>
        public UI_Thermistor(CIO io, bool ifOffline)
        {
            // Name and version come from the assembly this window is built into, not from the
            // calling program.
            AssemblyName assemblyName = Assembly.GetExecutingAssembly().GetName();
            this.assemName = assemblyName.Name;
            this.assemVer = assemblyName.Version.ToString();
            gIO = io;
            // Set before ConfigID, which reads isOffline for the auto-config check.
            gIO.isOffline = ifOffline;
            // Creates every designer control and tab page, so the event handlers attached inside
            // it exist before any subscription below.
            InitializeComponent();
            // These static subscriptions are removed in UI_Thermistor_Closing, also when the
            // monitor loop has ended on an exception.
            EventCenter.doConfigEvent += new EventCenter.ConfigEventHandler(this.OnConfigEvent);
            EventCenter.ExceptionEvent += new EventCenter.ExceptionHandler(this.OnExceptionMessage);
            EventCenter.ProtocolChangedEvent += new EventCenter.ProtocolChangedHandler(this.OnProtocolChanged);
            // A failure here is only reported through EventCenter.Raise; the window is still
            // constructed, possibly without some child controls.
            try
            {
                // OfflineFlag is assigned before ConfigID because ConfigID passes it to each child
                // control it builds.
                OfflineFlag = ifOffline;
                ConfigID();
            }
            catch (Exception e)
            {
                EventCenter.Raise(e.Message, "Init UI failed ");
            }

        }
        /// <summary>
        /// Applies only to remote modules; a local module ignores protocol changes. For example,
        /// protocol 1 stores remoteProtocol 1 and rebuilds the two-entry list, while protocol 0
        /// restores all four formats. Clearing the items drops the current selection, and this
        /// method does not set a new one.
        /// </summary>
        private void OnProtocolChanged(int protocol)
        {
            if (gIO.isRemote)
            {
                // Remote protocol 2 is stored as 3; any other value is stored unchanged.
                if (protocol == 2)
                    gIO.remoteProtocol = 3;
                else
                    gIO.remoteProtocol = (short)protocol;
                // Rebuilt with the same layout as ConfigID, so the index mapping in LoadConfig and
                // cboDataFormat_SelectedIndexChanged still holds.
                cboDataFormat.Items.Clear();
                // Values below 1, including negatives, take the four-entry branch.
                if (protocol < 1)
                {
                    for (int i = 0; i < 4; i++)
                    {
                        cboDataFormat.Items.Add(Var.formatString[i]);
                    }
                }
                else
                {
                    supportModbusEngineer = true;
                    cboDataFormat.Items.Add(Var.formatString[2]);
                    cboDataFormat.Items.Add(Var.formatString[0]);
                }
            }
        }
        #endregion

        #region Form Event

        /// <summary>
        /// Writes the display format and then the module configuration through ioConfig.
        /// UpdateModuleConfig is called with argument 0x00 and its result is compared with
        /// ErrorCode.NO_ERROR.
        /// </summary>
        private void btnSetting_Click(object sender, EventArgs e)
        {
            try
            {
                // The display format goes out first. If UpdateModuleConfig then returns nonzero,
                // the window closes.
                if (this.rdoC.Checked)
                    SetDisplayFormat("C");
                else
                    SetDisplayFormat("F");
                // On success the configuration and display format are read back so the controls
                // reflect the module.
                if(ioConfig.UpdateModuleConfig(0x00) != (short)ErrorCode.NO_ERROR)
                {
                    // runFlag is cleared before Close so RunMonitor, which may be blocking in the
                    // Activated handler, exits on its next pass.
                    runFlag = false;
                    this.Close();
                }
                else
                {
                    // Reselects the data format combo from gIO.FF and then refreshes the C/F radio
                    // buttons from the module.
                    LoadConfig(this.gIO);                    
                    GetDisplayFormat();
                }
                // Runs after either branch of the write above. The condition matches the one
                // LoadVer uses to list iniCtrl.
                if (gIO.isRemote && gIO.module.ru87K == false)
                    iniCtrl.ToRemote();
            }
            catch (Exception ex)
            {
                EventCenter.Raise(ex.Message, "Show type code error");
            }
        }
        /// <summary>
        /// Maps the low two FF bits to a combo index. For example, FF 0x06 has low bits 2: with
        /// protocol 0 that selects index 2, and with protocol 1 or higher it selects index 0. After
        /// activation, an index change here raises cboDataFormat_SelectedIndexChanged, which passes
        /// the bits to ioConfig.
        /// </summary>
        private void LoadConfig(CIO io)
        {
            gIO = io;
            // Remote modules use remoteProtocol, which OnProtocolChanged may have changed. Local
            // modules use useProtocol.
            int protocol = 0;
            if (gIO.isRemote)
                protocol = gIO.remoteProtocol;
            else
                protocol = gIO.useProtocol;
            if (protocol < 1)
            {
                // With all four formats listed, the combo index equals the low two FF bits.
                cboDataFormat.SelectedIndex = gIO.FF & 0x03;
            }
            else
            {
                // Two-entry list: format 0 selects index 1, and every other format selects index
                // 0, which stands for format 2.
                if ((gIO.FF & 0x03) == 0x00)
                    cboDataFormat.SelectedIndex = 0x01;                
                else
                    cboDataFormat.SelectedIndex = 0x00;
            }
            // Keeps the raw FF bits, not the combo index.
            useDataFormat = (short)(gIO.FF & 0x03);
        }
        /// <summary>
        /// Steps run in order: versions, configuration read, combo selection from FF, display
        /// format, then user type 0x70. An exception skips the remaining steps in the try block but
        /// still lets the title and activation code below run.
        /// </summary>
        private void UI_Thermistor_Load(object sender, EventArgs e)
        {
            try
            {
                // LoadVer dereferences the child controls ConfigID created. If ConfigID failed
                // before creating them, the exception lands in the catch below and the
                // configuration read is skipped.
                LoadVer();
                ioConfig.GetConfig(ref useTT, ref useFF);
                LoadConfig(gIO);
                GetDisplayFormat();
                // activated is still false during Load, so this selection does not trigger
                // cboUserTypeCode_SelectedIndexChanged to read the module. The explicit call below
                // does that read.
                cboUserTypeCode.SelectedIndex = 0x00;
                // 112 is 0x70, the first user-defined type code, matching the index 0 set just
                // above.
                GetUserDefineTypeCode(112);
            }
            catch (Exception ex)
            {
                EventCenter.Raise(ex.Message, "Exception at FormLoad");
            }
            // Firmware is shown as four hex digits; for example, 261 becomes 0105. Remote modules
            // show both the firmware and the offline tag.
            if(gIO.isRemote)
                this.Text = this.ID + " Firmware[" + string.Format("{0:X4}", Firmware) + "] [Offline Configuration]";
            else if(gIO.isOffline && (gIO.isRemote == false))
                this.Text = this.ID + " [Offline Configuration]";
            else
                this.Text = this.ID + " Firmware[" + string.Format("{0:X4}", Firmware) + "]";
            // Opens the window on the first remaining page, which is the Configuration page.
            tabAI.SelectedIndex = 0;
            // Runs after the try block, so the activation event is raised even when loading
            // failed.
            EventCenter.ActivatedEvent(this.ID, this.Handle);
        }
        /// <summary>
        /// Sends "C" or "F" through AIProtocol.SetDisplayFormat and returns its status. The callers
        /// in this window ignore that status.
        /// </summary>
        public short SetDisplayFormat(string format)
        {
            CmdDebug m_CmdDbg = new CmdDebug("SetDisplayFormat");
            return AIProtocol.SetDisplayFormat(gIO, ref m_CmdDbg, format);
        }
        /// <summary>
        /// Reads the display format into a local variable and sets the radio buttons from it. Both
        /// the read and the return value go through AIProtocol's status code.
        /// </summary>
        public short GetDisplayFormat()
        {
            short Result = 0x00;
            short format = 0x00;
            CmdDebug m_CmdDbg = new CmdDebug("GetDisplayFormat");
            Result = AIProtocol.GetDisplayFormat(gIO, ref m_CmdDbg, ref format);
            if (Result == (short)Var.ErrorCode.OK)
            {
                // Format 0 checks Celsius and any other value checks Fahrenheit. On failure the
                // radio buttons are left unchanged.
                if (format == 0x00)
                    this.rdoC.Checked = true;
                else
                    this.rdoF.Checked = true;
            }
            return Result;
        }
        #endregion

        #region Member function
        /// <summary>
        /// Fills the data format list, creates and places the child controls, removes the tab pages
        /// this module lacks, and locks writes for online auto-configured modules. Any exception
        /// stops the remaining steps, leaving later controls null.
        /// </summary>
        private void ConfigID()
        {
            try
            {
                // Stays false for this module, so ConfigCtrl is built without module type code
                // support.
                supportModuleTypeCode = false;
                // Protocol 0 lists all four data formats in FF bit order. Otherwise only two are
                // offered: index 0 means format 2 and index 1 means format 0. LoadConfig and
                // cboDataFormat_SelectedIndexChanged rely on this order.
                if (gIO.useProtocol < 1)
                {
                    for (int i = 0; i < 4; i++)
                    {
                        cboDataFormat.Items.Add(Var.formatString[i]);
                    }
                }
                else
                {
                    cboDataFormat.Items.Add(Var.formatString[2]);
                    cboDataFormat.Items.Add(Var.formatString[0]);
                }
                // Fixed capabilities for this module; they are set before the controls that read
                // them are constructed.
                multiTypeCode = true;
                supportDelay = true;
                supportParity = true;
                supportModbusEngineer = true;
                // Placed on page 0, the Configuration page, next to the designer's data format
                // combo, radio buttons and Setting button.
                ioConfig = new ConfigCtrl(gIO, OfflineFlag, supportParity, supportDelay, supportModbusEngineer,supportModuleTypeCode);
                this.tabAI.TabPages[0].Controls.Add(ioConfig);


                // The init comment control is placed 10 px above the write button, and the button
                // is widened to match it.
                if (gIO.isRemote || gIO.slotLocate >= 0)
                {
                    // ru87K modules get no init comment control even when remote or slotted.
                    if (gIO.module.ru87K == false)
                    {
                        this.iniCtrl = new iniComment(gIO);
                        this.tabAI.TabPages[0].Controls.Add(iniCtrl);
                        //set location size
                        this.iniCtrl.Location = new System.Drawing.Point(this.btnSetting.Left, this.btnSetting.Top - this.btnSetting.Height - 10);
                        this.btnSetting.Width = iniCtrl.Width;
                        this.btnSetting.Text = "Write Configurations to I/O Module";
                    }
                }

                // 21 supported codes: 13 from 0x60 to 0x6C, then the 8 user-defined ones from 0x70
                // to 0x77 that the user type tab edits.
                supportChannelTypeCode = new byte[21];
                for (int i = 0; i <= 12; i++)
                    supportChannelTypeCode[i] = (byte)(i + 0x60);
                for (int i = 0; i < 8; i++)
                    supportChannelTypeCode[i+13] = (byte)(i + 0x70);
                // AICtrl receives the 21 supported codes and the current channel type buffer. It
                // is placed on page 1, the AI page.
                ai = new AICtrl(gIO, OfflineFlag, multiTypeCode, supportChannelTypeCode, useChannelTypeCode);
                this.tabAI.TabPages[1].Controls.Add(ai);
                ai.Top = 0;
                temper = new TemperOffsetCtrl(gIO, OfflineFlag);
                this.tabAI.TabPages[1].Controls.Add(temper);
                // Placed at ai's right edge and top, so ai must already be sized and positioned.
                temper.Location = new System.Drawing.Point(ai.Left + ai.Width, ai.Top);


                // Matches "7005" anywhere in the ID. LoadVer uses the same test before listing the
                // alarm and WDT versions.
                if (this.ID.IndexOf("7005") >= 0)
                {
                    alarmDO = new MultiDOAlarmCtrl(gIO, OfflineFlag);
                    // Page indices follow the designer order: 2 AI Alarm, 3 DO/Alarm Status, 4
                    // Host WDT.
                    this.tabAI.TabPages[3].Controls.Add(alarmDO);

                    aiAlarm = new MultiAIAlarmCtrl(gIO, OfflineFlag);
                    this.tabAI.TabPages[2].Controls.Add(aiAlarm);

                    
                    hasWDT = true;
                    wdt = new WDTCtrl(gIO, OfflineFlag);
                    this.tabAI.TabPages[4].Controls.Add(wdt);
                    // The WDT control is pinned to the top of its page, like ai.
                    wdt.Top = 0;
                }
                else
                {
                    // Without the WDT flag, RunMonitor updates only the AI control.
                    hasWDT = false;
                    // Alarm, DO and WDT pages sit at indices 2, 3 and 4. Each removal shifts the
                    // next page down to index 2, so three removals at 2 drop all three.
                    this.tabAI.TabPages.RemoveAt(2);
                    this.tabAI.TabPages.RemoveAt(2);
                    this.tabAI.TabPages.RemoveAt(2);
                }
                // A zero ifDebug hides the Event Log page. Config events are still written to its
                // list, but the user cannot see it.
                if(gIO.ifDebug == 0x00)
                {
                    int index = 0;
                    // The event page is found by name because its index depends on whether the
                    // three pages above were removed.
                    foreach (TabPage tab in this.tabAI.TabPages)
                    {
                        if (tab.Name == "tbEvent")
                            break;
                        index++;
                    }
                    this.tabAI.TabPages.RemoveAt(index);
                }
                // For an auto-configured module that is online, the data format, user types and
                // configuration cannot be written from here.
                if (gIO.module.autoConfig == true && (gIO.isOffline == false))
                {
                    cboDataFormat.Enabled = false;
                    this.btnSetUserType.Enabled = false;
                    this.btnSetting.Enabled = false;
                }
            }
            catch (Exception ex)
            {
                // Reports the failure and returns. Controls created before the exception stay on
                // their pages.
                EventCenter.Raise(ex.Message, "ConfigID failed ");
            }
        }
        /// <summary>
        /// Each pass refreshes ai, then for 7005 modules the WDT, DO alarm and AI alarm controls,
        /// and finally sleeps 5 ms and pumps messages. An offline 7005 pass therefore sleeps at
        /// least 35 ms, and an online one at least 5 ms, on top of the time the updates take.
        /// </summary>
        private void RunMonitor()
        {
            // Runs on the UI thread. Application.DoEvents at the end of each pass keeps the window
            // responsive and lets clicks and Closing clear runFlag.
            while (runFlag)
            {
                // The channel type codes returned here feed both alarm controls in the same pass.
                useChannelTypeCode = ai.UpdateAI();
                // hasWDT is set only in the 7005 branch of ConfigID, where wdt, alarmDO and
                // aiAlarm are all created, so it also guards the two alarm controls.
                if (hasWDT)
                {
                    // Refreshes the watchdog control before the alarm controls are given the
                    // latest type codes.
                    this.wdt.UpdateWDT();
                    // Offline updates get an extra 10 ms pause after each control, on top of the 5
                    // ms per pass.
                    if (gIO.isOffline)
                        System.Threading.Thread.Sleep(0x0A);
                    this.alarmDO.UpdateMultiDOAlarmStatus(useChannelTypeCode);
                    if (gIO.isOffline)
                        System.Threading.Thread.Sleep(0x0A);
                    this.aiAlarm.UpdateAlarmTypeCode(useChannelTypeCode);
                    if (gIO.isOffline)
                        System.Threading.Thread.Sleep(0x0A);
                }
                System.Threading.Thread.Sleep(0x05);
                Application.DoEvents();
            }
        }
        /// <summary>
        /// The exception source is shown as the message text and msg as the caption, since
        /// MessageBox.Show takes the text first.
        /// </summary>
        private void OnExceptionMessage(string exceptionSource, string msg)
        {
            // activated is false before the first activation and after Closing, so no message box
            // is shown for a window that is not running.
            if (activated)
                System.Windows.Forms.MessageBox.Show(exceptionSource, msg);
        }
        /// <summary>
        /// Routes events from EventCenter to the status bar, the event list and message boxes.
        /// Grades outside 0 to 5 match no case but still pump messages. Events arriving before the
        /// first activation or after Closing are ignored entirely.
        /// </summary>
        private void OnConfigEvent(int grade, string title, string message)
        {
            if (activated)
            {
                // Grades 1, 3 and 5 always log. Grades 0 and 4 log only with Log All Commands
                // checked. Grade 2 logs when checked, then stops the monitor loop and closes the
                // window.
                switch (grade)
                {
                    case 0:     
                        if (this.ckLogOption.Checked)
                            this.lstEvent.Items.Add(title + "==>" + message);                       
                        // Grade 0 always updates the status bar. It has the same effect as grade
                        // 4; only the order of the two steps differs.
                        this.statusBar.Text = title + "==>" + message;
                        break;

                    case 1:    
                        // The message box is modal, so the event list entry is added only after
                        // the user dismisses it.
                        System.Windows.Forms.MessageBox.Show(message, title);
                        this.lstEvent.Items.Add(title + "==>" + message);
                        break;

                    case 2:
                        if (this.ckLogOption.Checked)
                            this.lstEvent.Items.Add(title + "==>" + message);                       
                        // Var.communicationConfigInfo is the text and the event's message is the
                        // caption. Clearing runFlag before Close lets the blocked monitor loop
                        // end.
                        System.Windows.Forms.MessageBox.Show(Var.communicationConfigInfo, message);
                        runFlag = false;
                        this.Close();
                        break;

                    case 3:
                        this.lstEvent.Items.Add(title + "==>" + message);
                        // Var.communicationConfigError is the text and the event's message is the
                        // caption; the window stays open.
                        System.Windows.Forms.MessageBox.Show(Var.communicationConfigError, message);
                        break;

                    case 4:
                        this.statusBar.Text = title + "==>" + message;
                        if (this.ckLogOption.Checked)
                            this.lstEvent.Items.Add(title + "==>" + message);                       
                        break;

                    case 5:
                        // Var.possibleInitConfigInfo is the text, with the title as the caption.
                        System.Windows.Forms.MessageBox.Show(Var.possibleInitConfigInfo, title);
                        this.lstEvent.Items.Add(title + "==>" + message);
                        break;
                }
                // Pumps messages so the status bar and list update while the monitor loop or a
                // long command is running.
                Application.DoEvents();
            }
        }

        /// <summary>
        /// Lists the version of each assembly in use on the About page. ioConfig, ai and temper are
        /// always dereferenced, so they must exist. The other controls are listed only under the
        /// same conditions that created them.
        /// </summary>
        private void LoadVer()
        {

            // The first four entries come from this window and the static IOModule, Utility and
            // Protocol classes.
            lstAbout.Items.Add(assemName + ".dll Version :" + assemVer);
            lstAbout.Items.Add(IOModule.assemName + ".dll Version :" + IOModule.assemVer);
            lstAbout.Items.Add(Utility.assemName + ".dll Version :" + Utility.assemVer);
            lstAbout.Items.Add(Protocol.assemName + ".dll Version :" + Protocol.assemVer);

            lstAbout.Items.Add(this.ioConfig.assemName + ".dll Version :" + this.ioConfig.assemVer);
            lstAbout.Items.Add(this.ai.assemName + ".dll Version :" + this.ai.assemVer);
            lstAbout.Items.Add(this.temper.assemName + ".dll Version :" + this.temper.assemVer);
            // Same 7005 test as in ConfigID, since only then are the alarm, DO and WDT controls
            // created.
            if (gIO.module.ID.IndexOf("7005") >= 0)
            {
                lstAbout.Items.Add(this.aiAlarm.assemName + ".dll Version :" + this.aiAlarm.assemVer);
                lstAbout.Items.Add(this.alarmDO.assemName + ".dll Version :" + this.alarmDO.assemVer);
                lstAbout.Items.Add(this.wdt.assemName + ".dll Version :" + this.wdt.assemVer);
            }
            // Slotted local modules may also have iniCtrl, but only remote ones have it listed
            // here.
            if (gIO.isRemote && gIO.module.ru87K == false)
                lstAbout.Items.Add(this.iniCtrl.assemName + ".dll Version :" + this.iniCtrl.assemVer);
        }
        /// <summary>
        /// runFlag is cleared before Close so RunMonitor leaves its loop once Close returns control
        /// to it.
        /// </summary>
        private void btnExit_Click(object sender, EventArgs e)
        {
            runFlag = false;
            this.Close();
        }


        #region
        /// <summary>
        /// Swaps rows i and j of aarr over n columns, together with the matching barr entries. The
        /// order of the i and j arguments does not matter.
        /// </summary>
        private void exchange(double[,] aarr, double[] barr, int j, int i, int n)
        {
            double dtemp = 0;
            Int32 itemp;

            // The right-hand side entries are swapped first. Only columns 0 to n-1 of the two rows
            // are swapped after that.
            dtemp = barr[i];
            barr[i] = barr[j];
            barr[j] = dtemp;

            for (itemp = 0; itemp < n; itemp++)
            {
                dtemp = aarr[j, itemp];
                aarr[j, itemp] = aarr[i, itemp];
                aarr[i, itemp] = dtemp;
            }
        }
        /// <summary>
        /// Returns the row below j whose column j entry is largest in magnitude and strictly larger
        /// than the diagonal, or -1 when the diagonal is already largest. On ties the earlier row
        /// is kept.
        /// </summary>
        private Int32 SelectNonZero(double[,] aarr, Int32 j, Int32 n)
        {
            double temp;
            Int32 k;
            Int32 ret;//return the row number

            ret = -1;
            // Starting from the diagonal magnitude means a lower row is chosen only when strictly
            // larger, which is why ties keep the current row.
            temp = Math.Abs(aarr[j, j]);

            for (k = j + 1; k < n; k++)
            {
                if (Math.Abs(aarr[k, j]) > temp)
                {
                    temp = Math.Abs(aarr[k, j]);
                    ret = k;
                }
            }
            return ret;
        }
        /// <summary>
        /// Returns true as soon as column j has an entry above 1e-7 in magnitude from row j down.
        /// The threshold is absolute, so a matrix whose entries are all around 1e-8 counts as
        /// singular even if it is invertible.
        /// </summary>
        private bool SingularTest(double[,] aarr, Int32 j, Int32 n)
        {
            Int32 k;
            for (k = j; k < n; k++)
            {
                if (Math.Abs(aarr[k, j]) > 0.0000001)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Gauss elimination with partial pivoting for an n-by-n system. n is at most 3 because
        /// diagtemp and lowtemp are sized 3. aarr and barr are overwritten and the solution goes
        /// into xarr, and it returns true. On a singular matrix it returns false after the message,
        /// and xarr keeps whatever it held.
        /// </summary>
        private bool lineq(double[,] aarr, double[] barr, double[] xarr, Int32 n)
        {
            // Solves in place. For n = 2 with rows [2, 4] and [1, 3] and b = [6, 5]: no swap, row
            // 0 becomes [1, 2] with b 3, row 1 becomes [0, 1] with b 2, and back substitution
            // gives x1 = 2 and x0 = 3 - 2*2 = -1.
            Int32 i, j, k;

            // Saves each pivot before scaling. The scaling loop turns aarr[i, i] into 1 at k = i,
            // so dividing later columns by aarr[i, i] itself would divide by 1.
            double[] diagtemp = new double[3];
            // Elimination multipliers. Each is used only within the step that computes it.
            double[,] lowtemp = new double[3, 3];

            for (i = 0; i <= n - 1; i++)
            {
                // SingularTest looks for any entry above 1e-7 in magnitude in column i from row i
                // down. Finding none means no usable pivot is left.
                if (SingularTest(aarr, i, n) == false)
                {
                    MessageBox.Show("A is singular.");
                    return false;
                }

                // Swaps in the row with the largest magnitude in this column to limit rounding
                // error. A result of -1 means the current row already holds it.
                j = SelectNonZero(aarr, i, n);
                if (j != -1)
                {
                    exchange(aarr, barr, i, j, n);
                }

                // Each pivot row is scaled so its diagonal becomes 1. Columns left of i are
                // already zero in this row, so scaling starts at k = i.
                diagtemp[i] = aarr[i, i];
                for (k = i; k <= n - 1; k++)
                {
                    aarr[i, k] = aarr[i, k] / diagtemp[i];
                }
                barr[i] = barr[i] / diagtemp[i];

                // Clears column i in every row below the pivot row.
                for (j = i + 1; j <= n - 1; j++)
                {
                    // Since aarr[i, i] is now 1, this factor equals the entry being eliminated.
                    lowtemp[j, i] = aarr[j, i] / aarr[i, i];
                    // Runs over all columns. Columns left of i are zero in both rows, so those
                    // subtractions leave them unchanged.
                    for (k = 0; k <= n - 1; k++)
                    {
                        aarr[j, k] = aarr[j, k] - lowtemp[j, i] * aarr[i, k];
                    }
                    // The right-hand side gets the same row operation so the system stays
                    // equivalent.
                    barr[j] = barr[j] - lowtemp[j, i] * barr[i];
                }
            }
            // Back substitution. aarr[j, j] is 1 after the scaling above, so the division leaves
            // the value unchanged.
            for (j = n - 1; j >= 0; j--)
            {
                double temp = 0;
                for (k = j + 1; k <= n - 1; k++)
                {
                    // Uses the xarr entries already solved for rows below j, so xarr must hold at
                    // least n elements.
                    temp += aarr[j, k] * xarr[k];
                }
                xarr[j] = (barr[j] - temp) / aarr[j, j];
            }
            return true;
        }
        #endregion
        /// <summary>
        /// Acts according to the inner tab selected; the Help tab does nothing. Conversion errors
        /// from any box land in the catch at the end and show one message.
        /// </summary>
        private void btnCalculate_Click(object sender, EventArgs e)
        {
            double lnR;
            int i;
            double[] coefarr = new double[3];
            double[,] aarr = new double[3, 3];
            double[] invTemp = new double[3];
            try
            {
                // Tab 0 takes typed coefficients and only refreshes their hex form. Tab 1 solves for
                // them from three resistance/temperature pairs.
                if (tabUserDefine.SelectedIndex == 0)//input Coefficients
                {
                    // If any float box is blank, nothing changes and no message is shown.
                    if ((txtAFloat.Text != "") && (txtBFloat.Text != "") && (txtCFloat.Text != ""))
                    {
                        // The hex boxes are what btnSetUserType_Click writes, so edits to the float
                        // boxes reach the module only after Calculate.
                        txtAHex.Text = string.Format("{0:X8}", Utility.FloatToHex(Utility.Str2Float(txtAFloat.Text)));
                        txtBHex.Text = string.Format("{0:X8}", Utility.FloatToHex(Utility.Str2Float(txtBFloat.Text)));
                        txtCHex.Text = string.Format("{0:X8}", Utility.FloatToHex(Utility.Str2Float(txtCFloat.Text)));
                    }
                }
                else if (tabUserDefine.SelectedIndex == 1) //set by resitor and temperature
                {
                    // All six boxes must be filled; otherwise the click does nothing.
                    if ((txtT1.Text != "") && (txtT2.Text != "") && (txtT3.Text != "") &&
                        (txtR1.Text != "") && (txtR2.Text != "") && (txtR3.Text != ""))
                    {
                        // Steinhart-Hart form 1/T = A + B ln R + C (ln R)^3 with T in kelvin. The
                        // entered temperatures are taken as Celsius and shifted by 273.15. Example: 25
                        // gives 1/298.15 ≈ 0.0033540.
                        invTemp[0] = 1 / (273.15 + Convert.ToDouble(txtT1.Text));
                        invTemp[1] = 1 / (273.15 + Convert.ToDouble(txtT2.Text));
                        invTemp[2] = 1 / (273.15 + Convert.ToDouble(txtT3.Text));
                        // Each row is [1, ln R, (ln R)^3] for one pair. Example: R = 10000 ohms gives
                        // ln R ≈ 9.2103 and a cube of ≈ 781.3. R must be positive, because Math.Log
                        // returns negative infinity for 0 and NaN for negatives.
                        for (i = 0; i < 3; i++)
                        {
                            // Column 0 is all ones, so A is the constant term of each equation.
                            aarr[i, 0] = 1;
                            if (i == 0)
                                lnR = Math.Log(Convert.ToDouble(txtR1.Text));
                            else if (i == 1)
                                lnR = Math.Log(Convert.ToDouble(txtR2.Text));
                            else if (i == 2)
                                lnR = Math.Log(Convert.ToDouble(txtR3.Text));
                            else
                                lnR = 0;
                            aarr[i, 1] = lnR;
                            aarr[i, 2] = lnR * lnR * lnR;
                        }
                        // lineq overwrites aarr and invTemp. coefarr receives A, B and C in that order;
                        // a singular system leaves the boxes as they were.
                        if (!lineq(aarr, invTemp, coefarr, 3))
                            return;
                    
                        // The float boxes show the full double values produced by the solver.
                        txtAFloat.Text = coefarr[0].ToString();
                        txtBFloat.Text = coefarr[1].ToString();
                        txtCFloat.Text = coefarr[2].ToString();

                        // Coefficients are narrowed to single precision before conversion. The hex
                        // boxes therefore hold 32-bit values while the float boxes show the full
                        // double.
                        txtAHex.Text = string.Format("{0:X8}", Utility.FloatToHex((float)coefarr[0]));
                        txtBHex.Text = string.Format("{0:X8}", Utility.FloatToHex((float)coefarr[1]));
                        txtCHex.Text = string.Format("{0:X8}", Utility.FloatToHex((float)coefarr[2]));
                        // Switches to the coefficients tab so the computed values are visible next
                        // to their hex form.
                        this.tabUserDefine.SelectedIndex = 0;
                    }
                }
            }
            catch (Exception)
            {
                System.Windows.Forms.MessageBox.Show("Calculate failure.\nThere are invalid data formats !");
            }
        }

        /// <summary>
        /// Clears all twelve input and output boxes on both inner tabs. The module is not touched.
        /// </summary>
        private void btnClearUserCoeff_Click(object sender, EventArgs e)
        {
            txtAFloat.Text = "";
            txtBFloat.Text = "";
            txtCFloat.Text = "";
            txtAHex.Text = "";
            txtBHex.Text = "";
            txtCHex.Text = "";
            
            txtT1.Text = "";
            txtT2.Text = "";
            txtT3.Text = "";
            txtR1.Text = "";
            txtR2.Text = "";
            txtR3.Text = "";

        }
        /// <summary>
        /// Checks only that the three hex boxes are not empty. The strings are passed to AIProtocol
        /// as typed, without further parsing here.
        /// </summary>
        private void btnSetUserType_Click(object sender, EventArgs e)
        {
            // Stays -1 if the write is skipped, so the read-back below is skipped too.
            short Result = -1;
            if (txtAHex.Text == "" || txtBHex.Text == "" || txtCHex.Text == "")
            {
                System.Windows.Forms.MessageBox.Show("Set Set User Define Type failure.\nThere are invalid data formats !");
                return;
            }
            // Combo entries run from 0x70 to 0x77, so index 0 maps to 0x70 and index 7 to 0x77.
            byte typeCode = (byte)(this.cboUserTypeCode.SelectedIndex + 0x70);
            CmdDebug m_CmdDbg = new CmdDebug("SetUserDefineTypeCode");
            Result = AIProtocol.SetUserDefineTypeCode(gIO, ref m_CmdDbg, typeCode, this.txtAHex.Text, this.txtBHex.Text, this.txtCHex.Text);
            // On success the coefficients are read back so the hex boxes show what the module
            // holds.
            if( Result == (short)Var.ErrorCode.OK)
                GetUserDefineTypeCode(typeCode);
        }

        /// <summary>
        /// Selects the combo entry for the code and reads its three coefficients from the module.
        /// On failure the hex boxes keep their previous content, and the status code is returned
        /// either way.
        /// </summary>
        public short GetUserDefineTypeCode(byte typeCode)
        {
            short Result = 0;
            // typeCode must be 0x70 to 0x77, or the index falls outside the eight combo entries.
            // Setting the index raises cboUserTypeCode_SelectedIndexChanged only when it changes,
            // and that handler calls back here only once activated is set.
            cboUserTypeCode.SelectedIndex = typeCode - 0x70;
            CmdDebug m_CmdDbg = new CmdDebug("GetUserDefineTypeCode");
            string coeffA = string.Empty;
            string coeffB = string.Empty;
            string coeffC = string.Empty;
            // The coefficients come back as strings and go straight into the hex boxes; the float
            // boxes are left as they were.
            Result = AIProtocol.GetUserDefineTypeCode(gIO, ref m_CmdDbg, typeCode, ref coeffA, ref coeffB, ref coeffC);
            if (Result == (short)Var.ErrorCode.OK)
            {
                this.txtAHex.Text = coeffA;
                this.txtBHex.Text = coeffB;
                this.txtCHex.Text = coeffC;
            }
            return Result;
        }
        /// <summary>
        /// Each list line is written with one Document.TLog call under this module's ID. The list
        /// is left intact afterwards.
        /// </summary>
        private void btnSaveEvent_Click(object sender, EventArgs e)
        {
            try
            {
                // Writes each line separately under this module's ID.
                for (int i = 0; i < this.lstEvent.Items.Count; i++)
                    Document.TLog(this.ID, this.lstEvent.Items[i].ToString());
            }
            catch (Exception ex)
            {
                EventCenter.Raise(ex.Message, "Exception at SaveEventMessage");
            }
        }
        /// <summary>
        /// Converts the selected entry into a data format and sets FF bits 0 and 1 through
        /// ioConfig. For example, with protocol 1 or higher, index 0 gives format 2 and therefore
        /// bit 0 clear and bit 1 set. With protocol 0, index 1 gives format 1, setting bit 0 and
        /// clearing bit 1.
        /// </summary>
        private void cboDataFormat_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Both flags are set only in the Activated handler, so selections made while loading
            // don't write FF bits.
            if(frmActivated && activated)
            {
                byte dataFormat = 0x00;
                // The two branches differ only in the protocol they test: remoteProtocol for
                // remote modules, useProtocol for local ones.
                if(gIO.isRemote)
                {
                    if (gIO.remoteProtocol > 0)
                    {
                        switch (cboDataFormat.SelectedIndex)
                        {
                            case 0:
                                dataFormat = 0x02;
                                break;
                            case 1:
                                dataFormat = 0x00;
                                break;
                        }
                    }
                    else
                        dataFormat = (byte)cboDataFormat.SelectedIndex;

                    // FF bit 0 and bit 1 take the low and high bit of the format. For example,
                    // format 3 sets both and format 2 sets only bit 1.
                    switch (dataFormat)
                    {
                        case 0x00:
                        case 0x01:
                            ioConfig.SetFFBit(0, dataFormat);
                            ioConfig.SetFFBit(1, 0x00);
                            break;
                        case 0x02:
                            ioConfig.SetFFBit(0, 0x00);
                            ioConfig.SetFFBit(1, 0x01);
                            break;
                        case 0x03:
                            ioConfig.SetFFBit(0, 0x01);
                            ioConfig.SetFFBit(1, 0x01);
                            break;
                    }
                }
                else
                {
                    // Local modules are judged by useProtocol, the same value ConfigID used to
                    // build the list.
                    if (gIO.useProtocol > 0)
                    {
                        switch (cboDataFormat.SelectedIndex)
                        {
                            case 0:
                                dataFormat = 0x02;
                                break;
                            case 1:
                                dataFormat = 0x00;
                                break;
                        }
                    }
                    else
                        dataFormat = (byte)cboDataFormat.SelectedIndex;

                    switch (dataFormat)
                    {
                        case 0x00:
                        case 0x01:
                            ioConfig.SetFFBit(0, dataFormat);
                            ioConfig.SetFFBit(1, 0x00);
                            break;
                        case 0x02:
                            ioConfig.SetFFBit(0, 0x00);
                            ioConfig.SetFFBit(1, 0x01);
                            break;
                        case 0x03:
                            ioConfig.SetFFBit(0, 0x01);
                            ioConfig.SetFFBit(1, 0x01);
                            break;
                    }
                }
            }
        }
        /// <summary>
        /// The EventCenter subscriptions are static, so they are removed here. Otherwise the closed
        /// window would keep receiving events.
        /// </summary>
        private void UI_Thermistor_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Clearing runFlag lets RunMonitor exit on its next pass. Clearing activated stops
            // config and exception events from reaching the controls.
            runFlag = false;
            activated = false;
            frmActivated = false;
            EventCenter.doConfigEvent -= new EventCenter.ConfigEventHandler(this.OnConfigEvent);
            EventCenter.ExceptionEvent -= new EventCenter.ExceptionHandler(this.OnExceptionMessage);
            EventCenter.ProtocolChangedEvent -= new EventCenter.ProtocolChangedHandler(this.OnProtocolChanged);
            // The service command log is saved only for protocol values above 0. It is named
            // ID_FIRMWARE.csv with the firmware in four hex digits.
            if (Utility.LogProtocol)
            {
                // useProtocol is tested even for remote modules, whose list was built from
                // remoteProtocol.
                if (gIO.useProtocol > 0)
                {
                    // The file goes under Document.logPath. For example, ID 7005 with firmware 261
                    // gives 7005_0105.csv.
                    gIO.SaveServiceCmd(Document.logPath, this.ID + "_" + Firmware.ToString("X4") + ".csv", this.ID);
                    // Runs right after the service command log is saved, under the same
                    // conditions.
                    ModTable.UpdateModbusRegisterSupportModuleList();
                }
            }
        }
        /// <summary>
        /// Starts the blocking monitor loop on the first activation only. Later activations while
        /// it runs, or after it has ended, do nothing.
        /// </summary>
        private void UI_Thermistor_Activated(object sender, EventArgs e)
        {
            // Activated fires each time the window regains focus, including from the DoEvents
            // calls inside RunMonitor. frmActivated lets only the first one start the monitor
            // loop.
            if (frmActivated == false)
            {
                // All three flags are set before RunMonitor, because the loop tests runFlag and
                // the event handlers test activated from the first pass.
                frmActivated = true;
                runFlag = true;
                activated = true;
                try
                {
                    // RunMonitor blocks here on the UI thread until runFlag is cleared by Exit,
                    // Closing or a grade 2 config event.
                    RunMonitor();
                }
                catch (Exception)
                {
                    // An exception ends the loop without a message. frmActivated stays true, so
                    // the loop is not restarted on later activations.
                    runFlag = false;
                }
            }
        }
        /// <summary>
        /// Gathers control names with their captions into two parallel lists and saves them under
        /// this module's ID as "English". Only the form's direct children and the direct children
        /// of each tab page are visited. Controls inside child controls or nested tab controls are
        /// not collected.
        /// </summary>
        private void SaveUILanguage()
        {
            string objName = string.Empty;
            string objText = string.Empty;
            System.Collections.ArrayList ctrlName = new System.Collections.ArrayList();
            System.Collections.ArrayList ctrlText = new System.Collections.ArrayList();
            try
            {
                // Walks the top-level controls and one level into each tab page; controls nested
                // deeper are not saved. Combo, text, numeric and list boxes are skipped because
                // their Text holds data rather than a caption.
                foreach (Control ctrl in this.Controls)
                {

                    // At top level, combo and text boxes are skipped here and list boxes in the
                    // else branch below.
                    if (!(ctrl is ComboBox) && !(ctrl is TextBox))
                    {
                        if (ctrl is TabControl)
                        {
                            TabControl tb = (TabControl)ctrl;
                            for (int j = 0; j < tb.TabPages.Count; j++)
                            {
                                // Tab page captions are saved even when empty, unlike the controls
                                // below.
                                objName = tb.TabPages[j].Name;
                                objText = tb.TabPages[j].Text;
                                ctrlName.Add(objName);
                                ctrlText.Add(objText);

                                foreach (Control ctrlTab in tb.TabPages[j].Controls)
                                {
                                    if (!(ctrlTab is ComboBox) && !(ctrlTab is TextBox) && !(ctrlTab is NumericUpDown) && !(ctrlTab is ListBox))
                                    {
                                        objName = ctrlTab.Name.ToString();
                                        objText = ctrlTab.Text;
                                        if (objText != "" && objText != null)
                                        {
                                            ctrlName.Add(objName);
                                            ctrlText.Add(objText);
                                        }
                                    }
                                }
                            }
                        }
                        else if (!(ctrl is ListBox))
                        {
                            objName = ctrl.Name.ToString();
                            objText = ctrl.Text;
                            if (objText != "" && objText != null)
                            {
                                ctrlName.Add(objName);
                                ctrlText.Add(objText);
                            }
                        }
                    }
                }
                // Both lists are handed over together, so index i in ctrlName belongs to index i
                // in ctrlText.
                Document.SaveUILanguage(ID, "English", ctrlName, ctrlText, false);
            }
            catch (Exception e)
            {
                EventCenter.Raise(e.Message, "Exception at SaveUILanguage");
            }
        }

        /// <summary>
        /// Applies captions loaded for Utility.UseLanguage, visiting the same controls
        /// SaveUILanguage collects. Controls with no matching name keep their current text. If the
        /// language cannot be loaded, the whole walk is skipped.
        /// </summary>
        private void LoadUILanguage()
        {
            System.Collections.ArrayList ctrlName = new System.Collections.ArrayList();
            System.Collections.ArrayList ctrlText = new System.Collections.ArrayList();
            try
            {
                // Matches by control Name and takes the first entry with that name.
                if (Document.LoadLanguage(ID, Utility.UseLanguage, ref ctrlName, ref ctrlText))
                {
                    foreach (Control ctrl in this.Controls)
                    {
                        // At top level only combo boxes are skipped here, and list boxes in the
                        // else branch below.
                        if (!(ctrl is ComboBox))
                        {
                            if (ctrl is TabControl)
                            {
                                TabControl tb = (TabControl)ctrl;
                                for (int j = 0; j < tb.TabPages.Count; j++)
                                {
                                    // Linear search per control; the first matching name wins, so
                                    // duplicates later in the list are ignored.
                                    for (int i = 0; i < ctrlName.Count; i++)
                                    {
                                        if (tb.TabPages[j].Name == (string)ctrlName[i])
                                        {
                                            tb.TabPages[j].Text = (string)ctrlText[i];
                                            break;
                                        }
                                    }
                                    foreach (Control ctrlTab in tb.TabPages[j].Controls)
                                    {
                                        if (!(ctrlTab is ComboBox) && !(ctrlTab is TextBox) && !(ctrlTab is NumericUpDown) && !(ctrlTab is ListBox))
                                        {
                                            for (int i = 0; i < ctrlName.Count; i++)
                                            {
                                                if (ctrlTab.Name == (string)ctrlName[i])
                                                {
                                                    ctrlTab.Text = (string)ctrlText[i];
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            else if (!(ctrl is ListBox))
                            {
                                for (int i = 0; i < ctrlName.Count; i++)
                                {
                                    if (ctrl.Name == (string)ctrlName[i])
                                    {
                                        ctrl.Text = (string)ctrlText[i];
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                EventCenter.Raise(e.Message, "Exception at LoadUILanguage");
            }
        }

        /// <summary>
        /// The handler runs after activation; GetUserDefineTypeCode then sets the same index again,
        /// which does not raise this event a second time.
        /// </summary>
        private void cboUserTypeCode_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (activated)
                GetUserDefineTypeCode((byte)(cboUserTypeCode.SelectedIndex + 0x70));
        }

        private void rdoC_CheckedChanged(object sender, EventArgs e)
        {
            // Remote modules get the display format written on every change; local ones only
            // through btnSetting_Click. CheckedChanged fires on both check and uncheck, and this
            // handler does not look at Checked.
            if (gIO.isRemote)
                SetDisplayFormat("C");
        }

        /// <summary>
        /// Selecting one radio button unchecks the other, so a single click fires both handlers and
        /// a remote module receives two writes. Neither handler tests activated, so a change made
        /// by GetDisplayFormat at load also writes.
        /// </summary>
        private void rdoF_CheckedChanged(object sender, EventArgs e)
        {
            if (gIO.isRemote)
                SetDisplayFormat("F");
        }

        /// <summary>
        /// Empties the event list only; entries already saved by btnSaveEvent_Click are not
        /// affected.
        /// </summary>
        private void btnClear_Click(object sender, EventArgs e)
        {
            lstEvent.Items.Clear();
        }

        #endregion

        #region Windows Form Designer generated code
        /// <summary>
        /// Disposes the components container when present, then lets Form dispose the controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the designer layout. The order in which pages are added to tabAI sets the indices
        /// ConfigID relies on: 0 Configuration, 1 AI, 2 AI Alarm, 3 DO/Alarm Status, 4 Host WDT, 5
        /// User Defined Type, 6 Event Log, 7 About. Reordering those Add calls would put the child
        /// controls on the wrong pages.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UI_Thermistor));
            this.tbEvent = new System.Windows.Forms.TabPage();
            this.ckLogOption = new System.Windows.Forms.CheckBox();
            this.btnSaveEvent = new System.Windows.Forms.Button();
            this.lstEvent = new System.Windows.Forms.ListBox();
            this.btnClear = new System.Windows.Forms.Button();
            this.tabUserDefineRange = new System.Windows.Forms.TabPage();
            this.btnSetUserType = new System.Windows.Forms.Button();
            this.btnClearUserCoeff = new System.Windows.Forms.Button();
            this.lbUserTypeCode = new System.Windows.Forms.Label();
            this.cboUserTypeCode = new System.Windows.Forms.ComboBox();
            this.btnCalculate = new System.Windows.Forms.Button();
            this.tabUserDefine = new System.Windows.Forms.TabControl();
            this.tabCoefficients = new System.Windows.Forms.TabPage();
            this.lbHexFormat = new System.Windows.Forms.Label();
            this.lbFloatFormat = new System.Windows.Forms.Label();
            this.txtCHex = new System.Windows.Forms.TextBox();
            this.txtBHex = new System.Windows.Forms.TextBox();
            this.txtAHex = new System.Windows.Forms.TextBox();
            this.txtCFloat = new System.Windows.Forms.TextBox();
            this.txtBFloat = new System.Windows.Forms.TextBox();
            this.txtAFloat = new System.Windows.Forms.TextBox();
            this.lbC = new System.Windows.Forms.Label();
            this.lbB = new System.Windows.Forms.Label();
            this.lbA = new System.Windows.Forms.Label();
            this.lbCoeffInfor = new System.Windows.Forms.Label();
            this.tabResistor = new System.Windows.Forms.TabPage();
            this.picTempC = new System.Windows.Forms.PictureBox();
            this.lbT3 = new System.Windows.Forms.Label();
            this.lbT2 = new System.Windows.Forms.Label();
            this.lbT1 = new System.Windows.Forms.Label();
            this.lbTemperature = new System.Windows.Forms.Label();
            this.lbResistorValue = new System.Windows.Forms.Label();
            this.txtT3 = new System.Windows.Forms.TextBox();
            this.txtT2 = new System.Windows.Forms.TextBox();
            this.txtT1 = new System.Windows.Forms.TextBox();
            this.txtR3 = new System.Windows.Forms.TextBox();
            this.txtR2 = new System.Windows.Forms.TextBox();
            this.txtR1 = new System.Windows.Forms.TextBox();
            this.lbR3 = new System.Windows.Forms.Label();
            this.lbR2 = new System.Windows.Forms.Label();
            this.lbR1 = new System.Windows.Forms.Label();
            this.lbResistorInfor = new System.Windows.Forms.Label();
            this.tabHelp = new System.Windows.Forms.TabPage();
            this.txtUserTypeHelp = new System.Windows.Forms.TextBox();
            this.tabWDT = new System.Windows.Forms.TabPage();
            this.statusBar = new System.Windows.Forms.StatusBar();
            this.tabDO = new System.Windows.Forms.TabPage();
            this.tbConfiguration = new System.Windows.Forms.TabPage();
            this.picF = new System.Windows.Forms.PictureBox();
            this.rdoF = new System.Windows.Forms.RadioButton();
            this.picC = new System.Windows.Forms.PictureBox();
            this.rdoC = new System.Windows.Forms.RadioButton();
            this.lbDisplayFormat = new System.Windows.Forms.Label();
            this.lbDataFormat = new System.Windows.Forms.Label();
            this.cboDataFormat = new System.Windows.Forms.ComboBox();
            this.btnSetting = new System.Windows.Forms.Button();
            this.tabAlarm = new System.Windows.Forms.TabPage();
            this.tabAI = new System.Windows.Forms.TabControl();
            this.tbAI = new System.Windows.Forms.TabPage();
            this.tbAbout = new System.Windows.Forms.TabPage();
            this.lstAbout = new System.Windows.Forms.ListBox();
            this.btnExit = new System.Windows.Forms.Button();
            this.lbWDTTimeout = new System.Windows.Forms.Label();
            this.saveDlg = new System.Windows.Forms.SaveFileDialog();
            this.tbEvent.SuspendLayout();
            this.tabUserDefineRange.SuspendLayout();
            this.tabUserDefine.SuspendLayout();
            this.tabCoefficients.SuspendLayout();
            this.tabResistor.SuspendLayout();
            this.tabHelp.SuspendLayout();
            this.tbConfiguration.SuspendLayout();
            this.tabAI.SuspendLayout();
            this.tbAbout.SuspendLayout();
            this.SuspendLayout();
            // 
            // tbEvent
            // 
            this.tbEvent.Controls.Add(this.ckLogOption);
            this.tbEvent.Controls.Add(this.btnSaveEvent);
            this.tbEvent.Controls.Add(this.lstEvent);
            this.tbEvent.Controls.Add(this.btnClear);
            this.tbEvent.Location = new System.Drawing.Point(4, 25);
            this.tbEvent.Name = "tbEvent";
            this.tbEvent.Size = new System.Drawing.Size(663, 275);
            this.tbEvent.Text = "Event Log";
            // 
            // ckLogOption
            // 
            this.ckLogOption.Location = new System.Drawing.Point(315, 236);
            this.ckLogOption.Name = "ckLogOption";
            this.ckLogOption.Size = new System.Drawing.Size(147, 15);
            this.ckLogOption.TabIndex = 114;
            this.ckLogOption.Text = "Log All Commands";
            // 
            // btnSaveEvent
            // 
            this.btnSaveEvent.Location = new System.Drawing.Point(3, 234);
            this.btnSaveEvent.Name = "btnSaveEvent";
            this.btnSaveEvent.Size = new System.Drawing.Size(177, 23);
            this.btnSaveEvent.TabIndex = 113;
            this.btnSaveEvent.Text = "Save to path\\log_report\\";
            this.btnSaveEvent.Click += new System.EventHandler(this.btnSaveEvent_Click);
            // 
            // lstEvent
            // 
            this.lstEvent.Location = new System.Drawing.Point(3, 3);
            this.lstEvent.Name = "lstEvent";
            this.lstEvent.Size = new System.Drawing.Size(657, 226);
            this.lstEvent.TabIndex = 109;
            // 
            // btnClear
            // 
            this.btnClear.Location = new System.Drawing.Point(186, 233);
            this.btnClear.Name = "btnClear";
            this.btnClear.Size = new System.Drawing.Size(102, 23);
            this.btnClear.TabIndex = 107;
            this.btnClear.Text = "Clear";
            this.btnClear.Click += new System.EventHandler(this.btnClear_Click);
            // 
            // tabUserDefineRange
            // 
            this.tabUserDefineRange.Controls.Add(this.btnSetUserType);
            this.tabUserDefineRange.Controls.Add(this.btnClearUserCoeff);
            this.tabUserDefineRange.Controls.Add(this.lbUserTypeCode);
            this.tabUserDefineRange.Controls.Add(this.cboUserTypeCode);
            this.tabUserDefineRange.Controls.Add(this.btnCalculate);
            this.tabUserDefineRange.Controls.Add(this.tabUserDefine);
            this.tabUserDefineRange.Location = new System.Drawing.Point(4, 25);
            this.tabUserDefineRange.Name = "tabUserDefineRange";
            this.tabUserDefineRange.Size = new System.Drawing.Size(663, 275);
            this.tabUserDefineRange.Text = "User Defined Type";
            // 
            // btnSetUserType
            // 
            this.btnSetUserType.Location = new System.Drawing.Point(494, 199);
            this.btnSetUserType.Name = "btnSetUserType";
            this.btnSetUserType.Size = new System.Drawing.Size(105, 32);
            this.btnSetUserType.TabIndex = 5;
            this.btnSetUserType.Text = "Setting";
            this.btnSetUserType.Click += new System.EventHandler(this.btnSetUserType_Click);
            // 
            // btnClearUserCoeff
            // 
            this.btnClearUserCoeff.Location = new System.Drawing.Point(494, 141);
            this.btnClearUserCoeff.Name = "btnClearUserCoeff";
            this.btnClearUserCoeff.Size = new System.Drawing.Size(105, 32);
            this.btnClearUserCoeff.TabIndex = 4;
            this.btnClearUserCoeff.Text = "Clear";
            this.btnClearUserCoeff.Click += new System.EventHandler(this.btnClearUserCoeff_Click);
            // 
            // lbUserTypeCode
            // 
            this.lbUserTypeCode.Location = new System.Drawing.Point(494, 34);
            this.lbUserTypeCode.Name = "lbUserTypeCode";
            this.lbUserTypeCode.Size = new System.Drawing.Size(117, 23);
            this.lbUserTypeCode.Text = "Select Type Code";
            // 
            // cboUserTypeCode
            // 
            this.cboUserTypeCode.Items.Add("0x70");
            this.cboUserTypeCode.Items.Add("0x71");
            this.cboUserTypeCode.Items.Add("0x72");
            this.cboUserTypeCode.Items.Add("0x73");
            this.cboUserTypeCode.Items.Add("0x74");
            this.cboUserTypeCode.Items.Add("0x75");
            this.cboUserTypeCode.Items.Add("0x76");
            this.cboUserTypeCode.Items.Add("0x77");
            this.cboUserTypeCode.Location = new System.Drawing.Point(494, 63);
            this.cboUserTypeCode.Name = "cboUserTypeCode";
            this.cboUserTypeCode.Size = new System.Drawing.Size(105, 23);
            this.cboUserTypeCode.TabIndex = 2;
            this.cboUserTypeCode.SelectedIndexChanged += new System.EventHandler(this.cboUserTypeCode_SelectedIndexChanged);
            // 
            // btnCalculate
            // 
            this.btnCalculate.Location = new System.Drawing.Point(494, 92);
            this.btnCalculate.Name = "btnCalculate";
            this.btnCalculate.Size = new System.Drawing.Size(105, 32);
            this.btnCalculate.TabIndex = 1;
            this.btnCalculate.Text = "Calcualte";
            this.btnCalculate.Click += new System.EventHandler(this.btnCalculate_Click);
            // 
            // tabUserDefine
            // 
            this.tabUserDefine.Controls.Add(this.tabCoefficients);
            this.tabUserDefine.Controls.Add(this.tabResistor);
            this.tabUserDefine.Controls.Add(this.tabHelp);
            this.tabUserDefine.Location = new System.Drawing.Point(3, 3);
            this.tabUserDefine.Name = "tabUserDefine";
            this.tabUserDefine.SelectedIndex = 0;
            this.tabUserDefine.Size = new System.Drawing.Size(485, 269);
            this.tabUserDefine.TabIndex = 0;
            // 
            // tabCoefficients
            // 
            this.tabCoefficients.Controls.Add(this.lbHexFormat);
            this.tabCoefficients.Controls.Add(this.lbFloatFormat);
            this.tabCoefficients.Controls.Add(this.txtCHex);
            this.tabCoefficients.Controls.Add(this.txtBHex);
            this.tabCoefficients.Controls.Add(this.txtAHex);
            this.tabCoefficients.Controls.Add(this.txtCFloat);
            this.tabCoefficients.Controls.Add(this.txtBFloat);
            this.tabCoefficients.Controls.Add(this.txtAFloat);
            this.tabCoefficients.Controls.Add(this.lbC);
            this.tabCoefficients.Controls.Add(this.lbB);
            this.tabCoefficients.Controls.Add(this.lbA);
            this.tabCoefficients.Controls.Add(this.lbCoeffInfor);
            this.tabCoefficients.Location = new System.Drawing.Point(4, 25);
            this.tabCoefficients.Name = "tabCoefficients";
            this.tabCoefficients.Size = new System.Drawing.Size(477, 240);
            this.tabCoefficients.Text = "Set By Steinhart Coefficients";
            // 
            // lbHexFormat
            // 
            this.lbHexFormat.Location = new System.Drawing.Point(262, 16);
            this.lbHexFormat.Name = "lbHexFormat";
            this.lbHexFormat.Size = new System.Drawing.Size(104, 19);
            this.lbHexFormat.Text = "Hex Format";
            this.lbHexFormat.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // lbFloatFormat
            // 
            this.lbFloatFormat.Location = new System.Drawing.Point(63, 16);
            this.lbFloatFormat.Name = "lbFloatFormat";
            this.lbFloatFormat.Size = new System.Drawing.Size(158, 19);
            this.lbFloatFormat.Text = "Float Format";
            this.lbFloatFormat.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // txtCHex
            // 
            this.txtCHex.Location = new System.Drawing.Point(251, 120);
            this.txtCHex.Name = "txtCHex";
            this.txtCHex.Size = new System.Drawing.Size(126, 23);
            this.txtCHex.TabIndex = 11;
            // 
            // txtBHex
            // 
            this.txtBHex.Location = new System.Drawing.Point(251, 80);
            this.txtBHex.Name = "txtBHex";
            this.txtBHex.Size = new System.Drawing.Size(126, 23);
            this.txtBHex.TabIndex = 10;
            // 
            // txtAHex
            // 
            this.txtAHex.Location = new System.Drawing.Point(251, 41);
            this.txtAHex.Name = "txtAHex";
            this.txtAHex.Size = new System.Drawing.Size(126, 23);
            this.txtAHex.TabIndex = 9;
            // 
            // txtCFloat
            // 
            this.txtCFloat.Location = new System.Drawing.Point(62, 120);
            this.txtCFloat.Name = "txtCFloat";
            this.txtCFloat.Size = new System.Drawing.Size(160, 23);
            this.txtCFloat.TabIndex = 8;
            // 
            // txtBFloat
            // 
            this.txtBFloat.Location = new System.Drawing.Point(62, 80);
            this.txtBFloat.Name = "txtBFloat";
            this.txtBFloat.Size = new System.Drawing.Size(160, 23);
            this.txtBFloat.TabIndex = 7;
            // 
            // txtAFloat
            // 
            this.txtAFloat.Location = new System.Drawing.Point(62, 41);
            this.txtAFloat.Name = "txtAFloat";
            this.txtAFloat.Size = new System.Drawing.Size(160, 23);
            this.txtAFloat.TabIndex = 6;
            // 
            // lbC
            // 
            this.lbC.Location = new System.Drawing.Point(27, 124);
            this.lbC.Name = "lbC";
            this.lbC.Size = new System.Drawing.Size(24, 17);
            this.lbC.Text = "C";
            // 
            // lbB
            // 
            this.lbB.Location = new System.Drawing.Point(27, 84);
            this.lbB.Name = "lbB";
            this.lbB.Size = new System.Drawing.Size(24, 17);
            this.lbB.Text = "B";
            // 
            // lbA
            // 
            this.lbA.Location = new System.Drawing.Point(27, 45);
            this.lbA.Name = "lbA";
            this.lbA.Size = new System.Drawing.Size(24, 17);
            this.lbA.Text = "A";
            // 
            // lbCoeffInfor
            // 
            this.lbCoeffInfor.BackColor = System.Drawing.Color.White;
            this.lbCoeffInfor.Location = new System.Drawing.Point(37, 183);
            this.lbCoeffInfor.Name = "lbCoeffInfor";
            this.lbCoeffInfor.Size = new System.Drawing.Size(350, 20);
            this.lbCoeffInfor.Text = "Please input A , B , C Coefficients in float format";
            this.lbCoeffInfor.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // tabResistor
            // 
            this.tabResistor.Controls.Add(this.picTempC);
            this.tabResistor.Controls.Add(this.lbT3);
            this.tabResistor.Controls.Add(this.lbT2);
            this.tabResistor.Controls.Add(this.lbT1);
            this.tabResistor.Controls.Add(this.lbTemperature);
            this.tabResistor.Controls.Add(this.lbResistorValue);
            this.tabResistor.Controls.Add(this.txtT3);
            this.tabResistor.Controls.Add(this.txtT2);
            this.tabResistor.Controls.Add(this.txtT1);
            this.tabResistor.Controls.Add(this.txtR3);
            this.tabResistor.Controls.Add(this.txtR2);
            this.tabResistor.Controls.Add(this.txtR1);
            this.tabResistor.Controls.Add(this.lbR3);
            this.tabResistor.Controls.Add(this.lbR2);
            this.tabResistor.Controls.Add(this.lbR1);
            this.tabResistor.Controls.Add(this.lbResistorInfor);
            this.tabResistor.Location = new System.Drawing.Point(4, 25);
            this.tabResistor.Name = "tabResistor";
            this.tabResistor.Size = new System.Drawing.Size(477, 240);
            this.tabResistor.Text = "Set By Resistor and Temperature";
            // 
            // picTempC
            // 
            this.picTempC.Image = ((System.Drawing.Image)(resources.GetObject("picTempC.Image")));
            this.picTempC.Location = new System.Drawing.Point(392, 13);
            this.picTempC.Name = "picTempC";
            this.picTempC.Size = new System.Drawing.Size(22, 22);
            // 
            // lbT3
            // 
            this.lbT3.Location = new System.Drawing.Point(260, 120);
            this.lbT3.Name = "lbT3";
            this.lbT3.Size = new System.Drawing.Size(25, 17);
            this.lbT3.Text = "T3";
            // 
            // lbT2
            // 
            this.lbT2.Location = new System.Drawing.Point(260, 84);
            this.lbT2.Name = "lbT2";
            this.lbT2.Size = new System.Drawing.Size(28, 17);
            this.lbT2.Text = "T2";
            // 
            // lbT1
            // 
            this.lbT1.Location = new System.Drawing.Point(260, 41);
            this.lbT1.Name = "lbT1";
            this.lbT1.Size = new System.Drawing.Size(28, 17);
            this.lbT1.Text = "T1";
            // 
            // lbTemperature
            // 
            this.lbTemperature.Location = new System.Drawing.Point(294, 16);
            this.lbTemperature.Name = "lbTemperature";
            this.lbTemperature.Size = new System.Drawing.Size(104, 19);
            this.lbTemperature.Text = "Temperature";
            this.lbTemperature.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // lbResistorValue
            // 
            this.lbResistorValue.Location = new System.Drawing.Point(83, 16);
            this.lbResistorValue.Name = "lbResistorValue";
            this.lbResistorValue.Size = new System.Drawing.Size(114, 19);
            this.lbResistorValue.Text = "Resistor Value";
            this.lbResistorValue.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // txtT3
            // 
            this.txtT3.Location = new System.Drawing.Point(294, 120);
            this.txtT3.Name = "txtT3";
            this.txtT3.Size = new System.Drawing.Size(115, 23);
            this.txtT3.TabIndex = 23;
            // 
            // txtT2
            // 
            this.txtT2.Location = new System.Drawing.Point(294, 80);
            this.txtT2.Name = "txtT2";
            this.txtT2.Size = new System.Drawing.Size(115, 23);
            this.txtT2.TabIndex = 22;
            // 
            // txtT1
            // 
            this.txtT1.Location = new System.Drawing.Point(294, 41);
            this.txtT1.Name = "txtT1";
            this.txtT1.Size = new System.Drawing.Size(115, 23);
            this.txtT1.TabIndex = 21;
            // 
            // txtR3
            // 
            this.txtR3.Location = new System.Drawing.Point(83, 120);
            this.txtR3.Name = "txtR3";
            this.txtR3.Size = new System.Drawing.Size(131, 23);
            this.txtR3.TabIndex = 20;
            // 
            // txtR2
            // 
            this.txtR2.Location = new System.Drawing.Point(83, 80);
            this.txtR2.Name = "txtR2";
            this.txtR2.Size = new System.Drawing.Size(131, 23);
            this.txtR2.TabIndex = 19;
            // 
            // txtR1
            // 
            this.txtR1.Location = new System.Drawing.Point(83, 41);
            this.txtR1.Name = "txtR1";
            this.txtR1.Size = new System.Drawing.Size(131, 23);
            this.txtR1.TabIndex = 18;
            // 
            // lbR3
            // 
            this.lbR3.Location = new System.Drawing.Point(9, 124);
            this.lbR3.Name = "lbR3";
            this.lbR3.Size = new System.Drawing.Size(68, 17);
            this.lbR3.Text = "R3(ohms)";
            // 
            // lbR2
            // 
            this.lbR2.Location = new System.Drawing.Point(9, 84);
            this.lbR2.Name = "lbR2";
            this.lbR2.Size = new System.Drawing.Size(68, 17);
            this.lbR2.Text = "R2(ohms)";
            // 
            // lbR1
            // 
            this.lbR1.Location = new System.Drawing.Point(9, 45);
            this.lbR1.Name = "lbR1";
            this.lbR1.Size = new System.Drawing.Size(68, 17);
            this.lbR1.Text = "R1(ohms)";
            // 
            // lbResistorInfor
            // 
            this.lbResistorInfor.BackColor = System.Drawing.Color.White;
            this.lbResistorInfor.Location = new System.Drawing.Point(58, 183);
            this.lbResistorInfor.Name = "lbResistorInfor";
            this.lbResistorInfor.Size = new System.Drawing.Size(350, 20);
            this.lbResistorInfor.Text = "Please input resistor and temperature values";
            this.lbResistorInfor.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // tabHelp
            // 
            this.tabHelp.Controls.Add(this.txtUserTypeHelp);
            this.tabHelp.Location = new System.Drawing.Point(4, 25);
            this.tabHelp.Name = "tabHelp";
            this.tabHelp.Size = new System.Drawing.Size(477, 240);
            this.tabHelp.Text = "Help";
            // 
            // txtUserTypeHelp
            // 
            this.txtUserTypeHelp.Location = new System.Drawing.Point(2, 2);
            this.txtUserTypeHelp.Multiline = true;
            this.txtUserTypeHelp.Name = "txtUserTypeHelp";
            this.txtUserTypeHelp.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtUserTypeHelp.Size = new System.Drawing.Size(474, 235);
            this.txtUserTypeHelp.TabIndex = 0;
            this.txtUserTypeHelp.Text = resources.GetString("txtUserTypeHelp.Text");
            // 
            // tabWDT
            // 
            this.tabWDT.Location = new System.Drawing.Point(4, 25);
            this.tabWDT.Name = "tabWDT";
            this.tabWDT.Size = new System.Drawing.Size(663, 275);
            this.tabWDT.Text = "Host WDT";
            // 
            // statusBar
            // 
            this.statusBar.Location = new System.Drawing.Point(0, 339);
            this.statusBar.Name = "statusBar";
            this.statusBar.Size = new System.Drawing.Size(679, 24);
            // 
            // tabDO
            // 
            this.tabDO.Location = new System.Drawing.Point(4, 25);
            this.tabDO.Name = "tabDO";
            this.tabDO.Size = new System.Drawing.Size(663, 275);
            this.tabDO.Text = "DO/Alarm Status";
            // 
            // tbConfiguration
            // 
            this.tbConfiguration.Controls.Add(this.picF);
            this.tbConfiguration.Controls.Add(this.rdoF);
            this.tbConfiguration.Controls.Add(this.picC);
            this.tbConfiguration.Controls.Add(this.rdoC);
            this.tbConfiguration.Controls.Add(this.lbDisplayFormat);
            this.tbConfiguration.Controls.Add(this.lbDataFormat);
            this.tbConfiguration.Controls.Add(this.cboDataFormat);
            this.tbConfiguration.Controls.Add(this.btnSetting);
            this.tbConfiguration.Location = new System.Drawing.Point(4, 25);
            this.tbConfiguration.Name = "tbConfiguration";
            this.tbConfiguration.Size = new System.Drawing.Size(663, 275);
            this.tbConfiguration.Text = "Configuration";
            // 
            // picF
            // 
            this.picF.Image = ((System.Drawing.Image)(resources.GetObject("picF.Image")));
            this.picF.Location = new System.Drawing.Point(213, 201);
            this.picF.Name = "picF";
            this.picF.Size = new System.Drawing.Size(22, 22);
            // 
            // rdoF
            // 
            this.rdoF.Location = new System.Drawing.Point(192, 203);
            this.rdoF.Name = "rdoF";
            this.rdoF.Size = new System.Drawing.Size(20, 19);
            this.rdoF.TabIndex = 104;
            this.rdoF.TabStop = false;
            this.rdoF.CheckedChanged += new System.EventHandler(this.rdoF_CheckedChanged);
            // 
            // picC
            // 
            this.picC.Image = ((System.Drawing.Image)(resources.GetObject("picC.Image")));
            this.picC.Location = new System.Drawing.Point(140, 202);
            this.picC.Name = "picC";
            this.picC.Size = new System.Drawing.Size(22, 22);
            // 
            // rdoC
            // 
            this.rdoC.Checked = true;
            this.rdoC.Location = new System.Drawing.Point(119, 204);
            this.rdoC.Name = "rdoC";
            this.rdoC.Size = new System.Drawing.Size(20, 19);
            this.rdoC.TabIndex = 101;
            this.rdoC.CheckedChanged += new System.EventHandler(this.rdoC_CheckedChanged);
            // 
            // lbDisplayFormat
            // 
            this.lbDisplayFormat.Location = new System.Drawing.Point(9, 204);
            this.lbDisplayFormat.Name = "lbDisplayFormat";
            this.lbDisplayFormat.Size = new System.Drawing.Size(101, 20);
            this.lbDisplayFormat.Text = "Display Format";
            // 
            // lbDataFormat
            // 
            this.lbDataFormat.Location = new System.Drawing.Point(7, 147);
            this.lbDataFormat.Name = "lbDataFormat";
            this.lbDataFormat.Size = new System.Drawing.Size(90, 16);
            this.lbDataFormat.Text = "Analog Format";
            // 
            // cboDataFormat
            // 
            this.cboDataFormat.Location = new System.Drawing.Point(126, 139);
            this.cboDataFormat.Name = "cboDataFormat";
            this.cboDataFormat.Size = new System.Drawing.Size(124, 23);
            this.cboDataFormat.TabIndex = 78;
            this.cboDataFormat.SelectedIndexChanged += new System.EventHandler(this.cboDataFormat_SelectedIndexChanged);
            // 
            // btnSetting
            // 
            this.btnSetting.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold);
            this.btnSetting.Location = new System.Drawing.Point(287, 204);
            this.btnSetting.Name = "btnSetting";
            this.btnSetting.Size = new System.Drawing.Size(221, 27);
            this.btnSetting.TabIndex = 60;
            this.btnSetting.Text = "Set Module Configurations";
            this.btnSetting.Click += new System.EventHandler(this.btnSetting_Click);
            // 
            // tabAlarm
            // 
            this.tabAlarm.Location = new System.Drawing.Point(4, 25);
            this.tabAlarm.Name = "tabAlarm";
            this.tabAlarm.Size = new System.Drawing.Size(663, 275);
            this.tabAlarm.Text = "AI Alarm ";
            // 
            // tabAI
            // 
            this.tabAI.Controls.Add(this.tbConfiguration);
            this.tabAI.Controls.Add(this.tbAI);
            this.tabAI.Controls.Add(this.tabAlarm);
            this.tabAI.Controls.Add(this.tabDO);
            this.tabAI.Controls.Add(this.tabWDT);
            this.tabAI.Controls.Add(this.tabUserDefineRange);
            this.tabAI.Controls.Add(this.tbEvent);
            this.tabAI.Controls.Add(this.tbAbout);
            this.tabAI.Location = new System.Drawing.Point(3, 3);
            this.tabAI.Name = "tabAI";
            this.tabAI.SelectedIndex = 0;
            this.tabAI.Size = new System.Drawing.Size(671, 304);
            this.tabAI.TabIndex = 125;
            // 
            // tbAI
            // 
            this.tbAI.Location = new System.Drawing.Point(4, 25);
            this.tbAI.Name = "tbAI";
            this.tbAI.Size = new System.Drawing.Size(663, 275);
            this.tbAI.Text = "AI";
            // 
            // tbAbout
            // 
            this.tbAbout.Controls.Add(this.lstAbout);
            this.tbAbout.Location = new System.Drawing.Point(4, 25);
            this.tbAbout.Name = "tbAbout";
            this.tbAbout.Size = new System.Drawing.Size(663, 275);
            this.tbAbout.Text = "About";
            // 
            // lstAbout
            // 
            this.lstAbout.Location = new System.Drawing.Point(11, 8);
            this.lstAbout.Name = "lstAbout";
            this.lstAbout.Size = new System.Drawing.Size(649, 242);
            this.lstAbout.TabIndex = 0;
            // 
            // btnExit
            // 
            this.btnExit.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.btnExit.Location = new System.Drawing.Point(3, 309);
            this.btnExit.Name = "btnExit";
            this.btnExit.Size = new System.Drawing.Size(126, 28);
            this.btnExit.TabIndex = 124;
            this.btnExit.Text = "Exit";
            this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
            // 
            // lbWDTTimeout
            // 
            this.lbWDTTimeout.Location = new System.Drawing.Point(51, 46);
            this.lbWDTTimeout.Name = "lbWDTTimeout";
            this.lbWDTTimeout.Size = new System.Drawing.Size(103, 20);
            this.lbWDTTimeout.Text = "WDT Timeout";
            // 
            // UI_Thermistor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(679, 363);
            this.Controls.Add(this.statusBar);
            this.Controls.Add(this.tabAI);
            this.Controls.Add(this.btnExit);
            this.Controls.Add(this.lbWDTTimeout);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "UI_Thermistor";
            this.Text = "UI_Thermistor";
            this.Load += new System.EventHandler(this.UI_Thermistor_Load);
            this.Activated += new System.EventHandler(this.UI_Thermistor_Activated);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.UI_Thermistor_Closing);
            this.tbEvent.ResumeLayout(false);
            this.tabUserDefineRange.ResumeLayout(false);
            this.tabUserDefine.ResumeLayout(false);
            this.tabCoefficients.ResumeLayout(false);
            this.tabResistor.ResumeLayout(false);
            this.tabHelp.ResumeLayout(false);
            this.tbConfiguration.ResumeLayout(false);
            this.tabAI.ResumeLayout(false);
            this.tbAbout.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
