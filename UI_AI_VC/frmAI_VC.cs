/*
 * Configures and polls one analog-input I/O module described by a CIO object, as a tabbed WinForms
 * dialog. The constructor subscribes to EventCenter events and calls ConfigID, which uses the
 * module ID and firmware to pick the supported type codes and capability flags, remove tab pages
 * the module lacks, and create and place the child controls. Load reads the module's TT/FF
 * configuration through the ConfigCtrl and shows it in the combo boxes. The first Activated runs
 * RunMonitor, a loop on the UI thread that refreshes every child control until runFlag is cleared.
 * Combo and checkbox handlers write single FF bits back through the same ConfigCtrl, and the Set
 * button writes the type code.
 */
using System;
using System.Threading;
using System.Runtime.InteropServices;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace LANNOTRA
{
	public class frmAI_VC : System.Windows.Forms.Form
	{
		/// <summary>
		/// Module description and communication state shared with every child control; the
		/// constructor sets it and LoadConfig reassigns it from its argument.
		/// </summary>
		private CIO gIO;

		/// <summary>
		/// Child controls created by ConfigID for the current model; any of them may stay null, so
		/// the has* flags below record which ones RunMonitor and LoadVer may touch.
		/// </summary>
		private ConfigCtrl ioConfig;
		private AICtrl ai;
		private WDTCtrl wdt;
		private DICtrl di;
		private DILatchCtrl diLatch;
		private DICntCtrl diCnt;
		private aiAlarmCtrl aiAlarm;
		private DOAlarmCtrl doAlarm;
		private LEDCtrl led;
		private iniComment iniCtrl;
		private AOCtrl ao;
		private dipSwCtrl dipSW;

		/// <summary>
		/// AO type-code buffers; ConfigID replaces supportAoChannelTypeCode with codes 0..5 for
		/// XV310/XV307, and RunMonitor stores the latest ao.UpdateAO result in
		/// useAoChannelTypeCode.
		/// </summary>
		private byte[] useAoChannelTypeCode=new byte[256];
		private byte[] supportAoChannelTypeCode=new byte[256];

		/// <summary>
		/// Module type code and format byte read by ioConfig.GetConfig during Load.
		/// </summary>
		private byte useTT=0;
		private byte useFF=0;
		/// <summary>
		/// Set by ConfigID when the model has DI, DI latch or DI counter controls; RunMonitor and
		/// LoadVer only call those controls while the matching flag is true.
		/// </summary>
		private bool hasDI=false;
		private bool hasDILatch=false;
		/// <summary>
		/// Set only through ConfigTypeWDT; when true RunMonitor polls wdt and LoadVer also lists
		/// aiAlarm and doAlarm, so those three controls must exist.
		/// </summary>
		private bool hasWDT=false;
		private bool hasCnt=false;

		/// <summary>
		/// True when type codes are set per channel; then the module-wide type-code combo is hidden
		/// and ignored, except for 7017R and 7017RM, which keep both.
		/// </summary>
		private bool multiTypeCode=false;
		/// <summary>
		/// Low two bits of FF (the analog data format), refreshed by LoadConfig and by the
		/// dip-switch path in RunMonitor.
		/// </summary>
		private short useDataFormat=0;

		public string assemName=String.Empty;
		public string assemVer=String.Empty;

		/// <summary>
		/// Set on the first Activated; until then OnConfigEvent ignores events and the combo
		/// handlers write nothing.
		/// </summary>
		private bool frmActivated = false;
		/// <summary>
		/// Gates exception pop-ups and combo handlers; Load clears it, and the first Activated sets
		/// it.
		/// </summary>
		private bool activated = false;
		/// <summary>
		/// Keeps the RunMonitor loop running; Exit, Closing, a failed configuration write, a
		/// successful communication change and any loop exception clear it.
		/// </summary>
		private bool runFlag = false;
        /// <summary>
        /// True when the dialog edits a stored offline configuration instead of a live module; it
        /// is passed to every child control.
        /// </summary>
        private bool OfflineFlag=false;

		/// <summary>
		/// Per-channel type codes; ConfigID passes the 256-byte array to AICtrl and then usually
		/// reallocates it to AICh entries, and RunMonitor replaces it each pass with ai.UpdateAI.
		/// </summary>
		private byte[] useChannelTypeCode=new byte[256];
		/// <summary>
		/// Type codes the model accepts; ConfigID replaces it with a model-specific array before it
		/// is passed to AICtrl.
		/// </summary>
		private byte[] supportChannelTypeCode=new byte[256];

		/// <summary>
		/// Capability flags worked out in ConfigID from the firmware value and the module ID, then
		/// passed to the ConfigCtrl constructor.
		/// </summary>
		private bool supportParity=false;
		private bool supportDelay=false;
		private bool supportModbusEngineer=false;
		private bool supportModuleTypeCode=false;

		/// <summary>
		/// hasDSub makes RunMonitor poll the D-sub connector state; isSingleEnded mirrors the
		/// module's single-ended or differential input mode.
		/// </summary>
		private bool hasDSub=false;
		private bool isSingleEnded=false;

		/// <summary>
		/// True only for ZT-2017 models, which get a dip-switch control that RunMonitor reads every
		/// pass.
		/// </summary>
		private bool hasDipSW=false;

		/// <summary>
		/// Filled by ref from dipSW.UpdateDipSwich each pass; when hardwareConfig is true the data
		/// format comes from hardwareFormat instead of the software configuration.
		/// </summary>
		private byte[] dipArray=new byte[16];
		private int hardwareAddress=0;
		private bool hardwareConfig=false;
		private int hardwareFormat=0;
		private int hardwareTypeCode=0;
		private bool enableSoftwareConfig=false;

		/// <summary>
		/// Last seen software-config enable state, compared each pass to detect a change.
		/// </summary>
		private bool preSoftwareFlag=false;
		private string savePath=string.Empty;

		System.Windows.Forms.Label[] lbBit=new System.Windows.Forms.Label[4];

		/// <summary>
		/// hasAI is false only for XV307, which gets no AICtrl; hasAO is true only for XV310 and
		/// XV307.
		/// </summary>
		private bool hasAI=true;
		private bool hasAO=false;
		private System.Windows.Forms.Label lbSingleEnd;
		private System.Windows.Forms.StatusBar statusBar;
		private System.Windows.Forms.CheckBox ckSingleEnded;
		private System.Windows.Forms.TabControl tabAI;
		private System.Windows.Forms.TabPage tbConfiguration;
		private System.Windows.Forms.CheckBox ckSoftWDT;
		private System.Windows.Forms.Label lbDataFormat;
		private System.Windows.Forms.ComboBox cboDataFormat;
		private System.Windows.Forms.Label lbFastMode;
		private System.Windows.Forms.ComboBox cboFastMode;
		private System.Windows.Forms.Label lbFilter;
		private System.Windows.Forms.ComboBox cboInputFilter;
		private System.Windows.Forms.Label lbTypeCode;
		private System.Windows.Forms.ComboBox cboTypeCode;
		private System.Windows.Forms.TabPage tbAI;
		private System.Windows.Forms.TabPage tabAlarm;
		private System.Windows.Forms.TabPage tabWDT;
		private System.Windows.Forms.TabPage tbDI;
		private System.Windows.Forms.TabPage tbEvent;
		private System.Windows.Forms.CheckBox ckLogOption;
		private System.Windows.Forms.ListBox lstEvent;
		private System.Windows.Forms.Button btnSaveEvent;
		private System.Windows.Forms.Button btnClear;
		private System.Windows.Forms.TabPage tbAbout;
		private System.Windows.Forms.ListBox lstAbout;
		private System.Windows.Forms.Button btnExit;
		private System.Windows.Forms.Button btnSetting;
		private System.Windows.Forms.TextBox txtDSub;
		private System.Windows.Forms.Label lbDSub;
		private System.Windows.Forms.TabPage tbAO;
        private System.Windows.Forms.ImageList imgList;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Receives the shared module state and whether the configuration is offline.
        /// </summary>
        public frmAI_VC(CIO io,bool ifOffline)
		{
            // Name and version of this assembly, shown first on the About tab.
            System.Reflection.AssemblyName myName = System.Reflection.Assembly.GetExecutingAssembly().GetName();
            assemName = myName.Name;
            assemVer = myName.Version.ToString();
            gIO=io;
			activated=false;
			frmActivated=false;
            // Controls must exist before ConfigID, which fills and hides them.
            InitializeComponent();
            // Subscribed before ConfigID so events raised while configuring reach the form; the
            // handlers drop them until the first activation sets frmActivated.
            EventCenter.doConfigEvent += new EventCenter.ConfigEventHandler(OnConfigEvent);
            EventCenter.ExceptionEvent += new EventCenter.ExceptionHandler(OnExceptionMessage);
            EventCenter.ProtocolChangedEvent += new EventCenter.ProtocolChangedHandler(OnProtocolChanged);

            try
            {
                // Set before ConfigID because ConfigID and the child controls it creates read it.
                OfflineFlag=ifOffline;
                ConfigID();

            }
            catch (Exception ex)
            {
                // A failure while configuring is reported, not rethrown, so the form still opens
                // with whatever controls were created before the exception.
                EventCenter.Raise(ex.Message, "Init UI failed ");
            }

		}

        /// <summary>
        /// Only remote modules react; protocol 2 is stored as COMM_PROTOCOL.Modbus_ASCII and any
        /// other value is cast directly to the remote protocol.
        /// </summary>
        void OnProtocolChanged(int protocol)
        {
            if (gIO.isRemote == true)
            {
                if (protocol == 2) gIO.remoteProtocol = COMM_PROTOCOL.Modbus_ASCII;
                else gIO.remoteProtocol = (short)protocol;

                // The list is rebuilt so its indexes keep matching LoadConfig: under protocol 0
                // the index equals the FF low bits, otherwise index 0 is formatString[2] and index
                // 1, when present, is formatString[0].
                cboDataFormat.Items.Clear();

                if (protocol < 1)
                {
                    for (int i = 0; i < 3; i++)
                    {
                        cboDataFormat.Items.Add(Var.formatString[i]);
                    }

                }
                else
                {
                    // Models that pass this test get both formats; the others get only
                    // formatString[2], so only index 0 exists.
                    if (Firmware >= 45577 || ID == "7002" || ID == "87002" || ID == "2002" || ID == "7017HL" || ID.IndexOf("tAD") >= 0)
                    {
                        supportModbusEngineer = true;
                        cboDataFormat.Items.Add(Var.formatString[2]);
                        cboDataFormat.Items.Add(Var.formatString[0]);
                    }
                    else
                    {
                        cboDataFormat.Items.Add(Var.formatString[2]);
                    }
                }

            }
        }
		/// <summary>
		/// Reads the input mode with AIProtocol.Get17ZSingleEnded and returns its error code; on
		/// any error nothing on the form or in gIO changes.
		/// </summary>
		public short GetSingleMode()
		{
			short result=-1;
			byte isSingle=0;
			string Id=gIO.module.ID;
			CmdDebug cmdDebug = new CmdDebug("GetSingleMode");
			result = AIProtocol.Get17ZSingleEnded(gIO, ref cmdDebug, ref isSingle);
			if(result==(short)ErrorCode.NO_ERROR)
			{
				if(isSingle==0)
				{
					isSingleEnded = false;
                   
                        // The channel count doubles in single-ended mode: IDs containing "17Z" use
                        // 10 differential or 20 single-ended channels, the others 8 or 16.
                        if (Id.IndexOf("17Z") >= 0) gIO.module.aiCh = 10;
                        else gIO.module.aiCh = 8;
                        
                  
					lbSingleEnd.Text="Differential";
				}
				else
				{
					isSingleEnded = true;

                   
                    if (Id.IndexOf("17Z") >= 0) gIO.module.aiCh = 20;
                    else gIO.module.aiCh = 16;
                    
                   
					lbSingleEnd.Text="Single-Ended";
				}

				// Setting Checked raises ckSingleEnded_CheckStateChanged, which calls
				// SetSingleMode only once the form is activated and only if the value actually
				// changes.
				ckSingleEnded.Checked = isSingleEnded;

				// A module placed in a slot also has the mode written to the stored offline
				// command list.
				if( gIO.slotLocate >= 0 )
				{
					OffLineIO.ChangeSingle_DifferentConfigCmd(gIO, isSingleEnded);
				}
			}
			return result;
		}
		/// <summary>
		/// Runs once from the constructor; the order matters because later steps reuse the flags,
		/// tab removals and control sizes set by earlier ones.
		/// </summary>
		private void ConfigID()
		{
			string moduleID;
			byte code;
            int firmware = Firmware;

            moduleID = gIO.module.ID;

            #region General Model 

            // The WDT tab is kept only when the ID lacks "XV" and the module has AO or DO
            // channels; for example a 7017 with no AO and no DO loses it.
            if (!(ID.IndexOf("XV") < 0 && (gIO.module.aoCh != 0 || gIO.module.doCh != 0)))
            {
                removeTab(tabWDT);
            }
			// Tabs for channel types the module lacks are removed; removeTab needs the page to
			// still be present.
			if(gIO.module.diCh==0)
			{
				removeTab(tbDI);
            }
			if(gIO.module.doCh==0)
			{
				removeTab(tabAlarm);
			}
            if (gIO.module.aiCh == 0)
            {
                removeTab(tbAI);
            }
            // With the AI tab still present, index 2 is the AO page, so every model other than
            // XV310 and XV307 loses the AO tab here; this depends on the removals above.
            if (ID != "XV310" && ID != "XV307")
            {
                tabAI.TabPages.RemoveAt(2);
            }



			// Each flag is enabled either from a firmware threshold or when the ID contains "02"
			// or "003".
			if(firmware>=45574 || moduleID.IndexOf("02")>=0 || moduleID.IndexOf("003")>=0) 
			{
				supportParity=true;
			}
			if(firmware>=45825 || moduleID.IndexOf("02")>=0 || moduleID.IndexOf("003")>=0) 
			{ 
				supportDelay=true;
			}

			if(firmware>=209 || moduleID.IndexOf("02")>=0 || moduleID.IndexOf("003")>=0) 
			{ 
				supportModbusEngineer=true; 
            }
            
			// Under protocol 0 with "17" in the ID, delay follows the firmware threshold except
			// for the single value 49412, and 7017A5 always gets delay under either protocol.
			if(gIO.useProtocol<1 && moduleID.IndexOf("17")>=0)
			{
				if(firmware>=45825) supportDelay=true;
				if(firmware==49412) supportDelay=false;
				if(moduleID=="7017A5") supportDelay = true;
			}
            else
            {
                if (moduleID == "7017A5") supportDelay = true;
            }
            // Substring(0, 2) needs an ID of at least two characters; tAD and XV models always get
            // parity and engineering-format support.
            if (moduleID.IndexOf("tAD") >= 0 || moduleID.Substring(0, 2) == "XV")
            {
                supportParity = true;
                supportModbusEngineer = true;
            
                if (moduleID.Substring(0, 2) == "ZT" || moduleID.Substring(0, 2) == "20")
                {
                    supportDelay = true;
                }
                
            }
				 
			// 7017HL gets no 60/50 Hz entries here; Load fills this combo with sample modes
			// instead.
			if(ID!="7017HL")
			{
				cboInputFilter.Items.Add("60Hz");
				cboInputFilter.Items.Add("50Hz");

			}
            
            // Index 0 or 1 matches FF bit 5, which LoadConfig reads and
            // cboFastMode_SelectedIndexChanged writes.
            cboFastMode.Items.Add("Normal Mode");
            cboFastMode.Items.Add("Fast Mode");

			// A plain "R" enables fast mode, but "RM" does not, so 7017R can select it and 7017RM
			// cannot.
			if( (ID.IndexOf("F")>=0)||((ID.IndexOf("R")>=0)&&(ID.IndexOf("RM")<0))|| (ID.IndexOf("A5")>=0) ||
                ID.IndexOf("87017")>=0||
				ID.IndexOf("002")>=0 ||ID.IndexOf("003") >= 0 ||
                ID == "7017HL" || ID.IndexOf("tAD") >= 0||ID=="XV308"||ID=="XV310"||ID=="M2017"
				)
			{
				cboFastMode.Enabled=true;
			}
			else
			{
				cboFastMode.Enabled=false;
			}

			// Per-channel models with a single-ended option; codes 7..13 fill indexes 0..6 (code 7
			// at index 0, code 13 at index 6) and index 7 holds 26.
			if((ID=="7017D")||(ID=="87017D")||(ID=="87017Z")||(ID=="7017Z"))
			{
				supportModuleTypeCode=false;
				supportChannelTypeCode=new byte[8];
				for(code=7;code<=13;code++)
				{
					supportChannelTypeCode[code-7]=code;
				}
				supportChannelTypeCode[7]=26;

				// The D-sub status is shown and polled only online and only for IDs containing
				// "D".
				if(!OfflineFlag)
				{
					if(ID.IndexOf("D")>=0)
				    {
					   hasDSub=true;
					   lbDSub.Visible=true;
					   txtDSub.Visible=true;
			       }
				}
				ckSingleEnded.Visible=true;
				lbSingleEnd.Visible=true;
				// 7017Z may switch its input mode offline as well; the D models may switch only
				// online.
				if(ID=="7017Z") 
				{ 
					ckSingleEnded.Enabled=true;
				}
				else 
				{
					if(!OfflineFlag)  ckSingleEnded.Enabled=true;
					else ckSingleEnded.Enabled=false;
				}
			
				// Read before AICtrl is built so gIO.module.aiCh already reflects the current
				// mode.
				if(!OfflineFlag) GetSingleMode();

				ioConfig=new ConfigCtrl(gIO,OfflineFlag,supportParity,supportDelay,supportModbusEngineer,supportModuleTypeCode);
				this.tbConfiguration.Controls.Add(ioConfig);

				ai=new AICtrl(gIO,OfflineFlag,true,supportChannelTypeCode,useChannelTypeCode);
				this.tbAI.Controls.Add(ai);
				

				ConfigTypeWDT(true,false);

				// Reallocated after AICtrl is constructed, sized to the channel count just read.
				useChannelTypeCode=new byte[AICh];
				// Needs ai, so it must stay after AICtrl is created.
				UpdateSingleEndedUI();
			}
			else if(ID=="ZT-2017" || ID == "ZT-2017C")
            {
                supportModuleTypeCode = false;
                if (ID == "ZT-2017")
                {
                    supportChannelTypeCode = new byte[8];
                    for (code = 7; code <= 13; code++)
                    {
                        supportChannelTypeCode[code - 7] = code;
                    }
                    supportChannelTypeCode[7] = 26;
                }
                else
                {
                    supportChannelTypeCode = new byte[3];
                    supportChannelTypeCode[0] = 7;
                    supportChannelTypeCode[1] = 13;
                    supportChannelTypeCode[2] = 26;
                }

                ioConfig = new ConfigCtrl(gIO, OfflineFlag, supportParity, supportDelay, supportModbusEngineer, supportModuleTypeCode);
                this.tbConfiguration.Controls.Add(ioConfig);

                ai = new AICtrl(gIO, OfflineFlag, true, supportChannelTypeCode, useChannelTypeCode);
                this.tbAI.Controls.Add(ai);

                ConfigTypeWDT(true, false);

                useChannelTypeCode = new byte[AICh];

                // The dip-switch control spans the configuration page height and sits at its right
                // edge; hasDipSW makes RunMonitor read it every pass.
                dipSW = new dipSwCtrl(gIO, OfflineFlag, tbConfiguration.Height, 12, Color.Red);
                tbConfiguration.Controls.Add(dipSW);
                dipSW.Left = tbConfiguration.Width - dipSW.Width;
                hasDipSW = true;
            }
            else if (ID == "M2017")
            {
                supportModuleTypeCode = false;
                // Same eight codes as the 7017Z group plus 29 at index 8.
                supportChannelTypeCode = new byte[9];
                for (code = 7; code <= 13; code++)
                {
                    supportChannelTypeCode[code - 7] = code;
                }
                supportChannelTypeCode[7] = 26;
                supportChannelTypeCode[8] = 29;

                ioConfig = new ConfigCtrl(gIO, OfflineFlag, supportParity, supportDelay, supportModbusEngineer, supportModuleTypeCode);
                this.tbConfiguration.Controls.Add(ioConfig);

                ai = new AICtrl(gIO, OfflineFlag, true, supportChannelTypeCode, useChannelTypeCode);
                this.tbAI.Controls.Add(ai);

                ConfigTypeWDT(true, false);

                useChannelTypeCode = new byte[AICh];
            }
            else if (ID == "7017HL")
            {
                supportModuleTypeCode = false;
                // Codes 0..7 fill indexes 0..7 and 26 goes in index 8.
                supportChannelTypeCode = new byte[9];
                for (code = 0; code < 8; code++)
                {
                    supportChannelTypeCode[code] = code;
                }
                supportChannelTypeCode[8]=26;
                ioConfig = new ConfigCtrl(gIO, OfflineFlag, supportParity, supportDelay, supportModbusEngineer, supportModuleTypeCode);
                this.tbConfiguration.Controls.Add(ioConfig);
                tabAI.TabPages[0].Controls.Add(ioConfig);

                ai = new AICtrl(gIO, OfflineFlag, true, supportChannelTypeCode, useChannelTypeCode);
                this.tbAI.Controls.Add(ai);

                ConfigTypeWDT(true, false);

                // Each RemoveAt(2) removes whatever page is at index 2 after the earlier removals,
                // so three calls drop the three pages that follow Configuration and AI.
                tabAI.TabPages.RemoveAt(2);
                tabAI.TabPages.RemoveAt(2);
                tabAI.TabPages.RemoveAt(2);

                useChannelTypeCode=new byte[AICh];
            }
            else if (ID=="7002"||ID=="2002")
            {
                supportModbusEngineer = true;
                supportModuleTypeCode = false;
                supportChannelTypeCode = new byte[8];
                for (code = 7; code <= 13; code++)
                {
                    supportChannelTypeCode[code - 7] = code;
                }
                supportChannelTypeCode[7] = 26;
                // Set on the shared module state before ConfigCtrl is constructed.
                gIO.module.hasDIActive = true;
                ioConfig = new ConfigCtrl(gIO, OfflineFlag, supportParity, supportDelay, supportModbusEngineer, supportModuleTypeCode);
                this.tbConfiguration.Controls.Add(ioConfig);

                ai = new AICtrl(gIO, OfflineFlag, true, supportChannelTypeCode, useChannelTypeCode);
                this.tbAI.Controls.Add(ai);
                this.tbAI.Text = "AI/DO Alarm";
                this.removeTab(tabAlarm);
                ConfigTypeWDT(true,true);
                this.tabWDT.Controls.Add(wdt);

                hasDI = true;
                di = new DICtrl(gIO, OfflineFlag);
                this.tbDI.Controls.Add(di);
                // DI, DI latch and counter controls are stacked down the DI tab, each 10 pixels
                // below the one above.
                di.Location =new System.Drawing.Point(20, 5);

                hasDILatch = true;
                diLatch = new DILatchCtrl(gIO, OfflineFlag);
                this.tbDI.Controls.Add(diLatch);
                diLatch.Location = new System.Drawing.Point(di.Left, di.Top + di.Height + 10);

                hasCnt=true;
                diCnt = new DICntCtrl(gIO, OfflineFlag, false);
                this.tbDI.Controls.Add(diCnt);
                diCnt.Location = new System.Drawing.Point(diLatch.Left, diLatch.Top + diLatch.Height + 10);

                aiAlarm = new aiAlarmCtrl(gIO, OfflineFlag, useChannelTypeCode);
                // The AI alarm panel overlaps the right edge of the AI control by 10 pixels; ai
                // moves down 20 pixels afterwards, so aiAlarm keeps the old Top.
                aiAlarm.Location = new System.Drawing.Point(ai.Left +ai.Width - 10, ai.Top-5);
                this.tbAI.Controls.Add(aiAlarm);
                ai.Top = ai.Top + 20;

                doAlarm = new DOAlarmCtrl(gIO, OfflineFlag, DOCh);
                this.tbAI.Controls.Add(doAlarm);
                doAlarm.Location = new System.Drawing.Point(ai.Left,
                    ai.Top+ai.Height);
            }
            else if ((ID=="87002")||(ID=="tAD4P2C2"))
            {
                if (ID == "tAD4P2C2") supportModbusEngineer = true;
                cboInputFilter.Visible = false;
                lbFilter.Visible = false;

                
                supportModuleTypeCode = false;
                supportChannelTypeCode = new byte[8];
                for (code = 5; code <= 10; code++)
                {
                    supportChannelTypeCode[code - 5] = code;
                }
                supportChannelTypeCode[6] = 13;
                supportChannelTypeCode[7] = 26;
                gIO.module.hasDIActive = true;
                ioConfig = new ConfigCtrl(gIO, OfflineFlag, supportParity, supportDelay, supportModbusEngineer, supportModuleTypeCode);
                this.tbConfiguration.Controls.Add(ioConfig);

                ai = new AICtrl(gIO, OfflineFlag, true, supportChannelTypeCode, useChannelTypeCode);
                this.tbAI.Controls.Add(ai);
                this.tbAI.Text = "AI/DO Alarm";
                this.removeTab(tabAlarm);
                ConfigTypeWDT(true,true);
                this.tabWDT.Controls.Add(wdt);

                hasDI = true;
                di = new DICtrl(gIO, OfflineFlag);
                this.tbDI.Controls.Add(di);
                di.Location = new System.Drawing.Point(20, 10);

                hasDILatch = true;
                diLatch = new DILatchCtrl(gIO, OfflineFlag);
                this.tbDI.Controls.Add(diLatch);
                diLatch.Location = new System.Drawing.Point(di.Left, di.Top + di.Height);

                hasCnt = true;
                diCnt = new DICntCtrl(gIO, OfflineFlag, false);
                this.tbDI.Controls.Add(diCnt);
                diCnt.Location = new System.Drawing.Point(diLatch.Left, diLatch.Top + diLatch.Height);

                aiAlarm = new aiAlarmCtrl(gIO, OfflineFlag, useChannelTypeCode);
                aiAlarm.Location = new System.Drawing.Point(ai.Left + ai.Width - 10, ai.Top - 5);
                this.tbAI.Controls.Add(aiAlarm);
                ai.Top = ai.Top + 20;

                doAlarm = new DOAlarmCtrl(gIO, OfflineFlag, DOCh);
                this.tbAI.Controls.Add(doAlarm);
                // For tAD4P2C2 the DO panel goes under the AI control; for 87002 it goes under the
                // AI alarm panel.
                if (ID == "tAD4P2C2")
                {
                    doAlarm.Location = new System.Drawing.Point(ai.Left,
                    ai.Top + ai.Height + 5);
                }
                else
                {
                    doAlarm.Location = new System.Drawing.Point(ai.Left,
                    aiAlarm.Top + aiAlarm.Height + 5);
                }
			}
			else if((ID=="87003")||(ID=="7003"))
			{

                // 7003 supports engineering format and 87003 does not; both show the 60/50 Hz
                // filter.
                if (ID == "7003") supportModbusEngineer = true;
                else supportModbusEngineer = false;
                cboInputFilter.Visible = true;
                lbFilter.Visible = true;

				supportModuleTypeCode=false;
				supportChannelTypeCode=new byte[8];
				for(code=7;code<=13;code++)
				{
					supportChannelTypeCode[code-7]=code;
				}
				supportChannelTypeCode[7]=26;

				ioConfig=new ConfigCtrl(gIO,OfflineFlag,supportParity,supportDelay,supportModbusEngineer,supportModuleTypeCode);
				this.tbConfiguration.Controls.Add(ioConfig);

				ai=new AICtrl(gIO,OfflineFlag,true,supportChannelTypeCode,useChannelTypeCode);
				this.tbAI.Controls.Add(ai);

                aiAlarm = new aiAlarmCtrl(gIO, OfflineFlag, useChannelTypeCode);
                // These models keep the separate alarm tab, so the AI and DO alarm panels go there
                // instead of on the AI tab.
                this.tabAlarm.Controls.Add(aiAlarm);
                ai.Top = ai.Top + 20;

                doAlarm = new DOAlarmCtrl(gIO, OfflineFlag,DOCh);
                this.tabAlarm.Controls.Add(doAlarm);
                doAlarm.Location = new System.Drawing.Point(tabAlarm.Left,
                   aiAlarm.Top + aiAlarm.Height + 15);

				ConfigTypeWDT(true,true);
				this.tabWDT.Controls.Add(wdt);

			}
			else if(
				  (ID=="XV308") || (ID=="XV310")||
                  (ID == "XV307")|| (ID=="XV306"))
			{
                // XV models use the same code list as 87002 and have no filter row; no AI alarm
                // panel is created, which is why RunMonitor skips aiAlarm for IDs starting with
                // "XV".
                supportModbusEngineer = true;
                cboInputFilter.Visible = false;
                lbFilter.Visible = false;
                supportModuleTypeCode = false;
				supportChannelTypeCode=new byte[8];
				for(code=5;code<=10;code++)
				{
					supportChannelTypeCode[code-5]=code;
				}
				supportChannelTypeCode[6]=13;
				supportChannelTypeCode[7]=26;
                gIO.module.hasDIActive = true;
				ioConfig=new ConfigCtrl(gIO,OfflineFlag,supportParity,supportDelay,supportModbusEngineer,supportModuleTypeCode);
				this.tbConfiguration.Controls.Add(ioConfig);
                // XV307 has no AI control; hasAI false keeps RunMonitor and LoadVer away from the
                // null ai.
                if (ID == "XV307") { 
                    hasAI=false;
                }
                else
                {
                    ai = new AICtrl(gIO, OfflineFlag, true, supportChannelTypeCode, useChannelTypeCode);
                    this.tbAI.Controls.Add(ai);
                    this.tbAI.Text = "AI";
                    ai.Top = ai.Top + 20;
                }
				ConfigTypeWDT(true,false);

				hasDI=true;
				di=new DICtrl(gIO,OfflineFlag);
				this.tbDI.Controls.Add(di);
				di.Location=new Point(20,10);

				
				hasDILatch=true;
				diLatch=new DILatchCtrl(gIO,OfflineFlag);
				this.tbDI.Controls.Add(diLatch);
				diLatch.Location=new Point(di.Left,di.Top+di.Height);

				
				hasCnt=true;
				diCnt=new DICntCtrl(gIO,OfflineFlag,false);
				this.tbDI.Controls.Add(diCnt);
				diCnt.Location=new Point(diLatch.Left,diLatch.Top+diLatch.Height);

                doAlarm = new DOAlarmCtrl(gIO, OfflineFlag, DOCh);
                // The alarm tab holds only DO here, so it is relabelled.
                tabAlarm.Text = "DO";
                this.tabAlarm.Controls.Add(doAlarm);

                if (ID == "XV310" || ID == "XV307")
                {
                    hasAO = true;
                    supportAoChannelTypeCode = new byte[6];

                    // AO codes 0..5 fill indexes 0..5; multiTypeCode is still false at this point
                    // and is passed to AOCtrl as it stands.
                    for (code = 0; code < 6; code++)
                    {
                        supportAoChannelTypeCode[code] = code;
                    }
                    ao = new AOCtrl(gIO, OfflineFlag, multiTypeCode, supportAoChannelTypeCode);
                    this.tbAO.Controls.Add(ao);
                }

			}
			else if(moduleID.IndexOf("7012")>=0)
			{
				supportDelay=false;
				supportModuleTypeCode=true;
				supportChannelTypeCode=new byte[6];
				for(code=8;code<=13;code++)
				{
					supportChannelTypeCode[code-8]=code;
				}
				ioConfig=new ConfigCtrl(gIO,OfflineFlag,supportParity,supportDelay,supportModbusEngineer,supportModuleTypeCode);
				this.tbConfiguration.Controls.Add(ioConfig);
      
				ai=new AICtrl(gIO,OfflineFlag,false,supportChannelTypeCode,useChannelTypeCode);
				this.tbAI.Controls.Add(ai);

				// A one-element array preset to code 8 is handed to aiAlarm before RunMonitor
				// replaces useChannelTypeCode with live values.
				useChannelTypeCode=new byte[1];
				useChannelTypeCode[0]=8;

				aiAlarm=new aiAlarmCtrl(gIO,OfflineFlag,useChannelTypeCode);
				aiAlarm.Location= new System.Drawing.Point(ai.Left+ai.Width,0);
				
				// Tab index 1 is the AI page while it has not been removed; index 2 receives the
				// WDT control below.
				this.tabAI.TabPages[1].Controls.Add(aiAlarm);
        
				// The DO alarm panel is created for exactly one channel.
				doAlarm=new DOAlarmCtrl(gIO,OfflineFlag,1);
				doAlarm.Location=new System.Drawing.Point(ai.Left,aiAlarm.Top+aiAlarm.Height);
				this.tabAI.TabPages[1].Controls.Add(doAlarm);
				
				hasDI=true;
				di=new DICtrl(gIO,OfflineFlag);
				di.Location=new System.Drawing.Point(ai.Left,doAlarm.Height+doAlarm.Top+10);
				this.tbDI.Controls.Add(di);
				hasDILatch=false;
				hasCnt=true;
				diCnt=new DICntCtrl(gIO,OfflineFlag,false);
				this.tbDI.Controls.Add(diCnt);
				diCnt.Location=new System.Drawing.Point(di.Left+di.Width+10,di.Top);

				led=new LEDCtrl(gIO,OfflineFlag);
				led.Location=new Point(di.Left,di.Top+di.Height+10);
				this.tbAI.Controls.Add(led);

				ConfigTypeWDT(false,true);
                this.tabAI.TabPages[2].Controls.Add(wdt);


				for(int j=8;j<=13;j++)
				{
					// Each item reads "[" + two hex digits + "] " + range text, for example code
					// 10 gives "[0A] ..."; LoadConfig and btnSetting parse characters 1..2 back as
					// hex, so this prefix must be kept.
					cboTypeCode.Items.Add("["+Utility.Hex(j,2)+"] "+Var.gsRangeCode[j]);
				}
				

			}
            else if (moduleID.IndexOf("tAD")>=0)
            {
                if (ID != "tAD4P2C2")
                {
                    supportModuleTypeCode = true;
                    // Each tAD model gets its own module-wide code list, and the combo shows the
                    // same codes in the same order.
                    if (ID == "tAD5")
                    {
                        supportChannelTypeCode = new byte[4];
                        supportChannelTypeCode[0] = 5;
                        supportChannelTypeCode[1] = 8;
                        supportChannelTypeCode[2] = 9;
                        supportChannelTypeCode[3] = 10;
                        cboTypeCode.Items.Add("[" + Utility.Hex(5, 2) + "] " + Var.gsRangeCode[5]);
                        cboTypeCode.Items.Add("[" + Utility.Hex(8, 2) + "] " + Var.gsRangeCode[8]);
                        cboTypeCode.Items.Add("[" + Utility.Hex(9, 2) + "] " + Var.gsRangeCode[9]);
                        cboTypeCode.Items.Add("[" + Utility.Hex(10, 2) + "] " + Var.gsRangeCode[10]);
                    }
                    else if (ID == "tAD5C")
                    {
                        supportChannelTypeCode = new byte[3];
                        supportChannelTypeCode[0] = 7;
                        supportChannelTypeCode[1] = 13;
                        supportChannelTypeCode[2] = 26;
                        cboTypeCode.Items.Add("[" + Utility.Hex(7, 2) + "] " + Var.gsRangeCode[7]);
                        cboTypeCode.Items.Add("[" + Utility.Hex(13, 2) + "] " + Var.gsRangeCode[13]);
                        cboTypeCode.Items.Add("[" + Utility.Hex(26, 2) + "] " + Var.gsRangeCode[26]);
                    }
                    else if (ID == "tAD8")
                    {
                        supportChannelTypeCode = new byte[5];
                        supportChannelTypeCode[0] = 5;
                        supportChannelTypeCode[1] = 8;
                        supportChannelTypeCode[2] = 9;
                        supportChannelTypeCode[3] = 10;
                        supportChannelTypeCode[4] = 11;
                        cboTypeCode.Items.Add("[" + Utility.Hex(5, 2) + "] " + Var.gsRangeCode[5]);
                        cboTypeCode.Items.Add("[" + Utility.Hex(8, 2) + "] " + Var.gsRangeCode[8]);
                        cboTypeCode.Items.Add("[" + Utility.Hex(9, 2) + "] " + Var.gsRangeCode[9]);
                        cboTypeCode.Items.Add("[" + Utility.Hex(10, 2) + "] " + Var.gsRangeCode[10]);
                        cboTypeCode.Items.Add("[" + Utility.Hex(11, 2) + "] " + Var.gsRangeCode[11]);
                    }
                    else if (ID == "tAD8C")
                    {
                        supportChannelTypeCode[0] = 7;
                        supportChannelTypeCode[1] = 13;
                        supportChannelTypeCode[2] = 26;
                        cboTypeCode.Items.Add("[" + Utility.Hex(7, 2) + "] " + Var.gsRangeCode[7]);
                        cboTypeCode.Items.Add("[" + Utility.Hex(13, 2) + "] " + Var.gsRangeCode[13]);
                        cboTypeCode.Items.Add("[" + Utility.Hex(26, 2) + "] " + Var.gsRangeCode[26]);
                    }
                    ioConfig = new ConfigCtrl(gIO, OfflineFlag, supportParity, supportDelay, supportModbusEngineer, supportModuleTypeCode);
                    this.tbConfiguration.Controls.Add(ioConfig);

                    ai = new AICtrl(gIO, OfflineFlag, false, supportChannelTypeCode, useChannelTypeCode);
                    this.tbAI.Controls.Add(ai);
                    ConfigTypeWDT(false, false);

                    // As for 7017HL, these three removals drop the pages that follow Configuration
                    // and AI.
                    tabAI.TabPages.RemoveAt(2);
                    tabAI.TabPages.RemoveAt(2);
                    tabAI.TabPages.RemoveAt(2);

                    useChannelTypeCode = new byte[AICh];
                }
            }
            else
            {
            // 7017R from firmware 45833 on has per-channel codes but keeps the module combo; the
            // extra 255 entry lets the combo match gIO.TT when it is 0xFF, the value RunMonitor
            // checks for when channels hold differing codes.
            if (firmware >= 45833 && ID == "7017R")
            {
                supportModuleTypeCode = false;
                supportChannelTypeCode = new byte[8];
                for (code = 7; code <= 13; code++)
                {
                    supportChannelTypeCode[code - 7] = code;
                    cboTypeCode.Items.Add("[" + Utility.Hex(code, 2) + "] " + Var.gsRangeCode[code]);
                }
                supportChannelTypeCode[7] = 26;
                cboTypeCode.Items.Add("[" + Utility.Hex(26, 2) + "] " + Var.gsRangeCode[26]);
                cboTypeCode.Items.Add("[" + Utility.Hex(255, 2) + "] " + Var.gsRangeCode[255]);
                // Passes hasWDT as it currently stands, so the WDT state is left unchanged.
                ConfigTypeWDT(true, hasWDT);
                ai = new AICtrl(gIO, OfflineFlag, true, supportChannelTypeCode, useChannelTypeCode);
                this.tbAI.Controls.Add(ai);

            }
            else if (ID == "7017RM")
            {
                supportModuleTypeCode = false;
                supportChannelTypeCode = new byte[5];
                // 7017RM labels codes 8..12 from gRMSRangeCode instead of gsRangeCode.
                for (code = 8; code <= 12; code++)
                {
                    supportChannelTypeCode[code - 8] = code;
                    cboTypeCode.Items.Add("[" + Utility.Hex(code, 2) + "] " + Var.gRMSRangeCode[code]);
                }
                cboTypeCode.Items.Add("[" + Utility.Hex(255, 2) + "] " + Var.gsRangeCode[255]);
                ConfigTypeWDT(true, hasWDT);
                ai = new AICtrl(gIO, OfflineFlag, true, supportChannelTypeCode, useChannelTypeCode);
                this.tbAI.Controls.Add(ai);
            }
			else
			{				
				// Module-wide type code; the first test that matches picks the list, and firmware
				// 0 counts as new firmware for the "C" and "ML"/"E5" models.
				supportModuleTypeCode=true;
                if (moduleID.IndexOf("C") >= 0)
                {
                    if ((Firmware >= 45570) || (Firmware == 0))
                    {
                        supportChannelTypeCode = new byte[3];
                        supportChannelTypeCode[0] = 7;
                        supportChannelTypeCode[1] = 13;
                        supportChannelTypeCode[2] = 26;
                        cboTypeCode.Items.Add("[" + Utility.Hex(7, 2) + "] " + Var.gsRangeCode[7]);
                        cboTypeCode.Items.Add("[" + Utility.Hex(13, 2) + "] " + Var.gsRangeCode[13]);
                        cboTypeCode.Items.Add("[" + Utility.Hex(26, 2) + "] " + Var.gsRangeCode[26]);
                    }
                    else
                    {
                        supportChannelTypeCode = new byte[1];
                        supportChannelTypeCode[0] = 13;
                        cboTypeCode.Items.Add("[" + Utility.Hex(13, 2) + "] " + Var.gsRangeCode[13]);
                    }
                }
                else if ((moduleID.IndexOf("ML") >= 0) || (moduleID.IndexOf("E5") >= 0))
                {
                    if ((Firmware >= 45320) || (Firmware == 0))
                	{
                        supportChannelTypeCode = new byte[2];
                        supportChannelTypeCode[0] = 8;
                        supportChannelTypeCode[1] = 27;
                        cboTypeCode.Items.Add("[" + Utility.Hex(8, 2) + "] " + Var.gsRangeCode[8]);
                        cboTypeCode.Items.Add("[" + Utility.Hex(27, 2) + "] " + Var.gsRangeCode[27]);
                	}
                    else
                    {
                        supportChannelTypeCode = new byte[2];
                        supportChannelTypeCode[0] = 27;
                        supportChannelTypeCode[1] = 28;
                        for (code = 27; code <= 28; code++)
                        {
                            cboTypeCode.Items.Add("[" + Utility.Hex(code, 2) + "] " + Var.gsRangeCode[code]);
                        }
                    }
                }
                else if (ID.IndexOf("A5") >= 0)
                {
                    supportChannelTypeCode = new byte[2];
                    supportChannelTypeCode[0] = 27;
                    supportChannelTypeCode[1] = 28;
                    for (code = 27; code <= 28; code++)
                    {
                        cboTypeCode.Items.Add("[" + Utility.Hex(code, 2) + "] " + Var.gsRangeCode[code]);
                    }
                }
                else if (ID == "87017R" && Firmware>=62208)
                {
					supportDelay=false;
					supportChannelTypeCode=new byte[9];
					for(code=7;code<=13;code++)
					{
						supportChannelTypeCode[code-7]=code;
					}
					supportChannelTypeCode[7]=26;
					supportChannelTypeCode[8]=29;

					for(code=7;code<=13;code++)
					{
						cboTypeCode.Items.Add("["+Utility.Hex(code,2)+"] "+Var.gsRangeCode[code]);
					}
					cboTypeCode.Items.Add("["+Utility.Hex(26,2)+"] "+Var.gsRangeCode[26]);
					cboTypeCode.Items.Add("["+Utility.Hex(29,2)+"] "+Var.gsRangeCode[29]);

                }
                else if (ID=="87017R"&&Firmware<61440&&Firmware>=45570)
                {
						supportChannelTypeCode=new byte[8];
						for(code=7;code<=13;code++)
						{
							supportChannelTypeCode[code-7]=code;
						}
						supportChannelTypeCode[7]=26;

						for(code=7;code<=13;code++)
						{
							cboTypeCode.Items.Add("["+Utility.Hex(code,2)+"] "+Var.gsRangeCode[code]);
						}
						cboTypeCode.Items.Add("["+Utility.Hex(26,2)+"] "+Var.gsRangeCode[26]);
                }
                     
                             
                else if (Firmware>=45570)
                {
						supportChannelTypeCode=new byte[8];
						for(code=7;code<=13;code++)
						{
							supportChannelTypeCode[code-7]=code;
						}
						supportChannelTypeCode[7]=26;

						for(code=7;code<=13;code++)
						{
							cboTypeCode.Items.Add("["+Utility.Hex(code,2)+"] "+Var.gsRangeCode[code]);
						}
									
						cboTypeCode.Items.Add("["+Utility.Hex(26,2)+"] "+Var.gsRangeCode[26]);
				}
                else
                {
                    // Older firmware gets codes 8..13 only.
                    supportChannelTypeCode = new byte[6];
                    for (code = 8; code <= 13; code++)
                    {
                        supportChannelTypeCode[code - 8] = code;
                    }

                    for (code = 8; code <= 13; code++)
                    {
                        cboTypeCode.Items.Add("[" + Utility.Hex(code, 2) + "] " + Var.gsRangeCode[code]);
                    }
                }
                // Only 7017 from firmware 49412 on shows the timeout check; LoadConfig reads FF
                // bit 4 under the same condition.
                if (ID == "7017" && Firmware >= 49412)
                {
                    ckSoftWDT.Visible = true;
                }
                ConfigTypeWDT(false, false);
				ai=new AICtrl(gIO,OfflineFlag,false,supportChannelTypeCode,useChannelTypeCode);
				this.tbAI.Controls.Add(ai);
			}

            // Set after AICtrl is built, so ConfigCtrl sees module type-code support while these
            // models still take per-channel codes.
            if (ID == "7017R" || ID == "7017RM") supportModuleTypeCode = true;

			// ConfigCtrl for every model in this fallback group is created here, after its code
			// list has been chosen.
			ioConfig=new ConfigCtrl(gIO,OfflineFlag,supportParity,supportDelay,supportModbusEngineer,supportModuleTypeCode);
			this.tbConfiguration.Controls.Add(ioConfig);
      
			// Sized to the channel count; RunMonitor later replaces it with ai.UpdateAI.
			useChannelTypeCode=new byte[AICh];

			}


			#endregion
			


			// Under traditional DCON the three formats appear in index order, so the combo index
			// equals the FF low bits, for example index 2 for FF low bits 10b.
			if(gIO.useProtocol==COMM_PROTOCOL.Traditional_DCON)
			{
				for(code=0;code<3;code++)
				{
					cboDataFormat.Items.Add(Var.formatString[code]);
				}
			}
			else
			{
                // Modbus models that support engineering format get it first (index 0) and
                // formatString[0] second (index 1), matching LoadConfig and
                // cboDataFormat_SelectedIndexChanged.
                if (Firmware >= 45577 || ID == "7002" || ID == "7003" || ID == "87002" || ID == "2002" || ID == "7017HL" || ID.IndexOf("tAD") >= 0 || ID.Substring(0, 2) == "XV"||ID.IndexOf("ZT")>=0)
                {
					supportModbusEngineer=true;
					cboDataFormat.Items.Add(Var.formatString[2]);
					cboDataFormat.Items.Add(Var.formatString[0]);
                }
                else
                {
					cboDataFormat.Items.Add(Var.formatString[2]);
                }
			}

            // Remote or slot-located modules, unless ru87K is set, get a comment control placed
            // above the Set button, and the button is widened to match and relabelled.
            if ((gIO.isRemote || gIO.slotLocate >= 0)&&(gIO.module.ru87K==false))
            {
                this.iniCtrl=new iniComment(gIO);
                this.tbConfiguration.Controls.Add(iniCtrl);
                iniCtrl.Location=new Point(btnSetting.Left,btnSetting.Top-btnSetting.Height-10);
                btnSetting.Width=iniCtrl.Width;
                btnSetting.Text="Write Configurations to I/O Module";
            }

			// The event log tab is shown only when ifDebug is non-zero; events are still added to
			// lstEvent when it is hidden.
			if(gIO.ifDebug==0)
			{
				removeTab(tbEvent);
			}

			// A module that configures itself, when online, leaves only monitoring enabled.
			if(gIO.module.autoConfig && !gIO.isOffline)
			{
				cboFastMode.Enabled=false;
				cboDataFormat.Enabled=false;
				cboTypeCode.Enabled=false;
				cboDataFormat.Enabled=false;
				btnSetting.Enabled=false;
				ckSoftWDT.Enabled=false;
				cboInputFilter.Enabled=false;
			}
		}
		/// <summary>
		/// Finds the page by Name and removes it by index; if no page matches, the index equals the
		/// page count and RemoveAt throws.
		/// </summary>
		private void removeTab(TabPage tb)
		{
			int i=0;
			foreach(TabPage tp in this.tabAI.TabPages)
			{
				if(tp.Name==tb.Name)
					break;
				i++;
			}
			this.tabAI.TabPages.RemoveAt(i);
		}
		/// <summary>
		/// Pops up only while the form is activated; before then and after closing, exceptions
		/// raised through EventCenter show nothing here.
		/// </summary>
		private void OnExceptionMessage(string exceptionSource, string msg)
		{
			if(activated) 
			{
				MessageBox.Show(exceptionSource, msg);
			}
		}

		/// <summary>
		/// Handles configuration events from the child controls; nothing happens before the first
		/// activation.
		/// </summary>
		private void OnConfigEvent(int grade,string title, string message)
		{
			
			if(frmActivated)
			{
				switch(grade)
				{
					case (int)ConfigGrade.normalConfigOK://event
					case (int)ConfigGrade.pollingError://special AI
						// With logging on, only successful commands go into the event list;
						// polling errors update the status bar only.
						if (ckLogOption.Checked)
						{
							if (grade == (int)ConfigGrade.normalConfigOK) lstEvent.Items.Add(title + "==>" + message);
						}
						statusBar.Text=title+"==>"+ message;

						// A successful GET of INPUT_RANGE on 7017R or 7017RM re-reads TT/FF and
						// refreshes the combos; the title must have at least four ':'-separated
						// fields, the fourth at least three characters long.
						if(((ID=="7017R")&&(Firmware>=45833)) || (ID == "7017RM"))
						{
							byte tt=0;
							byte ff=0;
							string[] eventSplit=title.Split(':');
							if((eventSplit[3].Substring(0,3)=="GET")&&(eventSplit[3].IndexOf("INPUT_RANGE")>=0))
							{
								ioConfig.GetConfig(ref tt,ref ff);
								LoadConfig(gIO);
							}
						}
						break;
					case (int)ConfigGrade.normalConfigError: //pop warning
						MessageBox.Show(message,title);
						lstEvent.Items.Add(title + "==>" + message);
						break;
					// A successful change of communication settings ends the polling loop and
					// closes the dialog.
					case (int)ConfigGrade.communicationConfigOK:
						if (ckLogOption.Checked) lstEvent.Items.Add(title + "==>" + message);
						MessageBox.Show(Var.communicationConfigInfo,message);
						runFlag=false;
						this.Close();
						break;
					case (int)ConfigGrade.communicationConfigError:
						lstEvent.Items.Add(title + "==>" + message);
						MessageBox.Show(Var.communicationConfigError,message);
						break;
					case (int)ConfigGrade.possibleInitConfig:
						MessageBox.Show(Var.possibleInitConfigInfo,title);
						lstEvent.Items.Add(title + "==>" + message);
						break;
				}
				// Lets pending window messages run, since this handler can be raised from inside
				// the RunMonitor loop on the UI thread.
				Application.DoEvents();
			}
		}

		

		/// <summary>
		/// Copies gIO's TT/FF into the combos; when called after activation, each SelectedIndex
		/// that changes fires its handler, which writes the same bits back through ioConfig.
		/// </summary>
		private void LoadConfig(CIO io)
		{
			bool ifFind=false;
			gIO=io;
			int protocol=0;
			
            if (gIO.isRemote) protocol = gIO.remoteProtocol;
            else protocol = gIO.useProtocol;

            // For example with FF low bits 10b: protocol 0 selects index 2; Modbus selects index 0
            // (engineering); with low bits 00 Modbus selects index 1.
            if (protocol < 1)
            {
                this.cboDataFormat.SelectedIndex = gIO.FF & 0x03;
            }
            else
            {
                if ((gIO.FF & 0x03) == 0) this.cboDataFormat.SelectedIndex = 1;
                else this.cboDataFormat.SelectedIndex = 0;
            }

			useDataFormat=(short)(gIO.FF & 0x03);
			// FF 0x22 gives (0x20 >> 5) = 1, selecting Fast Mode; bit 7 drives the filter combo
			// below the same way.
			cboFastMode.SelectedIndex=(gIO.FF & 0x20)>>5;

			// These models have no filter entries to select.
			if( (ID!="87002")&&(ID!="tAD4P2C2") && (ID!="XV308") && (ID!="XV310"))
			{
				cboInputFilter.SelectedIndex=(gIO.FF & 0x80)>>7;
			}

			if(ID=="7017" && Firmware>=49412)// for firmware 49412 support SoftWDT
			{
				if((gIO.FF&0x10)>0) 
					ckSoftWDT.Checked=true;
				else 
					ckSoftWDT.Checked=false;
			}

			// The combo is matched only where it is in use; the hex in each item label is compared
			// with TT, and the match is also stored in useChannelTypeCode[0], which needs a
			// non-empty array.
			if(!((multiTypeCode) && (ID!="7017R")&&(ID!="7017RM")))
			{
				string s;
				for(int i=0; i<cboTypeCode.Items.Count;i++)
				{
					s=(string)cboTypeCode.Items[i];
					if(Convert.ToByte(s.Substring(1,2),16)==gIO.TT)
					{
						useChannelTypeCode[0]=(byte)gIO.TT;
						cboTypeCode.SelectedIndex=i;
						ifFind=true;
					}
				}
				// No matching entry leaves the previous selection in place and only warns.
				if(ifFind==false) MessageBox.Show(gIO.module.ID + "has not type " + String.Format("{0:X2}h",gIO.TT),"Error");
			}
		}

		/// <summary>
		/// Runs after construction and before the first Activated.
		/// </summary>
		private void frmAI_VC_Load(object sender, System.EventArgs e)
		{
			try
			{
				activated=false;

				// On 7017HL the filter combo becomes a second sample-mode selector for channels
				// 4..7, and the fast-mode label covers channels 0..3.
				if(ID=="7017HL")
				{
					lbFilter.Text="Mode CH:4~7";
					cboInputFilter.Items.Clear();
					cboInputFilter.Items.Add("Normal Mode");
					cboInputFilter.Items.Add("Fast Mode");
					lbFastMode.Text="Mode Ch:0~3";

				}
				// Reads the module configuration into useTT/useFF and gIO before LoadConfig shows
				// it.
				this.ioConfig.GetConfig(ref useTT,ref useFF);

				LoadConfig(gIO);
        
				LoadVer();

				System.Threading.Thread.Sleep(100);

			}
			catch(Exception ex)
			{
				EventCenter.Raise(ex.Message,"Exception at Form Load");
			}

            // The firmware value is shown as four hex digits, for example 45833 as "B309".
            if (gIO.isRemote) this.Text = gIO.module.Aliases + " Firmware[" + String.Format("{0:X4}", Firmware) + "] [Offline Configuration]";
            else
            {
                if (gIO.isOffline && !gIO.isRemote) this.Text = gIO.module.Aliases + " [Offline Configuration]";
                else this.Text =gIO.module.Aliases+" Firmware[" + String.Format("{0:X4}", Firmware) + "]";
            }

            tabAI.SelectedIndex = 0;
            // Tells EventCenter which module this window serves and its window handle.
            EventCenter.ActivatedEvent(ID, this.Handle);
        }
		/// <summary>
		/// Lists the versions of this assembly and of each child control that exists; ioConfig must
		/// already exist.
		/// </summary>
		private void LoadVer()
		{
			lstAbout.Items.Add(assemName+".dll Version :"+assemVer);
			lstAbout.Items.Add(IOModule.assemName+".dll Version :"+IOModule.assemVer);

			lstAbout.Items.Add(Utility.assemName+".dll Version :"+Utility.assemVer);
			lstAbout.Items.Add(Protocol.assemName+".dll Version :"+Protocol.assemVer);

			lstAbout.Items.Add(ioConfig.assemName+".dll Version :"+ioConfig.assemVer);
			if(hasAI) lstAbout.Items.Add(ai.assemName+".dll Version :"+ai.assemVer);

			// hasWDT is true only for models that also create aiAlarm and doAlarm.
			if( hasWDT)
			{
				lstAbout.Items.Add(aiAlarm.assemName+".dll Version :"+aiAlarm.assemVer);
				lstAbout.Items.Add(wdt.assemName+".dll Version :"+wdt.assemVer);
				lstAbout.Items.Add(doAlarm.assemName+".dll Version :"+doAlarm.assemVer);
			}

			if(hasAO)
				lstAbout.Items.Add(ao.assemName+".dll Version :"+ao.assemVer);

			if(hasDI)
			{
				lstAbout.Items.Add(di.assemName+".dll Version :"+di.assemVer);
				if(hasCnt) lstAbout.Items.Add(diCnt.assemName+".dll Version :"+diCnt.assemVer);
				if(hasDILatch) lstAbout.Items.Add(diLatch.assemName+".dll Version :"+diLatch.assemVer);
			}

			// Only modules whose ID ends in "D" and that have an LED panel (the 7012 models) have it
			// listed here.
			if(gIO.module.ID.Substring(ID.Length-1,1)=="D" && led!=null) lstAbout.Items.Add(led.assemName+".dll Version :"+led.assemVer);
            // Same condition under which ConfigID created iniCtrl, except that slot-located
            // modules are not included.
            if (gIO.isRemote && gIO.module.ru87K==false) 
                lstAbout.Items.Add(iniCtrl.assemName + ".dll Version :" + iniCtrl.assemVer);
		}

		/// <summary>
		/// Records the per-channel and WDT flags and creates the WDT control without placing it;
		/// callers add it to a tab page themselves.
		/// </summary>
		private void ConfigTypeWDT(bool  multitype,bool ifWdt)
		{
			multiTypeCode=multitype;	
			hasWDT=ifWdt;
			// 7017R and 7017RM keep the module combo even with per-channel codes.
			if (multitype && ID != "7017R" && ID != "7017RM")
			{
				cboTypeCode.Visible = false;
				lbTypeCode.Visible = false;
			}

			if(ifWdt)
			{
				wdt=new WDTCtrl(gIO,OfflineFlag);
			}
		}

		public int Firmware
		{
			// Converted from the raw module firmware on every read.
			get{return Utility.ToFirmware(gIO.module.Firmware);}
		}
		public string ID
		{
			get{return gIO.module.ID;}
		}
		public short DOCh
		{
			get{return gIO.module.doCh;}
		}
		public short DICh
		{
			get{return gIO.module.diCh;}
		}
		public short AICh
		{
			get{return gIO.module.aiCh;}
		}
		public short CommunicationInterface
		{
			get{return gIO.useInterface;}
		}
		public short Comport
		{
			get{return gIO.usePort;}
		}

		/// <summary>
		/// Stopping the flags lets a running RunMonitor loop exit on its next pass.
		/// </summary>
		private void frmAI_VC_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			runFlag=false;
			activated=false;
			frmActivated=false;
            
            
            // With protocol logging on and a Modbus-family protocol, the commands sent are saved
            // as ID_firmware.csv in the log folder, for example "7017R_B309.csv".
            if(Utility.LogProtocol)
            {
                if (gIO.useProtocol>0)
                {
                    gIO.SaveServiceCmd(Document.logPath, ID + "_" + Firmware.ToString("X4") + ".csv",ID);
                    ModTable.UpdateModbusRegisterSupportModuleList();
                }
            }
            

		}

		/// <summary>
		/// Only the first activation starts monitoring; later activations do nothing.
		/// </summary>
		private void frmAI_VC_Activated(object sender, System.EventArgs e)
		{
			if(!frmActivated)
			{
				frmActivated=true;
				runFlag=true;
				activated=true;
				 
				try
				{
					// Blocks here until runFlag is cleared, because the loop runs on the UI thread
					// and pumps messages itself.
					this.RunMonitor();

                
					// Unsubscribed only after the loop returns, so events keep arriving while the
					// dialog is monitoring.
					EventCenter.doConfigEvent -= new EventCenter.ConfigEventHandler(OnConfigEvent);
					EventCenter.ExceptionEvent -= new EventCenter.ExceptionHandler(OnExceptionMessage);
                    EventCenter.ProtocolChangedEvent -= new EventCenter.ProtocolChangedHandler(OnProtocolChanged);
				}
				catch(Exception )
				{
                  
					// An exception stops monitoring without closing the form.
					runFlag=false;
				}
			}

		}
		/// <summary>
		/// Polls every child control in turn until runFlag is false; step records the stage in
		/// progress so an exception message can name it.
		/// </summary>
		private void RunMonitor()
		{
            int step = 0;
			bool mixedTypeCodes=false;

            bool hasChanged=false;
            byte use_tt = 0;
            byte use_ff = 0;
            // Starts as zeros, one per DO channel; each pass gives doAlarm the values the AI alarm
            // panel returned on the previous pass.
            short[] alarmValues=new short[DOCh];
			while(runFlag)
			{
				try
				{
                    if (hasDipSW)
                    {
                        step = 0;
                        this.dipSW.UpdateDipSwich(dipArray, ref hardwareAddress, ref hardwareConfig, ref hardwareFormat, ref hardwareTypeCode,ref hasChanged);
                        step = 1;
                        // On Z and LC models a software-config switch overrides the hardware
                        // setting, and any change to it counts as a dip-switch change.
                        if (gIO.module.ID.Substring(0, 1) == "Z" || gIO.module.ID.Substring(0, 2) == "LC")
                        {
                            step = 4;
                            enableSoftwareConfig=this.ioConfig.UpdateZTSoftwareConfig(dipArray);
                            if(enableSoftwareConfig!=preSoftwareFlag)
                            {
                                hasChanged=true;
                                preSoftwareFlag=enableSoftwareConfig;
                            }
                            hardwareConfig=!enableSoftwareConfig;
                        }

                        // Hardware configuration takes the format straight from the switches;
                        // otherwise the configuration is re-read from the module only when
                        // something changed.
                        if (this.hardwareConfig)
                        {
                            gIO.FF = (byte)hardwareFormat;
                            // Same index mapping as LoadConfig: protocol 0 uses the FF low bits as
                            // the index, Modbus shows engineering at index 0 and raw at index 1.
                            if (gIO.useProtocol < 1)
                            {
                                this.cboDataFormat.SelectedIndex = gIO.FF & 0x03;
                            }
                            else
                            {
                                if ((gIO.FF & 0x03) == 0) this.cboDataFormat.SelectedIndex = 1;
                                else this.cboDataFormat.SelectedIndex = 0;
                            }
                        }
                        else
                        {
                            if (hasChanged)
                            {
                                step = 2;
                                ioConfig.GetConfig(ref use_tt, ref use_ff);
                                step = 3;
                                gIO.TT = use_tt;
                                gIO.FF = use_ff;

                                if (gIO.useProtocol < 1)
                                {
                                    this.cboDataFormat.SelectedIndex = gIO.FF & 0x03;
                                }
                                else
                                {
                                    if ((gIO.FF & 0x03) == 0) this.cboDataFormat.SelectedIndex = 1;
                                    else this.cboDataFormat.SelectedIndex = 0;
                                }
                            }
                        }

                        if (AICh > 0)
                        {
                            useDataFormat = (short)(gIO.FF & 0x03);
                            step = 4;
                            // The format combo is editable only while the configuration comes from
                            // software.
                            if (this.hardwareConfig) this.cboDataFormat.Enabled = false;
                            else this.cboDataFormat.Enabled = true;
                            ai.UpdateZTDipswitchConfig(false, hardwareAddress, hardwareConfig, hardwareTypeCode,hasChanged);
                            step = 5;

                        }
                    }

					step=3;
					if(hasAI)
					{
                        // Refreshed every pass; the AI alarm panel and the 7017R/RM check below
                        // use this latest copy.
                        useChannelTypeCode=ai.UpdateAI();
                        // For example channel codes {8, 8, 9, ...} count as mixed; mixed codes
                        // with TT not 0xFF, or uniform codes with TT 0xFF, make the module
                        // configuration be re-read so the combo follows.
                        if ((ID == "7017R" && Firmware >= 45833) || ID == "7017RM")
                        {
                            mixedTypeCodes = false;
                            byte firstTT = useChannelTypeCode[0];
                            for (int i = 1; i < gIO.module.aiCh; i++)
                            {
                                if (useChannelTypeCode[i] != firstTT)
                                {
                                    mixedTypeCodes = true;
                                    break;
                                }

                            }

                            if (mixedTypeCodes && gIO.TT != 0XFF)
                            {
                                ioConfig.GetConfig(ref use_tt, ref use_ff);
                                mixedTypeCodes = false;
                                LoadConfig(gIO);
                            }
                            if (!mixedTypeCodes && gIO.TT == 0XFF)
                            {
                                ioConfig.GetConfig(ref use_tt, ref use_ff);
                                LoadConfig(gIO);
                            }

                        }
					}

					if(hasWDT)
					{
						step=0;
						wdt.UpdateWDT();
					}
					// Only models with DO channels reach the alarm panels, so doAlarm must exist
					// for them, and aiAlarm too unless the ID starts with "XV".
					if(gIO.module.doCh>0)
					{
						step=1;
						
						doAlarm.UpdateAlarmDO(alarmValues);

                        // XV models have no AI alarm panel, so alarmValues is not refreshed from one.
                        if (ID.Substring(0, 2) != "XV")
                        {
                            step = 2;
							alarmValues=aiAlarm.UpdateUseTypeCode(useChannelTypeCode);
							
                        }
						
						
					}
					

					// Short pause between the output and input halves of each pass.
					System.Threading.Thread.Sleep(5);
					
					if(hasDI)
					{
						short diSet=0;
						short ddiStart=0;
						short dioDEClr=0;
						
						step=4;
						// The three values are filled by ref from the DI control.
						di.UpdateAlarmDIO(ref diSet,ref ddiStart,ref dioDEClr);
						step=5;
						if(hasDILatch)
							diLatch.UpdateDILatch();
						step=6;
						if(hasCnt)
							diCnt.UpdateCnt();
					}

					step=7;
					if(hasDSub)
						GetDSubStatus();
					if(hasAO)
					{
						useAoChannelTypeCode=ao.UpdateAO();
					}
					// Keeps the window responsive and lets clicks such as Exit clear runFlag
					// between passes.
					Application.DoEvents();
				}
				catch(Exception ee)
				{
                    // Any exception names the step, ends the loop, and returns control to the
                    // Activated handler.
                    MessageBox.Show(ee.Message,"RunMonitor Exception happened at Step "+step.ToString());
                    Console.WriteLine(ee.Message);
					runFlag=false;
				}
			}
		}

		/// <summary>
		/// Writes the selected index as FF bit 7, only after activation, so the selections
		/// LoadConfig makes during Load write nothing.
		/// </summary>
		private void cboInputFilter_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if((frmActivated==false)||(activated==false)) return;

			byte mode=(byte)cboInputFilter.SelectedIndex;
			ioConfig.SetFFBit(7,mode);
		}

		/// <summary>
		/// Writes the selected index as FF bit 5 under the same activation guard.
		/// </summary>
		private void cboFastMode_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if((frmActivated==false)||(activated==false)) return;

			byte mode=(byte)cboFastMode.SelectedIndex;
			ioConfig.SetFFBit(5,mode);
		}

		/// <summary>
		/// Converts the combo index to data-format bits 0 and 1 of FF; remote modules use
		/// remoteProtocol, the others useProtocol.
		/// </summary>
		private void cboDataFormat_SelectedIndexChanged(object sender, System.EventArgs e)
		{
            byte mode;
			if(frmActivated && activated)
			{
				mode=0;
                if (gIO.isRemote)
                {
                    // Under Modbus, index 0 (engineering) maps to format 2 and index 1 (raw) to
                    // format 0.
                    if (gIO.remoteProtocol > 0)
                    {
                        switch (cboDataFormat.SelectedIndex)
                        {
                            case 0://Engineer
                                mode = 2;
                                break;
                            case 1://raw data
                                mode = 0;

                                break;
                        }
                    }
                    else mode = (byte)cboDataFormat.SelectedIndex;
                    // Format 2 sets bit 0 to 0 and bit 1 to 1, giving low bits 10b, which
                    // LoadConfig reads back as FF & 0x03 = 2.
                    switch (mode)
                    {
                        case 0:
                        case 1:
                            ioConfig.SetFFBit(0, mode);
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
                else
                {
                    if (gIO.useProtocol > 0)
                    {
                        switch (cboDataFormat.SelectedIndex)
                        {
                            case 0://Engineer
                                mode = 2;
                                break;
                            case 1://raw data
                                mode = 0;

                                break;
                        }
                    }
                    else mode = (byte)cboDataFormat.SelectedIndex;
                    // Under DCON the index is the format itself, for example index 1 sets bit 0
                    // and clears bit 1.
                    switch (mode)
                    {
                        case 0:
                        case 1:
                            ioConfig.SetFFBit(0, mode);
                            ioConfig.SetFFBit(1, 0);
                            break;
                        case 2:
                            ioConfig.SetFFBit(0, 0);
                            ioConfig.SetFFBit(1, 1);
                            break;

                    }
                }
			}


        }

		/// <summary>
		/// Writes the configuration with the selected type code; ttValue stays 0 when the module
		/// combo is not used.
		/// </summary>
		private void btnSetting_Click(object sender, System.EventArgs e)
		{
			byte ttValue=0;
			short rc=0;
			

			if(!((multiTypeCode) && (ID!="7017R")&&(ID!="7017RM")))
			{
				if(cboTypeCode.SelectedIndex<0)
				{
					MessageBox.Show("Please select a type code","Error");
					return;
				}
				string s=(string)cboTypeCode.Items[cboTypeCode.SelectedIndex];
				ttValue=Convert.ToByte(s.Substring(1,2),16);
			}
			// A failed write stops monitoring and closes the dialog.
			rc=ioConfig.UpdateModuleConfig(ttValue);
			
			if(rc!=(short)ErrorCode.NO_ERROR)
			{
				runFlag=false;
				Close();
			}
			else
			{
				// On 7017R/RM a concrete code (anything but 255) now applies to every channel, so
				// each channel is re-read and the cached per-channel codes are set to it.
				if(((Firmware>=45833 && ID=="7017R")) || (ID == "7017RM"))
				{
					if(ttValue!=255)
					{
						for(short i=0; i<AICh; i++)
						{
							ai.GetChTypeCode(i);
							useChannelTypeCode[i]=ttValue;
						}
					}
				}
				LoadConfig(gIO);
			}
			// Runs whether or not the write succeeded.
			if(gIO.isRemote && gIO.module.ru87K==false) iniCtrl.ToRemote();
		}

		private void btnExit_Click(object sender, System.EventArgs e)
		{
			runFlag=false;
			Close();
		}

		/// <summary>
		/// A dsubState of 1 from the connector query means disconnected; the text is only updated
		/// when the query succeeds.
		/// </summary>
		public short GetDSubStatus()
		{
			byte dsubState=0;
			short result=0;
			CmdDebug cmdDebug=new CmdDebug("GetDSubStatus");
            result = Protocol.GetDSubConnector(gIO, ref cmdDebug, ref dsubState);
			if(result==(short)ErrorCode.NO_ERROR)
			{
				if(dsubState==1)
					this.txtDSub.Text="Disconnected";
				else
					this.txtDSub.Text="Connected";
			}
			return result;
		}
		/// <summary>
		/// Only IDs containing "17Z" or "17D" are handled; for any other ID nothing is sent and -1
		/// is returned.
		/// </summary>
		public short SetSingleMode()
		{
			short rc=-1;
			// Maps mode 0 to differential (false) and mode 1 to single-ended (true).
			bool[] SingleFlag=new bool[2]{false,true};
			byte mode=0;
			string tmpID=gIO.module.ID;
			try
			{	
                if (tmpID.IndexOf("17Z") >= 0 || tmpID.IndexOf("17D") >= 0)
                {
                    CmdDebug cmdDebug = new CmdDebug("SetSingleMode");
                    if (ckSingleEnded.Checked == false)
                    {
                        mode = 0;
                    }
                    else
                    {
                        mode = 1;
                    }
                    // Offline, only the stored command list changes; online, the mode is sent to
                    // the module.
                    if(OfflineFlag)
				    {
					    isSingleEnded=SingleFlag[mode];
					    OffLineIO.ChangeSingle_DifferentConfigCmd(gIO,isSingleEnded);
					    rc=0;
                    }
                    else rc = AIProtocol.Set17ZSingleEnded(gIO, ref cmdDebug, mode);
				    if(rc==(short)ErrorCode.NO_ERROR)
                    {
					    // Re-reading online updates the channel count, label and checkbox from the
					    // module before the AI control is redrawn.
					    if(!OfflineFlag)
						    GetSingleMode();

					    UpdateSingleEndedUI();
                    }
				}
			}
			catch(Exception ee)
			{
				EventCenter.Raise(ee.Message,"Exception at SetSingleMode");
			}
			return rc;
		}
		/// <summary>
		/// Needs ai, so it is only valid after ConfigID created AICtrl.
		/// </summary>
		private void UpdateSingleEndedUI()
		{
			ai.UpdateUI(isSingleEnded,supportChannelTypeCode);
		}

		/// <summary>
		/// Ignores changes until the first activation, including those GetSingleMode makes while
		/// the form is being built.
		/// </summary>
		private void ckSingleEnded_CheckStateChanged(object sender, System.EventArgs e)
		{
			if(frmActivated)
			{
				this.SetSingleMode();
			}
		}

		/// <summary>
		/// Only remote modules act here; the selection must be non-negative because its item text
		/// is parsed.
		/// </summary>
		private void cboTypeCode_SelectedIndexChanged(object sender, System.EventArgs e)
		{


			int pos=-1;
			string strCmd=string.Empty;

			if(gIO.isRemote)
			{
				byte ttValue=0;
				string s=(string)cboTypeCode.Items[cboTypeCode.SelectedIndex];
				ttValue=Convert.ToByte(s.Substring(1,2),16);

				strCmd=OffLineIO.GetCmd(gIO.slotLocate,"MODULE_CONFIG",ref pos);

				if(pos!=-1)
				{
					// Characters 2..9 of the stored MODULE_CONFIG command hold the config data;
					// their characters 2..3 are replaced by the new code, for example "AABBCCDD"
					// with code 0x0D becomes "AA0DCCDD".
					string configData=strCmd.Substring(2,8);
					configData=configData.Substring(0,2)+ttValue.ToString("X2")+configData.Substring(4,4);

					// Nothing is written when the command is not found and pos stays -1.
					OffLineIO.SetCmd(gIO,gIO.netAddress,gIO.slotLocate,ref pos,
						"25","MODULE_CONFIG",configData);
				}
			}
		}		
		/// <summary>
		/// Writes each event-list line to the log through Document.TLog, keyed by module ID.
		/// </summary>
		private void btnSaveEvent_Click(object sender, System.EventArgs e)
		{
			try
			{
				for (int i = 0; i < lstEvent.Items.Count; i++)
					Document.TLog(ID, lstEvent.Items[i].ToString());
				statusBar.Text = "Save Event Log OK";
			}
			catch (Exception ex)
			{
				EventCenter.Raise(ex.Message, "Exception at SaveEventMessage");
			}
		}
		private void btnClear_Click(object sender, System.EventArgs e)
		{
			lstEvent.Items.Clear();
		}

		/// <summary>
		/// Mirrors the checkbox into FF bit 4; unlike the combo handlers it has no activation
		/// guard, so LoadConfig setting Checked during Load also calls SetFFBit.
		/// </summary>
		private void ckSoftWDT_CheckStateChanged(object sender, System.EventArgs e)
		{
			if(ckSoftWDT.Checked)
				ioConfig.SetFFBit(4,1);
			else
				ioConfig.SetFFBit(4,0);
		}

        #region Windows Form Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Releases designer-created components before the base form is disposed.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lbSingleEnd = new System.Windows.Forms.Label();
            this.statusBar = new System.Windows.Forms.StatusBar();
            this.ckSingleEnded = new System.Windows.Forms.CheckBox();
            this.tabAI = new System.Windows.Forms.TabControl();
            this.tbConfiguration = new System.Windows.Forms.TabPage();
            this.txtDSub = new System.Windows.Forms.TextBox();
            this.lbDSub = new System.Windows.Forms.Label();
            this.btnSetting = new System.Windows.Forms.Button();
            this.ckSoftWDT = new System.Windows.Forms.CheckBox();
            this.lbDataFormat = new System.Windows.Forms.Label();
            this.cboDataFormat = new System.Windows.Forms.ComboBox();
            this.lbFastMode = new System.Windows.Forms.Label();
            this.cboFastMode = new System.Windows.Forms.ComboBox();
            this.lbFilter = new System.Windows.Forms.Label();
            this.cboInputFilter = new System.Windows.Forms.ComboBox();
            this.lbTypeCode = new System.Windows.Forms.Label();
            this.cboTypeCode = new System.Windows.Forms.ComboBox();
            this.tbAI = new System.Windows.Forms.TabPage();
            this.tbAO = new System.Windows.Forms.TabPage();
            this.tabAlarm = new System.Windows.Forms.TabPage();
            this.tbDI = new System.Windows.Forms.TabPage();
            this.tabWDT = new System.Windows.Forms.TabPage();
            this.tbEvent = new System.Windows.Forms.TabPage();
            this.ckLogOption = new System.Windows.Forms.CheckBox();
            this.lstEvent = new System.Windows.Forms.ListBox();
            this.btnSaveEvent = new System.Windows.Forms.Button();
            this.btnClear = new System.Windows.Forms.Button();
            this.tbAbout = new System.Windows.Forms.TabPage();
            this.lstAbout = new System.Windows.Forms.ListBox();
            this.btnExit = new System.Windows.Forms.Button();
            this.imgList = new System.Windows.Forms.ImageList();
            this.tabAI.SuspendLayout();
            this.tbConfiguration.SuspendLayout();
            this.tbEvent.SuspendLayout();
            this.tbAbout.SuspendLayout();
            this.SuspendLayout();
            // 
            // lbSingleEnd
            // 
            this.lbSingleEnd.Location = new System.Drawing.Point(248, 399);
            this.lbSingleEnd.Name = "lbSingleEnd";
            this.lbSingleEnd.Size = new System.Drawing.Size(108, 20);
            this.lbSingleEnd.Text = "SingleEnd";
            this.lbSingleEnd.Visible = false;
            // 
            // statusBar
            // 
            this.statusBar.Location = new System.Drawing.Point(0, 431);
            this.statusBar.Name = "statusBar";
            this.statusBar.Size = new System.Drawing.Size(673, 24);
            // 
            // ckSingleEnded
            // 
            this.ckSingleEnded.Location = new System.Drawing.Point(86, 397);
            this.ckSingleEnded.Name = "ckSingleEnded";
            this.ckSingleEnded.Size = new System.Drawing.Size(138, 22);
            this.ckSingleEnded.TabIndex = 57;
            this.ckSingleEnded.Text = "Enable SingleEnded";
            this.ckSingleEnded.Visible = false;
            this.ckSingleEnded.CheckStateChanged += new System.EventHandler(this.ckSingleEnded_CheckStateChanged);
            
            // 
            // tabAI
            // 
            this.tabAI.Controls.Add(this.tbConfiguration);
            this.tabAI.Controls.Add(this.tbAI);
            this.tabAI.Controls.Add(this.tbAO);
            this.tabAI.Controls.Add(this.tabAlarm);
            this.tabAI.Controls.Add(this.tbDI);
            this.tabAI.Controls.Add(this.tabWDT);
            this.tabAI.Controls.Add(this.tbEvent);
            this.tabAI.Controls.Add(this.tbAbout);
            this.tabAI.Location = new System.Drawing.Point(1, 3);
            this.tabAI.Name = "tabAI";
            this.tabAI.SelectedIndex = 0;
            this.tabAI.Size = new System.Drawing.Size(669, 386);
            this.tabAI.TabIndex = 56;
            // 
            // tbConfiguration
            // 
            this.tbConfiguration.Controls.Add(this.txtDSub);
            this.tbConfiguration.Controls.Add(this.lbDSub);
            this.tbConfiguration.Controls.Add(this.btnSetting);
            this.tbConfiguration.Controls.Add(this.ckSoftWDT);
            this.tbConfiguration.Controls.Add(this.lbDataFormat);
            this.tbConfiguration.Controls.Add(this.cboDataFormat);
            this.tbConfiguration.Controls.Add(this.lbFastMode);
            this.tbConfiguration.Controls.Add(this.cboFastMode);
            this.tbConfiguration.Controls.Add(this.lbFilter);
            this.tbConfiguration.Controls.Add(this.cboInputFilter);
            this.tbConfiguration.Controls.Add(this.lbTypeCode);
            this.tbConfiguration.Controls.Add(this.cboTypeCode);
            this.tbConfiguration.Location = new System.Drawing.Point(4, 25);
            this.tbConfiguration.Name = "tbConfiguration";
            this.tbConfiguration.Size = new System.Drawing.Size(661, 357);
            this.tbConfiguration.Text = "Configuration";

            // 
            // txtDSub
            // 
            this.txtDSub.Location = new System.Drawing.Point(114, 313);
            this.txtDSub.Name = "txtDSub";
            this.txtDSub.Size = new System.Drawing.Size(94, 23);
            this.txtDSub.TabIndex = 112;
            this.txtDSub.Text = "0";
            this.txtDSub.Visible = false;
            // 
            // lbDSub
            // 
            this.lbDSub.Location = new System.Drawing.Point(8, 313);
            this.lbDSub.Name = "lbDSub";
            this.lbDSub.Size = new System.Drawing.Size(109, 19);
            this.lbDSub.Text = "DSub Connector";
            this.lbDSub.Visible = false;
            // 
            // btnSetting
            // 
            this.btnSetting.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold);
            this.btnSetting.Location = new System.Drawing.Point(305, 283);
            this.btnSetting.Name = "btnSetting";
            this.btnSetting.Size = new System.Drawing.Size(234, 27);
            this.btnSetting.TabIndex = 106;
            this.btnSetting.Text = "Set Module Configurations";
            this.btnSetting.Click += new System.EventHandler(this.btnSetting_Click);
            // 
            // ckSoftWDT
            // 
            this.ckSoftWDT.Location = new System.Drawing.Point(7, 288);
            this.ckSoftWDT.Name = "ckSoftWDT";
            this.ckSoftWDT.Size = new System.Drawing.Size(292, 22);
            this.ckSoftWDT.TabIndex = 101;
            this.ckSoftWDT.Text = "Enable Check Command Received Timeout";
            this.ckSoftWDT.Visible = false;
            this.ckSoftWDT.CheckStateChanged += new System.EventHandler(this.ckSoftWDT_CheckStateChanged);
            // 
            // lbDataFormat
            // 
            this.lbDataFormat.Location = new System.Drawing.Point(8, 147);
            this.lbDataFormat.Name = "lbDataFormat";
            this.lbDataFormat.Size = new System.Drawing.Size(109, 16);
            this.lbDataFormat.Text = "Analog Format";
            // 
            // cboDataFormat
            // 
            this.cboDataFormat.Location = new System.Drawing.Point(126, 142);
            this.cboDataFormat.Name = "cboDataFormat";
            this.cboDataFormat.Size = new System.Drawing.Size(124, 23);
            this.cboDataFormat.TabIndex = 78;
            this.cboDataFormat.SelectedIndexChanged += new System.EventHandler(this.cboDataFormat_SelectedIndexChanged);
            // 
            // lbFastMode
            // 
            this.lbFastMode.Location = new System.Drawing.Point(7, 171);
            this.lbFastMode.Name = "lbFastMode";
            this.lbFastMode.Size = new System.Drawing.Size(110, 16);
            this.lbFastMode.Text = "Sample Mode";
            // 
            // cboFastMode
            // 
            this.cboFastMode.Location = new System.Drawing.Point(125, 166);
            this.cboFastMode.Name = "cboFastMode";
            this.cboFastMode.Size = new System.Drawing.Size(124, 23);
            this.cboFastMode.TabIndex = 75;
            this.cboFastMode.SelectedIndexChanged += new System.EventHandler(this.cboFastMode_SelectedIndexChanged);

            // 
            // lbFilter
            // 
            this.lbFilter.Location = new System.Drawing.Point(7, 195);
            this.lbFilter.Name = "lbFilter";
            this.lbFilter.Size = new System.Drawing.Size(110, 16);
            this.lbFilter.Text = "60/50 Hz";
            // 
            // cboInputFilter
            // 
            this.cboInputFilter.Location = new System.Drawing.Point(125, 190);
            this.cboInputFilter.Name = "cboInputFilter";
            this.cboInputFilter.Size = new System.Drawing.Size(124, 23);
            this.cboInputFilter.TabIndex = 72;
            this.cboInputFilter.SelectedIndexChanged += new System.EventHandler(this.cboInputFilter_SelectedIndexChanged);

            // 
            // lbTypeCode
            // 
            this.lbTypeCode.Location = new System.Drawing.Point(7, 219);
            this.lbTypeCode.Name = "lbTypeCode";
            this.lbTypeCode.Size = new System.Drawing.Size(76, 16);
            this.lbTypeCode.Text = "Type Code";
            // 
            // cboTypeCode
            // 
            this.cboTypeCode.Location = new System.Drawing.Point(125, 214);
            this.cboTypeCode.Name = "cboTypeCode";
            this.cboTypeCode.Size = new System.Drawing.Size(124, 23);
            this.cboTypeCode.TabIndex = 69;
            this.cboTypeCode.SelectedIndexChanged += new System.EventHandler(this.cboTypeCode_SelectedIndexChanged);
            //
            // tbAI
            //
            this.tbAI.Location = new System.Drawing.Point(4, 25);
            this.tbAI.Name = "tbAI";
            this.tbAI.Size = new System.Drawing.Size(661, 357);
            this.tbAI.Text = "AI";
            //
            //tbAO
            this.tbAO.Location = new System.Drawing.Point(4, 25);
            this.tbAO.Name = "tbAO";
            this.tbAO.Size = new System.Drawing.Size(661, 357);
            this.tbAO.Text = "AO";
            // 
            // tabAlarm
            // 
            this.tabAlarm.Location = new System.Drawing.Point(4, 25);
            this.tabAlarm.Name = "tabAlarm";
            this.tabAlarm.Size = new System.Drawing.Size(661, 357);
            this.tabAlarm.Text = "DO/Alarm";
            // 
            // tbDI
            // 
            this.tbDI.Location = new System.Drawing.Point(4, 25);
            this.tbDI.Name = "tbDI";
            this.tbDI.Size = new System.Drawing.Size(661, 357);
            this.tbDI.Text = "DI";
            // 
            // tabWDT
            // 
            this.tabWDT.Location = new System.Drawing.Point(4, 25);
            this.tabWDT.Name = "tabWDT";
            this.tabWDT.Size = new System.Drawing.Size(661, 357);
            this.tabWDT.Text = "Host WDT";
            // 
            // tbEvent
            // 
            this.tbEvent.Controls.Add(this.ckLogOption);
            this.tbEvent.Controls.Add(this.lstEvent);
            this.tbEvent.Controls.Add(this.btnSaveEvent);
            this.tbEvent.Controls.Add(this.btnClear);
            this.tbEvent.Location = new System.Drawing.Point(4, 25);
            this.tbEvent.Name = "tbEvent";
            this.tbEvent.Size = new System.Drawing.Size(661, 357);
            this.tbEvent.Text = "Event Log";
            // 
            // ckLogOption
            // 
            this.ckLogOption.Location = new System.Drawing.Point(315, 283);
            this.ckLogOption.Name = "ckLogOption";
            this.ckLogOption.Size = new System.Drawing.Size(147, 15);
            this.ckLogOption.TabIndex = 110;
            this.ckLogOption.Text = "Log All Commands";
            // 
            // lstEvent
            // 
            this.lstEvent.Location = new System.Drawing.Point(3, 3);
            this.lstEvent.Name = "lstEvent";
            this.lstEvent.Size = new System.Drawing.Size(633, 258);
            this.lstEvent.TabIndex = 109;
            // 
            // btnSaveEvent
            // 
            this.btnSaveEvent.Location = new System.Drawing.Point(3, 281);
            this.btnSaveEvent.Name = "btnSaveEvent";
            this.btnSaveEvent.Size = new System.Drawing.Size(177, 23);
            this.btnSaveEvent.TabIndex = 108;
            this.btnSaveEvent.Text = "Save to path\\log_report\\";
            this.btnSaveEvent.Click += new System.EventHandler(this.btnSaveEvent_Click);
            // 
            // btnClear
            // 
            this.btnClear.Location = new System.Drawing.Point(198, 280);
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
            this.tbAbout.Size = new System.Drawing.Size(661, 357);
            this.tbAbout.Text = "About";
            // 
            // lstAbout
            // 
            this.lstAbout.Location = new System.Drawing.Point(8, 8);
            this.lstAbout.Name = "lstAbout";
            this.lstAbout.Size = new System.Drawing.Size(621, 274);
            this.lstAbout.TabIndex = 0;
            // 
            // btnExit
            // 
            this.btnExit.Location = new System.Drawing.Point(6, 395);
            this.btnExit.Name = "btnExit";
            this.btnExit.Size = new System.Drawing.Size(74, 24);
            this.btnExit.TabIndex = 55;
            this.btnExit.Text = "Exit";
            this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
            // 
            // imgList
            // 
            this.imgList.ImageSize = new System.Drawing.Size(16, 16);
            // 
            // frmAI_VC
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(673, 455);
            this.Controls.Add(this.lbSingleEnd);
            this.Controls.Add(this.statusBar);
            this.Controls.Add(this.ckSingleEnded);
            this.Controls.Add(this.tabAI);
            this.Controls.Add(this.btnExit);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmAI_VC";
            this.Text = "frmAI_VC";
            this.Load += new System.EventHandler(this.frmAI_VC_Load);
            this.Activated += new System.EventHandler(this.frmAI_VC_Activated);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.frmAI_VC_Closing);
            this.tabAI.ResumeLayout(false);
            this.tbConfiguration.ResumeLayout(false);
            this.tbEvent.ResumeLayout(false);
            this.tbAbout.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion
	}
}
