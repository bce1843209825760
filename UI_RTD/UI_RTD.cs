/*
 * Builds and runs a Windows Forms configuration dialog for one RTD analog-input module reached
 * through a CIO. The constructor subscribes to EventCenter and calls ConfigID, which uses the
 * module ID and firmware value to choose the tabs, child controls, supported type codes and
 * data-format entries. Load then fills the About page and shows the current TT and FF settings
 * through LoadConfig. The first Activated event starts RunMonitor, a polling loop on the UI thread
 * that refreshes the child controls and pumps messages with Application.DoEvents until runFlag is
 * cleared. Combo edits become FF bit changes in ConfigCtrl, and btnSetting_Click hands the result
 * to ConfigCtrl.UpdateModuleConfig.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using LANNOTRA;
using System.Collections;
using System.Threading;

namespace LANNOTRA
{
    public class UI_RTD : Form
    {
        /// <summary>
        /// Name and version of the executing assembly, set in the constructor and listed first on
        /// the About page by LoadVer.
        /// </summary>
        public String assemName = String.Empty;
        public String assemVer = String.Empty;

        #region private parameters
        /// <summary>
        /// The CIO passed to the constructor or LoadConfig of this instance.
        /// </summary>
        private CIO gIO;
        private bool endFlag;
      
        /// <summary>
        /// Child controls created by ConfigID according to the model. Any that a model's branch
        /// does not create stay null, and later code reaches them behind the has* flags or ID
        /// checks.
        /// </summary>
        private ConfigCtrl ioConfig;
        private AICtrl ai;
        private TemperOffsetCtrl temper;
        private LEDCtrl led;
        private iniComment iniCtrl;
        private WDTCtrl wdt;
        private DICtrl di;
        private DICntCtrl diCnt;
        private aiAlarmCtrl aiAlarm;
        private DOAlarmCtrl doAlarm;

        /// <summary>
        /// Set per model in ConfigID. RunMonitor reads them on each pass to decide whether to poll
        /// the watchdog and alarm controls, the DI control and the counter control. Only the
        /// 7013P/7013PD branch sets them true.
        /// </summary>
        private bool hasDI;
        private bool hasWDT;
        private bool hasCnt;

        /// <summary>
        /// Receive the TT and FF values read through ioConfig.GetConfig during Load.
        /// </summary>
        private byte useTT;
        private byte useFF;
        /// <summary>
        /// Type code in use per channel, passed to AICtrl and, for 7013P/7013PD, to aiAlarmCtrl.
        /// ConfigID sizes it to AICh for multi-type-code models and to one element for 87013 and
        /// 7013P/7013PD, while other branches keep this 256-byte array. RunMonitor replaces it with
        /// the array returned by ai.UpdateAI on every pass.
        /// </summary>
        private byte[] useChannelTypeCode = new byte[256];
 


        /// <summary>
        /// Set true only in the branch for IDs containing "15", where each channel has its own code
        /// edited inside AICtrl, cboTypeCode is hidden and btnSetting_Click sends TT 0. When false,
        /// the single code comes from cboTypeCode.
        /// </summary>
        private bool multiTypeCode;
  
        /// <summary>
        /// Type codes the module accepts, built by ConfigID from model and firmware and handed to
        /// AICtrl. The first slots hold a consecutive run starting at 0x20 (index = code - 0x20),
        /// followed by the extra codes. For models that use cboTypeCode, the combo items are added
        /// in the same order.
        /// </summary>
        private byte[] supportChannelTypeCode = new byte[256];

        /// <summary>
        /// Low two bits of FF, the data-format selector. LoadConfig refreshes it, and so does
        /// RunMonitor when a DIP switch is present.
        /// </summary>
        private short useDataFormat;
        /// <summary>
        /// frmActivated lets the Activated handler start RunMonitor only once, since Activated can
        /// fire again while DoEvents runs inside the loop. activated lets the EventCenter and combo
        /// handlers act only after that start. runFlag keeps RunMonitor looping. frmRTD_Closing
        /// clears all three.
        /// </summary>
        private bool frmActivated;
        private bool activated;
        private bool runFlag;

        /// <summary>
        /// Passed to every child control constructor.
        /// </summary>
        private bool OfflineFlag;
        /// <summary>
        /// Capability flags decided in ConfigID from model and firmware and passed once to the
        /// ConfigCtrl constructor, so they must be final before it is built. OnProtocolChanged can
        /// later reset supportModbusEngineer without rebuilding ConfigCtrl.
        /// </summary>
        private bool supportParity;
        private bool supportDelay;
        private bool supportModbusEngineer;
        private bool supportModuleTypeCode;

        /// <summary>
        /// DIP-switch state, used only for Z2015 and ZT-2015. dipSW.UpdateDipSwich fills dipArray
        /// and the hardware* values by reference. While hardwareConfig is true, RunMonitor copies
        /// hardwareFormat into FF and disables cboDataFormat. enableSoftwareConfig and
        /// preSoftwareFlag hold the current and previous software-config flag so that RunMonitor
        /// can detect a change.
        /// </summary>
        private dipSwCtrl dipSW;
        private bool hasDipSW;
        private byte[] dipArray = new byte[16];
        private int hardwareAddress;
        private bool hardwareConfig;
        private int hardwareFormat;
        private int hardwareTypeCode;
        private bool enableSoftwareConfig;
        private bool preSoftwareFlag;

        #endregion

        #region controls
        /// <summary>
        /// Designer container, disposed in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button btnExit;
        private System.Windows.Forms.Label lbDataFormat;
        private System.Windows.Forms.ComboBox cboDataFormat;
        private System.Windows.Forms.TabPage tbEvent;
        private System.Windows.Forms.ListBox lstEvent;
        private System.Windows.Forms.Button btnClear;
        private System.Windows.Forms.ComboBox cboInputFilter;
        private System.Windows.Forms.TabPage tbAI;
        private System.Windows.Forms.Label lbFilter;
        private System.Windows.Forms.Label lbTypeCode;
        /// <summary>
        /// InitializeComponent adds the pages in the order Configuration, AI, WDT, Event Log,
        /// About. That order fixes the indices ConfigID uses: 0 for ConfigCtrl, 1 for the AI-page
        /// controls and 2 for WDTCtrl.
        /// </summary>
        private System.Windows.Forms.TabControl tabAIRTD;
        private System.Windows.Forms.TabPage tbConfiguration;
        private System.Windows.Forms.ComboBox cboTypeCode;
        private System.Windows.Forms.Button btnSetting;
        /// <summary>
        /// Shows the latest normalConfigOK or pollingError message from OnConfigEvent.
        /// </summary>
        private System.Windows.Forms.StatusBar statusBar;
        private System.Windows.Forms.CheckBox ckLogOption;
        private System.Windows.Forms.Button btnSaveEvent;
        private System.Windows.Forms.TabPage tbAbout;
        private System.Windows.Forms.ListBox lstAbout;
        private System.Windows.Forms.ComboBox cboSample;
        private System.Windows.Forms.Label lbSample;
        private System.Windows.Forms.TabPage tbWDT;
        #endregion
      

        /// <summary>
        /// Reads this assembly's name and version for the About page, then builds the
        /// model-specific controls. The EventCenter handlers attached here are detached when the
        /// dialog closes.
        /// </summary>
        public UI_RTD(CIO io, bool ifOffline)
        {

            // GetExecutingAssembly returns the assembly that contains UI_RTD, so the About line
            // shows this library's own name and version.
            System.Reflection.Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly();
            System.Reflection.AssemblyName assemblyName = assembly.GetName();
            assemName = assemblyName.Name;
            assemVer = assemblyName.Version.ToString();

            gIO = io;
            // Must run before ConfigID, which fills, moves and hides these designer controls and
            // adds child controls to the tab pages.
            InitializeComponent();

            // OnConfigEvent and OnExceptionMessage do nothing until the first Activated sets
            // activated. OnProtocolChanged acts as soon as it is subscribed.
            EventCenter.doConfigEvent += new EventCenter.ConfigEventHandler(OnConfigEvent);
            EventCenter.ExceptionEvent += new EventCenter.ExceptionHandler(OnExceptionMessage);
            EventCenter.ProtocolChangedEvent += new EventCenter.ProtocolChangedHandler(OnProtocolChanged);
            try
            {
                OfflineFlag = ifOffline;
                ConfigID();


            }
            catch (Exception e)
            {
                EventCenter.Raise(e.Message, "Init UI failed ");
            }

        }
        /// <summary>
        /// Rebuilds the data-format list when a remote module's protocol changes and ignores local
        /// modules. Protocol 2 is stored as COMM_PROTOCOL.Modbus_ASCII and any other value as
        /// given. Values below 1 list all four format strings, so the index equals the FF low bits.
        /// Otherwise formatString[2] comes first, with formatString[0] second only from firmware
        /// 0xB202. This matches the index mapping in cboDataFormat_SelectedIndexChanged and
        /// LoadConfig.
        /// </summary>
        private void OnProtocolChanged(int protocol)
        {
            if (gIO.isRemote == false)
            {
                return;
            }
            if (protocol == 2)
                gIO.remoteProtocol = COMM_PROTOCOL.Modbus_ASCII;
            else
                gIO.remoteProtocol = (short)protocol;
            // Clearing also drops the selection. Nothing here reselects, so the combo stays empty
            // until LoadConfig or RunMonitor sets an index.
            cboDataFormat.Items.Clear();

            if (protocol < 1)
            {
                for (int i = 0; i < 4; i++)
                {
                    cboDataFormat.Items.Add(Var.formatString[i]);
                }                
            }
            else
            {
                if (Firmware >= 0xB202)
                {
                    supportModbusEngineer = true;
                    cboDataFormat.Items.Add(Var.formatString[2]);
                    cboDataFormat.Items.Add(Var.formatString[0]);
                }
                else
                {
                    supportModbusEngineer = false;
                    cboDataFormat.Items.Add(Var.formatString[2]);
                }


            }

	   }   
        /// <summary>
        /// Shows EventCenter exceptions only while the dialog is active. exceptionSource becomes
        /// the message text and msg the caption.
        /// </summary>
        private void OnExceptionMessage(string exceptionSource, string msg)
        {
            if (activated)
            {
                MessageBox.Show(exceptionSource, msg);
            }
        }
        /// <summary>
        /// Reads ID and firmware once and configures the dialog for the model family: which tabs
        /// and child controls exist, which type codes AICtrl and cboTypeCode offer, which formats
        /// cboDataFormat lists, and the capability flags for ConfigCtrl. Branches are tested in
        /// order and the first match wins. Any ID containing "15" is handled before the exact
        /// 87013, 7013/7013D and 7013P/7013PD tests and the 7033 substring test. An exception is
        /// reported through EventCenter and skips the rest of the setup.
        /// </summary>
        private void ConfigID()
        {
            bool needUpdate = false;
            try
            {
                string name = this.ID;
                int firmware= this.Firmware;

                // Multi-type-code family: per-channel codes, no watchdog, DI or counter, and no
                // module-level type code.
                if (ID.IndexOf("15") >= 0)
                {

                    hasWDT = false;
                    hasDI = false;
                    hasCnt = false;
                    supportModuleTypeCode = false;
                    multiTypeCode = true;    
                    // One type-code byte per analog channel, passed to AICtrl below.
                    useChannelTypeCode = new byte[AICh];
                    // Only these two IDs get the DIP-switch control. Their type-code list is fixed
                    // at 20 entries regardless of firmware, and parity and delay are not offered.
                    if (ID == "Z2015" || ID== "ZT-2015")
                    {
                        supportChannelTypeCode = new byte[20]; //0x20~0x2F, 0x80~0x83
                        for (byte i = 0x20; i <= 0x2F; i++)
                        {
                            supportChannelTypeCode[i - 0x20] = i;
                        }
                        supportChannelTypeCode[16] = 0x80;
                        supportChannelTypeCode[17] = 0x81;
                        supportChannelTypeCode[18] = 0x82;
                        supportChannelTypeCode[19] = 0x83; 
                        supportDelay = false;
                        supportParity = false;                       
                        dipSW = new dipSwCtrl(gIO,OfflineFlag,tbConfiguration.Height, 12, Color.Red);
                        tbConfiguration.Controls.Add(dipSW);
                        // Right-aligns the switch control inside the Configuration tab.
                        dipSW.Left = tbConfiguration.Width - dipSW.Width;
                        hasDipSW = true;
                        // First read of the switch. It fills the hardware fields by reference
                        // before the format list is chosen.
                        dipSW.UpdateDipSwich(dipArray, ref hardwareAddress , ref hardwareConfig, ref hardwareFormat, ref hardwareTypeCode, ref needUpdate);

                        // Under hardware configuration, FF starts at 2 when hardwareFormat is 1
                        // and at 0 otherwise. RunMonitor later copies hardwareFormat into FF
                        // directly.
                        if (hardwareConfig == true)
                        {
                            if (hardwareFormat == 1)
                            {
                                gIO.FF = 2;
                            }
                            else
                            {
                                gIO.FF = 0;
                            }

                        }

                        // With hardware configuration, both protocol groups list formatString[0]
                        // then formatString[2]. With software configuration, DCON gets all four
                        // strings and Modbus gets formatString[2] then formatString[0].
                        if (gIO.useProtocol < 1)
                        {
                            supportModbusEngineer = false;

                            if (hardwareConfig)
                            {
                                cboDataFormat.Items.Add(Var.formatString[0]);
                                cboDataFormat.Items.Add(Var.formatString[2]);

                            }
                            else
                            {
                                for (int i = 0; i < 4; i++)
                                {
                                    cboDataFormat.Items.Add(Var.formatString[i]);
                                }

                            }


                        }
                        else
                        {
                            supportModbusEngineer = true;
                            if (hardwareConfig)
                            {
                                cboDataFormat.Items.Add(Var.formatString[0]);
                                cboDataFormat.Items.Add(Var.formatString[2]);

                            }
                            else
                            {

                                cboDataFormat.Items.Add(Var.formatString[2]);
                                cboDataFormat.Items.Add(Var.formatString[0]);
                            }
                        }



                    }
                    else
                    {
                        // Firmware tiers decide the list length. For example, 0xB205 is below
                        // 0xB209 but at least 0xA209, so it gets the 20-code list, parity (from
                        // 0xB202) and no delay (needs 0xB206). A firmware value of 0 is caught by
                        // the second test before the below-0xA100 branch, so it also gets 20
                        // codes.
                        if (firmware >= 0xB209)  
                        {
                            supportChannelTypeCode = new byte[22]; //0x20~0x2F, 0x80~0x85
                            for (byte i = 0x20; i <= 0x2F; i++)
                            {
                                supportChannelTypeCode[i - 0x20] = i;
                            }
                            supportChannelTypeCode[16] = 0x80;
                            supportChannelTypeCode[17] = 0x81;
                            supportChannelTypeCode[18] = 0x82;
                            supportChannelTypeCode[19] = 0x83;
                            supportChannelTypeCode[20] = 0x84;
                            supportChannelTypeCode[21] = 0x85;                            
                        }
                        else if (firmware >= 0xA209 && firmware < 0xB209 || firmware == 0)
                        {
                            supportChannelTypeCode = new byte[20]; //(0x20 ~ 0x2F, 0x80~0x83)
                            for (byte i = 0x20; i <= 0x2F; i++)
                            {
                                supportChannelTypeCode[i - 0x20] = i;
                            }
                            supportChannelTypeCode[16] = 0x80;
                            supportChannelTypeCode[17] = 0x81;
                            supportChannelTypeCode[18] = 0x82;
                            supportChannelTypeCode[19] = 0x83;
                        }
                        else if (firmware >= 0xA100 && firmware < 0xA209)
                        {
                            supportChannelTypeCode = new byte[18]; //(0x20 ~ 0x2F, 0x80~0x81)
                            for (byte i = 0x20; i <= 0x2F; i++)
                            {
                                supportChannelTypeCode[i - 0x20] = i;
                            }
                            supportChannelTypeCode[16] = 0x80;
                            supportChannelTypeCode[17] = 0x81;
                        }
                        else if (firmware < 0xA100)
                        {
                            supportChannelTypeCode = new byte[14]; //(0x20 ~ 0x2D)
                            for (byte i = 0x20; i <= 0x2D; i++)
                            {
                                supportChannelTypeCode[i - 0x20] = i;
                            }
                        }
                        if (Firmware >= 0xB206)
                        {
                            supportDelay = true;
                        }
                        if (firmware >= 0xB202)
                        {
                            supportParity = true;
                        }

                        // Same format-list rule as OnProtocolChanged, but decided by useProtocol.
                        if (gIO.useProtocol < 1)
                        {
                            for (int i = 0; i < 4; i++)
                            {
                                cboDataFormat.Items.Add(Var.formatString[i]);
                            }
                        }
                        else
                        {
                            if (Firmware >= 0xB202)
                            {
                                supportModbusEngineer = true;
                                cboDataFormat.Items.Add(Var.formatString[2]);
                                cboDataFormat.Items.Add(Var.formatString[0]);
                            }
                            else
                            {
                                supportModbusEngineer = false;
                                cboDataFormat.Items.Add(Var.formatString[2]);

                            }
                        }
                    }

                    // The type code lives per channel inside AICtrl, so the module-level combo and
                    // its label are hidden.
                    cboTypeCode.Visible = false;
                    lbTypeCode.Visible = false;
                    // The true argument is passed only from this branch, together with the
                    // per-channel array.
                    ai = new AICtrl(gIO, OfflineFlag, true, supportChannelTypeCode, useChannelTypeCode);
                    tabAIRTD.TabPages[1].Controls.Add(ai);
                    ai.Top = 10;
                    temper = new TemperOffsetCtrl(gIO, OfflineFlag);
                    tabAIRTD.TabPages[1].Controls.Add(temper);
                    // Placed at the top of the page, right of the AI control and overlapping it by
                    // 10 pixels.
                    temper.Location = new Point(ai.Left + ai.Width - 10, 0);

                    // Moves the remaining rows up into the hidden type-code row: the filter takes
                    // the format row's place and the format takes the type-code row's place. The
                    // filter must move first because it copies cboDataFormat's location before
                    // that location changes.
                    cboInputFilter.Location = cboDataFormat.Location;
                    lbFilter.Location = lbDataFormat.Location;
                    cboDataFormat.Location = cboTypeCode.Location;
                    lbDataFormat.Location = lbTypeCode.Location;
                }
                else if (ID == "87013")
                {
                    // 87013 lists all four formats regardless of protocol and sets
                    // supportModbusEngineer false. Its type code is module-wide and held in a
                    // one-element useChannelTypeCode.
                    hasWDT = false;
                    hasDI = false;
                    hasCnt = false;
                    supportModuleTypeCode = true;                    
                    if (firmware >= 0xB200)
                    {
                        supportDelay = true;
                    }
                    if (firmware >= 0xB107)
                    {
                        supportParity = true;
                    }

                    for (int i = 0; i < 4; i++)
                    {
                        cboDataFormat.Items.Add(Var.formatString[i]);
                    }

                    supportModbusEngineer = false;

                    useChannelTypeCode = new byte[1];


                    // Items are written as "[XX] text" with two hex digits, e.g. "[2A] " followed
                    // by Var.gsRangeCode[0x2A]. LoadConfig, btnSetting_Click and
                    // cboTypeCode_SelectedIndexChanged parse characters 1-2 back into the code.
                    for (int i = 0x20; i <= 0x2A; i++)
                    {
                        cboTypeCode.Items.Add("[" + Utility.Hex(i, 2) + "] " + Var.gsRangeCode[i]);
                    }
                    // Firmware 0xB105 or later adds five codes after the 0x20-0x2A run, at indices
                    // 11-15. Firmware from 0xB103 up to 0xB105 adds four. Older firmware keeps the
                    // eleven base codes. The combo receives the same extras in the same order.
                    if (firmware >= 0xB105)
                    {
                        supportChannelTypeCode = new byte[16]; //(0x20 ~ 0x2A, 0x2E, 0x2F, 0x80,0x81, 0x82)
                        for (byte i = 0x20; i <= 0x2A; i++)
                        {
                            supportChannelTypeCode[i - 0x20] = i;
                        }
                        supportChannelTypeCode[0x20-0x20+11] = 0x2E;
                        supportChannelTypeCode[0x20-0x20+12] = 0x2F;
                        supportChannelTypeCode[0x20-0x20+13] = 0x80;
                        supportChannelTypeCode[0x20-0x20+14] = 0x81;
                        supportChannelTypeCode[0x20-0x20+15] = 0x82;

                        cboTypeCode.Items.Add("[" + Utility.Hex(0x2E, 2) + "] " + Var.gsRangeCode[0x2E]);
                        cboTypeCode.Items.Add("[" + Utility.Hex(0x2F, 2) + "] " + Var.gsRangeCode[0x2F]);
                        cboTypeCode.Items.Add("[" + Utility.Hex(0x80, 2) + "] " + Var.gsRangeCode[0x80]);
                        cboTypeCode.Items.Add("[" + Utility.Hex(0x81, 2) + "] " + Var.gsRangeCode[0x81]);
                        cboTypeCode.Items.Add("[" + Utility.Hex(0x82, 2) + "] " + Var.gsRangeCode[0x82]);
                    }
                    else if (firmware >= 0xB103 && firmware < 0xB105)
                    {
                        supportChannelTypeCode = new byte[15]; //(0x20 ~ 0x2A, 0x2E, 0x2F, 0x80, 0x81)
                        for (byte i = 0x20; i <= 0x2A; i++)
                        {
                            supportChannelTypeCode[i - 0x20] = i;
                        }
                        supportChannelTypeCode[0x20-0x20+11] = 0x2E;
                        supportChannelTypeCode[0x20-0x20+12] = 0x2F;
                        supportChannelTypeCode[0x20-0x20+13] = 0x80;
                        supportChannelTypeCode[0x20-0x20+14] = 0x81;

                        cboTypeCode.Items.Add("[" + Utility.Hex(0x2E, 2) + "] " + Var.gsRangeCode[0x2E]);
                        cboTypeCode.Items.Add("[" + Utility.Hex(0x2F, 2) + "] " + Var.gsRangeCode[0x2F]);
                        cboTypeCode.Items.Add("[" + Utility.Hex(0x80, 2) + "] " + Var.gsRangeCode[0x80]);
                        cboTypeCode.Items.Add("[" + Utility.Hex(0x81, 2) + "] " + Var.gsRangeCode[0x81]);
                    }else
                    {
                        supportChannelTypeCode = new byte[11]; //(0x20 ~ 0x2A)
                        for (byte i = 0x20; i <= 0x2A; i++)
                        {
                            supportChannelTypeCode[i - 0x20] = i;
                        }
                    }

                    ai = new AICtrl(gIO, OfflineFlag, false, supportChannelTypeCode, useChannelTypeCode);
                    tabAIRTD.TabPages[1].Controls.Add(ai);

                }
                else if (ID == "7013" || ID=="7013D")
                {
                    // 7013 and 7013D use one module-wide code. useChannelTypeCode is not
                    // reassigned here, so AICtrl receives the initial 256-byte array. Under Modbus
                    // only formatString[2] is listed.
                    hasWDT = false;
                    hasDI = false;
                    hasCnt = false;
                    supportModuleTypeCode = true;
                    
                    if (firmware >= 0xB107)
                    {
                        supportParity = true;
                    }

                    if (firmware >= 0xB200)
                    {
                        supportDelay = true;
                    }
                   
                   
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
                    }
                    supportModbusEngineer = false; 
                    // The sample-rate row, hidden by the designer, appears from firmware 0xB109.
                    if (firmware >= 0xB109)
                    {
                        lbSample.Visible = true;
                        cboSample.Visible = true;
                    }
                    // The base run here is 0x20-0x29 (ten codes), and 0x2A sits among the extras
                    // at index 10. The 87013 and 7033 branches instead include 0x2A in their base
                    // run.
                    for (int i = 0x20; i <= 0x29; i++)
                    {
                        cboTypeCode.Items.Add("[" + Utility.Hex(i, 2) + "] " + Var.gsRangeCode[i]);
                    }

                    // Firmware from 0xB103 up to 0xB105 adds five extras (15 codes), 0xB105 or
                    // later adds six (16 codes), and anything else keeps ten.
                    if (firmware >= 0xB103 && firmware < 0xB105)
                    {
                        supportChannelTypeCode = new byte[15]; //(0x20 ~ 0x29, 0x2A, 0x2E, 0x2F, 0x80,0x81)

                        for (byte i = 0x20; i <= 0x29; i++)
                        {
                            supportChannelTypeCode[i - 0x20] = i;
                        }
                        supportChannelTypeCode[0x20-0x20+10] = 0x2A;
                        supportChannelTypeCode[0x20-0x20+11] = 0x2E;
                        supportChannelTypeCode[0x20-0x20+12] = 0x2F;
                        supportChannelTypeCode[0x20-0x20+13] = 0x80;
                        supportChannelTypeCode[0x20-0x20+14] = 0x81;

                        cboTypeCode.Items.Add("[" + Utility.Hex(0x2A, 2) + "] " + Var.gsRangeCode[0x2A]);
                        cboTypeCode.Items.Add("[" + Utility.Hex(0x2E, 2) + "] " + Var.gsRangeCode[0x2E]);
                        cboTypeCode.Items.Add("[" + Utility.Hex(0x2F, 2) + "] " + Var.gsRangeCode[0x2F]);
                        cboTypeCode.Items.Add("[" + Utility.Hex(0x80, 2) + "] " + Var.gsRangeCode[0x80]);
                        cboTypeCode.Items.Add("[" + Utility.Hex(0x81, 2) + "] " + Var.gsRangeCode[0x81]);
                    }
                    else if (firmware >= 0xB105)
                    {
                        supportChannelTypeCode = new byte[16]; //(0x20 ~ 0x29, 0x2A, 0x2E, 0x2F, 0x80,0x81,0x82)

                        for (byte i = 0x20; i <= 0x29; i++)
                        {
                            supportChannelTypeCode[i - 0x20] = i;
                        }
                        supportChannelTypeCode[0x20-0x20+10] = 0x2A;
                        supportChannelTypeCode[0x20-0x20+11] = 0x2E;
                        supportChannelTypeCode[0x20-0x20+12] = 0x2F;
                        supportChannelTypeCode[0x20-0x20+13] = 0x80;
                        supportChannelTypeCode[0x20-0x20+14] = 0x81;
                        supportChannelTypeCode[0x20-0x20+15] = 0x82;
                        cboTypeCode.Items.Add("[" + Utility.Hex(0x2A, 2) + "] " + Var.gsRangeCode[0x2A]);
                        cboTypeCode.Items.Add("[" + Utility.Hex(0x2E, 2) + "] " + Var.gsRangeCode[0x2E]);
                        cboTypeCode.Items.Add("[" + Utility.Hex(0x2F, 2) + "] " + Var.gsRangeCode[0x2F]);
                        cboTypeCode.Items.Add("[" + Utility.Hex(0x80, 2) + "] " + Var.gsRangeCode[0x80]);
                        cboTypeCode.Items.Add("[" + Utility.Hex(0x81, 2) + "] " + Var.gsRangeCode[0x81]);
                        cboTypeCode.Items.Add("[" + Utility.Hex(0x82, 2) + "] " + Var.gsRangeCode[0x82]);
                    }
                    else
                    {
                        supportChannelTypeCode = new byte[10]; //(0x20 ~ 0x29)
                        for (byte i = 0x20; i <= 0x29; i++)
                        {
                            supportChannelTypeCode[i - 0x20] = i;
                        }
                    }
                    
                    ai = new AICtrl(gIO, OfflineFlag, false, supportChannelTypeCode, useChannelTypeCode);
                    tabAIRTD.TabPages[1].Controls.Add(ai);
                    // Only the exact ID 7013D gets the LED control, placed 10 pixels below the AI
                    // control.
                    if (name == "7013D")
                    {
                        led = new LEDCtrl(gIO, OfflineFlag);
                        tabAIRTD.TabPages[1].Controls.Add(led);
                        led.Location = new Point(ai.Left, ai.Top + ai.Height + 10);
                    }
                }
                else if (ID == "7013P" || ID == "7013PD")
                {

                    // 7013P and 7013PD get watchdog, DI, counter and alarm controls. Parity, delay
                    // and the module type code are always supported, and the 16-code list has no
                    // firmware test.
                    hasWDT = true;
                    hasDI = true;
                    hasCnt = true;
                    supportModuleTypeCode = true;


                    multiTypeCode = false;
                    useChannelTypeCode = new byte[1];
                    // Seeded with the TT value gIO holds at this point and passed to both AICtrl
                    // and aiAlarmCtrl.
                    useChannelTypeCode[0] = (byte)gIO.TT;
                    supportParity = true;
                    supportDelay = true;
                    if (gIO.useProtocol < 1)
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

                    lbSample.Visible = true;
                    cboSample.Visible = true;
                    
                    for (int i = 0x20; i <= 0x29; i++)
                    {
                        cboTypeCode.Items.Add("[" + Utility.Hex(i, 2) + "] " + Var.gsRangeCode[i]);
                    }

                    supportChannelTypeCode = new byte[16]; //(0x20 ~ 0x29, 0x2A, 0x2E, 0x2F, 0x80,0x81,0x82)

                    for (byte i = 0x20; i <= 0x29; i++)
                    {
                        supportChannelTypeCode[i - 0x20] = i;
                    }
                    supportChannelTypeCode[0x20 - 0x20 + 10] = 0x2A;
                    supportChannelTypeCode[0x20 - 0x20 + 11] = 0x2E;
                    supportChannelTypeCode[0x20 - 0x20 + 12] = 0x2F;
                    supportChannelTypeCode[0x20 - 0x20 + 13] = 0x80;
                    supportChannelTypeCode[0x20 - 0x20 + 14] = 0x81;
                    supportChannelTypeCode[0x20 - 0x20 + 15] = 0x82;

                    cboTypeCode.Items.Add("[" + Utility.Hex(0x2A, 2) + "] " + Var.gsRangeCode[0x2A]);
                    cboTypeCode.Items.Add("[" + Utility.Hex(0x2E, 2) + "] " + Var.gsRangeCode[0x2E]);
                    cboTypeCode.Items.Add("[" + Utility.Hex(0x2F, 2) + "] " + Var.gsRangeCode[0x2F]);
                    cboTypeCode.Items.Add("[" + Utility.Hex(0x80, 2) + "] " + Var.gsRangeCode[0x80]);
                    cboTypeCode.Items.Add("[" + Utility.Hex(0x81, 2) + "] " + Var.gsRangeCode[0x81]);
                    cboTypeCode.Items.Add("[" + Utility.Hex(0x82, 2) + "] " + Var.gsRangeCode[0x82]);


                    ai = new AICtrl(gIO, OfflineFlag, false, supportChannelTypeCode, useChannelTypeCode);
                    tabAIRTD.TabPages[1].Controls.Add(ai);


                    // Layout on the AI page: alarm settings right of the AI control, alarm DO
                    // below them at the AI control's left edge, DI below that, and the counter
                    // right of the DI control.
                    aiAlarm = new aiAlarmCtrl(gIO, OfflineFlag, useChannelTypeCode);
                    aiAlarm.Location = new Point(ai.Left + ai.Width, 0);

                    tabAIRTD.TabPages[1].Controls.Add(aiAlarm);


                    doAlarm = new DOAlarmCtrl(gIO, OfflineFlag, 1);
                    doAlarm.Location = new Point(ai.Left, aiAlarm.Top + aiAlarm.Height);
                    tabAIRTD.TabPages[1].Controls.Add(doAlarm);

                    hasDI = true;
                    di = new DICtrl(gIO, OfflineFlag);
                    di.Location = new Point(ai.Left, doAlarm.Height + doAlarm.Top);
                    tabAIRTD.TabPages[1].Controls.Add(di);
                    // The sample rate can only be changed over traditional DCON. Under other
                    // protocols the combo stays visible but disabled.
                    if (gIO.useProtocol != COMM_PROTOCOL.Traditional_DCON)
                    {
                        cboSample.Enabled = false;
                    }

                    hasCnt = true;

                    diCnt = new DICntCtrl(gIO, OfflineFlag, false);
                    tabAIRTD.TabPages[1].Controls.Add(diCnt);

                    diCnt.Location = new Point(di.Left + di.Width + 10, di.Top);

                    if (ID == "7013PD")
                    {
                        led = new LEDCtrl(gIO, OfflineFlag);
                        tabAIRTD.TabPages[1].Controls.Add(led);
                        led.Location = new Point(ai.Left, ai.Top + ai.Height + 10);
                    }



                }
                else if (ID.IndexOf("7033") >= 0)
                {
                    // Any ID containing 7033. The rules match 7013, except the base run is
                    // 0x20-0x2A (eleven codes), so newer firmware appends four or five extras from
                    // index 11.
                    hasWDT = false;
                    hasDI = false;
                    hasCnt = false;
                    supportModuleTypeCode = true;
                    
 
                    if (firmware >= 0xB107)
                    {
                        supportParity = true;
                    }
                    if (firmware >= 0xB200)
                    {
                        supportDelay = true;
                    }

                    if (gIO.useProtocol < 1)
                    {
                        for (int i = 0; i < 4; i++)
                        {
                            cboDataFormat.Items.Add(Var.formatString[i]);  //FF bit函第一,二位出來的結果
                        }

                    }
                    else
                    {
                        cboDataFormat.Items.Add(Var.formatString[2]);
                    }


                    supportModbusEngineer = false;


                    for (int i = 0x20; i <= 0x2A; i++)
                    {
                        cboTypeCode.Items.Add("[" + Utility.Hex(i, 2) + "] " + Var.gsRangeCode[i]);
                    }

                    if (firmware >= 0xB103 && firmware < 0xB105)  
                    {
                        supportChannelTypeCode = new byte[15]; //(0x20 ~ 0x29, 0x2A, 0x2E, 0x2F, 0x80,0x81)
                        for (byte i = 0x20; i <= 0x2A; i++)
                        {
                            supportChannelTypeCode[i - 0x20] = i;
                        }
                        supportChannelTypeCode[0x20-0x20+11] = 0x2E;
                        supportChannelTypeCode[0x20-0x20+12] = 0x2F;
                        supportChannelTypeCode[0x20-0x20+13] = 0x80;
                        supportChannelTypeCode[0x20-0x20+14] = 0x81;

                        cboTypeCode.Items.Add("[" + Utility.Hex(0x2E, 2) + "] " + Var.gsRangeCode[0x2E]);
                        cboTypeCode.Items.Add("[" + Utility.Hex(0x2F, 2) + "] " + Var.gsRangeCode[0x2F]);
                        cboTypeCode.Items.Add("[" + Utility.Hex(0x80, 2) + "] " + Var.gsRangeCode[0x80]);
                        cboTypeCode.Items.Add("[" + Utility.Hex(0x81, 2) + "] " + Var.gsRangeCode[0x81]);
                    }else if (firmware >= 0xB105)
                    {
                        supportChannelTypeCode = new byte[16]; //(0x20 ~ 0x29,0x2A, 0x2E, 0x2F, 0x80,0x81, 0x82)
                        for (byte i = 0x20; i <= 0x2A; i++)
                        {
                            supportChannelTypeCode[i - 0x20] = i;
                        }
                        supportChannelTypeCode[0x20-0x20+11] = 0x2E;
                        supportChannelTypeCode[0x20-0x20+12] = 0x2F;
                        supportChannelTypeCode[0x20-0x20+13] = 0x80;
                        supportChannelTypeCode[0x20-0x20+14] = 0x81;
                        supportChannelTypeCode[0x20-0x20+15] = 0x82;

                        cboTypeCode.Items.Add("[" + Utility.Hex(0x2E, 2) + "] " + Var.gsRangeCode[0x2E]);
                        cboTypeCode.Items.Add("[" + Utility.Hex(0x2F, 2) + "] " + Var.gsRangeCode[0x2F]);
                        cboTypeCode.Items.Add("[" + Utility.Hex(0x80, 2) + "] " + Var.gsRangeCode[0x80]);
                        cboTypeCode.Items.Add("[" + Utility.Hex(0x81, 2) + "] " + Var.gsRangeCode[0x81]);
                        cboTypeCode.Items.Add("[" + Utility.Hex(0x82, 2) + "] " + Var.gsRangeCode[0x82]);
                    }
                    else
                    {
                        supportChannelTypeCode = new byte[11]; //(0x20 ~ 0x2A)
                        for (byte i = 0x20; i <= 0x2A; i++)
                        {
                            supportChannelTypeCode[i - 0x20] = i;
                        }
                    }

                    ai = new AICtrl(gIO, OfflineFlag, false, supportChannelTypeCode, useChannelTypeCode);
                    tabAIRTD.TabPages[1].Controls.Add(ai);
                    // Only the exact ID 7033D gets an LED control, although this branch accepts
                    // any ID containing 7033.
                    if (name == "7033D")
                    {
                        led = new LEDCtrl(gIO, OfflineFlag);
                        tabAIRTD.TabPages[1].Controls.Add(led);
                        led.Location = new Point(ai.Left, ai.Top + ai.Height + 10);
                    }
                }


                // WDTCtrl goes on page 2 when the model needs it. Otherwise that page is removed,
                // which moves Event Log and About down one index.
                if (hasWDT)
                {
                    wdt = new WDTCtrl(gIO, OfflineFlag);
                    tabAIRTD.TabPages[2].Controls.Add(wdt);
                }
                else
                {
                    tabAIRTD.TabPages.RemoveAt(2); //刪除WDT TabPage
                }

                // Index 0 is 60Hz and index 1 is 50Hz. LoadConfig selects FF bit 7 as the index,
                // and cboInputFilter_SelectedIndexChanged writes the index back to bit 7.
                cboInputFilter.Items.Add("60Hz");
                cboInputFilter.Items.Add("50Hz");

                // Built after every branch so that it receives the final support flags.
                ioConfig = new ConfigCtrl(gIO, OfflineFlag, supportParity, supportDelay, supportModbusEngineer, supportModuleTypeCode);
                tabAIRTD.TabPages[0].Controls.Add(ioConfig);

                // Modules that are remote or have slotLocate 0 or more, and are not ru87K, get the
                // INI comment control above btnSetting. The button is widened to match and
                // relabelled.
                if (gIO.isRemote == true || gIO.slotLocate >= 0)
                {
                    if (gIO.module.ru87K == false)
                    {
                        iniCtrl = new iniComment(gIO);
                        tabAIRTD.TabPages[0].Controls.Add(iniCtrl);
                        iniCtrl.Location = new Point(btnSetting.Left, btnSetting.Top - btnSetting.Height - 10);
                        btnSetting.Width = iniCtrl.Width;
                    btnSetting.Text = "Write Configurations to I/O Module";
                    }

                }

                // Without debug mode the Event Log page is removed. It is found by name because
                // removing the WDT page may have changed its index.
                if (gIO.ifDebug == 0)
                {
                    int iPos = 0;
                    foreach (TabPage aTab in tabAIRTD.TabPages)
                    {
                        if (aTab.Name == "tbEvent")
                        {
                            break;
                        }
                        iPos++;

                    }
                    tabAIRTD.TabPages.RemoveAt(iPos);

                }
                // When the module configures itself and the dialog is online, the format,
                // type-code and filter combos and the write button are disabled.
                if (gIO.module.autoConfig == true && gIO.isOffline == false)
                {
                    cboDataFormat.Enabled = false;
                    cboTypeCode.Enabled = false;
                    cboInputFilter.Enabled = false;
                    btnSetting.Enabled = false;
                }
            }
            catch (Exception e)
            {
                EventCenter.Raise(e.Message, "ConfigID failed ");
            }

        }

        /// <summary>
        /// Polling loop started by the first Activated event; it runs on the UI thread until
        /// runFlag is false. Each pass refreshes the DIP switch and format for Z2015/ZT-2015, then
        /// the AI control, then the watchdog, alarm, DI and counter controls where the model has
        /// them. It then sleeps 5 ms and calls Application.DoEvents. An exception ends the loop and
        /// is caught in frmRTD_Activated.
        /// </summary>
        private void RunMonitor()
        {
            // Sized by the module's DO channel count and passed to the alarm DO control on every
            // pass.
            short[] useAlarmDO = new short[DOCh];
            // Declared outside the loop, so needUpdate, tt and ff keep their values between passes
            // apart from what the by-reference calls set.
            bool needUpdate = false;
            byte tt = 0;
            byte ff = 0;
            while (runFlag == true)
            {
                ////Dipswich and config
                if (hasDipSW == true)
                {
                    dipSW.UpdateDipSwich(dipArray, ref hardwareAddress, ref hardwareConfig, ref hardwareFormat, ref hardwareTypeCode, ref needUpdate);

                    // For Z and LC models the software-config flag read from the DIP bits
                    // overrides the hardware flag just computed. A change in that flag forces
                    // needUpdate true, so the format combo is refreshed from the module
                    // config once.
                    if (gIO.module.ID.Substring(0, 1) == "Z" || gIO.module.ID.Substring(0, 2) == "LC")
                    {
                        enableSoftwareConfig = ioConfig.UpdateZTSoftwareConfig(dipArray);
                        if (enableSoftwareConfig != preSoftwareFlag)
                        {
                            needUpdate = true;
                            preSoftwareFlag = enableSoftwareConfig;

                        }
                        hardwareConfig = !enableSoftwareConfig;
                    }
                    // Hardware configuration copies the switch format into FF on every pass. Under
                    // DCON the index is the low two bits. Under Modbus, low bits 0 select index 1
                    // and anything else index 0; e.g. hardwareFormat 2 gives FF 2 and index 0.
                    // Setting SelectedIndex here while activated runs
                    // cboDataFormat_SelectedIndexChanged, which writes the bits into ioConfig.
                    if (hardwareConfig == true)
                    {
                        gIO.FF = (byte)hardwareFormat;
                        if (gIO.useProtocol < 1)
                        {
                            cboDataFormat.SelectedIndex = gIO.FF & 0x03;
                        }
                        else
                        {
                            if ((gIO.FF & 0x03) == 0)
                            {
                                cboDataFormat.SelectedIndex = 1;    //hex
                            }
                            else
                            {
                                cboDataFormat.SelectedIndex = 0;    //modbus
                            }
                        }


                    }
                    else
                    {
                        // In software mode the combo is refreshed from ioConfig only when
                        // needUpdate is set, so user choices are left alone otherwise. TT and FF
                        // from ioConfig are stored in gIO first.
                        if (needUpdate == true)
                        {
                            ioConfig.GetConfig(ref tt, ref ff);
                            gIO.TT = tt;
                            gIO.FF = ff;
                            if (gIO.useProtocol < 1)
                            {
                                cboDataFormat.SelectedIndex = gIO.FF & 0x03;
                            }
                            else
                            {
                                if ((gIO.FF & 0x03) == 0)
                                {
                                    cboDataFormat.SelectedIndex = 1;    //hex
                                }
                                else
                                {
                                    cboDataFormat.SelectedIndex = 0;    //modbus
                                }
                            }

                        }
                    }
                    // The combo is locked while the switch controls the format. The AI control
                    // receives the current switch address, mode, type code and update flag.
                    if (AICh > 0)
                    {
                        useDataFormat = (short)(gIO.FF & 0x03);
                        if (hardwareConfig == true)
                        {
                            cboDataFormat.Enabled = false;
                        }
                        else
                        {
                            cboDataFormat.Enabled = true;
                        }
                        ai.UpdateZTDipswitchConfig(false, hardwareAddress, hardwareConfig, hardwareTypeCode, needUpdate);
                    }
                    
                }

                useChannelTypeCode = ai.UpdateAI(); //由於TT值的改變，改變了類型，傳回一個useChannelTypeCode用來刷新
                Thread.Sleep(5);
                // hasWDT is true only for 7013P/7013PD, the branch that also creates doAlarm and
                // aiAlarm.
                if (hasWDT == true)
                {
                    wdt.UpdateWDT();
                    doAlarm.UpdateAlarmDO(useAlarmDO);
                    aiAlarm.UpdateUseTypeCode(useChannelTypeCode);//TT值的改變使得採用的Type code改變,aiAlarm的UpdateUseTypeCode作用
                }

                if (hasDI == true)
                {
                    // Fresh zero values on each pass, passed by reference to UpdateAlarmDIO.
                    short pageMode = 0, entry = 0, startBit = 0;
                    di.UpdateAlarmDIO(ref pageMode, ref entry, ref startBit);

                    if (hasCnt == true)
                    {
                        diCnt.UpdateCnt();

                    }
                }



                // Pumps pending window messages. This is what lets Exit, combo changes, setting
                // writes and closing run while the loop holds the Activated handler; those
                // handlers are what clear runFlag.
                Application.DoEvents();
            }
            
        }
        /// <summary>
        /// Shows gIO's current FF and TT in the combos. The protocol comes from remoteProtocol for
        /// remote modules and from useProtocol otherwise. Example under DCON with FF 0x81: format
        /// index 0x81 &amp; 0x03 = 1, and filter index (0x81 &amp; 0x80) &gt;&gt; 7 = 1, which is
        /// 50Hz. Under Modbus with FF 0x82 the low bits are 2, not 0, so the index is 0. During
        /// Load the activation guards stop these selections from writing FF bits; when
        /// btnSetting_Click calls this, they pass the guards.
        /// </summary>
        private void LoadConfig(CIO io)
        {
            bool typeCodeFound = false;
            gIO = io;

            int exeProtocol = 0;
            if (gIO.isRemote == true)
            {
                exeProtocol = gIO.remoteProtocol;
            }
            else
            {
                exeProtocol = gIO.useProtocol;
            }

            if (exeProtocol < 1)
            {
                cboDataFormat.SelectedIndex = gIO.FF & 0x03;
            }
            else
            {
                if ((gIO.FF & 0x03) == 0)
                {
                    cboDataFormat.SelectedIndex = 1;    //hex
                }
                else
                {
                    cboDataFormat.SelectedIndex = 0;    //modbus
                }
            }

            useDataFormat = (short)(gIO.FF & 0x03);
            cboInputFilter.SelectedIndex = (gIO.FF & 0x80) >> 7;

            // Only single-code models search the combo. A TT that is not in the list leaves the
            // selection unchanged and shows an error.
            if (multiTypeCode == false)
            {
                for (int j = 0; j < cboTypeCode.Items.Count; j++)
                {
                    String item = (String)cboTypeCode.Items[j];
                    // Items read "[XX] text", so characters 1-2 are the code in hex; "[2A] ..."
                    // parses to 0x2A. There is no break, so the last matching item is selected.
                    // typeCodeFound here only records that some item matched.
                    if (Convert.ToByte(item.Substring(1, 2), 16) == (gIO.TT))
                    {
                        useChannelTypeCode[0] = (byte)gIO.TT;
                        cboTypeCode.SelectedIndex = j;
                        typeCodeFound = true;
                    }

                }
                if (typeCodeFound == false)
                {
                    MessageBox.Show(gIO.module.ID + "has not type " + string.Format("{0:X2}h", gIO.TT), "Error");
                }
            }
        }

        #region Ctrl Event



        /// <summary>
        /// Clearing runFlag lets RunMonitor leave its loop after the current pass. Close then
        /// raises Closing, which clears the flag again and unsubscribes.
        /// </summary>
        private void btnExit_Click(object sender, EventArgs e)
        {
            runFlag = false;
            this.Close();
        }

        /// <summary>
        /// Reacts to EventCenter config events only while activated. Routine results go to the
        /// status bar, and to the event list if Log All Commands is checked. Errors go to the list
        /// with a message box. A successful communication config closes the dialog.
        /// </summary>
        private void OnConfigEvent(int grade, string title, string message)
        {
            if (activated == false)
            {
                return;
            }
            switch (grade)
            {
                // pollingError only updates the status bar. The checkbox test also checks the
                // grade, so only normalConfigOK is logged here.
                case (int)ConfigGrade.normalConfigOK:
                case (int)ConfigGrade.pollingError:
                    if (ckLogOption.Checked == true && grade == (int)ConfigGrade.normalConfigOK)
                    {
                        lstEvent.Items.Add(title + "==>" + message);
                    }
                    statusBar.Text = title + "==>" + message;
                    break;

                case (int)ConfigGrade.normalConfigError: //Show MessageBox
                    MessageBox.Show(message, title);
                    lstEvent.Items.Add(title + "==>" + message);
                    break;

                // Communication settings were applied, so the dialog stops polling and closes.
                case (int)ConfigGrade.communicationConfigOK: //offLine
                    if (ckLogOption.Checked == true)
                    {
                        lstEvent.Items.Add(title + "==>" + message);
                   }

                    MessageBox.Show(Var.communicationConfigInfo, message);
                    runFlag = false;
                    this.Close();
                    break;

                case (int)ConfigGrade.communicationConfigError: //Communication Config error
                    lstEvent.Items.Add(title + "==>" + message);
                    MessageBox.Show(Var.communicationConfigError, message);
                    break;


                case (int)ConfigGrade.possibleInitConfig: //Init config fail , revise the RS-232/485 and power Led

                    MessageBox.Show(Var.possibleInitConfigInfo,title);
                    lstEvent.Items.Add(title + "==>" + message);
                    break;

            }
            // Processes pending messages so that the updated status bar and list can repaint
            // before control returns.
            Application.DoEvents();

        }

        /// <summary>
        /// Multi-type-code models send TT 0. Other models take the code from the selected "[XX]
        /// text" item, and nothing is written while no item is selected. A nonzero result from
        /// UpdateModuleConfig closes the dialog; otherwise the combos are reloaded from gIO.
        /// </summary>
        private void btnSetting_Click(object sender, EventArgs e)
        {
            byte TT = 0;

            if (multiTypeCode == false)
            {
                if (cboTypeCode.SelectedIndex < 0)
                {
                    MessageBox.Show("Please select a type code", "Error");
                    return;
                }
                string text = (String)cboTypeCode.Items[cboTypeCode.SelectedIndex];
                string aKey = text.Substring(1, 2);
                TT = Convert.ToByte(aKey, 16);//16進位字串->byte
                useChannelTypeCode[0] = TT;

            }

            if (ioConfig.UpdateModuleConfig(TT) != (short)ErrorCode.NO_ERROR)
            {
                runFlag = false;
                this.Close();
            }
            else
            {
                LoadConfig(gIO);
            }


            // For IDs containing 7013 with firmware 0xB109 or later over traditional DCON, the
            // sample rate is written and then read back, so cboSample shows the module's value.
            if (ID.IndexOf("7013") >= 0 && Firmware >= 0xB109 && gIO.useProtocol == COMM_PROTOCOL.Traditional_DCON)
            {
                SetSampleConfig((byte)cboSample.SelectedIndex);
                GetSampleConfig();
                
            }
            
            // iniCtrl exists on this path, because ConfigID creates it for every remote module
            // that is not ru87K.
            if (gIO.isRemote == true && gIO.module.ru87K == false)
            {
                iniCtrl.ToRemote();
            }


        }

        /// <summary>
        /// Reads the sample-rate index from the module and selects it in cboSample only when the
        /// read succeeds. The status code is returned either way. A changed selection raises
        /// cboSample_SelectedIndexChanged.
        /// </summary>
        public short GetSampleConfig()
        {
            short state = 0;
            byte sampleIndex = 0;
            CmdDebug cmd = new CmdDebug("GetSampleConfig");
            state = AIProtocol.GetSampleConfig_AI(gIO, ref cmd, ref sampleIndex);
            if (state == (short)ErrorCode.NO_ERROR)
            {
                cboSample.SelectedIndex = sampleIndex;
            }
            return state;

        }
        /// <summary>
        /// Writes the cboSample index (0 for 10Hz, 1 for 1Hz) and returns the protocol status. The
        /// caller decides whether to read it back.
        /// </summary>
        public short SetSampleConfig(byte sampleIndex)
        {
            CmdDebug cmd = new CmdDebug("SetSampleConfig");
            return AIProtocol.SetSampleConfig_AI(gIO, ref cmd, sampleIndex);
        }
        /// <summary>
        /// Runs on every activation, but the frmActivated check lets only the first one start
        /// RunMonitor. RunMonitor does not return until runFlag is cleared, so this handler stays
        /// on the stack for the life of the loop. An exception in the loop only stops polling.
        /// </summary>
        private void frmRTD_Activated(object sender, EventArgs e)
        {
            if (frmActivated == false)
            {
                frmActivated = true;
                runFlag = true;
                activated = true;
                try
                {
                    RunMonitor();


                }
                catch (Exception)
                {
                    runFlag = false;
                }
            }

        }

        private void frmRTD_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            runFlag = false;
            activated = false;
            frmActivated = false;
            // The three EventCenter subscriptions made in the constructor are removed here, also
            // when the monitor loop has ended on an exception. Removing with a newly built
            // delegate works because delegates compare equal by target and method.
            EventCenter.doConfigEvent -= new EventCenter.ConfigEventHandler(OnConfigEvent);
            EventCenter.ExceptionEvent -= new EventCenter.ExceptionHandler(OnExceptionMessage);
            EventCenter.ProtocolChangedEvent -= new EventCenter.ProtocolChangedHandler(OnProtocolChanged);
            // With protocol logging on, gIO.SaveServiceCmd gets the log path, a file name built
            // from ID and four-digit hex firmware (e.g. 7013_B209.csv) and the ID. The Modbus
            // support list is then refreshed.
            if (Utility.LogProtocol)
            {
                gIO.SaveServiceCmd(Document.logPath, this.ID + "_" + this.Firmware.ToString("X4") + ".csv", this.ID);
                ModTable.UpdateModbusRegisterSupportModuleList();

            }
        }
        #endregion

        #region EnumData
        /// <summary>
        /// Module firmware converted by Utility.ToFirmware into the integer that ConfigID and the
        /// handlers compare against hex thresholds.
        /// </summary>
        public int Firmware
        {
            get
            {
                return Utility.ToFirmware(gIO.module.Firmware);
            }
        }


        /// <summary>
        /// Reads through gIO.module, like the channel counts below, so gIO must be set first; the
        /// constructor sets it before ConfigID.
        /// </summary>
        public String ID
        {
            get
            {
                return gIO.module.ID;
            }
        }

        /// <summary>
        /// Channel counts from the module description. AICh sizes the per-channel type codes and
        /// gates the DIP-switch AI update, and DOCh sizes the alarm DO array.
        /// </summary>
        public short AICh
        {
            get
            {
                return gIO.module.aiCh;
            }
        }
        public short DOCh
        {
            get
            {
                return gIO.module.doCh;
            }

        }
        public short DICh
        {
            get
            {
                return gIO.module.diCh;
            }
        }
        #endregion


        #region UI Language
        /// <summary>
        /// Collects name/text pairs from the form's top-level controls and from each tab page and
        /// its direct children. Input and list controls and empty texts are skipped, though tab
        /// pages are recorded even with empty text. The pairs are saved under ID as the English
        /// table.
        /// </summary>
        private void SaveUILanguage()
        {
            string name = string.Empty;
            string text = string.Empty;
            ArrayList alName = new ArrayList();
            ArrayList alText = new ArrayList();

            try
            {
                //control (TabControl, Button, Label)
                foreach (Control aCtrl in this.Controls)
                {
                    if (aCtrl is ComboBox || aCtrl is TextBox)
                    {
                        continue;
                    }
                    else if (aCtrl is TabControl)
                    {
                        TabControl aTabCtrl = (TabControl)aCtrl;
                        for (int i = 0; i < aTabCtrl.TabPages.Count; i++)
                        {
                            name = aTabCtrl.TabPages[i].Name;
                            text = aTabCtrl.TabPages[i].Text;
                            alName.Add(name);
                            alText.Add(text);


                            foreach (Control bCtrl in aTabCtrl.TabPages[i].Controls)
                            {
                                if (bCtrl is ComboBox || bCtrl is TextBox || bCtrl is NumericUpDown || bCtrl is ListBox)
                                {
                                    continue;
                                }
                                else
                                {
                                    name = bCtrl.Name.ToString();
                                    text = bCtrl.Text;
                                    if (text != "" && text != null)
                                    {
                                        alName.Add(name);
                                        alText.Add(text);

                                    }
                                }

                            }
                        }
                    }

                    else if (aCtrl is ListBox)
                    {
                        continue;
                    }
                    else
                    {
                        name = aCtrl.Name.ToString();
                        text = aCtrl.Text;
                        if (text != "" && text != null)
                        {
                            alName.Add(name);
                            alText.Add(text);

                        }
                    }
                }

                Document.SaveUILanguage(ID, "English", alName, alText, false);
            }
            catch (Exception e)
            {
                EventCenter.Raise(e.Message, "Exception at SaveUILanguage");
            }
        }


        /// <summary>
        /// Lists library versions on the About page. It reads ioConfig and ai, so it must run after
        /// ConfigID has created them. The LED line is added for IDs containing D, and the INI line
        /// for remote modules that are not ru87K.
        /// </summary>
        private void LoadVer()
        {
            lstAbout.Items.Add(assemName + ".dll Version :" + assemVer);
            lstAbout.Items.Add(IOModule.assemName + ".dll Version :" + IOModule.assemVer);
            lstAbout.Items.Add(Utility.assemName + ".dll Version :" + Utility.assemVer);
            lstAbout.Items.Add(Protocol.assemName + ".dll Version :" + Protocol.assemVer);

            lstAbout.Items.Add(ioConfig.assemName + ".dll Version :" + ioConfig.assemVer);
            lstAbout.Items.Add(ai.assemName + ".dll Version :" + ai.assemVer);
            if (gIO.module.ID.IndexOf("D") >= 0)
            {
                lstAbout.Items.Add(led.assemName + ".dll Version :" + led.assemVer);
            }
            if (gIO.isRemote && gIO.module.ru87K == false)
            {
                lstAbout.Items.Add(iniCtrl.assemName + ".dll Version :" + iniCtrl.assemVer);
            }
            
        }
        /// <summary>
        /// Applies the current language's table by control name, taking the first matching entry
        /// for each control. Top-level combo and list boxes are skipped, and inside tab pages input
        /// and list controls are skipped too. Nothing below a page's direct children is visited. If
        /// LoadLanguage returns false, no text changes.
        /// </summary>
        private void LoadUILanguage()
        {
            ArrayList alName = new ArrayList();
            ArrayList alText = new ArrayList();
            try
            {
                if (Document.LoadLanguage(this.ID, Utility.UseLanguage, ref alName, ref alText) == true)
                {
                    foreach (Control aCtrl in this.Controls)
                    {
                        if (aCtrl is ComboBox)
                        {
                            continue;
                        }
                        else if (aCtrl is TabControl)
                        {
                            TabControl aTabCtrl = (TabControl)aCtrl;
                            for (int i = 0; i < aTabCtrl.TabPages.Count; i++)
                            {
                                for (int j = 0; j < alName.Count; j++)
                                {
                                    if (aTabCtrl.TabPages[i].Name == (String)alName[j])
                                    {
                                        aTabCtrl.TabPages[i].Text = (String)alText[j];
                                        break;
                                    }
                                }

                                foreach (Control bCtrl in aTabCtrl.TabPages[i].Controls)
                                {
                                    if (bCtrl is ComboBox || bCtrl is TextBox || bCtrl is NumericUpDown || bCtrl is ListBox)
                                    {
                                        continue;
                                    }
                                    else
                                    {
                                        for (int j = 0; j < alName.Count; j++)
                                        {
                                            if (bCtrl.Name == (String)alName[j])
                                            {
                                                bCtrl.Text = (String)alText[j];
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        else if (aCtrl is ListBox)
                        {
                            continue;
                        }
                        else
                        {
                            for (int j = 0; j < alName.Count; j++)
                            {
                                if (aCtrl.Name == (String)alName[j])
                                {
                                    aCtrl.Text = (String)alText[j];
                                    break;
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
        #endregion

        /// <summary>
        /// Writes each event line through Document.TLog under the module ID. An exception stops the
        /// remaining lines and is reported.
        /// </summary>
        private void btnSaveEvent_Click(object sender, EventArgs e)
        {
            try
            {
                for (int i = 0; i < this.lstEvent.Items.Count; i++)
                {
                    Document.TLog(ID, lstEvent.Items[i].ToString());
                }
            }
            catch (Exception ex)
            {
                EventCenter.Raise(ex.Message, "Exception at SaveEventMessage");
            }
        }

        private void btnClear_Click(object sender, EventArgs e)
        {
            lstEvent.Items.Clear();
        }
        /// <summary>
        /// Runs after the constructor. It lists versions first, then reads TT and FF into useTT and
        /// useFF, then LoadConfig fills the combos while activated is still false, so no FF bits
        /// are written back. The sample rate is read for 7013 IDs from firmware 0xB109 over
        /// traditional DCON.
        /// </summary>
        private void UI_RTD_Load(object sender, EventArgs e)
        {
            try
            {
                LoadVer();
                ioConfig.GetConfig(ref useTT, ref useFF);
                LoadConfig(gIO);
                if (ID.IndexOf("7013") >= 0 && Firmware >= 0xB109 && gIO.useProtocol == COMM_PROTOCOL.Traditional_DCON) 
                {
                    GetSampleConfig();

                }

            }
            catch (Exception ex)
            {
                EventCenter.Raise( ex.Message, "Exception at FormLoad");
            }



            // The title shows firmware except in local offline sessions. Remote and offline
            // sessions are tagged Offline Configuration.
            if (gIO.isRemote)
            {
                this.Text = this.ID + " Firmware[" + string.Format("{0:X4}", this.Firmware) + "] [Offline Configuration]";
            }
            else if (gIO.isOffline == true && !gIO.isRemote)
            {
                this.Text = this.ID + " [Offline Configuration]";
            }
            else
            {
                this.Text = this.ID + " Firmware[" + string.Format("{0:X4}", this.Firmware) + "]";

            }
            tabAIRTD.SelectedIndex = 0;
            //Disable other device
            EventCenter.ActivatedEvent(this.ID, this.Handle);

        }

        /// <summary>
        /// Converts the selected format into FF bits 0 and 1 in ioConfig. Under Modbus, index 0 is
        /// formatString[2] (value 2) and index 1 is formatString[0] (value 0); under DCON the index
        /// is the value. The bits equal the value: 3 sets both, 2 only bit 1, 1 only bit 0, and 0
        /// neither. The handler is ignored before activation, so Load does not write back.
        /// </summary>
        private void cboDataFormat_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (frmActivated == false || activated == false)
            {
                return;
            }
            byte intFmt = 0;
            if (gIO.isRemote == true)
            {
                if (gIO.remoteProtocol > 0)
                {
                    switch (this.cboDataFormat.SelectedIndex)
                    {
                        case 0:
                            intFmt = 2;// modbus with  engineerint

                            break;
                        case 1:
                            intFmt = 0;// ascii

                            break;

                    }
                }
                else
                {
                    intFmt = (byte)this.cboDataFormat.SelectedIndex;
                }
            }
            else
            {
                if (gIO.useProtocol > 0)
                {
                    switch (this.cboDataFormat.SelectedIndex)
                    {
                        case 0:
                            intFmt = 2;// modbus with  engineerint

                            break;
                        case 1:
                            intFmt = 0;// ascii

                            break;

                    }
                }
                else
                {
                    intFmt = (byte)this.cboDataFormat.SelectedIndex;
                }
            }

            switch (intFmt)
            {
                case 0:
                case 1:
                    ioConfig.SetFFBit(0, intFmt);
                    ioConfig.SetFFBit(1, 0);
                    break;

                case 2:
                    ioConfig.SetFFBit(0, 0);
                    ioConfig.SetFFBit(1, 1);
                    break;

                case 3:
                    ioConfig.SetFFBit(0, 1);
                    ioConfig.SetFFBit(1, 1);
                    break;
            }

        }
        /// <summary>
        /// Writes the selected index as FF bit 7: 0 for 60Hz, 1 for 50Hz.
        /// </summary>
        private void cboInputFilter_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (frmActivated == false || activated == false)
            {
                return;
            }
            byte inputFilter = (byte)this.cboInputFilter.SelectedIndex;
            ioConfig.SetFFBit(7, inputFilter);
        }

        /// <summary>
        /// For remote modules, rewrites the type code inside the stored MODULE_CONFIG command;
        /// local modules wait for btnSetting_Click. There is no activation check, so selections
        /// made by LoadConfig also run this. The code comes from characters 1-2 of the item, e.g.
        /// "[2F] ..." gives 0x2F.
        /// </summary>
        private void cboTypeCode_SelectedIndexChanged(object sender, EventArgs e)
        {
            int cmdIndex = -1;
            string configCmd = string.Empty;
            if (gIO.isRemote == true)
            {
                byte TT = 0;
                string text = (String)cboTypeCode.Items[cboTypeCode.SelectedIndex];
                string aKey = text.Substring(1, 2);
                TT = Convert.ToByte(aKey, 16);//16進位字串->byte
                configCmd = OffLineIO.GetCmd(gIO.slotLocate, "MODULE_CONFIG", ref cmdIndex);
                // cmdIndex starts at -1, and the edit runs only when GetCmd changes it.
                if (cmdIndex != -1)
                {
                    // Takes the eight characters after the first two. It keeps the slice's
                    // characters 0-1 and 4-7 and puts TT's two hex digits at 2-3. With TT 0x2F,
                    // AABBCCDD becomes AA2FCCDD, which is stored back with SetCmd.
                    string configData = configCmd.Substring(2, 8);
                    configData = configData.Substring(0, 2) + TT.ToString("X2") + configData.Substring(4, 4);
                    OffLineIO.SetCmd(gIO, gIO.netAddress, gIO.slotLocate, ref cmdIndex, "25", "MODULE_CONFIG", configData);
                }
            }
        }

        /// <summary>
        /// For remote 7013 modules from firmware 0xB109 over traditional DCON, each selection is
        /// written and read back at once. Otherwise the choice is applied by btnSetting_Click.
        /// </summary>
        private void cboSample_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (gIO.isRemote == true && ID.IndexOf("7013") >= 0 && Firmware >= 0xB109 && gIO.useProtocol == COMM_PROTOCOL.Traditional_DCON)
            {
                SetSampleConfig((byte)cboSample.SelectedIndex);
                GetSampleConfig();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. The tab pages are added as Configuration, AI, WDT, Event Log, About,
        /// which gives the indices ConfigID depends on. cboSample holds 10Hz then 1Hz and starts
        /// hidden with its label. Load, Activated and Closing are wired here.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UI_RTD));
            this.btnExit = new System.Windows.Forms.Button();
            this.lbDataFormat = new System.Windows.Forms.Label();
            this.cboDataFormat = new System.Windows.Forms.ComboBox();
            this.tbEvent = new System.Windows.Forms.TabPage();
            this.ckLogOption = new System.Windows.Forms.CheckBox();
            this.btnSaveEvent = new System.Windows.Forms.Button();
            this.lstEvent = new System.Windows.Forms.ListBox();
            this.btnClear = new System.Windows.Forms.Button();
            this.cboInputFilter = new System.Windows.Forms.ComboBox();
            this.tbAI = new System.Windows.Forms.TabPage();
            this.lbFilter = new System.Windows.Forms.Label();
            this.lbTypeCode = new System.Windows.Forms.Label();
            this.tabAIRTD = new System.Windows.Forms.TabControl();
            this.tbConfiguration = new System.Windows.Forms.TabPage();
            this.cboSample = new System.Windows.Forms.ComboBox();
            this.lbSample = new System.Windows.Forms.Label();
            this.cboTypeCode = new System.Windows.Forms.ComboBox();
            this.btnSetting = new System.Windows.Forms.Button();
            this.tbWDT = new System.Windows.Forms.TabPage();
            this.tbAbout = new System.Windows.Forms.TabPage();
            this.lstAbout = new System.Windows.Forms.ListBox();
            this.statusBar = new System.Windows.Forms.StatusBar();
            this.tbEvent.SuspendLayout();
            this.tabAIRTD.SuspendLayout();
            this.tbConfiguration.SuspendLayout();
            this.tbAbout.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnExit
            // 
            this.btnExit.Location = new System.Drawing.Point(3, 344);
            this.btnExit.Name = "btnExit";
            this.btnExit.Size = new System.Drawing.Size(74, 24);
            this.btnExit.TabIndex = 55;
            this.btnExit.Text = "Exit";
            this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
            // 
            // lbDataFormat
            // 
            this.lbDataFormat.Location = new System.Drawing.Point(5, 165);
            this.lbDataFormat.Name = "lbDataFormat";
            this.lbDataFormat.Size = new System.Drawing.Size(103, 16);
            this.lbDataFormat.Text = "Analog Format";
            // 
            // cboDataFormat
            // 
            this.cboDataFormat.Location = new System.Drawing.Point(127, 160);
            this.cboDataFormat.Name = "cboDataFormat";
            this.cboDataFormat.Size = new System.Drawing.Size(124, 23);
            this.cboDataFormat.TabIndex = 78;
            this.cboDataFormat.SelectedIndexChanged += new System.EventHandler(this.cboDataFormat_SelectedIndexChanged);
            // 
            // tbEvent
            // 
            this.tbEvent.Controls.Add(this.ckLogOption);
            this.tbEvent.Controls.Add(this.btnSaveEvent);
            this.tbEvent.Controls.Add(this.lstEvent);
            this.tbEvent.Controls.Add(this.btnClear);
            this.tbEvent.Location = new System.Drawing.Point(4, 25);
            this.tbEvent.Name = "tbEvent";
            this.tbEvent.Size = new System.Drawing.Size(658, 312);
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
            this.btnSaveEvent.Text = "Save To path\\Log\\";
            this.btnSaveEvent.Click += new System.EventHandler(this.btnSaveEvent_Click);
            // 
            // lstEvent
            // 
            this.lstEvent.Location = new System.Drawing.Point(3, 3);
            this.lstEvent.Name = "lstEvent";
            this.lstEvent.Size = new System.Drawing.Size(652, 226);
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
            // cboInputFilter
            // 
            this.cboInputFilter.Location = new System.Drawing.Point(127, 185);
            this.cboInputFilter.Name = "cboInputFilter";
            this.cboInputFilter.Size = new System.Drawing.Size(124, 23);
            this.cboInputFilter.TabIndex = 72;
            this.cboInputFilter.SelectedIndexChanged += new System.EventHandler(this.cboInputFilter_SelectedIndexChanged);
            // 
            // tbAI
            // 
            this.tbAI.Location = new System.Drawing.Point(4, 25);
            this.tbAI.Name = "tbAI";
            this.tbAI.Size = new System.Drawing.Size(658, 312);
            this.tbAI.Text = "AI";
            // 
            // lbFilter
            // 
            this.lbFilter.Location = new System.Drawing.Point(5, 190);
            this.lbFilter.Name = "lbFilter";
            this.lbFilter.Size = new System.Drawing.Size(67, 16);
            this.lbFilter.Text = "60/50 Hz";
            // 
            // lbTypeCode
            // 
            this.lbTypeCode.Location = new System.Drawing.Point(5, 141);
            this.lbTypeCode.Name = "lbTypeCode";
            this.lbTypeCode.Size = new System.Drawing.Size(76, 16);
            this.lbTypeCode.Text = "Type Code";
            // 
            // tabAIRTD
            // 
            this.tabAIRTD.Controls.Add(this.tbConfiguration);
            this.tabAIRTD.Controls.Add(this.tbAI);
            this.tabAIRTD.Controls.Add(this.tbWDT);
            this.tabAIRTD.Controls.Add(this.tbEvent);
            this.tabAIRTD.Controls.Add(this.tbAbout);
            this.tabAIRTD.Location = new System.Drawing.Point(0, 3);
            this.tabAIRTD.Name = "tabAIRTD";
            this.tabAIRTD.SelectedIndex = 0;
            this.tabAIRTD.Size = new System.Drawing.Size(666, 341);
            this.tabAIRTD.TabIndex = 56;
            // 
            // tbConfiguration
            // 
            this.tbConfiguration.Controls.Add(this.cboSample);
            this.tbConfiguration.Controls.Add(this.lbSample);
            this.tbConfiguration.Controls.Add(this.lbDataFormat);
            this.tbConfiguration.Controls.Add(this.cboDataFormat);
            this.tbConfiguration.Controls.Add(this.lbFilter);
            this.tbConfiguration.Controls.Add(this.cboInputFilter);
            this.tbConfiguration.Controls.Add(this.lbTypeCode);
            this.tbConfiguration.Controls.Add(this.cboTypeCode);
            this.tbConfiguration.Controls.Add(this.btnSetting);
            this.tbConfiguration.Location = new System.Drawing.Point(4, 25);
            this.tbConfiguration.Name = "tbConfiguration";
            this.tbConfiguration.Size = new System.Drawing.Size(658, 312);
            this.tbConfiguration.Text = "Configuration";
            // 
            // cboSample
            // 
            this.cboSample.Items.Add("10Hz");
            this.cboSample.Items.Add("1Hz");
            this.cboSample.Location = new System.Drawing.Point(127, 211);
            this.cboSample.Name = "cboSample";
            this.cboSample.Size = new System.Drawing.Size(124, 23);
            this.cboSample.TabIndex = 103;
            this.cboSample.Visible = false;
            this.cboSample.SelectedIndexChanged += new System.EventHandler(this.cboSample_SelectedIndexChanged);
            // 
            // lbSample
            // 
            this.lbSample.Location = new System.Drawing.Point(7, 214);
            this.lbSample.Name = "lbSample";
            this.lbSample.Size = new System.Drawing.Size(101, 16);
            this.lbSample.Text = "Sample Rate";
            this.lbSample.Visible = false;
            // 
            // cboTypeCode
            // 
            this.cboTypeCode.Location = new System.Drawing.Point(127, 136);
            this.cboTypeCode.Name = "cboTypeCode";
            this.cboTypeCode.Size = new System.Drawing.Size(124, 23);
            this.cboTypeCode.TabIndex = 69;
            this.cboTypeCode.SelectedIndexChanged += new System.EventHandler(this.cboTypeCode_SelectedIndexChanged);
            // 
            // btnSetting
            // 
            this.btnSetting.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold);
            this.btnSetting.Location = new System.Drawing.Point(289, 224);
            this.btnSetting.Name = "btnSetting";
            this.btnSetting.Size = new System.Drawing.Size(225, 27);
            this.btnSetting.TabIndex = 60;
            this.btnSetting.Text = "Set Module Configurations";
            this.btnSetting.Click += new System.EventHandler(this.btnSetting_Click);
            // 
            // tbWDT
            // 
            this.tbWDT.Location = new System.Drawing.Point(4, 25);
            this.tbWDT.Name = "tbWDT";
            this.tbWDT.Size = new System.Drawing.Size(658, 312);
            this.tbWDT.Text = "WDT";
            // 
            // tbAbout
            // 
            this.tbAbout.Controls.Add(this.lstAbout);
            this.tbAbout.Location = new System.Drawing.Point(4, 25);
            this.tbAbout.Name = "tbAbout";
            this.tbAbout.Size = new System.Drawing.Size(658, 312);
            this.tbAbout.Text = "About";
            // 
            // lstAbout
            // 
            this.lstAbout.Location = new System.Drawing.Point(11, 8);
            this.lstAbout.Name = "lstAbout";
            this.lstAbout.Size = new System.Drawing.Size(644, 242);
            this.lstAbout.TabIndex = 0;
            // 
            // statusBar
            // 
            this.statusBar.Location = new System.Drawing.Point(0, 368);
            this.statusBar.Name = "statusBar";
            this.statusBar.Size = new System.Drawing.Size(669, 24);
            // 
            // UI_RTD
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(669, 392);
            this.Controls.Add(this.btnExit);
            this.Controls.Add(this.tabAIRTD);
            this.Controls.Add(this.statusBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "UI_RTD";
            this.Text = "frmRTD";
            this.Load += new System.EventHandler(this.UI_RTD_Load);
            this.Activated += new System.EventHandler(this.frmRTD_Activated);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.frmRTD_Closing);
            this.tbEvent.ResumeLayout(false);
            this.tabAIRTD.ResumeLayout(false);
            this.tbConfiguration.ResumeLayout(false);
            this.tbAbout.ResumeLayout(false);
            this.ResumeLayout(false);

        }

    }
}
