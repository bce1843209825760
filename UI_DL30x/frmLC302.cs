/*
 * Polls a multi-sensor module over a shared CIO link and lets the user change its alarm, DO
 * outputs, sensor offsets, LCD backlight, auto-baseline and clock. The constructor fills the
 * pickers, subscribes to EventCenter and builds the configuration and watchdog controls. Load
 * reads the module's settings once, and the first Activated starts RunMonitor, which polls on the
 * UI thread until runFlag is cleared. The activated flag decides whether event handlers, calendar
 * rebuilds and DO writes act at all, and editable stops polling from overwriting the clock
 * pickers. Closing clears the flags and, when protocol logging is on, saves the command log.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace LANNOTRA {
    /// <summary>
    /// Summary description for frmLC302.
    /// </summary>
    public class frmLC302 : System.Windows.Forms.Form {
        /// <summary>
        /// Configuration control placed on the first tab by ConfigID. btnSetting_Click sends its
        /// values through UpdateModuleConfig.
        /// </summary>
        private ConfigCtrl ioConfig;
        /// <summary>
        /// Watchdog control placed on the tab named "tbWDT". RunMonitor calls its UpdateWDT once
        /// per polling pass.
        /// </summary>
        private WDTCtrl wdt;

        byte useTT = 0;
        byte useFF = 0;
        bool hasWDT = false;
        bool multiTypeCode = false;
        /// <summary>
        /// LoadConfig sets this to the low two bits of gIO.FF, so an FF of 0x0D gives 1.
        /// </summary>
        short useDataFormat = 0;
        /// <summary>
        /// Filled in the constructor from the executing assembly's name.
        /// </summary>
        public string assemName = string.Empty;
        /// <summary>
        /// Filled in the constructor from the executing assembly's version string.
        /// </summary>
        public string assemVer = string.Empty;

        /// <summary>
        /// Connection object passed to every protocol call and to both child controls. LoadConfig
        /// assigns it again with the same instance it receives.
        /// </summary>
        private CIO gIO;
        
        /// <summary>
        /// Latch that lets only the first Activated event start polling. Closing clears it.
        /// </summary>
        private bool frmActivated = false;
        /// <summary>
        /// Stays false through construction and Load, so events and calendar changes raised then
        /// are ignored. It becomes true on the first Activated. GetAlarmDIOStatus and getDOAlarmON
        /// turn it off for the length of each device read.
        /// </summary>
        private bool activated = false;

        /// <summary>
        /// Loop condition for RunMonitor. Exit, Closing, a failed module update, a grade-2 config
        /// event and any exception in a polling pass all clear it.
        /// </summary>
        private bool runFlag = false;
        /// <summary>
        /// Copied from the constructor argument and passed to both ConfigCtrl and WDTCtrl when
        /// ConfigID builds them.
        /// </summary>
        private bool OfflineFlag = false;

        /// <summary>
        /// These four flags go to the ConfigCtrl constructor. ConfigID forces supportModuleTypeCode
        /// to false before that call.
        /// </summary>
        private bool supportParity = true;
        private bool supportDelay = true;
        private bool supportModbusEngineer = false;
        private bool supportModuleTypeCode = true;

        private System.Windows.Forms.TabPage tbDO;
        
        private System.Windows.Forms.TabControl tabAI;
        private System.Windows.Forms.TabPage tbConfiguration;
        private System.Windows.Forms.Button btnSetting;
        private System.Windows.Forms.TabPage tbAI;
        private System.Windows.Forms.TabPage tbWDT;
        private System.Windows.Forms.TabPage tbEvent;
        private System.Windows.Forms.CheckBox ckLogOption;
        private System.Windows.Forms.Button btnSaveEvent;
        private System.Windows.Forms.ListBox lstEvent;
        private System.Windows.Forms.Button btnClear;
        private System.Windows.Forms.TabPage tbAbout;
        private System.Windows.Forms.ListBox lstAbout;
        private System.Windows.Forms.Button btnExit;
        private System.Windows.Forms.StatusBar statusBar;
        private System.Windows.Forms.Label lbTemperature;
        private System.Windows.Forms.Label lbHumidity;
        private System.Windows.Forms.Label lbCO;
        private System.Windows.Forms.TextBox txtTemperatureOffset;
        private System.Windows.Forms.Button btnTemperatureDown;
        private System.Windows.Forms.Button btnTemperatureUp;
        private System.Windows.Forms.TextBox txtHumidityOffset;
        private System.Windows.Forms.Button btnHumidityDown;
        private System.Windows.Forms.Button btnHumidityUp;

        private System.Windows.Forms.TextBox txtAI3;
        private System.Windows.Forms.TextBox txtAI2;
        private System.Windows.Forms.TextBox txtAI1;
        private System.Windows.Forms.TextBox txtAI0;
        private System.Windows.Forms.Label lbAlarmMode;
        private System.Windows.Forms.Label lbHighAlarm;
        private System.Windows.Forms.Panel panelHumidity;
        private System.Windows.Forms.Panel panelTemperature;
        private System.Windows.Forms.Button btnSetAlarm;
        private System.Windows.Forms.Panel panelCO;
        private System.Windows.Forms.TextBox txtHLimit;
        private System.Windows.Forms.ComboBox cboAlarmMode;
        private System.Windows.Forms.Label lbAlarmStatus;
        private System.Windows.Forms.Label lbAlm;
        private System.Windows.Forms.RadioButton rdo_SA;	
        private System.Windows.Forms.RadioButton rdo_PO;	
        private System.Windows.Forms.RadioButton rdo_DO;
        private System.Windows.Forms.Button btnSafeValue;
        private System.Windows.Forms.Button btnPowerOn;
	
        /// <summary>
        /// Live DO state, one byte per channel. cKDO writes slot 0, and the Set Power On and Set
        /// Safe Value buttons copy from it.
        /// </summary>
        private byte[] doBit = new byte[1];
        /// <summary>
        /// Packed power-on value. It is updated after a successful SetPowerOnSafeValue and on every
        /// GetPowerOnSafeConfig.
        /// </summary>
        private ushort powerONValue = 0;
        /// <summary>
        /// Packed safe value, kept the same way as powerONValue.
        /// </summary>
        private ushort safeValue = 0;
        private System.Windows.Forms.PictureBox picTC;
        private System.Windows.Forms.Label lbHumidityOffset;
        private System.Windows.Forms.Label lbTemperatureOffset;
        private System.Windows.Forms.Button btnClearLatch;
        private System.Windows.Forms.TextBox txtBuzzer;
        private System.Windows.Forms.Label lbAlmBuzzer;
        private System.Windows.Forms.TrackBar trkBuzzer;
        private System.Windows.Forms.Label lbSec;
        private System.Windows.Forms.PictureBox picTF;
        /// <summary>
        /// Power-on state, one byte per channel. Protocol.toBinary fills it from the device, and
        /// btnPowerOn_Click fills it from doBit.
        /// </summary>
        public byte[] powerOnBit = new byte[1];
        /// <summary>
        /// Safe-value state, one byte per channel, filled like powerOnBit but from the safe value.
        /// </summary>
        public byte[] safeBit = new byte[1];
        private System.Windows.Forms.TabPage tbSystem;
        private System.Windows.Forms.ComboBox cboD;
        private System.Windows.Forms.Label lbDay;
        private System.Windows.Forms.ComboBox cboM;
        private System.Windows.Forms.Label lbMonth;
        private System.Windows.Forms.ComboBox cboY;
        private System.Windows.Forms.Label lbYear;
        private System.Windows.Forms.Label lbSecond;
        private System.Windows.Forms.Label lbMinute;
        private System.Windows.Forms.Label lbHour;
        private System.Windows.Forms.DomainUpDown udS;
        private System.Windows.Forms.DomainUpDown udM;
        private System.Windows.Forms.DomainUpDown udH;
        private System.Windows.Forms.Label lbLCD;
        private System.Windows.Forms.CheckBox ckBaseLine;
        private System.Windows.Forms.Label lbBackLigh;
        private System.Windows.Forms.TextBox txtBackLight;
        private System.Windows.Forms.TrackBar trkBackLight;
        private System.Windows.Forms.TextBox txtYear;
        private System.Windows.Forms.Button btnEdit;
        private System.Windows.Forms.Panel panelSys;
        private System.Windows.Forms.TextBox txtSecond;
        private System.Windows.Forms.TextBox txtMinute;
        private System.Windows.Forms.TextBox txtHour;
        private System.Windows.Forms.TextBox txtDay;
        private System.Windows.Forms.TextBox txtMonth;
        private System.Windows.Forms.Panel panelDO;
        private System.Windows.Forms.CheckBox cKDO;
        private System.Windows.Forms.Label lbDO;
        private System.Windows.Forms.RadioButton rdo1th;
        private System.Windows.Forms.RadioButton rdo1;
        private System.Windows.Forms.Label lbDegree;
        private System.Windows.Forms.Panel panelDew;
        private System.Windows.Forms.PictureBox picDTF;
        private System.Windows.Forms.PictureBox picDTC;
        private System.Windows.Forms.TextBox txtAI4;
        private System.Windows.Forms.Label lbDew;
        private System.Windows.Forms.TextBox txtAI5;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// InitializeComponent must run first because everything below fills or reads designer
        /// controls. gIO and OfflineFlag must be set before ConfigID, which builds both child
        /// controls from them.
        /// </summary>
        public frmLC302(CIO io, bool ifOffline) {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            // The item order must match the device's alarm mode codes: index 0 is disable, 1 is
            // momentary, 2 is latch. GetAlarmConfig writes the device code straight into
            // SelectedIndex, and UpdateAlarmConfig reads it back out the same way.
            cboAlarmMode.Items.Add("Disable");
            cboAlarmMode.Items.Add("Momentary");
            cboAlarmMode.Items.Add("Latch");

            // The year list covers 2000 to 2099, and a year's index equals the year minus 2000.
            // GetRTC and UpdateSystem exchange that index with the device as the year value, so
            // 2024 travels as 24.
            for (int i = 0; i < 100; i++)
                cboY.Items.Add(string.Format("{0:0000}", 2000 + i));
            // This index is valid only while the clock reads a year from 2000 to 2099. Outside
            // that range the assignment throws inside the constructor.
            cboY.SelectedIndex = DateTime.Now.Year - 2000;

            // Month index is month minus 1, so March is index 2. UpdateSystem adds the 1 back
            // before sending.
            for (int i = 1; i <= 12; i++)
                cboM.Items.Add(string.Format("{0:00}", i));
            // This assignment fires cboM_SelectedIndexChanged, but activated is still false, so
            // the day list is not rebuilt here.
            cboM.SelectedIndex = DateTime.Now.Month - 1;

            // At construction the list always holds 31 days. AdjustCalandar trims it only after
            // the form is activated.
            for (int i = 1; i <= 31; i++)
                cboD.Items.Add(string.Format("{0:00}", i));
            cboD.SelectedIndex = DateTime.Now.Day - 1;

            // The hour index equals the hour value, 0 to 23, so GetRTC and UpdateSystem pass
            // indexes straight through. The minute and second lists below work the same way for 0
            // to 59.
            for (int i = 0; i < 24; i++)
                this.udH.Items.Add(string.Format("{0:00}", i));


            for (int i = 0; i < 60; i++)
                this.udM.Items.Add(string.Format("{0:00}", i));

            for (int i = 0; i < 60; i++)
                this.udS.Items.Add(string.Format("{0:00}", i));

            //============= get Title name===============
            System.Reflection.Assembly thisExe = System.Reflection.Assembly.GetExecutingAssembly();
            // The name and version read here are kept in public fields for callers.
            System.Reflection.AssemblyName file = thisExe.GetName();

            this.assemName = file.Name;
            this.assemVer = file.Version.ToString();

            //==================================
            this.gIO = io;
            // The offline state goes onto the shared CIO before any control is built, so every
            // protocol call made later sees it.
            this.gIO.isOffline = ifOffline;

            // The handlers subscribe here but act only while activated is true. They are removed
            // in frmLC302_Activated after RunMonitor returns.
            EventCenter.doConfigEvent += new EventCenter.ConfigEventHandler(this.OnConfigEvent);
            EventCenter.ExceptionEvent += new EventCenter.ExceptionHandler(this.OnExceptionMessage);
            EventCenter.ProtocolChangedEvent += new EventCenter.ProtocolChangedHandler(OnProtocolChanged);

            try {
                // ConfigID runs inside this try block, so a failure to build the child controls is
                // reported as an event rather than thrown to the code that creates the form.
                OfflineFlag = ifOffline;
                ConfigID();

            } catch (Exception ex) { EventCenter.Raise(ex.Message, "Init UI failed "); }
        }

        /// <summary>
        /// Builds the configuration and WDT pages, then removes the Event Log tab when ifDebug is
        /// 0. This runs inside the constructor's try block, so a failure here shows up only as an
        /// "Init UI failed" event.
        /// </summary>
        private void ConfigID() {
            // Only the module ID "DL301" gets the CO label. Any other ID keeps the CO2 label.
            if (ID == "DL301")
                lbCO.Text = "CO (ppm)";
            else
                lbCO.Text = "CO2 (ppm)";

            // This overrides the field's initial true value before ConfigCtrl is built, so the
            // control always receives false for the type-code option.
            supportModuleTypeCode = false;

            // The control shares gIO with this form, so configuration it writes is seen by the
            // next polling pass.
            ioConfig = new ConfigCtrl(this.gIO,
                        OfflineFlag,
                        supportParity,
                        supportDelay,
                        supportModbusEngineer,
                        supportModuleTypeCode
                        );
            // TabPages[0] is the Configuration page because the designer adds tbConfiguration to
            // tabAI first.
            this.tabAI.TabPages[0].Controls.Add(ioConfig);

            // The watchdog control gets the same connection and offline state as the configuration
            // control.
            wdt = new WDTCtrl(gIO, OfflineFlag);
            // If no tab is named "tbWDT", i ends up equal to the tab count and the Add below
            // throws. Renaming that tab in the designer breaks the form at startup.
            int i = 0;
            foreach (TabPage tp in this.tabAI.TabPages) {
                if (tp.Name == "tbWDT") {
                    break;
                }
                else { i++; }
            }
            this.tabAI.TabPages[i].Controls.Add(wdt);
            // Pins the control to the top edge of the Host WDT page.
            wdt.Top = 0;
            //================ 
            if (gIO.ifDebug == 0) {
                // The counter from the WDT search is reused, so it must be reset to 0 before the
                // second search.
                i = 0;
                foreach (TabPage tp in this.tabAI.TabPages) {
                    if (tp.Name == "tbEvent") {
                        break;
                    }
                    else { i++; }
                }
                // The tab is removed by searching for its name rather than by a fixed index, so
                // the search still works if tabs are reordered. It assumes a tab named "tbEvent"
                // exists.
                this.tabAI.TabPages.RemoveAt(i);
            }
        }
        //set Protocol
        private void OnProtocolChanged(int protocol) {
            // The protocol is remapped only for remote connections, and local connections ignore
            // the event. A value of 2 is stored as 3, and any other value is stored as it is, so 1
            // stays 1.
            if (gIO.isRemote) {
                if (protocol == 2)
                    gIO.remoteProtocol = 3;
                else
                    gIO.remoteProtocol = (short)protocol;
            }
        }
        /// <summary>
        /// Load runs before the first Activated, so these reads finish before polling starts. The
        /// order is alarm configuration, then baseline, backlight and clock, then the two offsets.
        /// activated is still false, so the calendar handlers and OnConfigEvent do nothing during
        /// these reads.
        /// </summary>
        private void frmLC302_Load(object sender, System.EventArgs e) {
            LoadConfig(gIO);
            LoadSystem();
            GetTemperatureOffset();
            GetHumidityOffset();
        }

        private void frmLC302_Activated(object sender, System.EventArgs e) {
            // Activated fires again every time the form regains focus. The frmActivated latch
            // keeps a second, nested RunMonitor from starting on the same thread.
            if (!frmActivated) {
                frmActivated = true;
                // runFlag has to be true before RunMonitor is called, or its loop would exit at
                // once.
                runFlag = true;
                // From this point, config and exception events are shown and DO check changes are
                // sent to the device.
                activated = true;
                try {
                    // RunMonitor blocks here for as long as the form is open, so the three
                    // unsubscribes below run only after polling stops. Config, exception and
                    // protocol events are therefore still delivered while the form is being
                    // monitored.
                    RunMonitor();
                    EventCenter.doConfigEvent -=  new EventCenter.ConfigEventHandler(this.OnConfigEvent);
                    EventCenter.ExceptionEvent -= new EventCenter.ExceptionHandler(this.OnExceptionMessage);
                    EventCenter.ProtocolChangedEvent -= new EventCenter.ProtocolChangedHandler(OnProtocolChanged);
                } catch (Exception) {
                    // If an unsubscribe throws, the catch clears runFlag so that no later code
                    // expects polling to continue.
                    runFlag = false;
                }
            }
        }

        /// <summary>
        /// Polls the device on the UI thread until runFlag is cleared by Exit, Closing, a grade-2
        /// config event or any exception in one pass. Application.DoEvents at the end of each pass
        /// is the only point where clicks, paints and the Closing handler get to run, so removing
        /// it freezes the window and the loop can never be stopped.
        /// </summary>
        private void RunMonitor() {
            // Each pass reads the analog channels, the alarm DO status, the alarm-on flags and the
            // clock, refreshes the DO view, then updates the watchdog control. The 2 ms sleeps
            // separate consecutive device commands.
            while (runFlag) {
                try {
                    ReadAI();
                    System.Threading.Thread.Sleep(2);
                    GetAlarmDIOStatus();
                    getDOAlarmON();
                    System.Threading.Thread.Sleep(2);
                    GetRTC();
                    System.Threading.Thread.Sleep(2);
                    UpdateAlarmDO();
                    System.Threading.Thread.Sleep(2);
                    wdt.UpdateWDT();
                    // Offline mode adds a 10 ms pause per pass, so the loop does not spin at full
                    // speed without a device.
                    if (gIO.isOffline) System.Threading.Thread.Sleep(10);
                    Application.DoEvents();
                } catch (Exception) {
                    runFlag = false;
                }//end catch
            }//end while
        }

        private void ReadAI() {
            // The array order ties channel number to text box: 0 is the gas reading, 1 is
            // humidity, 2 and 3 are temperature, and 4 and 5 are dew point. Keep this order in
            // step with the ch loop below.
            TextBox[] viewTxtBox = { this.txtAI0, this.txtAI1, this.txtAI2, this.txtAI3, this.txtAI4, this.txtAI5 };

            // err begins at -1 and is replaced by each channel's read result.
            short err = -1;
            // Every channel is read with data format 0, whatever useDataFormat holds.
            short dataFormat = 0;
            float value = 0;
            short hex = 0;
            CmdDebug cd = new CmdDebug("ReadAI");

            // Channel 0 is shown raw. Channels 1 to 5 are divided by 100 when useProtocol is
            // greater than 0, so a raw 2534 is shown as 25.34. With useProtocol at 0 the value is
            // shown as it arrives.
            for (short ch = 0; ch < 6; ch++) {
                // Each channel is read on its own. value carries the reading, and hex is filled by
                // the call but not shown.
                err = AIProtocol.ReadAI(gIO, ref cd, ch, dataFormat, 14, ref value, ref hex);
                if (err == (short)ErrorCode.NO_ERROR) {
                    if (ch == 0)
                        viewTxtBox[ch].Text = value.ToString();
                    else {
                        if (gIO.useProtocol > 0)
                            viewTxtBox[ch].Text = Utility.Float2Str(value / 100, 3, 2);
                        else
                            viewTxtBox[ch].Text = Utility.Float2Str(value, 3, 2);
                    }
                }
                else {
                    // A failed channel shows "Error" while the remaining channels in the same pass
                    // still update.
                    viewTxtBox[ch].Text = "Error";
                }
            }
        }

        private void frmLC302_Closing(object sender, System.ComponentModel.CancelEventArgs e) {
            // Clearing runFlag ends RunMonitor at its next loop check. frmActivated is reset so
            // that a later Activated could start polling again.
            runFlag = false;
            activated = false;
            frmActivated = false;

            // The command log is written only when Utility.LogProtocol is set. With firmware
            // 0x0102 and ID DL302, the file name is DL302_0102.csv.
            if (Utility.LogProtocol) {
                // The command log file name combines the module ID with the firmware value as four
                // hex digits.
                gIO.SaveServiceCmd(Document.logPath, this.ID + "_" + Firmware.ToString("X4") + ".csv",
                            Convert.ToString(this.ID));
                ModTable.UpdateModbusRegisterSupportModuleList();
            }
        }

        /// <summary>
        /// MessageBox.Show takes text and then caption, so exceptionSource becomes the body and msg
        /// becomes the title bar.
        /// </summary>
        private void OnExceptionMessage(string exceptionSource, string msg) {
            if (activated) {
                MessageBox.Show(exceptionSource, msg);
            }
        }
        /// <summary>
        /// Grades 0 and 4 go to the status bar, and grade 0 is also logged when Log All Commands is
        /// checked. Grades 1, 3 and 5 show a message box and log the event. Grade 2 optionally
        /// logs, then stops polling and closes the form. Any other grade is ignored.
        /// </summary>
        private void OnConfigEvent(int grade, string title, string message) {
            if (activated) {
                switch (grade) {
                    case 0:
                    case 4:
                        if (grade == 0 && ckLogOption.Checked)
                            lstEvent.Items.Add(title + "==>" + message);
                        statusBar.Text = title + "==>" + message;
                        break;

                    case 1:
                        MessageBox.Show(message, title);
                        lstEvent.Items.Add(title + "==>" + message);
                        break;

                    case 2:
                        if (ckLogOption.Checked)
                            lstEvent.Items.Add(title + "==>" + message);
                        MessageBox.Show(Var.communicationConfigInfo, message);
                        runFlag = false;
                        this.Close();
                        break;

                    case 3:
                        lstEvent.Items.Add(title + "==>" + message);
                        MessageBox.Show(Var.communicationConfigError, message);
                        break;

                    case 5:
                        MessageBox.Show(Var.possibleInitConfigInfo, title);
                        lstEvent.Items.Add(title + "==>" + message);
                        break;
                }
                // Events can arrive while the UI thread is inside RunMonitor, so this lets the
                // status bar and list repaint at once.
                Application.DoEvents();
            }
        }
        
        /// <summary>
        /// A zero value parameter is sent with the module configuration. On failure the form stops
        /// polling and closes. On success, LoadConfig re-reads the data format and the alarm
        /// settings.
        /// </summary>
        private void btnSetting_Click(object sender, System.EventArgs e) {
            try {
                byte tt = 0;// set Value parameter;
                short err = 0;
                err = ioConfig.UpdateModuleConfig(tt);

                if (err != (short)ErrorCode.NO_ERROR) {
                    runFlag = false;
                    this.Close();
                }
                else {
                    LoadConfig(gIO);
                }
            } catch (Exception ex) {
                EventCenter.Raise(ex.Message, "Show type code error");
            }
        }

        //===============================================================
        private void LoadConfig(CIO io) {
            // After reassigning gIO, this derives useDataFormat and then refreshes the alarm
            // limit, mode and buzzer from the device.
            gIO = io;

            //===================
            // Get data format(Data Engineering, 2's Complement)
            useDataFormat = (short)(gIO.FF & 3);
            //============================================
            GetAlarmConfig();
        }

        /// <summary>
        /// Entries are written in list order, one TLog call each under the module ID. The list is
        /// left intact, so saving twice writes the entries twice.
        /// </summary>
        private void btnSaveEvent_Click(object sender, System.EventArgs e) {
            try {
                for (int i = 0; i < lstEvent.Items.Count; i++) {
                    Document.TLog(this.ID, lstEvent.Items[i].ToString());
                }
            } catch (Exception ex) {
                EventCenter.Raise(ex.Message, "Exception at SaveEventMessage");
            }
        }
        private void btnClear_Click(object sender, System.EventArgs e) {
            lstEvent.Items.Clear();
        }
        private void btnExit_Click(object sender, System.EventArgs e) {
            runFlag = false;
            this.Close();
        }
        //============================================== Property
        private int Firmware {
            // Converts the module's firmware field with Utility.ToFirmware. Closing prints the
            // result as four hex digits in the log file name.
            get { return Utility.ToFirmware(gIO.module.Firmware); }
        }
        private string ID {
            // Module ID from the shared CIO. It selects the gas label and names both log outputs.
            get { return gIO.module.ID; }
        }
        private short AICh {
            // Analog channel count reported by the module.
            get { return gIO.module.aiCh; }
        }
        private short DOCh {
            // DO channel count, which bounds every loop over doBit, powerOnBit and safeBit.
            get { return gIO.module.doCh; }
        }
        
        private void btnSetAlarm_Click(object sender, System.EventArgs e) {
            UpdateAlarmConfig();
        }
        
        private void UpdateAlarmConfig() {
            float submit_HiLimit = 0;
            short mode = 0;

            string[] cMode = { "D", "M", "L" };

            short err = -1;
            CmdDebug cd = new CmdDebug("");

            // SelectedIndex selects both the command and the entry in cMode: 0 disables the alarm,
            // 1 sends "M" and 2 sends "L". If nothing is selected the index is -1, and cMode[-1]
            // throws.
            mode = (short)this.cboAlarmMode.SelectedIndex;
            // The disable command sends channel 0 only and needs no mode letter.
            if (mode == 0) {
                cd = new CmdDebug("DisableAI_ChAlarm");
                err = AIProtocol.DisableAI_ChAlarm(this.gIO, ref cd, 0);
            }
            else {
                cd = new CmdDebug("EnableAI_ChAlarmMode");
                err = AIProtocol.EnableAI_ChAlarmMode(this.gIO, ref cd, 0, cMode[mode]);
            }
                
            ///======================================== set high alarm limit			
            submit_HiLimit = Utility.Str2Float(this.txtHLimit.Text);
            // The high limit text is parsed by Utility.Str2Float and written with channel 0 and
            // limit selector 1, the same pair GetAlarmConfig reads back.
            cd = new CmdDebug("Set_High_AlarmLimit");
            err = AIProtocol.SetDL30xAlarmLimit(this.gIO, ref cd, 0, 1, submit_HiLimit);
            cd = new CmdDebug("SetBuzzerInterval");
            // The buzzer interval is taken from the track bar, not from the text box.
            // txtBuzzer_TextChanged keeps the two in step.
            err = AIProtocol.SetDL30xBuzzer(gIO, ref cd, (short)trkBuzzer.Value);
            // Reading everything back makes the controls show what the device actually holds, and
            // it re-applies the DO panel enable rule for the new mode.
            GetAlarmConfig();
        }

        public short GetAlarmConfig() {
            
            short err = 0;
            short interval = 0;
			
            float hiLimit = 0;
            short mode = 0;
            CmdDebug cd = new CmdDebug("Get_High_AlarmLimit");
            // Reads the limit with channel 0 and selector 1, the same pair UpdateAlarmConfig
            // writes.
            err = AIProtocol.GetSimpleAI_AlarmLimit(this.gIO, ref cd, 0, 1, ref hiLimit);
            if (err == (short)ErrorCode.NO_ERROR) {
                // The text is updated only on a successful read, so a failed read leaves the
                // previous limit visible.
                this.txtHLimit.Text = hiLimit.ToString();
            }

            cd = new CmdDebug("GetAI_ChAlarmMode");
            err = AIProtocol.GetAI_ChAlarmMode(gIO, ref cd, 0, ref mode);
            if (err == (short)ErrorCode.NO_ERROR) {
                // The device's mode code is used directly as the combo index, which holds only for
                // codes 0 to 2. Manual DO control is enabled only while the alarm is disabled.
                this.cboAlarmMode.SelectedIndex = mode;
                if (mode == 0)
                    this.panelDO.Enabled = true;
                else
                    this.panelDO.Enabled = false;
            }

            cd = new CmdDebug("GetBuzzerInterval");
            // Setting trkBuzzer.Value below fires trkBuzzer_ValueChanged, which copies the
            // interval into txtBuzzer.
            err = AIProtocol.GetDL30xBuzzer(gIO, ref cd, ref interval);
            // The track bar runs from 0 to 251. A returned interval outside that range makes the
            // Value setter throw, and the interval is applied even when err is non-zero.
            trkBuzzer.Value = interval;

            // The returned code is that of the buzzer read alone, so earlier failures in this
            // method are not reported to the caller.
            return err;
        }
        public short GetAlarmDIOStatus()
        {
            short err = 0;
            short alarmMode = 0;
            short doValue = 0;
            short diValue = 0;
            CmdDebug cd = new CmdDebug("GetAlarmStatus_DIO");
            // activated is cleared while cKDO.Checked is written from the device's DO value.
            // That stops cKDO_CheckStateChanged from sending the value straight back as a DO
            // output command, and it also mutes OnConfigEvent messages for the duration of the
            // read.
            activated = false; //for Individual select  DO when  
            err = AIProtocol.GetSimpleAI_AlarmStatus_DIO(gIO, ref cd, ref alarmMode, ref doValue, ref diValue);
            if (err == (short)ErrorCode.NO_ERROR)
            {
				// Any positive DO value shows as checked, and 0 or a negative value shows as
				// clear. A failed read leaves the box as it was.
				if (doValue > 0) {
					this.cKDO.Checked = true;
				}
				else {
					this.cKDO.Checked = false;
				}
            }
            activated = true;
            return err;
        }
        private void getDOAlarmON()
        {
            short err = 0;
            
            short highFlag = 0;
            short lowFlag = 0;
            byte[] hiBits = new byte[1];
            byte[] loBits = new byte[1];
            CmdDebug cd = new CmdDebug("GetAIAlarmON_HiLo");
            // Same guard as in GetAlarmDIOStatus. Events raised during this read are not shown,
            // and activated is set back to true afterward even if the read fails.
            activated = false; //for Individual select  DO when  
            // Channel -1 is passed to this read, and the call fills both flags and both bit
            // arrays.
            err = AIProtocol.GetAIAlarmON_HiLo(gIO, ref cd, -1, ref highFlag, ref lowFlag, hiBits, loBits);
            if (err == (short)ErrorCode.NO_ERROR) {
                // Only the high flag drives the indicator: red while it is positive, white
                // otherwise. A failed read keeps the last color.
                if (highFlag > 0) {
                    lbAlarmStatus.BackColor = Color.Red;
                }
                else {
                    lbAlarmStatus.BackColor = Color.White;
                }
            }
            activated = true;
        }
        private void btnClearLatch_Click(object sender, System.EventArgs e)
        {
            short err = 0;
            CmdDebug cd = new CmdDebug("GetAlarmStatus_DIO");


			// The clear command is sent with arguments 1 and 0. The next polling pass refreshes
			// the alarm status label through getDOAlarmON.
			err = AIProtocol.ClearAI_AlarmLatch(gIO, ref cd, 1, 0);
        }

        private void trkBuzzer_ValueChanged(object sender, System.EventArgs e) {
            // Together with txtBuzzer_TextChanged this keeps the track bar and the text box
            // showing the same interval.
            txtBuzzer.Text = trkBuzzer.Value.ToString();
        }

        private void txtBuzzer_TextChanged(object sender, System.EventArgs e) {
            short buzzer;
            // Text is copied into the track bar only when it parses and lies within the bar's
            // limits, so typing a partial or out-of-range value leaves the bar unchanged instead
            // of throwing. Writing the same value back does not loop, because ValueChanged fires
            // only on a real change.
            if (short.TryParse(txtBuzzer.Text, out buzzer) && buzzer >= trkBuzzer.Minimum && buzzer <= trkBuzzer.Maximum)
                trkBuzzer.Value = buzzer;
        }

        private void trkBackLight_ValueChanged(object sender, System.EventArgs e) {
            // Mirrors the backlight track bar into its text box, the same pairing used for the
            // buzzer.
            txtBackLight.Text = trkBackLight.Value.ToString();
        }

        private void txtBackLight_TextChanged(object sender, System.EventArgs e) {
            short backLight;
            // Same guard as for the buzzer: only a parsed value within 0 to 255 moves the track
            // bar.
            if (short.TryParse(txtBackLight.Text, out backLight) && backLight >= trkBackLight.Minimum && backLight <= trkBackLight.Maximum)
                trkBackLight.Value = backLight;
        }

        private void tbConfiguration_Click(object sender, System.EventArgs e) {
        }

        private void cboY_SelectedIndexChanged(object sender, System.EventArgs e) {
            // The activated check keeps the day list from being rebuilt while the constructor and
            // Load set the year.
            if (activated)
                AdjustCalandar();
        }

        /// <summary>
        /// Rebuilds the day list for the selected year and month. Any year divisible by 4 is
        /// treated as a leap year, which holds for every year in the 2000 to 2099 list. The rebuilt
        /// items are unpadded, while the constructor fills the list with two-digit values.
        /// </summary>
        private void AdjustCalandar()
        {
            int[] days = { 31, 28, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31 };
            int[] days_leap = { 31, 29, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31 };
            // Worked case: year index 24 gives 2024, and 2024 % 4 is 0, so month index 1 gives
            // February with 29 days.
            int year = cboY.SelectedIndex + 2000;
            int month = cboM.SelectedIndex + 1;
            // year is at least 1999, so this check never rejects it. The month check matters: with
            // no month selected, month is 0 and days[month - 1] would throw.
            if (year != -1 && month != -1)
            {
                // The selection is saved before Clear because clearing the items resets
                // SelectedIndex to -1.
                int day = cboD.SelectedIndex;
                this.cboD.Items.Clear();
                if (year % 4 == 0)
                {
                    for (int i = 1; i <= days_leap[month - 1]; i++)
                        cboD.Items.Add(i.ToString());
                }
                else
                {
                    for (int i = 1; i <= days[month - 1]; i++)
                        cboD.Items.Add(i.ToString());
                }
                // The picked day stays, moved back to the month's last day where it has fewer.
                cboD.SelectedIndex = Math.Min(day, cboD.Items.Count - 1);
            }
        }

        /// <summary>
        /// Month changes rebuild the day list under the same activated check as year changes.
        /// </summary>
        private void cboM_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (activated)
                AdjustCalandar();
        }
        /// <summary>
        /// True while the System tab shows the editable pickers. GetRTC leaves the pickers alone
        /// while this is set.
        /// </summary>
        private bool editable = false;
        /// <summary>
        /// The first click switches to edit mode, showing the combos and up-down boxes and hiding
        /// the read-only text boxes. The second click applies the changes and returns to view mode
        /// only when the clock write succeeds. A failed Apply leaves the form in edit mode.
        /// </summary>
        private void btnEdit_Click(object sender, System.EventArgs e)
        {
            // The text boxes are hidden while editable is still false. Only after editable flips
            // to true are the pickers shown and panelSys enabled, so each group takes the value
            // current at that step.
            if (!editable)
            {
                this.txtYear.Visible = editable;
                this.txtMonth.Visible = editable;
                this.txtDay.Visible = editable;
                this.txtHour.Visible = editable;
                this.txtMinute.Visible = editable;
                this.txtSecond.Visible = editable;
                editable = true;
                this.btnEdit.Text = "Apply";
                this.cboY.Visible = editable;
                this.cboM.Visible = editable;
                this.cboD.Visible = editable;
                this.udH.Visible = editable;
                this.udM.Visible = editable;
                this.udS.Visible = editable;
                this.panelSys.Enabled = editable;
            }
            else
            {
                // The view switches back only when UpdateSystem reports a successful clock write.
                // Here editable is still true, so the read-only text boxes become visible before
                // the flag is cleared.
                if (UpdateSystem())
                {
                    this.btnEdit.Text = "Edit";
                    this.txtYear.Visible = editable;
                    this.txtMonth.Visible = editable;
                    this.txtDay.Visible = editable;
                    this.txtHour.Visible = editable;
                    this.txtMinute.Visible = editable;
                    this.txtSecond.Visible = editable;

                    editable = false;
                    this.cboY.Visible = editable;
                    this.cboM.Visible = editable;
                    this.cboD.Visible = editable;
                    this.udH.Visible = editable;
                    this.udM.Visible = editable;
                    this.udS.Visible = editable;
                    this.panelSys.Enabled = editable;
                    // Re-reading baseline, backlight and clock makes the read-only view show the
                    // device's values, not the picker values.
                    LoadSystem();
                }
            } 
        }

        /// <summary>
        /// Sends auto-baseline, then backlight, then the clock. The return value reflects only the
        /// clock write, so a failed baseline or backlight write still reports success.
        /// </summary>
        private bool UpdateSystem()
        {
            // Stays false unless the clock write succeeds.
            bool applied = false;
            short err = 0;

            short base_line = 0;
            short backlight = 0;
            CmdDebug cd = new CmdDebug("SetBaseLineStatus");
            // The check box becomes 1 for on and 0 for off.
            if (this.ckBaseLine.Checked)
                base_line = 1;
            else
                base_line = 0;
            //============================================ update baseLine setting
            err = AIProtocol.SetDL30xAutoBaseline(gIO, ref cd, base_line);

            //Back light
            backlight = (short)trkBackLight.Value;
            // The same debug record is reused for the backlight write. Each write's err replaces
            // the previous one.
            err = AIProtocol.SetDL30xBackLight(gIO, ref cd, backlight);
            if (err == (short)ErrorCode.NO_ERROR)
            {
                // Writing back the same value causes no ValueChanged, because the track bar
                // already holds it.
                trkBackLight.Value = backlight;
            }
            //============================================ Send to device System time
            short year = 0;
            short month = 0;
            short day = 0;
            short hour = 0;
            short minute = 0;
            short second = 0;
            cd = new CmdDebug("SetRTC");
            // The year index is sent as the year itself, matching what GetRTC reads back. Month
            // and day are index plus 1, and the time fields are the raw indexes 0 to 23 and 0 to
            // 59.
            year = (short)cboY.SelectedIndex;
            // Worked case: 2024-03-05 14:07:09 in the pickers is sent as year 24, month 3, day 5,
            // hour 14, minute 7, second 9.
            month = (short)(cboM.SelectedIndex+1);
            day = (short)(cboD.SelectedIndex+1);
            hour = (short)udH.SelectedIndex;
            minute = (short)udM.SelectedIndex;
            second = (short)udS.SelectedIndex;
            // All six fields go in one call, so the device receives the date and time together.
            err = AIProtocol.SetDL30xRTC(gIO, ref cd, year, month, day, hour, minute, second);
            if(err == (short)ErrorCode.NO_ERROR)
            {
                applied = true;
            }
            return applied;
        }
        private void GetRTC()
        {
            short err = 0;
            short year = 0;
            short month = 0;
            short day = 0;
            short hour=0;
            short minute = 0;
            short second = 0;
            CmdDebug cd = new CmdDebug("GetRTC");
            try {
                // A single call returns all six clock fields.
                err = AIProtocol.GetDL30xRTC(gIO, ref cd, ref year, ref month, ref day, ref hour, ref minute, ref second);
                if(err == (short)ErrorCode.NO_ERROR)
                {
                    // While the user is editing, the poll loop must not overwrite the pickers. The
                    // device's clock values are used directly as indexes: year 0 to 99, month 1 to
                    // 12, day 1 to 31, and time fields starting at 0.
                    if(!editable)
                    {
                        cboY.SelectedIndex = year;
                        txtYear.Text = cboY.Text;
                        cboM.SelectedIndex = month-1;
                        // Month and day text is built with Utility.Float2Str from the numbers.
                        // Year and time text is copied from the picker that was just set.
                        txtMonth.Text = Utility.Float2Str(month, 1, 2);
                        cboD.SelectedIndex = day-1;
                        txtDay.Text = Utility.Float2Str(day, 1, 2);
                        udH.SelectedIndex = hour;
                        txtHour.Text = udH.Text;
                        udM.SelectedIndex = minute;
                        txtMinute.Text = udM.Text;
                        udS.SelectedIndex = second;
                        txtSecond.Text = udS.Text;
                    }
                }
            }
            catch (Exception) { 
                // Any exception from the read or from an out-of-range index assignment stops here,
                // and only the command record is printed. Without this catch, the exception would
                // reach RunMonitor and end polling.
                Console.WriteLine("rec " + cd.rec);
            }
        }

        private void LoadSystem()
        {
            short err = 0;
            short base_line = 0;
            short backlight = 0;

            CmdDebug cd = new CmdDebug("GetBaseLineStatus");
            // A baseline value of 0 clears the check box, and any other value checks it. A failed
            // read leaves the box untouched.
            err = AIProtocol.GetDL30xAutoBaseline(gIO, ref cd, ref base_line);
            if (err == (short)ErrorCode.NO_ERROR)
            {
                if (base_line == 0)
                    ckBaseLine.Checked = false;
                else
                    ckBaseLine.Checked = true;
            }
            
            cd = new CmdDebug("GetDL30xBackLight");
            err = AIProtocol.GetDL30xBackLight(gIO, ref cd, ref backlight);
            if (err == (short)ErrorCode.NO_ERROR)
            {
                // The value goes into trkBackLight, whose ValueChanged handler copies it into
                // txtBackLight.
                trkBackLight.Value = backlight;
            }
            
            // editable is false during Load, so this fills both the pickers and the read-only text
            // boxes.
            GetRTC();
        }

        private void btnPowerOn_Click(object sender, System.EventArgs e)
        {
            // doBit, powerOnBit and safeBit each hold one element, so any DOCh greater than 1
            // indexes past the end and throws.
            for (int ch = 0; ch < DOCh; ch++)
            {
                // Copies the current DO state into the power-on slots, then sends both power-on
                // and safe values.
                powerOnBit[ch] = doBit[ch];
            }
            // The button is enabled only in Read DO mode, where doBit matches what the check box
            // shows.
            SetPowerOnSafeValue();
        }

        private void btnSafeValue_Click(object sender, System.EventArgs e)
        {
            for (int ch = 0; ch < DOCh; ch++)
            {
                // Copies the current DO state into the safe-value slots.
                safeBit[ch] = doBit[ch];
            }
            SetPowerOnSafeValue();
        }

        /// <summary>
        /// Packs one bit per DO channel, with channel n at bit n, so channel 0 set gives pv = 1.
        /// The cached values are updated only after the device accepts both values.
        /// </summary>
        private short SetPowerOnSafeValue()
        {
            short err = -1;
            CmdDebug cd = new CmdDebug("SetPower_Safe_AI");

            ushort pv = 0;
            ushort sv = 0;
			
            for (int ch = 0; ch < DOCh; ch++) 
                pv+=  (ushort)( powerOnBit[ch] << ch);
            for (int ch=0; ch<DOCh; ch++) 
                sv+=  (ushort)( safeBit[ch] << ch);

            // Both values travel in one call, so setting the power-on value also re-sends the
            // current safe bits, and the reverse.
            err = AIProtocol.SetPower_Safe_AI(gIO, ref cd, pv, sv);
            if (err == (short)ErrorCode.NO_ERROR) {
                powerONValue = pv;
                safeValue = sv;
            }
            return err;
        }
    
        /// <summary>
        /// Reads both packed values, caches them, splits each into per-channel bytes with
        /// Protocol.toBinary, and then shows the one chosen by the radio buttons in cKDO.
        /// </summary>
        private short GetPowerOnSafeConfig() {
            short err = -1;
            ushort pv = 0;
            ushort sv = 0;
            CmdDebug cd = new CmdDebug("GetPower_Safe_AI");
            err = AIProtocol.GetPower_Safe_AI(gIO, ref cd, ref pv, ref sv);

            powerONValue = pv;
            safeValue = sv;

            Protocol.toBinary(pv, gIO.module.doCh, powerOnBit);
            Protocol.toBinary(sv, gIO.module.doCh, safeBit);

            //================================================= display status			
            for (short i = 0; i < DOCh; i++) {
                // Checking cKDO here fires cKDO_CheckStateChanged, but that handler sends output
                // only in Read DO mode, and this branch runs only in Power-on or Safe mode.
                // Showing the stored value therefore never drives the output.
                if (rdo_PO.Checked) {
                    if (powerOnBit[i] == 1)
                        cKDO.Checked  = true;
                    else
                        cKDO.Checked  = false;
                }
                else if (rdo_SA.Checked) {
                    if (safeBit[i] == 1)
                        cKDO.Checked = true;
                    else
                        cKDO.Checked = false;
                }
            }

            return err;
        }
                
        private void cKDO_CheckStateChanged(object sender, System.EventArgs e)
        {
            // A DO write happens only when three conditions all hold: the form is activated, the
            // alarm is disabled (which enables panelDO), and Read DO mode is selected.
            if (activated) {
                if (panelDO.Enabled) {
                    if (this.rdo_DO.Checked) {
                        short err = 0;
                        // Only channel 0 is driven from the single check box.
                        short channel = 0;
                        CmdDebug cd = new CmdDebug("AI_DOOutput");
                        int mask = 0;
					
                        // doBit is updated first so that both the single-channel write and the
                        // packed mask below use the new state.
                        if (cKDO.Checked) 
                            doBit[channel] = 1;
                        else 
                            doBit[channel] = 0; 
					
                        // With useProtocol above 0, one channel is written. Otherwise all channel
                        // bits are packed into a mask and sent with channel -1; for example, doBit
                        // {1} gives 1.
                        if (gIO.useProtocol > 0) 
                            err = AIProtocol.SetAI_DOOutput(gIO, ref cd, channel, doBit[channel]);
                        else {
							for (int ch=0; ch<DOCh; ch++)
								mask += (doBit[ch] << ch);
                            err = AIProtocol.SetAI_DOOutput(gIO, ref cd, -1, (short)mask);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Called on every poll. In Read DO mode it mirrors the live alarm output state. In
        /// Power-on or Safe mode it shows the stored value and disables the set buttons.
        /// </summary>
        public void UpdateAlarmDO()
        {
            // In Read DO mode, the set buttons are enabled and the check box follows the live DO
            // value on each poll.
            if (rdo_DO.Checked)
            {
                btnPowerOn.Enabled = true;
                btnSafeValue.Enabled = true;
                this.GetAlarmDIOStatus();
            }
            else if (rdo_PO.Checked || rdo_SA.Checked)
            {
                btnPowerOn.Enabled = false;
                btnSafeValue.Enabled = false;
                // In Power-on or Safe mode, the set buttons stay disabled and the check box shows
                // the stored value again on each poll.
                this.GetPowerOnSafeConfig();
            }
        }

        /// <summary>
        /// The step is 1 when rdo1 is checked and 0.1 otherwise. For example, an offset showing
        /// 2.50 with the 0.1 step sends 2.6. Text that does not parse as a number sends nothing.
        /// </summary>
        private void btnHumidityUp_Click(object sender, System.EventArgs e)
        {
            double value;
            if (!double.TryParse(txtHumidityOffset.Text, out value))
                return;
            if (rdo1.Checked)
                value += 1;
            else
                value += 0.1;
			
            short err = 0;
            CmdDebug cd = new CmdDebug("SetHumidityOffset");
            err = AIProtocol.SetDL30xHumidityOffset(gIO, ref cd, value);
            if (err == (short)ErrorCode.NO_ERROR)
            {
                // Reading back after a successful write makes the box show the device's stored
                // offset, not the computed one.
                GetHumidityOffset();
            }
        }

        /// <summary>
        /// The offset is shown through Utility.Double2Str. A failed read keeps the previous text.
        /// </summary>
        private void GetHumidityOffset()
        {
            short err = 0;
            double offset = 0;
            CmdDebug cd = new CmdDebug("");
            err = AIProtocol.GetDL30xHumidityOffset(gIO, ref cd, ref offset);
            if (err == (short)ErrorCode.NO_ERROR)
            {
                txtHumidityOffset.Text = Utility.Double2Str(offset, 3, 2);
            }
        }

        /// <summary>
        /// Same as the up button but subtracts the step, so 2.50 with the 1 step sends 1.5.
        /// </summary>
        private void btnHumidityDown_Click(object sender, System.EventArgs e)
        {
            double value;
            if (!double.TryParse(txtHumidityOffset.Text, out value))
                return;
            if (rdo1.Checked)
                value -= 1;
            else
                value -= 0.1;

            short err = 0;
            CmdDebug cd = new CmdDebug("SetHumidityOffset");
            err = AIProtocol.SetDL30xHumidityOffset(gIO, ref cd, value);

            if (err == (short)ErrorCode.NO_ERROR)
            {
                GetHumidityOffset();
            }
        }
        //===================================================================== Temperatrue

        private void btnTemperatureUp_Click(object sender, System.EventArgs e)
        {
            // Same stepping as the humidity buttons, applied to the temperature offset text.
            double value;
            if (!double.TryParse(txtTemperatureOffset.Text, out value))
                return;
            if (rdo1.Checked)
                value += 1;
            else
                value += 0.1;
            short err = 0;
            CmdDebug cd = new CmdDebug("SetHumidityOffset");
            // The new offset is written to the temperature offset.
            err = AIProtocol.SetDL30xTemperatureOffset(gIO, ref cd, value);

            if (err == (short)ErrorCode.NO_ERROR)
            {
                // The displayed temperature offset is refreshed from the device only after a
                // successful write.
                GetTemperatureOffset();
            }
        }

        /// <summary>
        /// Reads the temperature offset and shows it through Utility.Double2Str. A failed read
        /// keeps the previous text.
        /// </summary>
        private void GetTemperatureOffset()
        {
            short err = 0;
            double value = 0;
            CmdDebug cd = new CmdDebug("GetTemperatureOffset");
            err = AIProtocol.GetDL30xTemperatureOffset(gIO, ref cd, ref value);
            if (err == (short)ErrorCode.NO_ERROR)
            {
                txtTemperatureOffset.Text = Utility.Double2Str(value, 3, 2);
            }
        }

        /// <summary>
        /// Subtracts 1 or 0.1, depending on rdo1, from the parsed temperature offset before sending
        /// it.
        /// </summary>
        private void btnTemperatureDown_Click(object sender, System.EventArgs e)
        {
            double value;
            if (!double.TryParse(txtTemperatureOffset.Text, out value))
                return;
            if (rdo1.Checked)
                value -= 1;
            else
                value -= 0.1;
            short err = 0;
            CmdDebug cd = new CmdDebug("SetHumidityOffset");
            err = AIProtocol.SetDL30xTemperatureOffset(gIO, ref cd, value);

            if (err == (short)ErrorCode.NO_ERROR)
            {
                GetTemperatureOffset();
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing) {
            // Designer components are released only on an explicit dispose. The base class then
            // releases the form itself.
            if (disposing) {
                if (components != null) {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmLC302));
            this.tbDO = new System.Windows.Forms.TabPage();
            this.panelDO = new System.Windows.Forms.Panel();
            this.cKDO = new System.Windows.Forms.CheckBox();
            this.lbDO = new System.Windows.Forms.Label();
            this.rdo_SA = new System.Windows.Forms.RadioButton();
            this.rdo_PO = new System.Windows.Forms.RadioButton();
            this.rdo_DO = new System.Windows.Forms.RadioButton();
            this.btnSafeValue = new System.Windows.Forms.Button();
            this.btnPowerOn = new System.Windows.Forms.Button();
            this.tabAI = new System.Windows.Forms.TabControl();
            this.tbConfiguration = new System.Windows.Forms.TabPage();
            this.btnSetting = new System.Windows.Forms.Button();
            this.tbAI = new System.Windows.Forms.TabPage();
            this.panelDew = new System.Windows.Forms.Panel();
            this.picDTF = new System.Windows.Forms.PictureBox();
            this.picDTC = new System.Windows.Forms.PictureBox();
            this.txtAI4 = new System.Windows.Forms.TextBox();
            this.lbDew = new System.Windows.Forms.Label();
            this.txtAI5 = new System.Windows.Forms.TextBox();
            this.rdo1th = new System.Windows.Forms.RadioButton();
            this.rdo1 = new System.Windows.Forms.RadioButton();
            this.lbDegree = new System.Windows.Forms.Label();
            this.panelCO = new System.Windows.Forms.Panel();
            this.lbSec = new System.Windows.Forms.Label();
            this.txtBuzzer = new System.Windows.Forms.TextBox();
            this.lbAlmBuzzer = new System.Windows.Forms.Label();
            this.trkBuzzer = new System.Windows.Forms.TrackBar();
            this.btnClearLatch = new System.Windows.Forms.Button();
            this.lbAlarmStatus = new System.Windows.Forms.Label();
            this.lbAlm = new System.Windows.Forms.Label();
            this.cboAlarmMode = new System.Windows.Forms.ComboBox();
            this.lbCO = new System.Windows.Forms.Label();
            this.txtHLimit = new System.Windows.Forms.TextBox();
            this.btnSetAlarm = new System.Windows.Forms.Button();
            this.lbAlarmMode = new System.Windows.Forms.Label();
            this.lbHighAlarm = new System.Windows.Forms.Label();
            this.txtAI0 = new System.Windows.Forms.TextBox();
            this.panelHumidity = new System.Windows.Forms.Panel();
            this.lbHumidityOffset = new System.Windows.Forms.Label();
            this.txtAI1 = new System.Windows.Forms.TextBox();
            this.btnHumidityUp = new System.Windows.Forms.Button();
            this.btnHumidityDown = new System.Windows.Forms.Button();
            this.txtHumidityOffset = new System.Windows.Forms.TextBox();
            this.lbHumidity = new System.Windows.Forms.Label();
            this.panelTemperature = new System.Windows.Forms.Panel();
            this.lbTemperatureOffset = new System.Windows.Forms.Label();
            this.picTF = new System.Windows.Forms.PictureBox();
            this.picTC = new System.Windows.Forms.PictureBox();
            this.txtAI2 = new System.Windows.Forms.TextBox();
            this.btnTemperatureUp = new System.Windows.Forms.Button();
            this.btnTemperatureDown = new System.Windows.Forms.Button();
            this.lbTemperature = new System.Windows.Forms.Label();
            this.txtTemperatureOffset = new System.Windows.Forms.TextBox();
            this.txtAI3 = new System.Windows.Forms.TextBox();
            this.tbWDT = new System.Windows.Forms.TabPage();
            this.tbSystem = new System.Windows.Forms.TabPage();
            this.btnEdit = new System.Windows.Forms.Button();
            this.panelSys = new System.Windows.Forms.Panel();
            this.txtSecond = new System.Windows.Forms.TextBox();
            this.txtMinute = new System.Windows.Forms.TextBox();
            this.txtHour = new System.Windows.Forms.TextBox();
            this.txtDay = new System.Windows.Forms.TextBox();
            this.txtMonth = new System.Windows.Forms.TextBox();
            this.txtYear = new System.Windows.Forms.TextBox();
            this.cboD = new System.Windows.Forms.ComboBox();
            this.lbDay = new System.Windows.Forms.Label();
            this.cboM = new System.Windows.Forms.ComboBox();
            this.lbMonth = new System.Windows.Forms.Label();
            this.cboY = new System.Windows.Forms.ComboBox();
            this.lbYear = new System.Windows.Forms.Label();
            this.lbSecond = new System.Windows.Forms.Label();
            this.lbMinute = new System.Windows.Forms.Label();
            this.lbHour = new System.Windows.Forms.Label();
            this.udS = new System.Windows.Forms.DomainUpDown();
            this.udM = new System.Windows.Forms.DomainUpDown();
            this.udH = new System.Windows.Forms.DomainUpDown();
            this.lbLCD = new System.Windows.Forms.Label();
            this.ckBaseLine = new System.Windows.Forms.CheckBox();
            this.lbBackLigh = new System.Windows.Forms.Label();
            this.txtBackLight = new System.Windows.Forms.TextBox();
            this.trkBackLight = new System.Windows.Forms.TrackBar();
            this.tbEvent = new System.Windows.Forms.TabPage();
            this.ckLogOption = new System.Windows.Forms.CheckBox();
            this.btnSaveEvent = new System.Windows.Forms.Button();
            this.lstEvent = new System.Windows.Forms.ListBox();
            this.btnClear = new System.Windows.Forms.Button();
            this.tbAbout = new System.Windows.Forms.TabPage();
            this.lstAbout = new System.Windows.Forms.ListBox();
            this.btnExit = new System.Windows.Forms.Button();
            this.statusBar = new System.Windows.Forms.StatusBar();
            this.tbDO.SuspendLayout();
            this.panelDO.SuspendLayout();
            this.tabAI.SuspendLayout();
            this.tbConfiguration.SuspendLayout();
            this.tbAI.SuspendLayout();
            this.panelDew.SuspendLayout();
            this.panelCO.SuspendLayout();
            this.panelHumidity.SuspendLayout();
            this.panelTemperature.SuspendLayout();
            this.tbSystem.SuspendLayout();
            this.panelSys.SuspendLayout();
            this.tbEvent.SuspendLayout();
            this.tbAbout.SuspendLayout();
            this.SuspendLayout();
            // 
            // tbDO
            // 
            this.tbDO.Controls.Add(this.panelDO);
            this.tbDO.Location = new System.Drawing.Point(4, 25);
            this.tbDO.Name = "tbDO";
            this.tbDO.Size = new System.Drawing.Size(638, 307);
            this.tbDO.Text = "DO";
            // 
            // panelDO
            // 
            this.panelDO.Controls.Add(this.cKDO);
            this.panelDO.Controls.Add(this.lbDO);
            this.panelDO.Controls.Add(this.rdo_SA);
            this.panelDO.Controls.Add(this.rdo_PO);
            this.panelDO.Controls.Add(this.rdo_DO);
            this.panelDO.Controls.Add(this.btnSafeValue);
            this.panelDO.Controls.Add(this.btnPowerOn);
            this.panelDO.Location = new System.Drawing.Point(46, 21);
            this.panelDO.Name = "panelDO";
            this.panelDO.Size = new System.Drawing.Size(498, 250);
            // 
            // cKDO
            // 
            this.cKDO.Location = new System.Drawing.Point(75, 16);
            this.cKDO.Name = "cKDO";
            this.cKDO.Size = new System.Drawing.Size(26, 22);
            this.cKDO.TabIndex = 83;
            this.cKDO.CheckStateChanged += new System.EventHandler(this.cKDO_CheckStateChanged);
            // 
            // lbDO
            // 
            this.lbDO.Location = new System.Drawing.Point(19, 16);
            this.lbDO.Name = "lbDO";
            this.lbDO.Size = new System.Drawing.Size(37, 22);
            this.lbDO.Text = "DO";
            // 
            // rdo_SA
            // 
            this.rdo_SA.Location = new System.Drawing.Point(322, 191);
            this.rdo_SA.Name = "rdo_SA";
            this.rdo_SA.Size = new System.Drawing.Size(165, 23);
            this.rdo_SA.TabIndex = 79;
            this.rdo_SA.Text = "Read Safe Value";
            // 
            // rdo_PO
            // 
            this.rdo_PO.Location = new System.Drawing.Point(324, 173);
            this.rdo_PO.Name = "rdo_PO";
            this.rdo_PO.Size = new System.Drawing.Size(165, 19);
            this.rdo_PO.TabIndex = 78;
            this.rdo_PO.Text = "Read Power ON Value";
            // 
            // rdo_DO
            // 
            this.rdo_DO.Checked = true;
            this.rdo_DO.Location = new System.Drawing.Point(324, 152);
            this.rdo_DO.Name = "rdo_DO";
            this.rdo_DO.Size = new System.Drawing.Size(84, 20);
            this.rdo_DO.TabIndex = 77;
            this.rdo_DO.Text = "Read DO";
            // 
            // btnSafeValue
            // 
            this.btnSafeValue.Location = new System.Drawing.Point(207, 188);
            this.btnSafeValue.Name = "btnSafeValue";
            this.btnSafeValue.Size = new System.Drawing.Size(102, 26);
            this.btnSafeValue.TabIndex = 76;
            this.btnSafeValue.Text = "Set Safe Value";
            this.btnSafeValue.Click += new System.EventHandler(this.btnSafeValue_Click);
            // 
            // btnPowerOn
            // 
            this.btnPowerOn.Location = new System.Drawing.Point(207, 152);
            this.btnPowerOn.Name = "btnPowerOn";
            this.btnPowerOn.Size = new System.Drawing.Size(103, 26);
            this.btnPowerOn.TabIndex = 75;
            this.btnPowerOn.Text = "Set Power On";
            this.btnPowerOn.Click += new System.EventHandler(this.btnPowerOn_Click);
            // 
            // tabAI
            // 
            this.tabAI.Controls.Add(this.tbConfiguration);
            this.tabAI.Controls.Add(this.tbAI);
            this.tabAI.Controls.Add(this.tbDO);
            this.tabAI.Controls.Add(this.tbWDT);
            this.tabAI.Controls.Add(this.tbSystem);
            this.tabAI.Controls.Add(this.tbEvent);
            this.tabAI.Controls.Add(this.tbAbout);
            this.tabAI.Location = new System.Drawing.Point(3, 3);
            this.tabAI.Name = "tabAI";
            this.tabAI.SelectedIndex = 0;
            this.tabAI.Size = new System.Drawing.Size(646, 336);
            this.tabAI.TabIndex = 132;
            // 
            // tbConfiguration
            // 
            this.tbConfiguration.Controls.Add(this.btnSetting);
            this.tbConfiguration.Location = new System.Drawing.Point(4, 25);
            this.tbConfiguration.Name = "tbConfiguration";
            this.tbConfiguration.Size = new System.Drawing.Size(638, 307);
            this.tbConfiguration.Text = "Configuration";
            this.tbConfiguration.Click += new System.EventHandler(this.tbConfiguration_Click);
            // 
            // btnSetting
            // 
            this.btnSetting.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold);
            this.btnSetting.Location = new System.Drawing.Point(383, 267);
            this.btnSetting.Name = "btnSetting";
            this.btnSetting.Size = new System.Drawing.Size(224, 28);
            this.btnSetting.TabIndex = 112;
            this.btnSetting.Text = "Set Module Configurations";
            this.btnSetting.Click += new System.EventHandler(this.btnSetting_Click);
            // 
            // tbAI
            // 
            this.tbAI.Controls.Add(this.panelDew);
            this.tbAI.Controls.Add(this.rdo1th);
            this.tbAI.Controls.Add(this.rdo1);
            this.tbAI.Controls.Add(this.lbDegree);
            this.tbAI.Controls.Add(this.panelCO);
            this.tbAI.Controls.Add(this.panelHumidity);
            this.tbAI.Controls.Add(this.panelTemperature);
            this.tbAI.Location = new System.Drawing.Point(4, 25);
            this.tbAI.Name = "tbAI";
            this.tbAI.Size = new System.Drawing.Size(638, 307);
            this.tbAI.Text = "AI";
            // 
            // panelDew
            // 
            this.panelDew.Controls.Add(this.picDTF);
            this.panelDew.Controls.Add(this.picDTC);
            this.panelDew.Controls.Add(this.txtAI4);
            this.panelDew.Controls.Add(this.lbDew);
            this.panelDew.Controls.Add(this.txtAI5);
            this.panelDew.Location = new System.Drawing.Point(348, 195);
            this.panelDew.Name = "panelDew";
            this.panelDew.Size = new System.Drawing.Size(276, 91);
            // 
            // picDTF
            // 
            this.picDTF.Image = ((System.Drawing.Image)(resources.GetObject("picDTF.Image")));
            this.picDTF.Location = new System.Drawing.Point(122, 60);
            this.picDTF.Name = "picDTF";
            this.picDTF.Size = new System.Drawing.Size(23, 23);
            this.picDTF.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            // 
            // picDTC
            // 
            this.picDTC.Image = ((System.Drawing.Image)(resources.GetObject("picDTC.Image")));
            this.picDTC.Location = new System.Drawing.Point(122, 28);
            this.picDTC.Name = "picDTC";
            this.picDTC.Size = new System.Drawing.Size(23, 23);
            this.picDTC.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            // 
            // txtAI4
            // 
            this.txtAI4.Location = new System.Drawing.Point(9, 31);
            this.txtAI4.Name = "txtAI4";
            this.txtAI4.Size = new System.Drawing.Size(107, 23);
            this.txtAI4.TabIndex = 8;
            // 
            // lbDew
            // 
            this.lbDew.Location = new System.Drawing.Point(9, 6);
            this.lbDew.Name = "lbDew";
            this.lbDew.Size = new System.Drawing.Size(167, 19);
            this.lbDew.Text = "Dew Point Temperature";
            // 
            // txtAI5
            // 
            this.txtAI5.Location = new System.Drawing.Point(9, 60);
            this.txtAI5.Name = "txtAI5";
            this.txtAI5.Size = new System.Drawing.Size(107, 23);
            this.txtAI5.TabIndex = 9;
            // 
            // rdo1th
            // 
            this.rdo1th.Location = new System.Drawing.Point(550, 7);
            this.rdo1th.Name = "rdo1th";
            this.rdo1th.Size = new System.Drawing.Size(57, 19);
            this.rdo1th.TabIndex = 6;
            this.rdo1th.TabStop = false;
            this.rdo1th.Text = "0.1";
            // 
            // rdo1
            // 
            this.rdo1.Checked = true;
            this.rdo1.Location = new System.Drawing.Point(480, 6);
            this.rdo1.Name = "rdo1";
            this.rdo1.Size = new System.Drawing.Size(44, 19);
            this.rdo1.TabIndex = 5;
            this.rdo1.Text = "1";
            // 
            // lbDegree
            // 
            this.lbDegree.Location = new System.Drawing.Point(348, 7);
            this.lbDegree.Name = "lbDegree";
            this.lbDegree.Size = new System.Drawing.Size(116, 19);
            this.lbDegree.Text = "Degree of offset";
            // 
            // panelCO
            // 
            this.panelCO.Controls.Add(this.lbSec);
            this.panelCO.Controls.Add(this.txtBuzzer);
            this.panelCO.Controls.Add(this.lbAlmBuzzer);
            this.panelCO.Controls.Add(this.trkBuzzer);
            this.panelCO.Controls.Add(this.btnClearLatch);
            this.panelCO.Controls.Add(this.lbAlarmStatus);
            this.panelCO.Controls.Add(this.lbAlm);
            this.panelCO.Controls.Add(this.cboAlarmMode);
            this.panelCO.Controls.Add(this.lbCO);
            this.panelCO.Controls.Add(this.txtHLimit);
            this.panelCO.Controls.Add(this.btnSetAlarm);
            this.panelCO.Controls.Add(this.lbAlarmMode);
            this.panelCO.Controls.Add(this.lbHighAlarm);
            this.panelCO.Controls.Add(this.txtAI0);
            this.panelCO.Location = new System.Drawing.Point(12, 11);
            this.panelCO.Name = "panelCO";
            this.panelCO.Size = new System.Drawing.Size(318, 275);
            // 
            // lbSec
            // 
            this.lbSec.Location = new System.Drawing.Point(232, 149);
            this.lbSec.Name = "lbSec";
            this.lbSec.Size = new System.Drawing.Size(79, 19);
            this.lbSec.Text = "0~250 Sec";
            // 
            // txtBuzzer
            // 
            this.txtBuzzer.Location = new System.Drawing.Point(141, 145);
            this.txtBuzzer.Name = "txtBuzzer";
            this.txtBuzzer.Size = new System.Drawing.Size(75, 23);
            this.txtBuzzer.TabIndex = 84;
            this.txtBuzzer.TextChanged += new System.EventHandler(this.txtBuzzer_TextChanged);
            // 
            // lbAlmBuzzer
            // 
            this.lbAlmBuzzer.Location = new System.Drawing.Point(21, 149);
            this.lbAlmBuzzer.Name = "lbAlmBuzzer";
            this.lbAlmBuzzer.Size = new System.Drawing.Size(94, 19);
            this.lbAlmBuzzer.Text = "Alarm Buzzer";
            // 
            // trkBuzzer
            // 
            this.trkBuzzer.Location = new System.Drawing.Point(16, 171);
            this.trkBuzzer.Maximum = 251;
            this.trkBuzzer.Name = "trkBuzzer";
            this.trkBuzzer.Size = new System.Drawing.Size(278, 24);
            this.trkBuzzer.TabIndex = 82;
            this.trkBuzzer.ValueChanged += new System.EventHandler(this.trkBuzzer_ValueChanged);
            // 
            // btnClearLatch
            // 
            this.btnClearLatch.Location = new System.Drawing.Point(218, 35);
            this.btnClearLatch.Name = "btnClearLatch";
            this.btnClearLatch.Size = new System.Drawing.Size(88, 23);
            this.btnClearLatch.TabIndex = 76;
            this.btnClearLatch.Text = "Clear Latch";
            this.btnClearLatch.Click += new System.EventHandler(this.btnClearLatch_Click);
            // 
            // lbAlarmStatus
            // 
            this.lbAlarmStatus.BackColor = System.Drawing.Color.Red;
            this.lbAlarmStatus.Location = new System.Drawing.Point(136, 35);
            this.lbAlarmStatus.Name = "lbAlarmStatus";
            this.lbAlarmStatus.Size = new System.Drawing.Size(76, 23);
            // 
            // lbAlm
            // 
            this.lbAlm.Location = new System.Drawing.Point(136, 9);
            this.lbAlm.Name = "lbAlm";
            this.lbAlm.Size = new System.Drawing.Size(76, 19);
            this.lbAlm.Text = "Alarm Status";
            // 
            // cboAlarmMode
            // 
            this.cboAlarmMode.Location = new System.Drawing.Point(143, 82);
            this.cboAlarmMode.Name = "cboAlarmMode";
            this.cboAlarmMode.Size = new System.Drawing.Size(141, 23);
            this.cboAlarmMode.TabIndex = 72;
            // 
            // lbCO
            // 
            this.lbCO.Location = new System.Drawing.Point(21, 13);
            this.lbCO.Name = "lbCO";
            this.lbCO.Size = new System.Drawing.Size(94, 19);
            this.lbCO.Text = "CO2 (ppm)";
            // 
            // txtHLimit
            // 
            this.txtHLimit.Location = new System.Drawing.Point(143, 111);
            this.txtHLimit.Name = "txtHLimit";
            this.txtHLimit.Size = new System.Drawing.Size(141, 23);
            this.txtHLimit.TabIndex = 68;
            // 
            // btnSetAlarm
            // 
            this.btnSetAlarm.Location = new System.Drawing.Point(109, 218);
            this.btnSetAlarm.Name = "btnSetAlarm";
            this.btnSetAlarm.Size = new System.Drawing.Size(175, 23);
            this.btnSetAlarm.TabIndex = 67;
            this.btnSetAlarm.Text = "Set Alarm Configurations";
            this.btnSetAlarm.Click += new System.EventHandler(this.btnSetAlarm_Click);
            // 
            // lbAlarmMode
            // 
            this.lbAlarmMode.Location = new System.Drawing.Point(16, 82);
            this.lbAlarmMode.Name = "lbAlarmMode";
            this.lbAlarmMode.Size = new System.Drawing.Size(83, 20);
            this.lbAlarmMode.Text = "Alarm Mode";
            this.lbAlarmMode.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // lbHighAlarm
            // 
            this.lbHighAlarm.Location = new System.Drawing.Point(16, 114);
            this.lbHighAlarm.Name = "lbHighAlarm";
            this.lbHighAlarm.Size = new System.Drawing.Size(108, 20);
            this.lbHighAlarm.Text = "High Alarm Limit";
            this.lbHighAlarm.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // txtAI0
            // 
            this.txtAI0.Location = new System.Drawing.Point(16, 35);
            this.txtAI0.Name = "txtAI0";
            this.txtAI0.Size = new System.Drawing.Size(111, 23);
            this.txtAI0.TabIndex = 6;
            // 
            // panelHumidity
            // 
            this.panelHumidity.Controls.Add(this.lbHumidityOffset);
            this.panelHumidity.Controls.Add(this.txtAI1);
            this.panelHumidity.Controls.Add(this.btnHumidityUp);
            this.panelHumidity.Controls.Add(this.btnHumidityDown);
            this.panelHumidity.Controls.Add(this.txtHumidityOffset);
            this.panelHumidity.Controls.Add(this.lbHumidity);
            this.panelHumidity.Location = new System.Drawing.Point(348, 30);
            this.panelHumidity.Name = "panelHumidity";
            this.panelHumidity.Size = new System.Drawing.Size(275, 62);
            // 
            // lbHumidityOffset
            // 
            this.lbHumidityOffset.Location = new System.Drawing.Point(169, 8);
            this.lbHumidityOffset.Name = "lbHumidityOffset";
            this.lbHumidityOffset.Size = new System.Drawing.Size(90, 19);
            this.lbHumidityOffset.Text = "Offset";
            // 
            // txtAI1
            // 
            this.txtAI1.Location = new System.Drawing.Point(9, 31);
            this.txtAI1.Name = "txtAI1";
            this.txtAI1.Size = new System.Drawing.Size(107, 23);
            this.txtAI1.TabIndex = 7;
            // 
            // btnHumidityUp
            // 
            this.btnHumidityUp.Location = new System.Drawing.Point(169, 31);
            this.btnHumidityUp.Name = "btnHumidityUp";
            this.btnHumidityUp.Size = new System.Drawing.Size(21, 23);
            this.btnHumidityUp.TabIndex = 10;
            this.btnHumidityUp.Text = "+";
            this.btnHumidityUp.Click += new System.EventHandler(this.btnHumidityUp_Click);
            // 
            // btnHumidityDown
            // 
            this.btnHumidityDown.Location = new System.Drawing.Point(190, 31);
            this.btnHumidityDown.Name = "btnHumidityDown";
            this.btnHumidityDown.Size = new System.Drawing.Size(21, 23);
            this.btnHumidityDown.TabIndex = 11;
            this.btnHumidityDown.Text = "-";
            this.btnHumidityDown.Click += new System.EventHandler(this.btnHumidityDown_Click);
            // 
            // txtHumidityOffset
            // 
            this.txtHumidityOffset.Location = new System.Drawing.Point(211, 31);
            this.txtHumidityOffset.Name = "txtHumidityOffset";
            this.txtHumidityOffset.Size = new System.Drawing.Size(59, 23);
            this.txtHumidityOffset.TabIndex = 12;
            // 
            // lbHumidity
            // 
            this.lbHumidity.Location = new System.Drawing.Point(9, 8);
            this.lbHumidity.Name = "lbHumidity";
            this.lbHumidity.Size = new System.Drawing.Size(90, 19);
            this.lbHumidity.Text = "Humidity (%)";
            // 
            // panelTemperature
            // 
            this.panelTemperature.Controls.Add(this.lbTemperatureOffset);
            this.panelTemperature.Controls.Add(this.picTF);
            this.panelTemperature.Controls.Add(this.picTC);
            this.panelTemperature.Controls.Add(this.txtAI2);
            this.panelTemperature.Controls.Add(this.btnTemperatureUp);
            this.panelTemperature.Controls.Add(this.btnTemperatureDown);
            this.panelTemperature.Controls.Add(this.lbTemperature);
            this.panelTemperature.Controls.Add(this.txtTemperatureOffset);
            this.panelTemperature.Controls.Add(this.txtAI3);
            this.panelTemperature.Location = new System.Drawing.Point(348, 98);
            this.panelTemperature.Name = "panelTemperature";
            this.panelTemperature.Size = new System.Drawing.Size(276, 91);
            // 
            // lbTemperatureOffset
            // 
            this.lbTemperatureOffset.Location = new System.Drawing.Point(169, 6);
            this.lbTemperatureOffset.Name = "lbTemperatureOffset";
            this.lbTemperatureOffset.Size = new System.Drawing.Size(90, 19);
            this.lbTemperatureOffset.Text = "Offset";
            // 
            // picTF
            // 
            this.picTF.Image = ((System.Drawing.Image)(resources.GetObject("picTF.Image")));
            this.picTF.Location = new System.Drawing.Point(122, 56);
            this.picTF.Name = "picTF";
            this.picTF.Size = new System.Drawing.Size(23, 23);
            this.picTF.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            // 
            // picTC
            // 
            this.picTC.Image = ((System.Drawing.Image)(resources.GetObject("picTC.Image")));
            this.picTC.Location = new System.Drawing.Point(122, 24);
            this.picTC.Name = "picTC";
            this.picTC.Size = new System.Drawing.Size(23, 23);
            this.picTC.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            // 
            // txtAI2
            // 
            this.txtAI2.Location = new System.Drawing.Point(9, 27);
            this.txtAI2.Name = "txtAI2";
            this.txtAI2.Size = new System.Drawing.Size(107, 23);
            this.txtAI2.TabIndex = 8;
            // 
            // btnTemperatureUp
            // 
            this.btnTemperatureUp.Location = new System.Drawing.Point(169, 27);
            this.btnTemperatureUp.Name = "btnTemperatureUp";
            this.btnTemperatureUp.Size = new System.Drawing.Size(21, 23);
            this.btnTemperatureUp.TabIndex = 13;
            this.btnTemperatureUp.Text = "+";
            this.btnTemperatureUp.Click += new System.EventHandler(this.btnTemperatureUp_Click);
            // 
            // btnTemperatureDown
            // 
            this.btnTemperatureDown.Location = new System.Drawing.Point(190, 27);
            this.btnTemperatureDown.Name = "btnTemperatureDown";
            this.btnTemperatureDown.Size = new System.Drawing.Size(21, 23);
            this.btnTemperatureDown.TabIndex = 14;
            this.btnTemperatureDown.Text = "-";
            this.btnTemperatureDown.Click += new System.EventHandler(this.btnTemperatureDown_Click);
            // 
            // lbTemperature
            // 
            this.lbTemperature.Location = new System.Drawing.Point(9, 6);
            this.lbTemperature.Name = "lbTemperature";
            this.lbTemperature.Size = new System.Drawing.Size(90, 19);
            this.lbTemperature.Text = "Temperature";
            // 
            // txtTemperatureOffset
            // 
            this.txtTemperatureOffset.Location = new System.Drawing.Point(211, 27);
            this.txtTemperatureOffset.Name = "txtTemperatureOffset";
            this.txtTemperatureOffset.Size = new System.Drawing.Size(59, 23);
            this.txtTemperatureOffset.TabIndex = 15;
            // 
            // txtAI3
            // 
            this.txtAI3.Location = new System.Drawing.Point(9, 56);
            this.txtAI3.Name = "txtAI3";
            this.txtAI3.Size = new System.Drawing.Size(107, 23);
            this.txtAI3.TabIndex = 9;
            // 
            // tbWDT
            // 
            this.tbWDT.Location = new System.Drawing.Point(4, 25);
            this.tbWDT.Name = "tbWDT";
            this.tbWDT.Size = new System.Drawing.Size(638, 307);
            this.tbWDT.Text = "Host WDT";
            // 
            // tbSystem
            // 
            this.tbSystem.Controls.Add(this.btnEdit);
            this.tbSystem.Controls.Add(this.panelSys);
            this.tbSystem.Location = new System.Drawing.Point(4, 25);
            this.tbSystem.Name = "tbSystem";
            this.tbSystem.Size = new System.Drawing.Size(638, 307);
            this.tbSystem.Text = "System";
            // 
            // btnEdit
            // 
            this.btnEdit.Location = new System.Drawing.Point(439, 253);
            this.btnEdit.Name = "btnEdit";
            this.btnEdit.Size = new System.Drawing.Size(89, 42);
            this.btnEdit.TabIndex = 174;
            this.btnEdit.Text = "Edit";
            this.btnEdit.Click += new System.EventHandler(this.btnEdit_Click);
            // 
            // panelSys
            // 
            this.panelSys.BackColor = System.Drawing.SystemColors.ControlLight;
            this.panelSys.Controls.Add(this.txtSecond);
            this.panelSys.Controls.Add(this.txtMinute);
            this.panelSys.Controls.Add(this.txtHour);
            this.panelSys.Controls.Add(this.txtDay);
            this.panelSys.Controls.Add(this.txtMonth);
            this.panelSys.Controls.Add(this.txtYear);
            this.panelSys.Controls.Add(this.cboD);
            this.panelSys.Controls.Add(this.lbDay);
            this.panelSys.Controls.Add(this.cboM);
            this.panelSys.Controls.Add(this.lbMonth);
            this.panelSys.Controls.Add(this.cboY);
            this.panelSys.Controls.Add(this.lbYear);
            this.panelSys.Controls.Add(this.lbSecond);
            this.panelSys.Controls.Add(this.lbMinute);
            this.panelSys.Controls.Add(this.lbHour);
            this.panelSys.Controls.Add(this.udS);
            this.panelSys.Controls.Add(this.udM);
            this.panelSys.Controls.Add(this.udH);
            this.panelSys.Controls.Add(this.lbLCD);
            this.panelSys.Controls.Add(this.ckBaseLine);
            this.panelSys.Controls.Add(this.lbBackLigh);
            this.panelSys.Controls.Add(this.txtBackLight);
            this.panelSys.Controls.Add(this.trkBackLight);
            this.panelSys.Enabled = false;
            this.panelSys.Location = new System.Drawing.Point(13, 19);
            this.panelSys.Name = "panelSys";
            this.panelSys.Size = new System.Drawing.Size(407, 277);
            // 
            // txtSecond
            // 
            this.txtSecond.Location = new System.Drawing.Point(231, 236);
            this.txtSecond.Name = "txtSecond";
            this.txtSecond.Size = new System.Drawing.Size(85, 23);
            this.txtSecond.TabIndex = 172;
            // 
            // txtMinute
            // 
            this.txtMinute.Location = new System.Drawing.Point(126, 235);
            this.txtMinute.Name = "txtMinute";
            this.txtMinute.Size = new System.Drawing.Size(85, 23);
            this.txtMinute.TabIndex = 171;
            // 
            // txtHour
            // 
            this.txtHour.Location = new System.Drawing.Point(25, 234);
            this.txtHour.Name = "txtHour";
            this.txtHour.Size = new System.Drawing.Size(85, 23);
            this.txtHour.TabIndex = 170;
            // 
            // txtDay
            // 
            this.txtDay.Location = new System.Drawing.Point(231, 173);
            this.txtDay.Name = "txtDay";
            this.txtDay.Size = new System.Drawing.Size(85, 23);
            this.txtDay.TabIndex = 169;
            // 
            // txtMonth
            // 
            this.txtMonth.Location = new System.Drawing.Point(126, 173);
            this.txtMonth.Name = "txtMonth";
            this.txtMonth.Size = new System.Drawing.Size(85, 23);
            this.txtMonth.TabIndex = 168;
            // 
            // txtYear
            // 
            this.txtYear.Location = new System.Drawing.Point(25, 172);
            this.txtYear.Name = "txtYear";
            this.txtYear.Size = new System.Drawing.Size(85, 23);
            this.txtYear.TabIndex = 167;
            // 
            // cboD
            // 
            this.cboD.Location = new System.Drawing.Point(231, 173);
            this.cboD.Name = "cboD";
            this.cboD.Size = new System.Drawing.Size(85, 23);
            this.cboD.TabIndex = 160;
            // 
            // lbDay
            // 
            this.lbDay.Location = new System.Drawing.Point(231, 148);
            this.lbDay.Name = "lbDay";
            this.lbDay.Size = new System.Drawing.Size(66, 21);
            this.lbDay.Text = "Day";
            // 
            // cboM
            // 
            this.cboM.Location = new System.Drawing.Point(126, 173);
            this.cboM.Name = "cboM";
            this.cboM.Size = new System.Drawing.Size(85, 23);
            this.cboM.TabIndex = 159;
            this.cboM.SelectedIndexChanged += new System.EventHandler(this.cboM_SelectedIndexChanged);
            // 
            // lbMonth
            // 
            this.lbMonth.Location = new System.Drawing.Point(126, 146);
            this.lbMonth.Name = "lbMonth";
            this.lbMonth.Size = new System.Drawing.Size(66, 21);
            this.lbMonth.Text = "Month";
            // 
            // cboY
            // 
            this.cboY.Location = new System.Drawing.Point(25, 173);
            this.cboY.Name = "cboY";
            this.cboY.Size = new System.Drawing.Size(85, 23);
            this.cboY.TabIndex = 158;
            this.cboY.SelectedIndexChanged += new System.EventHandler(this.cboY_SelectedIndexChanged);
            // 
            // lbYear
            // 
            this.lbYear.Location = new System.Drawing.Point(25, 146);
            this.lbYear.Name = "lbYear";
            this.lbYear.Size = new System.Drawing.Size(66, 21);
            this.lbYear.Text = "Year";
            // 
            // lbSecond
            // 
            this.lbSecond.Location = new System.Drawing.Point(231, 212);
            this.lbSecond.Name = "lbSecond";
            this.lbSecond.Size = new System.Drawing.Size(51, 19);
            this.lbSecond.Text = "Second";
            // 
            // lbMinute
            // 
            this.lbMinute.Location = new System.Drawing.Point(126, 212);
            this.lbMinute.Name = "lbMinute";
            this.lbMinute.Size = new System.Drawing.Size(51, 19);
            this.lbMinute.Text = "Minute";
            // 
            // lbHour
            // 
            this.lbHour.Location = new System.Drawing.Point(25, 212);
            this.lbHour.Name = "lbHour";
            this.lbHour.Size = new System.Drawing.Size(51, 19);
            this.lbHour.Text = "Hour";
            // 
            // udS
            // 
            this.udS.Location = new System.Drawing.Point(231, 236);
            this.udS.Name = "udS";
            this.udS.Size = new System.Drawing.Size(85, 24);
            this.udS.TabIndex = 157;
            this.udS.Text = "00";
            // 
            // udM
            // 
            this.udM.Location = new System.Drawing.Point(126, 235);
            this.udM.Name = "udM";
            this.udM.Size = new System.Drawing.Size(85, 24);
            this.udM.TabIndex = 156;
            this.udM.Text = "00";
            // 
            // udH
            // 
            this.udH.Location = new System.Drawing.Point(25, 234);
            this.udH.Name = "udH";
            this.udH.Size = new System.Drawing.Size(85, 24);
            this.udH.TabIndex = 155;
            this.udH.Text = "00";
            // 
            // lbLCD
            // 
            this.lbLCD.Location = new System.Drawing.Point(25, 63);
            this.lbLCD.Name = "lbLCD";
            this.lbLCD.Size = new System.Drawing.Size(110, 19);
            this.lbLCD.Text = "LCD Back Light";
            // 
            // ckBaseLine
            // 
            this.ckBaseLine.Location = new System.Drawing.Point(17, 11);
            this.ckBaseLine.Name = "ckBaseLine";
            this.ckBaseLine.Size = new System.Drawing.Size(357, 21);
            this.ckBaseLine.TabIndex = 124;
            this.ckBaseLine.Text = "Automatic baseline correction for CO2 measurement";
            // 
            // lbBackLigh
            // 
            this.lbBackLigh.Location = new System.Drawing.Point(254, 68);
            this.lbBackLigh.Name = "lbBackLigh";
            this.lbBackLigh.Size = new System.Drawing.Size(51, 19);
            this.lbBackLigh.Text = "0~255";
            // 
            // txtBackLight
            // 
            this.txtBackLight.Location = new System.Drawing.Point(162, 64);
            this.txtBackLight.Name = "txtBackLight";
            this.txtBackLight.Size = new System.Drawing.Size(75, 23);
            this.txtBackLight.TabIndex = 123;
            this.txtBackLight.Text = "255";
            this.txtBackLight.TextChanged += new System.EventHandler(this.txtBackLight_TextChanged);
            // 
            // trkBackLight
            // 
            this.trkBackLight.Location = new System.Drawing.Point(17, 86);
            this.trkBackLight.Maximum = 255;
            this.trkBackLight.Name = "trkBackLight";
            this.trkBackLight.Size = new System.Drawing.Size(339, 48);
            this.trkBackLight.TabIndex = 122;
            this.trkBackLight.ValueChanged += new System.EventHandler(this.trkBackLight_ValueChanged);
            // 
            // tbEvent
            // 
            this.tbEvent.Controls.Add(this.ckLogOption);
            this.tbEvent.Controls.Add(this.btnSaveEvent);
            this.tbEvent.Controls.Add(this.lstEvent);
            this.tbEvent.Controls.Add(this.btnClear);
            this.tbEvent.Location = new System.Drawing.Point(4, 25);
            this.tbEvent.Name = "tbEvent";
            this.tbEvent.Size = new System.Drawing.Size(638, 307);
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
            this.lstEvent.Size = new System.Drawing.Size(630, 226);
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
            // tbAbout
            // 
            this.tbAbout.Controls.Add(this.lstAbout);
            this.tbAbout.Location = new System.Drawing.Point(4, 25);
            this.tbAbout.Name = "tbAbout";
            this.tbAbout.Size = new System.Drawing.Size(638, 307);
            this.tbAbout.Text = "About";
            // 
            // lstAbout
            // 
            this.lstAbout.Location = new System.Drawing.Point(11, 8);
            this.lstAbout.Name = "lstAbout";
            this.lstAbout.Size = new System.Drawing.Size(622, 242);
            this.lstAbout.TabIndex = 0;
            // 
            // btnExit
            // 
            this.btnExit.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.btnExit.Location = new System.Drawing.Point(3, 345);
            this.btnExit.Name = "btnExit";
            this.btnExit.Size = new System.Drawing.Size(126, 28);
            this.btnExit.TabIndex = 133;
            this.btnExit.Text = "Exit";
            this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
            // 
            // statusBar
            // 
            this.statusBar.Location = new System.Drawing.Point(0, 379);
            this.statusBar.Name = "statusBar";
            this.statusBar.Size = new System.Drawing.Size(655, 24);
            // 
            // frmLC302
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(655, 403);
            this.Controls.Add(this.tabAI);
            this.Controls.Add(this.btnExit);
            this.Controls.Add(this.statusBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmLC302";
            this.Text = "frmDL302";
            this.Load += new System.EventHandler(this.frmLC302_Load);
            this.Activated += new System.EventHandler(this.frmLC302_Activated);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.frmLC302_Closing);
            this.tbDO.ResumeLayout(false);
            this.panelDO.ResumeLayout(false);
            this.tabAI.ResumeLayout(false);
            this.tbConfiguration.ResumeLayout(false);
            this.tbAI.ResumeLayout(false);
            this.panelDew.ResumeLayout(false);
            this.panelCO.ResumeLayout(false);
            this.panelHumidity.ResumeLayout(false);
            this.panelTemperature.ResumeLayout(false);
            this.tbSystem.ResumeLayout(false);
            this.panelSys.ResumeLayout(false);
            this.tbEvent.ResumeLayout(false);
            this.tbAbout.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
