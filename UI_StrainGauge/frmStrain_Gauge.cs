/*
 * Builds and runs the configuration window for a strain-gauge analog input module, choosing its
 * controls and options from the module ID, protocol and firmware. The constructor subscribes to
 * EventCenter and calls ConfigID, which creates the child controls (AI, linear mapping, alarms,
 * DI, counter, LED, watchdog) and places them on the tab pages. Load reads the module
 * configuration into the combo boxes, the excitation voltage and the bridge state. The first
 * Activated event then runs RunMonitor, a polling loop on the UI thread that refreshes every child
 * control until runFlag is cleared by Exit, Close or a fatal configuration event. The activated
 * and frmActivated flags keep combo handlers from writing to the module while values are being
 * loaded in code.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;
using System.Reflection;


namespace LANNOTRA
{
	/// <summary>
	/// Summary description for frmStrain_Gauge.
	/// </summary>
	public class frmStrain_Gauge : System.Windows.Forms.Form
	{
        /// <summary>
        /// Name and version of the executing assembly, filled in the constructor and shown first in
        /// the About list by LoadVer.
        /// </summary>
        public string assemName = System.String.Empty; 
        public string assemVer = System.String.Empty;
        private WDTCtrl wdt ;
        private ConfigCtrl ioConfig ;
        private AICtrl ai;
        private aiAlarmCtrl aiAlm;
        private DOAlarmCtrl doAlm;
        private DICtrl di;
        private DICntCtrl diCnt;
        private LEDCtrl led;
        private LinearCtrl linCtrl;
        private iniComment iniCtrl;
        /// <summary>
        /// Set on the first Activated event; with activated it gates every handler that writes
        /// settings, so no write happens before the form is shown.
        /// </summary>
        private bool frmActivated;
        /// <summary>
        /// Cleared while values are set in code (Load, GetBridgeStatus) so that
        /// SelectedIndexChanged handlers do not send the change back to the module.
        /// </summary>
        private bool activated;
        /// <summary>
        /// Loop condition of RunMonitor; clearing it lets the Activated handler return.
        /// </summary>
        private bool runFlag;
        private bool OfflineFlag;
        /// <summary>
        /// Per-channel bridge selectors, created only for 87016 modules; each one's Name
        /// "CH&lt;n&gt;" carries its channel index for OnBridgeChanged.
        /// </summary>
        private ComboBox[] cboBridge = null;
        /// <summary>
        /// Bridge mode per channel, 0 or 1 (combo index), packed as bit0 + bit1*2 when written.
        /// </summary>
        private byte[] bridgeBit = new byte[2];
        /// <summary>
        /// True when each channel has its own type code (87016), so the shared type-code combo is
        /// hidden and not used by btnSetting or LoadConfig.
        /// </summary>
        private bool multiTypeCode = false;
        private short chMode = 0;
        private short useDataFormat;

        private bool pressed;
        private byte[] enableChBit = null;
        /// <summary>
        /// Type codes in use, replaced on every RunMonitor pass by ai.UpdateAI and passed on to the
        /// linear map and alarm controls.
        /// </summary>
        private byte[] useChannelTypeCode = new byte[256];
        /// <summary>
        /// Type codes the module accepts, filled by ConfigID and handed to the AI, linear and alarm
        /// controls.
        /// </summary>
        private byte[] supportChannelTypeCode = new byte[256];
        private short[] useChTypeCode = new short[2];
        private float[,] rangeL = new float[2, 10];
        private float[,] rangeH = new float[2, 10];
        private bool enableLinearMap = false;
        private bool supportParity = false;
        private bool supportDelay = false;
        private bool supportModbusEngineer = false;
        private bool supportModuleTypeCode = false;
        /// <summary>
        /// The I/O object of this instance's module.
        /// </summary>
        private CIO gIO;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TabControl tabAI;
        private System.Windows.Forms.TabPage tbConfiguration;
        private System.Windows.Forms.TabPage tbAI;
        private System.Windows.Forms.TabPage tbLinear;
        private System.Windows.Forms.TabPage tbAlarm;
        private System.Windows.Forms.TabPage tbEvent;
        private System.Windows.Forms.TabPage tbAbout;
        private System.Windows.Forms.Label lbDataFormat;
        private System.Windows.Forms.ComboBox cboDataFormat;
        private System.Windows.Forms.Label lbFilter;
        private System.Windows.Forms.ComboBox cboInputFilter;
        private System.Windows.Forms.Label lbTypeCode;
        private System.Windows.Forms.ComboBox cboTypeCode;
        private System.Windows.Forms.TabPage tbExcitation;
        private System.Windows.Forms.Button btnAOPowerOn;
        private System.Windows.Forms.TextBox txtVO;
        private System.Windows.Forms.Label lbExcitation;
        private System.Windows.Forms.TabPage tbWDT;
        private System.Windows.Forms.Label lbUnit;
        private System.Windows.Forms.CheckBox ckLogOption;
        private System.Windows.Forms.Button btnSaveEvent;
        private System.Windows.Forms.ListBox lstEvent;
        private System.Windows.Forms.Button btnClear;
        private System.Windows.Forms.ListBox lstAbout;
        private System.Windows.Forms.StatusBar statusBar;
        private System.Windows.Forms.Button btnExit;
        private System.Windows.Forms.Button btnWriteAO;

        /// <summary>
        /// Type code and format byte read from the module by ConfigCtrl.GetConfig during Load;
        /// useTT is updated when the type-code combo changes.
        /// </summary>
        private byte  useTT = 0;
        private byte useFF = 0;
        private System.Windows.Forms.Button btnSetting;

        
        #region Base Property
        /// <summary>
        /// Get F/W
        /// </summary>
        public int Firmware
        {
            // Converts the raw firmware value with Utility.ToFirmware; ConfigID compares the
            // result against thresholds and the title shows it as four hex digits.
            get { return Utility.ToFirmware(gIO.module.Firmware); }
        }
        /// <summary>
        /// Get Module Name.
        /// </summary>
        public string ID
        {
            get { return gIO.module.ID; }
        }
        /// <summary>
        /// Get Number of DO Channel
        /// </summary>
        public short DOCh 
        {
            get { return gIO.module.doCh; }
        }
        /// <summary>
        /// Get Number of DI Channel
        /// </summary>
        public short DICh
        {
            get { return gIO.module.diCh; }
        }
        /// <summary>
        /// Get Number of AI Channel
        /// </summary>
        public short AICh
        {
            get { return gIO.module.aiCh; }
        }
        #endregion

		/// <summary>
		/// ifOffline is passed to every child control. Event handlers are attached before ConfigID
		/// so that errors it raises reach this form; they are removed in the Activated handler once
		/// RunMonitor returns.
		/// </summary>
		public frmStrain_Gauge(CIO io,bool ifOffline)
		{
            // Only used to show this assembly's version in the About list.
            Assembly oAssembly = System.Reflection.Assembly.GetExecutingAssembly();
            AssemblyName oAssemName = oAssembly.GetName();
            assemName = oAssemName.Name;
            assemVer = oAssemName.Version.ToString();

            gIO = io;
            activated = false;
            frmActivated = false;
            InitializeComponent();
            EventCenter.doConfigEvent += new EventCenter.ConfigEventHandler(OnConfigEvent);
            EventCenter.ExceptionEvent += new EventCenter.ExceptionHandler(OnExceptionMessage);
            EventCenter.ProtocolChangedEvent += new EventCenter.ProtocolChangedHandler(OnProtocolChanged);
            try
            {
                OfflineFlag = ifOffline;

                ConfigID();                
                
            }
            catch (System.Exception ex)
            {
                EventCenter.Raise(ex.Message , "Init UI failed ");        
            }
        }
        /// <summary>
        /// Rebuilds the data-format list when a remote module's protocol changes. Protocol 2 is
        /// stored as remoteProtocol 3; any other value is stored as given.
        /// </summary>
        private void OnProtocolChanged(int protocol)
        {
            if (gIO.isRemote)
            {
                
                if(protocol==2)
                {
                    gIO.remoteProtocol = 3;
                }
                else
                {
                    gIO.remoteProtocol = (short)protocol;
                }
                cboDataFormat.Items.Clear();
              
                // Protocol below 1 lists three formats in index order; otherwise two are listed,
                // formatString[2] then formatString[0], which is the order
                // cboDataFormat_SelectedIndexChanged and LoadConfig map indexes against.
                if (protocol < 1)
                {
                    for (int i = 0; i < 3;i++ )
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
        /// <summary>
        /// ///////////Set UI by Module Type 
        /// </summary>
        private void ConfigID() 
        {
            try
            {
                 cboDataFormat.Items.Clear();
                // Same format list rule as OnProtocolChanged, here based on the local protocol.
                if (gIO.useProtocol < 1)//DCON  0x01- modbus 0x02-modbusTCP
                {
                    supportModbusEngineer = false;
                    for (int i = 0; i < 3; i++)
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
                if (gIO.module.ID.IndexOf("87016") >= 0)
                {
                    multiTypeCode = true;
                    supportModuleTypeCode = false;
                    // For 87016 the type-code row is hidden: the filter row moves up into the
                    // data-format position and the data-format row into the type-code position.
                    lbFilter.Location = lbDataFormat.Location;
                    cboInputFilter.Location = cboDataFormat.Location;
                    lbDataFormat.Location = lbTypeCode.Location;
                    cboDataFormat.Location = cboTypeCode.Location;
                    lbTypeCode.Visible = false;
                    cboTypeCode.Visible = false;
                    supportParity = true;
                    supportDelay = true;
                    enableChBit = new byte[2];
                    cboBridge = new ComboBox[2];
                    // Each bridge combo is added to the AI tab and gets OnBridgeChanged; their
                    // positions are fixed just below.
                    for (int i = 0; i < AICh; i++)
                    {
                        cboBridge[i] = new ComboBox();
                        cboBridge[i].Name = "CH" + i.ToString();
                        cboBridge[i].Items.Add("Full Bridge");
                        cboBridge[i].Items.Add("Half Bridge");
                        supportChannelTypeCode = new byte[7];
                        for(int idx=0;idx<=6;idx++)
                        {
                            supportChannelTypeCode[idx] = (byte)idx;

                        }
                        cboBridge[i].SelectedIndexChanged +=new System.EventHandler(OnBridgeChanged);
                        tbAI.Controls.Add(cboBridge[i]);
                    }
                    cboBridge[0].Left = 340;
                    cboBridge[0].Top = 50;
                    cboBridge[0].Width = 140;
                    cboBridge[1].Left = 340;
                    cboBridge[1].Top = 80;
                    cboBridge[1].Width = 140;
                }
                else if (ID.Substring(0, 4) == "7016")
                {
                    multiTypeCode = false;
                    supportModuleTypeCode = true;
                    // 7016 supports type codes 0 to 6; each combo item reads "[hh] range name",
                    // e.g. idx 3 gives "[03] ...", which later handlers parse back to the byte.
                    for(int idx=0;idx<=6;idx++)
                    {
                        supportChannelTypeCode[idx] = (byte)idx;
                        cboTypeCode.Items.Add("[" + Utility.Hex(idx, 2) + "] " + Var.gsRangeCode[idx]);
                    }
                    // Delay support needs firmware at least 45319 and parity support at least
                    // 45318, so a firmware of exactly 45318 gets parity without delay.
                    if (Firmware >= 45319)
                    {
                        supportDelay = true;
                    }
                    else
                    {
                        supportDelay = false;
                    }
                    if (Firmware >= 45318)
                    {
                        supportParity = true;
                    }
                    else
                    {
                        supportParity = false;
                    }

                }
                else if (ID.Substring(0, 4) == "7014")
                {
                    multiTypeCode = false;
                    supportModuleTypeCode = true;
                    // 7014 type codes 8 to 13 are stored at supportChannelTypeCode[0..5], so array
                    // position and code differ by 8, e.g. position 2 holds code 10.
                    for (int idx = 8; idx <= 13; idx++)
                    {
                        supportChannelTypeCode[idx - 8] = (byte)idx;
                        cboTypeCode.Items.Add("[" + Utility.Hex(idx, 2) + "] " + Var.gsRangeCode[idx]);
                    }
                    supportDelay = false;
                    supportParity = false;
                }
                 
                ai = new AICtrl(gIO, OfflineFlag, multiTypeCode, supportChannelTypeCode, useChannelTypeCode);
                tbAI.Controls.Add(ai);

                linCtrl = new LinearCtrl(gIO, OfflineFlag, supportChannelTypeCode);
                // Tab indexes here refer to the designer order: 0 Configuration, 1 AI, 2
                // Excitation, 3 Linear Mapping, 4 Alarm, 5 WDT, 6 Event Log, 7 About.
                tabAI.TabPages[3].Controls.Add(linCtrl);

                ai.Width += 250;

                ioConfig = new ConfigCtrl(gIO, OfflineFlag, supportParity, supportDelay, supportModbusEngineer, supportModuleTypeCode);
                // The ini comment control is added only for remote or slot-located modules that
                // are not ru87K; it sits above btnSetting, which is widened and relabelled to
                // write to the I/O module.
                if (gIO.isRemote || gIO.slotLocate >= 0)
                {
                    if (!gIO.module.ru87K)
                    {
                        iniCtrl = new iniComment(gIO);
                        tabAI.TabPages[0].Controls.Add(iniCtrl);
                        iniCtrl.Location = new Point(btnSetting.Left, btnSetting.Top - btnSetting.Height - 10);
                        btnSetting.Width = iniCtrl.Width;
                        btnSetting.Text = "Write Configurations to I/O Module";
                    }
                }
                aiAlm = new aiAlarmCtrl(gIO, OfflineFlag,supportChannelTypeCode);
                tbAlarm.Controls.Add(aiAlm);

                doAlm = new DOAlarmCtrl(gIO, OfflineFlag , 2);
                tbAlarm.Controls.Add(doAlm);
                // Alarm, DO alarm, DI and counter controls are stacked on one tab, each placed at
                // the bottom of the one above.
                doAlm.Top = aiAlm.Top + aiAlm.Height;

                di = new DICtrl(gIO, OfflineFlag);

                tbAlarm.Controls.Add(di);
                di.Top = doAlm.Top + doAlm.Height;
                
                diCnt = new DICntCtrl(gIO, OfflineFlag,false);
                tbAlarm.Controls.Add(diCnt);

                diCnt.Top = di.Top + di.Height;

                // Any ID containing "D" gets an LED control below the AI control; LoadVer uses the
                // same test.
                if (ID .IndexOf("D")>=0)
                {
                    led = new LEDCtrl(gIO, OfflineFlag);
                    tabAI.TabPages[1].Controls.Add(led);
                    led.Location = new Point(ai.Left, ai.Top + ai.Height + 20);
                }
                tabAI.TabPages[0].Controls.Add(ioConfig);
  
                wdt = new WDTCtrl(gIO, OfflineFlag);
                tabAI.TabPages[5].Controls.Add(wdt);

                // 7014 has no excitation tab; removing index 2 shifts the later tabs down, which
                // is why the WDT control is added before this.
                if(ID.Substring(0, 4) == "7014")
                {
                    tabAI.TabPages.RemoveAt(2); 
                }


                // Without debug mode the Event Log tab is removed, found by name because the index
                // can shift after the 7014 removal.
                if (gIO.ifDebug == 0)
                {
                    int idx = 0;
                    foreach (TabPage page in tabAI.TabPages)
                    {
                        if (page.Name == "tbEvent")
                        {
                            break;
                        }
                        idx++;
                    }
                    tabAI.TabPages.RemoveAt(idx);
                }
                // For auto-configured modules that are online, the settings that write to the
                // module are locked.
                if (gIO.module.autoConfig && !gIO.isOffline)
                {
                    cboDataFormat.Enabled = false;
                    cboTypeCode.Enabled = false;
                    cboInputFilter.Enabled = false;
                    btnSetting.Enabled = false;
                    btnAOPowerOn.Enabled = false;
                }
            }
            catch (System.Exception ex)
            {
                EventCenter.Raise(ex.Message , "ConfigID failed ");           
            }
        }
        /// <summary>
        /// /////////// run monitor if form is acitvated
        /// </summary>
        private void RunMonitor() // for card base 
        {
            short step = 0;
            // Output buffer sized to the module's DO channel count, reused by doAlm.UpdateAlarmDO
            // on each pass.
            short[] DO = new short[gIO.module.doCh];
            while (runFlag)
            {
                try
                {
                    if (ID.IndexOf("87016") >= 0)
                    {
                        step = 2;
                        // The type codes returned here drive the linear map and alarm updates
                        // later in the same pass.
                        useChannelTypeCode = ai.UpdateAI();
                        step = 3;
                        short alarmMode = 0;
                        short doValue = 0;
                        short diValue = 0;
                        // The alarm mode and DO/DI values are returned by ref but not read
                        // afterwards.
                        di.UpdateAlarmDIO(ref alarmMode, ref doValue, ref diValue);

                        step = 4;
                        doAlm.UpdateAlarmDO(DO);  

                        step = 5;
                    }
                    else
                    {
                        step = 2;
                        useChannelTypeCode = ai.UpdateAI(); 
                        step = 3;
                        short alarmMode = 0;
                        short doValue = 0;
                        short diValue = 0;

                        step = 4;
                        di.UpdateAlarmDIO(ref alarmMode, ref doValue, ref diValue);

                        step = 5;
                        doAlm.UpdateAlarmDO(DO);
                        step = 6;
                    }                    

                    step = 7;
                    // Common to all models: linear map, counters and watchdog are refreshed with
                    // this pass's type codes.
                    linCtrl.UpdateLinearMap(useChannelTypeCode);
                    step = 8;
                    diCnt.UpdateCnt();
                    step = 0;
                    wdt.UpdateWDT();

                    step = 1;
                    Thread.Sleep(2);
                    aiAlm.UpdateUseTypeCode(useChannelTypeCode);
                    step = 10;
                }
                catch (System.Exception ex)
                {

                    EventCenter.Raise("Error at step  " + step.ToString(), ex.Message);                
                }
                Thread.Sleep(3);

                Application.DoEvents();
            }
        }
        /// <summary>
        /// Reads the bridge setting of both channels and selects the matching combo items.
        /// activated is cleared first so that setting SelectedIndex does not call OnBridgeChanged
        /// and write back; it is set to true at the end, which also enables the other combo
        /// handlers after Load.
        /// </summary>
        private void GetBridgeStatus()
        {
            short status = 0;
            CmdDebug cmdDebug = new CmdDebug("SetBridge");
            short comVal = 0;
            activated = false;
            status = AIProtocol.GetAI_Bridge(gIO, ref cmdDebug, ref comVal);
            if (status == (short)Var.ErrorCode.OK)
            {

                // comVal holds one bit per channel; bridgeBit is filled from it by
                // Protocol.toBinary and each entry is used directly as a combo index, the reverse
                // of the packing in OnBridgeChanged.
                Protocol.toBinary((uint)(ushort)comVal, 2, bridgeBit);
                cboBridge[0].SelectedIndex = bridgeBit[0];
                cboBridge[1].SelectedIndex = bridgeBit[1];
            }
            activated = true;
        }

        /// <summary>
        /// Writes both channels' bridge modes when one combo changes, then re-reads them so the
        /// combos show what the module holds.
        /// </summary>
        private void OnBridgeChanged(object sender, System.EventArgs e)
        {
            // The channel index comes from the combo name, e.g. "CH1" gives 1.
            short chIdx = Convert.ToInt16(((ComboBox)sender).Name.Substring(2));
            short status = 0;
            if (activated)
            {
                byte comVal = 0;
                bridgeBit[chIdx] = (byte)cboBridge[chIdx].SelectedIndex;
                // Packs channel 0 into bit 0 and channel 1 into bit 1, e.g. CH0 Half (1) and CH1
                // Full (0) give 1, both Half give 3.
                comVal = (byte)(bridgeBit[0] + bridgeBit[1] * 2);
                CmdDebug cmdDebug = new CmdDebug("SetBridge_" + chIdx.ToString());
                status = AIProtocol.SetAI_Bridge(gIO, ref cmdDebug, comVal);
                if (status == (short)Var.ErrorCode.OK)
                    GetBridgeStatus();
            }
        }
        /// <summary>
        /// Turns the selected data format into the low two bits of the format byte held by
        /// ConfigCtrl. Remote modules use remoteProtocol and local ones useProtocol; above 0 the
        /// list has two entries in swapped order, so index 0 maps to code 2 and index 1 to code 0,
        /// while under DCON the index is the code. Nothing is sent until btnSetting is pressed.
        /// </summary>
        private void cboDataFormat_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (frmActivated && activated)
            {
           
                byte formatCode = 0;// 0:Eng 1:pert 2:Hex

                if (gIO.isRemote)
                {
                    if (gIO.remoteProtocol > 0)//TCP
                    {
                        switch (cboDataFormat.SelectedIndex)
                        {
                            case 0://Engineering
                                formatCode = 2;
                                break;
                            case 1://Hex
                                formatCode = 0;
                                break;
                        }
                    }
                    else//DCON 
                    {
                        formatCode = (byte)cboDataFormat.SelectedIndex;
                    }

                    // Bit 0 gets the code for 0 and 1, and code 2 sets bit 1 only, so FF bits 1..0
                    // end up equal to the code (0 gives 00, 1 gives 01, 2 gives 10); LoadConfig
                    // reads them back with FF & 0x03.
                    switch (formatCode)
                    {
                        case 0: // Engineering
                        case 1: // Percent 
                            ioConfig.SetFFBit(0, formatCode);
                            ioConfig.SetFFBit(1, 0);
                            break;
                        case 2:// HexData
                            ioConfig.SetFFBit(0, 0);
                            ioConfig.SetFFBit(1, 1);
                            break;
                    }
                }
                else
                {
                    if (gIO.useProtocol > 0)//TCP
                    {
                        switch (cboDataFormat.SelectedIndex)
                        {
                            case 0://Engineering
                                formatCode = 2;
                                break;
                            case 1://Hex
                                formatCode = 0;
                                break;
                        }
                    }
                    else//DCON 
                    {
                        formatCode = (byte)cboDataFormat.SelectedIndex;
                    }

                    switch (formatCode)
                    {
                        case 0: // Engineering
                        case 1: // Percent 
                            ioConfig.SetFFBit(0, formatCode);
                            ioConfig.SetFFBit(1, 0);
                            break;
                        case 2:// HexData
                            ioConfig.SetFFBit(0, 0);
                            ioConfig.SetFFBit(1, 1);
                            break;

                    }
                }
            }
        }
        /// <summary>
        /// The filter choice (0 for 60Hz, 1 for 50Hz) goes to FF bit 7, read back in LoadConfig
        /// with (FF &amp; 0x80) &gt;&gt; 7.
        /// </summary>
        private void cboInputFilter_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (frmActivated && activated)
            {
                byte filterIndex = (byte)cboInputFilter.SelectedIndex;
                ioConfig.SetFFBit(7, filterIndex);
            }
        }

        /// <summary>
        /// Records the chosen type code and, for remote modules, patches it into the stored
        /// MODULE_CONFIG command. Only useTT is gated by the activated flags; the remote update
        /// runs on every selection change.
        /// </summary>
        private void cboTypeCode_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (ID != "87016")
            {
                if (frmActivated && activated)
                {
                    useTT = (byte)cboTypeCode.SelectedIndex;
                }
                int index = -1;
                String moduleConfig = string.Empty;
                if (gIO.isRemote)
                {
                    byte typeCode = 0;
                    string[] itemParts = ((string)cboTypeCode.Items[cboTypeCode.SelectedIndex]).Split();                  
                    // Parses the hex code from the item text, e.g. "[0A] ..." splits to "[0A]",
                    // whose characters 1..2 give 0x0A.
                    typeCode = Convert.ToByte(itemParts[0].Substring(1, 2), 16);
                    moduleConfig = OffLineIO.GetCmd(gIO.slotLocate, "MODULE_CONFIG", ref index);
                    if (index != -1)
                    {
                        // Takes the 8 characters after the first two and replaces characters 2..3
                        // with the code, e.g. data "11223344" with code 0x0A becomes "110A3344".
                        string data = moduleConfig.Substring(2, 8);
                        data = data.Substring(0, 2) + typeCode.ToString("X2") + data.Substring(4, 4);
                        OffLineIO.SetCmd(gIO, gIO.netAddress, gIO.slotLocate, ref index, "25", "MODULE_CONFIG", data);
                    }
                }
            }
        }

        /// <summary>
        /// Stores the voltage in the text box as the excitation output's power-on value, sent
        /// without the Modbus scaling used by btnWriteAO.
        /// </summary>
        private void btnAOPowerOn_Click(object sender, System.EventArgs e)
        {
            CmdDebug cmdInfo = new CmdDebug("SetExcitationAOAsPowerOn");
            float value = Utility.Str2Float(txtVO.Text);
            AOProtocol.SetPowerOn_AO(gIO, ref cmdInfo, -1, 0, 0, value);
        }
        /// <summary>
        /// Reads the excitation output and shows it in volts; when useProtocol is above 0 the value
        /// is divided by 1000, e.g. 2500 is shown as 2.5.
        /// </summary>
        private void showExcitation()
        {
            int dataFormat = 0;
            float data = 0;
            short status = 0;
            CmdDebug cmdInfo = new CmdDebug("Read Excitation AO");
            status = AOProtocol.Read_AO(gIO, ref cmdInfo, -1, 0, ref data, ref dataFormat);
            if (status == (short)Var.ErrorCode.OK)
            {
                if (gIO.useProtocol > 0)
                {
                    txtVO.Text = Utility.Float2Str(data / 1000.0f, 2, 3); 
                }
                else
                {
                    txtVO.Text = Utility.Float2Str(data, 2, 3);
                }
            }
           
        }
        /// <summary>
        /// Writes the excitation voltage, times 1000 when useProtocol is above 0 (2.5 V is sent as
        /// 2500), then reads it back into the text box.
        /// </summary>
        private void btnWriteAO_Click(object sender, System.EventArgs e)
        {
            float data = Utility.Str2Float(txtVO.Text);
            CmdDebug cmdInfo = new CmdDebug("Write Excitation AO");
            if (gIO.useProtocol > 0)
            {                
                AOProtocol.Write_AO(gIO, ref cmdInfo, -1, 0, data * 1000, 0);
            }
            else
            {
                AOProtocol.Write_AO(gIO, ref cmdInfo, -1, 0, data, 0);
            }
            showExcitation();
        }

        private void btnClear_Click(object sender, System.EventArgs e)
        {
            lstEvent.Items.Clear();
        }

        /// <summary>
        /// Writes each event log line to the module's log through Document.TLog; an exception stops
        /// at the failing line and is reported.
        /// </summary>
        private void btnSaveEvent_Click(object sender, System.EventArgs e)
        {
            try
            {
                for (int idx = 0; idx < lstEvent.Items.Count; idx++)
                {
                    Document.TLog(ID, lstEvent.Items[idx].ToString());
                }
            }
            catch (System.Exception ex)
            {
                EventCenter.Raise(ex.Message, "Exception at SaveEventMessage");
            }
        }

      /// <summary>
        /// ///Setting Module Analog Input Type Code and Data Format
      /// </summary>
      /// <param name="sender"></param>
      /// <param name="e"></param>
        private void btnSetting_Click(object sender, System.EventArgs e)
        {
            // tt stays 0 for multi-type-code modules, whose per-channel codes are not taken from
            // this form's combo.
            byte tt = 0;
            short status = 0;
            if (!multiTypeCode) //Only one type code
            {
                if (cboTypeCode.SelectedIndex < 0)
                {
                    MessageBox.Show("Please select a type code", "Error");
                    return;
                }
                string[] itemParts = ((string)cboTypeCode.Items[cboTypeCode.SelectedIndex]).Split();
                tt = Convert.ToByte(itemParts[0].Substring(1, 2), 16);
                useChannelTypeCode[0] = tt;
            }
            // On failure the form stops its loop and closes; on success the combos are reloaded
            // from gIO so they show what the module now holds.
            status = ioConfig.UpdateModuleConfig(tt);
            if (status != (short)ErrorCode.NO_ERROR)
            {
                runFlag = false;
                this.Close();
            }
            else
            {
                LoadConfig(gIO);
            }
            // Remote modules that are not ru87K also get their ini comment pushed to the remote
            // side.
            if (gIO.isRemote && !gIO.module.ru87K)
            {
                iniCtrl.ToRemote();
            }
        }

        /// <summary>
        /// Sets the format, filter and type-code combos from gIO.FF and gIO.TT. Under Modbus,
        /// format bits 00 select index 1 and any other value selects index 0, matching the swapped
        /// list order. For example FF = 0x82 under DCON gives format index 2 and filter index 1
        /// (50Hz). When no type-code item parses to gIO.TT, an error box is shown and the combo is
        /// left unchanged.
        /// </summary>
        private void LoadConfig(CIO io)
        {
            bool matchType = false;
            gIO = io;
            int protocol=0;
            if (gIO.isRemote)
            {
                protocol = gIO.remoteProtocol;
            }
            else
            {
                protocol = gIO.useProtocol;
            }
            if (protocol < 1)//DCON  0x01- modbus 0x02-modbusTCP
            {
                cboDataFormat.SelectedIndex = gIO.FF & 0x03;
            }
            else
            {
                if ((gIO.FF & 0x03) == 0)//Engineering 
                {
                    cboDataFormat.SelectedIndex = 1;
                }
                else
                {
                    cboDataFormat.SelectedIndex = 0;//Hex 
                }
            }
            // Raw format bits 0..3, kept whatever the protocol.
            useDataFormat =(short) (gIO.FF & 0x03);

            cboInputFilter.SelectedIndex = (gIO.FF & 0x80) >> 7;
            if (!multiTypeCode)
            {
                for (int idx = 0; idx < cboTypeCode.Items.Count; idx++)
                {
                    string[] itemParts = ((string)cboTypeCode.Items[idx]).Split();
                    if (Convert.ToByte(itemParts[0].Substring(1, 2), 16) == gIO.TT)
                    {
                        useChannelTypeCode[0] = (byte)gIO.TT;
                        cboTypeCode.SelectedIndex = idx;
                        matchType = true;
                    }
                }
                if (!matchType)
                {
                    MessageBox.Show(gIO.module.ID + "has not type " + string.Format("{0:X2}h", gIO.TT), "Error");
                }
            }
        }
        /// <summary>
        /// Loads the current module state into the form with activated cleared, so the combo
        /// handlers triggered here send nothing. GetBridgeStatus sets activated back to true at its
        /// end. The title shows firmware for remote and online modules and marks offline
        /// configuration.
        /// </summary>
        private void frmStrain_Gauge_Load(object sender, System.EventArgs e)
        {
            try
            {
                activated = false;
                LoadVer();
                ioConfig.GetConfig(ref useTT, ref useFF);      
                LoadConfig(gIO);  
                showExcitation();  
                GetBridgeStatus();  
                lbUnit.Text = "0 ~ 10 V";
                Thread.Sleep(100);
            }
            catch (System.Exception ex)
            {
                EventCenter.Raise(ex.Message , "Exception at FormLoad");
            }
            if (gIO.isRemote)
            {
                Text = ID + " Firmware[" + string.Format("{0:X4}", Firmware) + "] [Offline Configuration]";
            }
            else if (gIO.isOffline && !gIO.isRemote)
            {
                Text = ID + " [Offline Configuration]";
            }
            else
            {
                Text = ID + " Firmware[" + string.Format("{0:X4}", Firmware) + "]";
            }

            tabAI.SelectedIndex = 0;
            // Tells EventCenter this form is active, passing its window handle.
            EventCenter.ActivatedEvent(ID, this.Handle);
        }

        /// <summary>
        /// Stops the monitor loop and blocks setting writes; with protocol logging on, the command
        /// log is saved as "&lt;ID&gt;_&lt;firmware hex&gt;.csv" and the Modbus register support
        /// list is updated.
        /// </summary>
        private void frmStrain_Gauge_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            runFlag = false;
            activated = false;
            frmActivated = false;
            if (Utility.LogProtocol)
            {
                gIO.SaveServiceCmd(Document.logPath, ID + "_" + Firmware.ToString("X4") + ".csv", ID);
                ModTable.UpdateModbusRegisterSupportModuleList();
            }
        }
        /// <summary>
        /// Runs only on the first activation. RunMonitor blocks here until runFlag is cleared; the
        /// EventCenter handlers are then removed, so this form gets no more events once its loop
        /// ends.
        /// </summary>
        private void frmStrain_Gauge_Activated(object sender, System.EventArgs e)
        {
            if (!frmActivated)
            {
                frmActivated = true;
                runFlag = true;
                activated = true;

                try
                {
                    RunMonitor();//for card base  
                    EventCenter.doConfigEvent -= new EventCenter.ConfigEventHandler(OnConfigEvent);
                    EventCenter.ExceptionEvent -= new EventCenter.ExceptionHandler(OnExceptionMessage);
                    EventCenter.ProtocolChangedEvent -= new EventCenter.ProtocolChangedHandler(OnProtocolChanged);

                }
                catch (Exception)
                {
                    runFlag = false;             
                }
            }
        }
        /// <summary>
        /// Shows exceptions only while activated is true, so errors raised while Load is running
        /// are not shown here.
        /// </summary>
        private void OnExceptionMessage(string exceptionSource, string msg)
        {
            if (activated)
            {
                MessageBox.Show(exceptionSource, msg);
            }
        }
        /// <summary>
        /// grade selects the handling: 0 and 4 update the status bar (0 also logs when "Log All
        /// Commands" is checked), 1 shows a message box, 2 ends the session and closes the form, 3
        /// and 5 show fixed texts and log. Events arriving before the first activation are ignored.
        /// </summary>
        private void OnConfigEvent(int grade, string title, string message)
        {
            if (frmActivated)
            {
                switch (grade)
                {
                    case 0://status bar
                    case 4:
                        if (ckLogOption.Checked && grade == 0)
                        {
                            lstEvent.Items.Add(title + "==>" + message);
                        }
                        statusBar.Text = title + "==>" + message;
                        break;
                    case 1://message box
                        MessageBox.Show(message, title);
                        lstEvent.Items.Add(title + "==>" + message);
                        break;
                    case 2://device configuration has finished 

                        if (ckLogOption.Checked)
                        {
                            lstEvent.Items.Add(title + "==>" + message);
                        }
                        MessageBox.Show(Var.communicationConfigInfo, message);
                        runFlag = false;
                        this.Close();
                        break;
                    case 3://IP conflict
                        lstEvent.Items.Add(title + "==>" + message);
                        MessageBox.Show(Var.communicationConfigError, message);
                        break;
                    case 5:

                        MessageBox.Show(Var.possibleInitConfigInfo, title);
                        lstEvent.Items.Add(title + "==>" + message);
                        break;
                }
                Application.DoEvents();
            }
        }
        /// <summary>
        /// Lists the version of this assembly and of each child control's assembly in the About
        /// tab. The led line uses the same "D" test that created it in ConfigID; the iniCtrl line
        /// needs a remote, non-ru87K module.
        /// </summary>
        private void LoadVer()
        {
            lstAbout.Items.Add((assemName + ".dll Version :" + assemVer));
            lstAbout.Items.Add((IOModule.assemName + ".dll Version :" + IOModule.assemVer));
            lstAbout.Items.Add((Utility.assemName + ".dll Version :" + Utility.assemVer));
            lstAbout.Items.Add((Protocol.assemName + ".dll Version :" + Protocol.assemVer));
            lstAbout.Items.Add((ioConfig.assemName + ".dll Version :" + ioConfig.assemVer));
            lstAbout.Items.Add((ai.assemName + ".dll Version :" + ai.assemVer));
            lstAbout.Items.Add((aiAlm.assemName + ".dll Version :" + aiAlm.assemVer));
            lstAbout.Items.Add((di.assemName + ".dll Version :" + di.assemVer));
            lstAbout.Items.Add((doAlm.assemName + ".dll Version :" + doAlm.assemVer));
            lstAbout.Items.Add((diCnt.assemName + ".dll Version :" + diCnt.assemVer));
            if(gIO.module.ID.IndexOf("D")>=0)
            {
                lstAbout.Items.Add((led.assemName + ".dll Version :" + led.assemVer));
            }
            if (gIO.isRemote && !gIO.module.ru87K)
            {
                lstAbout.Items.Add((iniCtrl.assemName + ".dll Version :" + iniCtrl.assemVer));
            }
        }

        /// <summary>
        /// Clears both flags before closing so the monitor loop ends and no setting handler writes
        /// during shutdown.
        /// </summary>
        private void btnExit_Click(object sender, System.EventArgs e)
        {
            runFlag = false;
            activated = false;
            this.Close();
        }
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only the designer container is disposed here; the child controls are disposed with
			// the form's control tree and the EventCenter handlers were removed when the monitor
			// loop ended.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>

		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmStrain_Gauge));
            this.tabAI = new System.Windows.Forms.TabControl();
            this.tbConfiguration = new System.Windows.Forms.TabPage();
            this.btnSetting = new System.Windows.Forms.Button();
            this.lbDataFormat = new System.Windows.Forms.Label();
            this.cboDataFormat = new System.Windows.Forms.ComboBox();
            this.lbFilter = new System.Windows.Forms.Label();
            this.cboInputFilter = new System.Windows.Forms.ComboBox();
            this.lbTypeCode = new System.Windows.Forms.Label();
            this.cboTypeCode = new System.Windows.Forms.ComboBox();
            this.tbAI = new System.Windows.Forms.TabPage();
            this.tbExcitation = new System.Windows.Forms.TabPage();
            this.btnWriteAO = new System.Windows.Forms.Button();
            this.lbUnit = new System.Windows.Forms.Label();
            this.btnAOPowerOn = new System.Windows.Forms.Button();
            this.txtVO = new System.Windows.Forms.TextBox();
            this.lbExcitation = new System.Windows.Forms.Label();
            this.tbLinear = new System.Windows.Forms.TabPage();
            this.tbAlarm = new System.Windows.Forms.TabPage();
            this.tbWDT = new System.Windows.Forms.TabPage();
            this.tbEvent = new System.Windows.Forms.TabPage();
            this.ckLogOption = new System.Windows.Forms.CheckBox();
            this.btnSaveEvent = new System.Windows.Forms.Button();
            this.lstEvent = new System.Windows.Forms.ListBox();
            this.btnClear = new System.Windows.Forms.Button();
            this.tbAbout = new System.Windows.Forms.TabPage();
            this.lstAbout = new System.Windows.Forms.ListBox();
            this.statusBar = new System.Windows.Forms.StatusBar();
            this.btnExit = new System.Windows.Forms.Button();
            this.tabAI.SuspendLayout();
            this.tbConfiguration.SuspendLayout();
            this.tbExcitation.SuspendLayout();
            this.tbEvent.SuspendLayout();
            this.tbAbout.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabAI
            // 
            this.tabAI.Controls.Add(this.tbConfiguration);
            this.tabAI.Controls.Add(this.tbAI);
            this.tabAI.Controls.Add(this.tbExcitation);
            this.tabAI.Controls.Add(this.tbLinear);
            this.tabAI.Controls.Add(this.tbAlarm);
            this.tabAI.Controls.Add(this.tbWDT);
            this.tabAI.Controls.Add(this.tbEvent);
            this.tabAI.Controls.Add(this.tbAbout);
            this.tabAI.Location = new System.Drawing.Point(3, 3);
            this.tabAI.Name = "tabAI";
            this.tabAI.SelectedIndex = 0;
            this.tabAI.Size = new System.Drawing.Size(616, 313);
            this.tabAI.TabIndex = 0;
            // 
            // tbConfiguration
            // 
            this.tbConfiguration.Controls.Add(this.btnSetting);
            this.tbConfiguration.Controls.Add(this.lbDataFormat);
            this.tbConfiguration.Controls.Add(this.cboDataFormat);
            this.tbConfiguration.Controls.Add(this.lbFilter);
            this.tbConfiguration.Controls.Add(this.cboInputFilter);
            this.tbConfiguration.Controls.Add(this.lbTypeCode);
            this.tbConfiguration.Controls.Add(this.cboTypeCode);
            this.tbConfiguration.Location = new System.Drawing.Point(4, 25);
            this.tbConfiguration.Name = "tbConfiguration";
            this.tbConfiguration.Size = new System.Drawing.Size(608, 284);
            this.tbConfiguration.Text = "Configuration";
            // 
            // btnSetting
            // 
            this.btnSetting.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.btnSetting.Location = new System.Drawing.Point(288, 197);
            this.btnSetting.Name = "btnSetting";
            this.btnSetting.Size = new System.Drawing.Size(207, 33);
            this.btnSetting.TabIndex = 120;
            this.btnSetting.Text = "Set Module Configurations";
            this.btnSetting.Click += new System.EventHandler(this.btnSetting_Click);
            // 
            // lbDataFormat
            // 
            this.lbDataFormat.Location = new System.Drawing.Point(11, 169);
            this.lbDataFormat.Name = "lbDataFormat";
            this.lbDataFormat.Size = new System.Drawing.Size(111, 18);
            this.lbDataFormat.Text = "Analog Format";
            // 
            // cboDataFormat
            // 
            this.cboDataFormat.Items.Add("Engineering");
            this.cboDataFormat.Items.Add("Percent");
            this.cboDataFormat.Items.Add("2\'s Complement");
            this.cboDataFormat.Location = new System.Drawing.Point(128, 164);
            this.cboDataFormat.Name = "cboDataFormat";
            this.cboDataFormat.Size = new System.Drawing.Size(124, 23);
            this.cboDataFormat.TabIndex = 84;
            this.cboDataFormat.SelectedIndexChanged += new System.EventHandler(this.cboDataFormat_SelectedIndexChanged);
            // 
            // lbFilter
            // 
            this.lbFilter.Location = new System.Drawing.Point(13, 197);
            this.lbFilter.Name = "lbFilter";
            this.lbFilter.Size = new System.Drawing.Size(101, 18);
            this.lbFilter.Text = "Filter (60/50Hz)";
            // 
            // cboInputFilter
            // 
            this.cboInputFilter.Items.Add("60Hz");
            this.cboInputFilter.Items.Add("50Hz");
            this.cboInputFilter.Location = new System.Drawing.Point(128, 192);
            this.cboInputFilter.Name = "cboInputFilter";
            this.cboInputFilter.Size = new System.Drawing.Size(124, 23);
            this.cboInputFilter.TabIndex = 83;
            this.cboInputFilter.SelectedIndexChanged += new System.EventHandler(this.cboInputFilter_SelectedIndexChanged);
            // 
            // lbTypeCode
            // 
            this.lbTypeCode.Location = new System.Drawing.Point(11, 141);
            this.lbTypeCode.Name = "lbTypeCode";
            this.lbTypeCode.Size = new System.Drawing.Size(76, 16);
            this.lbTypeCode.Text = "Type Code";
            // 
            // cboTypeCode
            // 
            this.cboTypeCode.Location = new System.Drawing.Point(128, 136);
            this.cboTypeCode.Name = "cboTypeCode";
            this.cboTypeCode.Size = new System.Drawing.Size(124, 23);
            this.cboTypeCode.TabIndex = 82;
            this.cboTypeCode.SelectedIndexChanged += new System.EventHandler(this.cboTypeCode_SelectedIndexChanged);
            // 
            // tbAI
            // 
            this.tbAI.Location = new System.Drawing.Point(4, 25);
            this.tbAI.Name = "tbAI";
            this.tbAI.Size = new System.Drawing.Size(608, 284);
            this.tbAI.Text = "AI";
            // 
            // tbExcitation
            // 
            this.tbExcitation.Controls.Add(this.btnWriteAO);
            this.tbExcitation.Controls.Add(this.lbUnit);
            this.tbExcitation.Controls.Add(this.btnAOPowerOn);
            this.tbExcitation.Controls.Add(this.txtVO);
            this.tbExcitation.Controls.Add(this.lbExcitation);
            this.tbExcitation.Location = new System.Drawing.Point(4, 25);
            this.tbExcitation.Name = "tbExcitation";
            this.tbExcitation.Size = new System.Drawing.Size(608, 284);
            this.tbExcitation.Text = "Excitation";
            // 
            // btnWriteAO
            // 
            this.btnWriteAO.Location = new System.Drawing.Point(408, 36);
            this.btnWriteAO.Name = "btnWriteAO";
            this.btnWriteAO.Size = new System.Drawing.Size(122, 22);
            this.btnWriteAO.TabIndex = 5;
            this.btnWriteAO.Text = "Write AO";
            this.btnWriteAO.Click += new System.EventHandler(this.btnWriteAO_Click);
            // 
            // lbUnit
            // 
            this.lbUnit.Location = new System.Drawing.Point(319, 36);
            this.lbUnit.Name = "lbUnit";
            this.lbUnit.Size = new System.Drawing.Size(65, 19);
            this.lbUnit.Text = "0 ~ 10 V";
            // 
            // btnAOPowerOn
            // 
            this.btnAOPowerOn.Location = new System.Drawing.Point(31, 85);
            this.btnAOPowerOn.Name = "btnAOPowerOn";
            this.btnAOPowerOn.Size = new System.Drawing.Size(156, 26);
            this.btnAOPowerOn.TabIndex = 3;
            this.btnAOPowerOn.Text = "Set As Power On Value";
            this.btnAOPowerOn.Click += new System.EventHandler(this.btnAOPowerOn_Click);
            // 
            // txtVO
            // 
            this.txtVO.Location = new System.Drawing.Point(196, 32);
            this.txtVO.Name = "txtVO";
            this.txtVO.Size = new System.Drawing.Size(117, 23);
            this.txtVO.TabIndex = 2;
            // 
            // lbExcitation
            // 
            this.lbExcitation.Location = new System.Drawing.Point(31, 32);
            this.lbExcitation.Name = "lbExcitation";
            this.lbExcitation.Size = new System.Drawing.Size(159, 23);
            this.lbExcitation.Text = "Excitation Voltage Output";
            // 
            // tbLinear
            // 
            this.tbLinear.Location = new System.Drawing.Point(4, 25);
            this.tbLinear.Name = "tbLinear";
            this.tbLinear.Size = new System.Drawing.Size(608, 284);
            this.tbLinear.Text = "Linear Mapping";
            // 
            // tbAlarm
            // 
            this.tbAlarm.Location = new System.Drawing.Point(4, 25);
            this.tbAlarm.Name = "tbAlarm";
            this.tbAlarm.Size = new System.Drawing.Size(608, 284);
            this.tbAlarm.Text = "DI0/Alarm";
            // 
            // tbWDT
            // 
            this.tbWDT.Location = new System.Drawing.Point(4, 25);
            this.tbWDT.Name = "tbWDT";
            this.tbWDT.Size = new System.Drawing.Size(608, 284);
            this.tbWDT.Text = "WDT";
            // 
            // tbEvent
            // 
            this.tbEvent.Controls.Add(this.ckLogOption);
            this.tbEvent.Controls.Add(this.btnSaveEvent);
            this.tbEvent.Controls.Add(this.lstEvent);
            this.tbEvent.Controls.Add(this.btnClear);
            this.tbEvent.Location = new System.Drawing.Point(4, 25);
            this.tbEvent.Name = "tbEvent";
            this.tbEvent.Size = new System.Drawing.Size(608, 284);
            this.tbEvent.Text = "Event Log";
            // 
            // ckLogOption
            // 
            this.ckLogOption.Location = new System.Drawing.Point(385, 219);
            this.ckLogOption.Name = "ckLogOption";
            this.ckLogOption.Size = new System.Drawing.Size(147, 15);
            this.ckLogOption.TabIndex = 126;
            this.ckLogOption.Text = "Log All Commands";
            // 
            // btnSaveEvent
            // 
            this.btnSaveEvent.Location = new System.Drawing.Point(3, 218);
            this.btnSaveEvent.Name = "btnSaveEvent";
            this.btnSaveEvent.Size = new System.Drawing.Size(177, 23);
            this.btnSaveEvent.TabIndex = 125;
            this.btnSaveEvent.Text = "Save to path\\log_report\\";
            this.btnSaveEvent.Click += new System.EventHandler(this.btnSaveEvent_Click);
            // 
            // lstEvent
            // 
            this.lstEvent.Location = new System.Drawing.Point(3, 3);
            this.lstEvent.Name = "lstEvent";
            this.lstEvent.Size = new System.Drawing.Size(602, 210);
            this.lstEvent.TabIndex = 124;
            // 
            // btnClear
            // 
            this.btnClear.Location = new System.Drawing.Point(264, 219);
            this.btnClear.Name = "btnClear";
            this.btnClear.Size = new System.Drawing.Size(102, 23);
            this.btnClear.TabIndex = 123;
            this.btnClear.Text = "Clear";
            this.btnClear.Click += new System.EventHandler(this.btnClear_Click);
            // 
            // tbAbout
            // 
            this.tbAbout.Controls.Add(this.lstAbout);
            this.tbAbout.Location = new System.Drawing.Point(4, 25);
            this.tbAbout.Name = "tbAbout";
            this.tbAbout.Size = new System.Drawing.Size(608, 284);
            this.tbAbout.Text = "About";
            // 
            // lstAbout
            // 
            this.lstAbout.Location = new System.Drawing.Point(0, 0);
            this.lstAbout.Name = "lstAbout";
            this.lstAbout.Size = new System.Drawing.Size(605, 242);
            this.lstAbout.TabIndex = 1;
            // 
            // statusBar
            // 
            this.statusBar.Location = new System.Drawing.Point(0, 352);
            this.statusBar.Name = "statusBar";
            this.statusBar.Size = new System.Drawing.Size(622, 24);
            // 
            // btnExit
            // 
            this.btnExit.Location = new System.Drawing.Point(7, 322);
            this.btnExit.Name = "btnExit";
            this.btnExit.Size = new System.Drawing.Size(126, 24);
            this.btnExit.TabIndex = 129;
            this.btnExit.Text = "Exit";
            this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
            // 
            // frmStrain_Gauge
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(622, 376);
            this.Controls.Add(this.statusBar);
            this.Controls.Add(this.btnExit);
            this.Controls.Add(this.tabAI);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmStrain_Gauge";
            this.Text = "frmStrain_Gauge";
            this.Load += new System.EventHandler(this.frmStrain_Gauge_Load);
            this.Activated += new System.EventHandler(this.frmStrain_Gauge_Activated);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.frmStrain_Gauge_Closing);
            this.tabAI.ResumeLayout(false);
            this.tbConfiguration.ResumeLayout(false);
            this.tbExcitation.ResumeLayout(false);
            this.tbEvent.ResumeLayout(false);
            this.tbAbout.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion
	}
}
