/*
 * Provides a Windows Forms window for one I/O module's encoder channels. It has four tabs: a
 * configuration tab hosting a ConfigCtrl, a live Encoder tab, an event log and a version list. The
 * constructor stores the CIO handle, builds the controls, subscribes to EventCenter and calls
 * ConfigID. The Load handler then fills each channel's preset, mode, XOR and backup controls from
 * the module through CFProtocol. The first Activated event enters RunMonitor, a loop on the UI
 * thread that polls counts and Z flags, with Application.DoEvents letting clicks and edits run
 * their handlers in between. User edits collect per channel in bitMode and are packed into one
 * mode byte by SetMode. GetMode reads that byte back and clears the activated flag so its control
 * updates don't resend commands. Exit, Closing or certain config events clear runFlag, which ends
 * the loop.
 */
#region Using
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;
using System.Reflection;
using System.IO.Ports;
using System.Net.Sockets;
#endregion

namespace LANNOTRA
{
	/// <summary>
	/// Window bound to one module through the static gIO. Every channel loop runs to CFCh, while
	/// the per-channel control arrays built inside the methods hold three entries, so only channels
	/// 0, 1 and 2 can be shown.
	/// </summary>
	public class frmEncoder : System.Windows.Forms.Form
	{
		/// <summary>
		/// Container disposed by Dispose when disposing is true.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private StatusBar statusBar;
		private Button btnExit;
		private TabControl tabEncoder;
		private TabPage tbConfiguration;
		private Button btnSetting;
		private TabPage tbEncoder;
		private TabPage tbEvent;
		private CheckBox ckLogOption;
		private Button btnSaveEvent;
		private ListBox lstEvent;
		private Button btnClear;
		private TabPage tbAbout;
		/// <summary>
		/// Static, so one CIO is shared by every frmEncoder in the process and each constructor
		/// overwrites it. All protocol calls and the module properties (ID, Firmware, channel
		/// counts) read it.
		/// </summary>
		private static CIO gIO;
		private ListBox lstAbout;
		private CheckBox ckEnBBackup0;
		private ComboBox cboEncoderMode0;
		private TextBox txtPreset0;
		private Button btnSetPreset0;
		private CheckBox ckXOR0;
		private Label lbEncoder0;
		private Label lbZ0;
		private Button btnReset0;
		private Label lbZCh0;
		private Label lbPreset0;
		private Label lbPreset2;
		private Label lbEncoder2;
		private Label lbZ2;
		private Button btnReset2;
		private Label lbZCh2;
		private CheckBox ckXOR2;
		private CheckBox ckEnBBackup2;
		private ComboBox cboEncoderMode2;
		private TextBox txtPreset2;
		private Button btnSetPreset2;
		private Label lbPreset1;
		private Label lbEncoder1;
		private Label lbZ1;
		private Button btnReset1;
		private Label lbZCh1;
		private CheckBox ckXOR1;
		private CheckBox ckEnBBackup1;
		private ComboBox cboEncoderMode1;
		private TextBox txtPreset1;
		private Button btnSetPreset1;
		private Label lbSyncOption;
		private ComboBox cboSyncOption;
		private Button btnLatchSyncVal;
		private TextBox txtEncoder2;
		private TextBox txtEncoder1;
		private TextBox txtEncoder0;
		private Label label2;
		private ComboBox comboBox3;
		private Button button7;
		private Label label4;
		private Label label6;
		private Label label9;
		private Button button8;
		private Label label11;
		private CheckBox checkBox6;
		private CheckBox checkBox7;
		private ComboBox comboBox4;
		private TextBox textBox4;
		private Button button9;
		private Label label14;
		private Label label15;
		private Label label16;
		private Button button10;
		private Label label17;
		private CheckBox checkBox8;
		private CheckBox checkBox9;
		private ComboBox comboBox5;
		private TextBox textBox5;
		private Button button11;
		private Label label18;
		private Label label19;
		private Label label20;
		private Button button12;
		private Label label21;
		private CheckBox checkBox10;
		private CheckBox checkBox11;
		private ComboBox comboBox6;
		private TextBox textBox6;
		private Button button13;

		/// <summary>
		/// Set by the first Activated event and cleared in Closing. It makes monitoring start only
		/// once and decides whether OnConfigEvent reacts at all.
		/// </summary>
		private bool frmActivated = false;
		/// <summary>
		/// Gates the exception pop-up and the mode, XOR and backup handlers. GetMode clears it
		/// while it writes controls, so the change events those writes raise do not send commands
		/// back to the module.
		/// </summary>
		private bool activated = false;
        /// <summary>
        /// Loop condition of RunMonitor. It is cleared by Exit, by Closing, by a failed module
        /// write in btnSetting_Click and by a communicationConfigOK event.
        /// </summary>
        private bool runFlag = false;
		private bool OfflineFlag = false;
        /// <summary>
        /// These four flags are handed unchanged to the ConfigCtrl constructor in ConfigID; nothing
        /// else here reads them.
        /// </summary>
        private bool supportParity = false;
        private bool supportDelay = false;
        private bool supportModbusEngineer = false;
        private bool supportModuleTypeCode = true;
        /// <summary>
        /// Filled by reference from ioConfig.GetConfig during Load.
        /// </summary>
        private byte useTT;
        private byte useFF;
        /// <summary>
        /// Name and version of the executing assembly, captured in the constructor and listed on
        /// the About tab by LoadVer.
        /// </summary>
        private string assemName = string.Empty;
        private string assemVer = string.Empty;

		/// <summary>
		/// ifOffline is stored into OfflineFlag before ConfigID runs, because ConfigCtrl receives
		/// it as a constructor argument.
		/// </summary>
		public frmEncoder(CIO io, bool ifOffline)
		{
			// Reads the executing assembly's name and version once; Version.ToString gives the
			// dotted four-part form.
			System.Reflection.AssemblyName ThisAssemName = System.Reflection.Assembly.GetExecutingAssembly().GetName();
			this.assemName = ThisAssemName.Name;
			this.assemVer = ThisAssemName.Version.ToString();

			gIO=io;
			this.activated=false;

			// Must run before ConfigID, which adds controls to tab page 0 and repositions
			// btnSetting, both created here.
			InitializeComponent();
			// Subscribing this early lets events raised during ConfigID reach the handlers.
			// frmActivated and activated are both still false, though, so OnConfigEvent and
			// OnExceptionMessage drop them.
			EventCenter.doConfigEvent+=new EventCenter.ConfigEventHandler(OnConfigEvent);
			EventCenter.ExceptionEvent+=new EventCenter.ExceptionHandler(OnExceptionMessage);
			EventCenter.ProtocolChangedEvent+=new EventCenter.ProtocolChangedHandler(this.OnProtocolChanged);
			
            // ConfigID catches its own exceptions; this catch reports anything else through
            // EventCenter and still leaves the form constructed.
            try
			{
				OfflineFlag=ifOffline;
				ConfigID();
			}
			catch(Exception ex)
			{EventCenter.Raise(ex.Message,"Init UI failed ");}
		}
        private ConfigCtrl ioConfig;
        private iniComment iniCtrl;
        /// <summary>
        /// Configuration UI
        /// </summary>
        private void ConfigID()
        {
            try
            {
                // ConfigCtrl is built from gIO plus the offline and support flags. It is added to
                // tab page 0, which is tbConfiguration because InitializeComponent adds that page
                // first.
                ioConfig = new ConfigCtrl(gIO, OfflineFlag, supportParity, supportDelay, supportModbusEngineer, supportModuleTypeCode);
                this.tabEncoder.TabPages[0].Controls.Add(ioConfig);

                // The comment control is added only for remote or slotted modules that are not
                // ru87K. btnSetting_Click depends on this when it calls iniCtrl.ToRemote.
                if (gIO.isRemote || gIO.slotLocate >= 0)
                {
                    if (!gIO.module.ru87K)
                    {
                        iniCtrl = new iniComment(gIO);
                        this.tabEncoder.TabPages[0].Controls.Add(this.iniCtrl);
                        // Places iniCtrl directly above the button with a 10 px gap. With the
                        // designer values the button is at y 222 and 27 high, so iniCtrl lands at
                        // y 222 - 27 - 10 = 185.
                        this.iniCtrl.Location = new System.Drawing.Point(this.btnSetting.Left, this.btnSetting.Top - this.btnSetting.Height - 10);
                        // The button is widened to match iniCtrl so the two line up as one column.
                        this.btnSetting.Width = this.iniCtrl.Width;
                        this.btnSetting.Text = "Write Configurations to I/O Module";
                    }
                }
                // With ifDebug 0 the event log tab is removed. The loop counts pages until it
                // meets tbEvent, which is third (Configuration 0, Encoder 1, Event 2), so indx
                // ends at 2. lstEvent still exists afterward, so OnConfigEvent can keep adding
                // items to it.
                if (gIO.ifDebug == 0)
                {
                    int indx = 0;
                    foreach (TabPage tb in this.tabEncoder.TabPages)
                    {
                        if (tb.Name == "tbEvent")
                        { break; }
                        indx++;
                    }
                    // Removal is by the index found above, not by reference.
                    this.tabEncoder.TabPages.RemoveAt(indx);
                }
            }
            catch (Exception ex)
            { EventCenter.Raise(ex.Message, "ConfigID failed "); }
        }

		
		/// <summary>
		/// Subscribed and unsubscribed together with the other EventCenter handlers; a protocol
		/// change causes no action in this window.
		/// </summary>
		private void OnProtocolChanged(int protocol)
		{
		}
		
		/// <summary>
		/// Shows a box only while activated is true. MessageBox.Show takes text then caption, so
		/// exceptionSource becomes the body and msg the title.
		/// </summary>
		private void OnExceptionMessage(string exceptionSource, string msg)
		{
			if (this.activated)System.Windows.Forms.MessageBox.Show(exceptionSource, msg);
		}

		/// <summary>
		/// Routes configuration results by grade, but only after the first activation. Before that,
		/// and after Closing, every event is ignored.
		/// </summary>
		private void OnConfigEvent(int grade, string title, string message)
		{
			if (this.frmActivated)
			{
				switch(grade)
				{
					// normalConfigOK and pollingError share one branch. Both update the status
					// bar, but only normalConfigOK is logged, and only when Log All Commands is
					// checked.
					case (int)ConfigGrade.normalConfigOK:
					case (int)ConfigGrade.pollingError:
						if(this.ckLogOption.Checked&&grade==(int)ConfigGrade.normalConfigOK)lstEvent.Items.Add(title+"==>"+message);
						this.statusBar.Text = title+"==>"+message;
						break;
					// Errors are always logged, whatever ckLogOption says, after a blocking
					// message box.
					case (int)ConfigGrade.normalConfigError:
						System.Windows.Forms.MessageBox.Show (message, title);
						lstEvent.Items.Add(title+"==>"+message);
						break;
					// A successful communication change ends the session. After the optional log
					// line and the message, runFlag is cleared and the form closes, which lets
					// RunMonitor's loop end on its next check.
					case (int)ConfigGrade.communicationConfigOK:
						if (this.ckLogOption.Checked)
						{
							lstEvent.Items.Add(title+"==>"+message);
						}
						System.Windows.Forms.MessageBox.Show(Var.communicationConfigInfo,message);
						this.runFlag=false;
						this.Close();
						break;
					// Logged first, then shown with the Var.communicationConfigError text as body
					// and the message as caption.
					case (int)ConfigGrade.communicationConfigError:
						lstEvent.Items.Add(title+"==>"+message);
						System.Windows.Forms.MessageBox.Show(Var.communicationConfigError,message);
						break;
					// Shows Var.possibleInitConfigInfo with the event title as caption and always
					// logs the event.
					case (int)ConfigGrade.possibleInitConfig:
						System.Windows.Forms.MessageBox.Show (Var.possibleInitConfigInfo, title);
						lstEvent.Items.Add(title+"==>"+message);
						break;
				}
				// Pumps pending messages so the status bar and list repaint even when the event
				// comes from inside a long-running call.
				System.Windows.Forms.Application.DoEvents ();
			}
		}
        /// <summary>
        /// Lists three version lines. It reads fields of ioConfig, so ConfigID must have built it;
        /// if it is null, the exception lands in Load's catch and the rest of that try block is
        /// skipped.
        /// </summary>
        private void LoadVer()
        {
            this.lstAbout.Items.Add(this.ioConfig.assemName + ".dll Version :" + this.ioConfig.assemVer);
            this.lstAbout.Items.Add(assemName + ".dll Version :" + assemVer);
            this.lstAbout.Items.Add("Protocol.dll Version :" + this.ioConfig.protoVer);
        }
        private void btnSetting_Click(object sender, System.EventArgs e)
        {
            try
            {
                // Whatever UpdateModuleConfig returns is compared with ErrorCode.NO_ERROR. Any
                // other value stops monitoring and closes the window, and the remote write is not
                // attempted.
                if (ioConfig.UpdateModuleConfig(0x53) != (short)ErrorCode.NO_ERROR)
                {
                    runFlag = false;
                    this.Close();
                }
                else if (gIO.isRemote && !gIO.module.ru87K)
                {
                    // This branch needs isRemote and not ru87K, a subset of the condition under
                    // which ConfigID created iniCtrl, so iniCtrl is assigned whenever this line
                    // runs.
                    iniCtrl.ToRemote();
                }
            }
            catch (Exception ex)
            { EventCenter.Raise(ex.Message, "Show type code error"); }
        }


        #region Basic Methods
        private void btnClear_Click(object sender, System.EventArgs e)
        {
            lstEvent.Items.Clear();
        }

		/// <summary>
		/// Writes each log line separately through Document.TLog, tagged with the module ID and in
		/// list order. An exception stops the loop partway and is reported through EventCenter.
		/// </summary>
		private void btnSaveEvent_Click(object sender, System.EventArgs e)
		{
			try
			{
				for(int i=0;i<lstEvent.Items.Count;i++)
				{Document.TLog(this.ID,lstEvent.Items[i].ToString());}
			}
			catch(Exception er)
			{
				EventCenter.Raise(er.Message,"Exception at SaveEventMessage");
			}
		}

		public int Firmware
		{
			// Passes gIO.module.Firmware through Utility.ToFirmware. Load shows the result as four
			// hex digits, so 261 appears as 0105.
			get {return Utility.ToFirmware(gIO.module.Firmware); }
		}

		public string ID
		{
			// Used as the log tag in btnSaveEvent_Click, the title prefix and the key passed to
			// EventCenter.ActivatedEvent.
			get {return gIO.module.ID;}
		}

        public short DOCh {
            get { return gIO.module.doCh; }
        }
        public short DICh {
            get { return gIO.module.diCh; }
        }
        public short CFCh {
            // Channel count that bounds Load's setup loop, RunMonitor's read loop and the Z loop
            // in GetMode.
            get { return gIO.module.cfCh; }
        }
		#endregion Basic Methods

		#region Run

		/// <summary>
		/// Runs before the first Activated event, so the controls hold the module's values before
		/// monitoring starts.
		/// </summary>
		private void frmEncoder_Load(object sender, System.EventArgs e)
		{
			try
			{
				// A successful GetMode below sets activated back to true. If every GetMode fails
				// it stays false until the first Activated event.
				this.activated = false;
                LoadVer();
                //Language Control
                ioConfig.SaveUILanguage(this.Controls);
                ioConfig.LoadUILanguage(this.Controls);

                //Get Encoder configuration
                ioConfig.GetConfig(ref useTT, ref useFF);
                
                // Fills each channel's preset text box and its mode, XOR and backup controls from
                // the module. With CFCh 3 that is six protocol calls.
                for (short i = 0; i < this.CFCh; i++)
                {
                    //Get Preset Counter value 
                    GetChPreset(i);

                    //Get Encoder Mode
                    GetMode(i);
                }
                // Index 0 makes ReadEncoder take the normal read path; index 1 would read latched
                // synchronous values.
                this.cboSyncOption.SelectedIndex = 0;
                // Opens on the configuration tab, whatever tab the designer left selected.
                this.tabEncoder.SelectedIndex = 0;
				Thread.Sleep(100);
			}
			catch(Exception er)
			{
				EventCenter.Raise(er.Message,"Exception at FormLoad");
			}

            // Remote modules show firmware plus an offline tag, local offline modules only the
            // tag, and online modules the ID plus firmware, for example "ID Firmware[0105]".
            if (gIO.isRemote)
            {
                this.Text = this.ID + " Firmware[" + string.Format("{0:X4}",this.Firmware) + "] [Offline Configuration]";
            }
            else if (gIO.isOffline && !gIO.isRemote)
            {
                this.Text = this.ID + " [Offline Configuration]";
            }
            else
                this.Text = this.ID + " Firmware[" + string.Format("{0:X4}", this.Firmware) + "]";
			// Publishes the module ID with this window's handle; reading Handle here creates the
			// handle if it does not exist yet.
			EventCenter.ActivatedEvent(this.ID,this.Handle);
		}

		private void frmEncoder_Activated(object sender, System.EventArgs e)
		{
			
			// Activated fires every time the window regains focus; frmActivated makes only the
			// first one start monitoring.
			if (!this.frmActivated)
			{
				frmActivated = true;
                this.runFlag = true;
				this.activated = true;
				try
				{
					// RunMonitor does not return until runFlag is cleared, so this handler stays
					// on the stack for the window's working life. The unsubscriptions below run
					// only after the loop ends.
					this.RunMonitor();
					EventCenter.doConfigEvent -=new EventCenter.ConfigEventHandler(OnConfigEvent);
					EventCenter.ExceptionEvent -=new EventCenter.ExceptionHandler(OnExceptionMessage);
					EventCenter.ProtocolChangedEvent -=new EventCenter.ProtocolChangedHandler(this.OnProtocolChanged);
				}
				catch
				{this.runFlag=false;}
                
			}
           
            
		}
        #region Monitor
        /// <summary>
        /// Each pass reads every channel's count, waits 3 ms, refreshes the Z indicators and pumps
        /// messages, all on the UI thread. The DoEvents call is what lets clicks, edits and Close
        /// reach their handlers while the loop runs; with CFCh 3 a pass makes four protocol calls.
        /// </summary>
        private void RunMonitor()
        {
            while (this.runFlag)
            {
                for (short chIndex = 0; chIndex < this.CFCh; chIndex++)
                {
                    ReadEncoder(chIndex);
                }
                Thread.Sleep(3);
                // Index 3 is not a channel: GetMode treats it as a request for the Z flags of all
                // channels.
                GetMode(3);
                Application.DoEvents();
            }
        }
		/// <summary>
		/// Clearing runFlag before Close lets RunMonitor's loop end once control returns to it from
		/// DoEvents.
		/// </summary>
		private void btnExit_Click(object sender, System.EventArgs e)
		{
			this.runFlag = false;
			this.activated = false;
			this.Close();
		}
        //-------------------
        /// <summary> Read Encoder </summary>
		private void ReadEncoder(short chIndex)
		{
			// The channel index picks the text box, so chIndex must be 0, 1 or 2.
			System.Windows.Forms.TextBox[] ctrEncoder = new System.Windows.Forms.TextBox[3]
			{this.txtEncoder0,	this.txtEncoder1,	this.txtEncoder2 };

			int iencoder=0;
            CmdDebug debugCmd;
            // SelectedIndex 0, or -1 with nothing chosen, takes the normal path through
            // GetCounter_Freq_CF with argument 2. Index 1 reads through GetSync_Encode instead.
            if (cboSyncOption.SelectedIndex < 1)
            {
                debugCmd = new CmdDebug("Get_Encode");
                CFProtocol.GetCounter_Freq_CF(gIO, ref debugCmd, chIndex, 2, ref iencoder);
            }
            else
            {
                debugCmd = new CmdDebug("GetSync_Encode");
                CFProtocol.GetSync_Encode(gIO, ref debugCmd, chIndex, ref iencoder);
            }
            
            // iencoder starts at 0, and the call's return value is not checked before the number
            // is displayed.
            ctrEncoder[chIndex].Text = iencoder.ToString();
		}
		#endregion

		#region execute Command
		/// <summary>
		/// One row per channel, with columns holding bits 0 to 3 of the mode byte: [0] and [1]
		/// encode the counting mode, [2] XOR and [3] battery backup. Each entry is 0 or 1.
		/// </summary>
		private byte[,] bitMode = new byte[3,4];
		/// <summary> XOR Check Box </summary>
		private void SetXOR(object sender, System.EventArgs e)
		{
			// The Tag string ("0" to "2", set in InitializeComponent) gives the channel row. Click
			// fires only on user input, and Checked already holds the toggled state when this
			// runs.
			if (this.activated)
			{
				short ch = short.Parse(((CheckBox)sender).Tag.ToString());
				CheckBox ctrMode = (CheckBox)sender;
				if (ctrMode.Checked)
					this.bitMode[ch, 2] = 0x01;
				else
					this.bitMode[ch, 2] = 0x0;
				SetMode(ch);
			}
		}
		/// <summary> Battery Backup Check Box </summary>
		private void SetBatteryBackup(object sender, System.EventArgs e)
		{
			// Same pattern as SetXOR, but for column 3; the new bit is sent at once through
			// SetMode.
			if (this.activated)
			{
				short ch = short.Parse(((CheckBox)sender).Tag.ToString());
				CheckBox ctrMode = (CheckBox)sender;
				if (ctrMode.Checked)
					this.bitMode[ch, 3] = 0x01;
				else
					this.bitMode[ch, 3] = 0x00;
				SetMode(ch);

			}
		}
		/// <summary> Encoder Mode </summary>
		private void SetEncodeMode(object sender, System.EventArgs e)
		{
			if (this.activated)
			{
				// SelectedIndexChanged also fires when GetMode sets SelectedIndex in code, which
				// is why GetMode clears activated before writing the combo.
				short ch = short.Parse(((ComboBox)sender).Tag.ToString());
				ComboBox ctrMode = (ComboBox)sender;
				// Maps the combo index to bits 0 and 1, the reverse of GetMode's Mode[0] + Mode[1]
				// * 2. For example, A/B Phase is index 3 = 1 + 1 * 2.
				switch (ctrMode.SelectedIndex)
				{
					case 0:	//Pause
						this.bitMode[ch, 0] = 0x00;
						this.bitMode[ch, 1] = 0x00;
						break;
					case 1:	//CW/CCW
						this.bitMode[ch, 0] = 0x01;
						this.bitMode[ch, 1] = 0x00;
						break;
					case 2:	//Pulse/DIR
						this.bitMode[ch, 0] = 0x00;
						this.bitMode[ch, 1] = 0x01;
						break;
					case 3:	//A/B
						this.bitMode[ch, 0] = 0x01;
						this.bitMode[ch, 1] = 0x01;
						break;
				}
				SetMode(ch);
			}
		}
		/// <summary> Send Mode Command </summary>
		private void SetMode(short Index)
		{
			// Packs the row into one byte by shifting bit i left by i and adding. CW/CCW (1, 0)
			// with XOR 1 and backup 1 gives 1 + 0 + 4 + 8 = 13 (0x0D).
			short iret = 0;
            CmdDebug debugCmd = new CmdDebug("SetEncoderMode");
			byte encoderMode = 0x00;

			for (int i = 0; i < 4; i++)
				encoderMode += (byte)(this.bitMode[Index, i] << i);

			iret = CFProtocol.SetEncoderMode_CF(gIO, ref debugCmd,  Index, encoderMode);
			
			// On success it reads the mode back, so the controls and bitMode show the module's own
			// state. A nonzero return leaves bitMode holding the unsent change.
			if (iret == 0) GetMode(Index);
		}
		/// <summary> Send Get Mode Command </summary>
		private void GetMode(short Index)
		{
			short iret = 0;
			byte[] Mode = new byte[4];
			byte[] Z = new byte[4];
			// Control arrays are rebuilt on every call and indexed by channel; with Index 3 only
			// lbZ is used.
			System.Windows.Forms.CheckBox[] ckXOR = new System.Windows.Forms.CheckBox[3]
			{this.ckXOR0, this.ckXOR1, this.ckXOR2 };
			System.Windows.Forms.ComboBox[] cboEncoderMode = new System.Windows.Forms.ComboBox[3]
			{this.cboEncoderMode0, this.cboEncoderMode1, this.cboEncoderMode2 };
			System.Windows.Forms.CheckBox[] ckEnBBackup = new System.Windows.Forms.CheckBox[3]
			{this.ckEnBBackup0, this.ckEnBBackup1, this.ckEnBBackup2 };
			System.Windows.Forms.Label[] lbZ = new System.Windows.Forms.Label[3]
			{this.lbZ0, this.lbZ1, this.lbZ2 };
            CmdDebug debugCmd = new CmdDebug("GetEncoderMode_CF");
			// cmdType -1 marks the Z-flag read that RunMonitor makes on every pass; single-channel
			// reads use 0.
			if (Index == 3)
				debugCmd.cmdType = -1;
			else
				debugCmd.cmdType = 0;

			// Mode receives the four bits of one channel; Z receives one flag per channel, of
			// which only entries 0 to CFCh-1 are read.
			iret = CFProtocol.GetEncoderMode_CF(gIO, ref debugCmd, Index,  Mode, Z);
			
			if (iret == 0)
			{
				// activated stays false while controls are written, so SetEncodeMode returns
				// without sending a command. It is set true afterward whether or not it was true
				// before the call.
				this.activated = false;
				if (Index == 3)
				{
                    // A Z flag of 1 paints the channel's label red and any other value white.
                    // bitMode is untouched here, since it has no row 3.
                    for (int i = 0; i < this.CFCh; i++)
					{
						if (Z[i] == 0x01)
							lbZ[i].BackColor = System.Drawing.Color.Red;
						else
							lbZ[i].BackColor = System.Drawing.Color.White;
					}
				}
				else
				{
					// Overwrites the row with the module's bits, so SetMode's next packing starts
					// from the module's state.
					for (int i = 0; i < 4; i++)
						this.bitMode[Index,i] = Mode[i];
			
					if (Mode[3] == 0x01)
						ckEnBBackup[Index].Checked = true;
					else
						ckEnBBackup[Index].Checked = false;
				
					if (Mode[2] == 0x01)
						ckXOR[Index].Checked = true;
					else
						ckXOR[Index].Checked = false;
			


					// Rebuilds the combo index from bits 0 and 1; for example, Mode[0] = 0 and
					// Mode[1] = 1 give 2, Pulse/Dir.
					int iModeSel = Mode[0] + Mode[1] * 2;

					cboEncoderMode[Index].SelectedIndex = iModeSel;
				}
				this.activated = true;
			}
		}
		/// <summary> Preset </summary>
		/// <summary> Get Preset Counter value </summary>
		private void GetChPreset(short chIndex)
		{
			// The text box changes only when the call returns 0, so a failed read keeps its
			// previous text.
			System.Windows.Forms.TextBox[] ctrPreset = new System.Windows.Forms.TextBox[3]
			{this.txtPreset0, this.txtPreset1, this.txtPreset2 };

			short iret = 0;
			uint Value = 0;
            CmdDebug debugCmd = new CmdDebug("GetChPreset_" + chIndex.ToString());
			
			iret = CFProtocol.GetPresetCounterValue_CF(gIO, ref debugCmd, chIndex, ref Value);

			if (iret == 0)
			{
				ctrPreset[chIndex].Text = Value.ToString();
			}
		}
		/// <summary> Set Preset Counter value </summary>
		private void SetChPreset(object sender, System.EventArgs e)
		{
			System.Windows.Forms.TextBox[] ctrPreset = new System.Windows.Forms.TextBox[3]
			{this.txtPreset0, this.txtPreset1, this.txtPreset2 };

			// The channel comes from the button's Tag, "0" to "2".
			short ch = short.Parse(((Button)sender).Tag.ToString ());
            CmdDebug debugCmd = new CmdDebug("SetChPreset_" + ch.ToString());
			try
			{
				// Convert.ToUInt32 runs before the protocol call. Text that is not a number, is
				// negative or is above 4294967295 throws, nothing is sent, and the exception is
				// reported below.
				CFProtocol.SetPresetCounterValue_CF(gIO, ref debugCmd, ch, Convert.ToUInt32(ctrPreset[ch].Text));
			}
			catch(Exception er)
			{
				EventCenter.Raise(er.Message,"Exception at SetChPreset");
			}
		}
		/// <summary> Reset Counter to 0 </summary>
		private void ResetCh(object sender, System.EventArgs e)
		{
			// Sends a reset for the channel in the Tag; the count display changes on the next
			// RunMonitor pass.
			short ch = short.Parse(((Button)sender).Tag.ToString ());
            CmdDebug debugCmd = new CmdDebug("ResetCh_" + ch.ToString());
			CFProtocol.ResetCounter_CF(gIO, ref debugCmd, ch);
		}
		/// <summary> Latch Sync </summary>
		private void btnLatchSyncVal_Click(object sender, System.EventArgs e)
		{
            CmdDebug debugCmd = new CmdDebug("Synchroize Encoder");
            // One command for the whole module, with no channel argument. Latched values show in
            // the text boxes only while Read Encoder Option is set to its second item.
            CFProtocol.SetSync(gIO, ref debugCmd);
		}
		#endregion

		private void frmEncoder_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Clearing all three flags ends RunMonitor, stops the user handlers from sending
			// commands and makes OnConfigEvent ignore later events; the close itself is never
			// cancelled.
			this.runFlag = false;
			this.activated = false;
			this.frmActivated = false;
		}
		#endregion
		#region windows code

        /// <summary>
        /// 清除任何使用中的资源。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The container is disposed only on an explicit dispose; base.Dispose runs in both
            // cases.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
			base.Dispose(disposing);
		}
        #region 設計工具產生的程式碼
        /// <summary>
        /// 此為設計工具支援所必須的方法 - 請勿使用程式碼編輯器修改
        /// 這個方法的內容。
        /// </summary>
        private void InitializeComponent ()
		{
			// Used only to load the form icon near the end of this method.
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof (frmEncoder));
			this.statusBar = new System.Windows.Forms.StatusBar();
			this.btnExit = new System.Windows.Forms.Button();
			this.tabEncoder = new System.Windows.Forms.TabControl();
			this.tbConfiguration = new System.Windows.Forms.TabPage();
			this.btnSetting = new System.Windows.Forms.Button();
			this.tbEncoder = new System.Windows.Forms.TabPage();
			this.txtEncoder2 = new System.Windows.Forms.TextBox();
			this.txtEncoder1 = new System.Windows.Forms.TextBox();
			this.txtEncoder0 = new System.Windows.Forms.TextBox();
			this.lbSyncOption = new System.Windows.Forms.Label();
			this.cboSyncOption = new System.Windows.Forms.ComboBox();
			this.btnLatchSyncVal = new System.Windows.Forms.Button();
			this.lbPreset2 = new System.Windows.Forms.Label();
			this.lbEncoder2 = new System.Windows.Forms.Label();
			this.lbZ2 = new System.Windows.Forms.Label();
			this.btnReset2 = new System.Windows.Forms.Button();
			this.lbZCh2 = new System.Windows.Forms.Label();
			this.ckXOR2 = new System.Windows.Forms.CheckBox();
			this.ckEnBBackup2 = new System.Windows.Forms.CheckBox();
			this.cboEncoderMode2 = new System.Windows.Forms.ComboBox();
			this.txtPreset2 = new System.Windows.Forms.TextBox();
			this.btnSetPreset2 = new System.Windows.Forms.Button();
			this.lbPreset1 = new System.Windows.Forms.Label();
			this.lbEncoder1 = new System.Windows.Forms.Label();
			this.lbZ1 = new System.Windows.Forms.Label();
			this.btnReset1 = new System.Windows.Forms.Button();
			this.lbZCh1 = new System.Windows.Forms.Label();
			this.ckXOR1 = new System.Windows.Forms.CheckBox();
			this.ckEnBBackup1 = new System.Windows.Forms.CheckBox();
			this.cboEncoderMode1 = new System.Windows.Forms.ComboBox();
			this.txtPreset1 = new System.Windows.Forms.TextBox();
			this.btnSetPreset1 = new System.Windows.Forms.Button();
			this.lbPreset0 = new System.Windows.Forms.Label();
			this.lbEncoder0 = new System.Windows.Forms.Label();
			this.lbZ0 = new System.Windows.Forms.Label();
			this.btnReset0 = new System.Windows.Forms.Button();
			this.lbZCh0 = new System.Windows.Forms.Label();
			this.ckXOR0 = new System.Windows.Forms.CheckBox();
			this.ckEnBBackup0 = new System.Windows.Forms.CheckBox();
			this.cboEncoderMode0 = new System.Windows.Forms.ComboBox();
			this.txtPreset0 = new System.Windows.Forms.TextBox();
			this.btnSetPreset0 = new System.Windows.Forms.Button();
			this.tbEvent = new System.Windows.Forms.TabPage();
			this.ckLogOption = new System.Windows.Forms.CheckBox();
			this.btnSaveEvent = new System.Windows.Forms.Button();
			this.lstEvent = new System.Windows.Forms.ListBox();
			this.btnClear = new System.Windows.Forms.Button();
			this.tbAbout = new System.Windows.Forms.TabPage();
			this.lstAbout = new System.Windows.Forms.ListBox();
			this.label2 = new System.Windows.Forms.Label();
			this.comboBox3 = new System.Windows.Forms.ComboBox();
			this.button7 = new System.Windows.Forms.Button();
			this.label4 = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.label9 = new System.Windows.Forms.Label();
			this.button8 = new System.Windows.Forms.Button();
			this.label11 = new System.Windows.Forms.Label();
			this.checkBox6 = new System.Windows.Forms.CheckBox();
			this.checkBox7 = new System.Windows.Forms.CheckBox();
			this.comboBox4 = new System.Windows.Forms.ComboBox();
			this.textBox4 = new System.Windows.Forms.TextBox();
			this.button9 = new System.Windows.Forms.Button();
			this.label14 = new System.Windows.Forms.Label();
			this.label15 = new System.Windows.Forms.Label();
			this.label16 = new System.Windows.Forms.Label();
			this.button10 = new System.Windows.Forms.Button();
			this.label17 = new System.Windows.Forms.Label();
			this.checkBox8 = new System.Windows.Forms.CheckBox();
			this.checkBox9 = new System.Windows.Forms.CheckBox();
			this.comboBox5 = new System.Windows.Forms.ComboBox();
			this.textBox5 = new System.Windows.Forms.TextBox();
			this.button11 = new System.Windows.Forms.Button();
			this.label18 = new System.Windows.Forms.Label();
			this.label19 = new System.Windows.Forms.Label();
			this.label20 = new System.Windows.Forms.Label();
			this.button12 = new System.Windows.Forms.Button();
			this.label21 = new System.Windows.Forms.Label();
			this.checkBox10 = new System.Windows.Forms.CheckBox();
			this.checkBox11 = new System.Windows.Forms.CheckBox();
			this.comboBox6 = new System.Windows.Forms.ComboBox();
			this.textBox6 = new System.Windows.Forms.TextBox();
			this.button13 = new System.Windows.Forms.Button();
			// Layout of the form and its four tab pages is suspended while properties are set,
			// then resumed together at the end.
			this.tabEncoder.SuspendLayout();
			this.tbConfiguration.SuspendLayout();
			this.tbEncoder.SuspendLayout();
			this.tbEvent.SuspendLayout();
			this.tbAbout.SuspendLayout();
			this.SuspendLayout();
			// 
			// statusBar
			// 
			this.statusBar.Location = new System.Drawing.Point(0, 358);
			this.statusBar.Name = "statusBar";
			this.statusBar.Size = new System.Drawing.Size(610, 24);
			// 
			// btnExit
			// 
			this.btnExit.Location = new System.Drawing.Point(10, 329);
			this.btnExit.Name = "btnExit";
			this.btnExit.Size = new System.Drawing.Size(126, 24);
			this.btnExit.TabIndex = 132;
			this.btnExit.Text = "Exit";
			this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
			// 
			// tabEncoder
			// 
			this.tabEncoder.Controls.Add(this.tbConfiguration);
			this.tabEncoder.Controls.Add(this.tbEncoder);
			this.tabEncoder.Controls.Add(this.tbEvent);
			this.tabEncoder.Controls.Add(this.tbAbout);
			this.tabEncoder.Location = new System.Drawing.Point(3, 2);
			this.tabEncoder.Name = "tabEncoder";
			this.tabEncoder.SelectedIndex = 0;
			this.tabEncoder.Size = new System.Drawing.Size(603, 321);
			this.tabEncoder.TabIndex = 130;
			// 
			// tbConfiguration
			// 
			this.tbConfiguration.Controls.Add(this.btnSetting);
			this.tbConfiguration.Location = new System.Drawing.Point(4, 25);
			this.tbConfiguration.Name = "tbConfiguration";
			this.tbConfiguration.Size = new System.Drawing.Size(595, 292);
			this.tbConfiguration.Text = "Configuration";
			// 
			// btnSetting
			// 
			this.btnSetting.Font = new System.Drawing.Font("Tahoma", 11f, System.Drawing.FontStyle.Bold);
			this.btnSetting.Location = new System.Drawing.Point(259, 222);
			this.btnSetting.Name = "btnSetting";
			this.btnSetting.Size = new System.Drawing.Size(219, 27);
			this.btnSetting.TabIndex = 119;
			this.btnSetting.Text = "Set Module Configurations";
			this.btnSetting.Click += new System.EventHandler(this.btnSetting_Click);
			// 
			// tbEncoder
			// 
			this.tbEncoder.Controls.Add(this.txtEncoder2);
			this.tbEncoder.Controls.Add(this.txtEncoder1);
			this.tbEncoder.Controls.Add(this.txtEncoder0);
			this.tbEncoder.Controls.Add(this.lbSyncOption);
			this.tbEncoder.Controls.Add(this.cboSyncOption);
			this.tbEncoder.Controls.Add(this.btnLatchSyncVal);
			this.tbEncoder.Controls.Add(this.lbPreset2);
			this.tbEncoder.Controls.Add(this.lbEncoder2);
			this.tbEncoder.Controls.Add(this.lbZ2);
			this.tbEncoder.Controls.Add(this.btnReset2);
			this.tbEncoder.Controls.Add(this.lbZCh2);
			this.tbEncoder.Controls.Add(this.ckXOR2);
			this.tbEncoder.Controls.Add(this.ckEnBBackup2);
			this.tbEncoder.Controls.Add(this.cboEncoderMode2);
			this.tbEncoder.Controls.Add(this.txtPreset2);
			this.tbEncoder.Controls.Add(this.btnSetPreset2);
			this.tbEncoder.Controls.Add(this.lbPreset1);
			this.tbEncoder.Controls.Add(this.lbEncoder1);
			this.tbEncoder.Controls.Add(this.lbZ1);
			this.tbEncoder.Controls.Add(this.btnReset1);
			this.tbEncoder.Controls.Add(this.lbZCh1);
			this.tbEncoder.Controls.Add(this.ckXOR1);
			this.tbEncoder.Controls.Add(this.ckEnBBackup1);
			this.tbEncoder.Controls.Add(this.cboEncoderMode1);
			this.tbEncoder.Controls.Add(this.txtPreset1);
			this.tbEncoder.Controls.Add(this.btnSetPreset1);
			this.tbEncoder.Controls.Add(this.lbPreset0);
			this.tbEncoder.Controls.Add(this.lbEncoder0);
			this.tbEncoder.Controls.Add(this.lbZ0);
			this.tbEncoder.Controls.Add(this.btnReset0);
			this.tbEncoder.Controls.Add(this.lbZCh0);
			this.tbEncoder.Controls.Add(this.ckXOR0);
			this.tbEncoder.Controls.Add(this.ckEnBBackup0);
			this.tbEncoder.Controls.Add(this.cboEncoderMode0);
			this.tbEncoder.Controls.Add(this.txtPreset0);
			this.tbEncoder.Controls.Add(this.btnSetPreset0);
			this.tbEncoder.Location = new System.Drawing.Point(4, 25);
			this.tbEncoder.Name = "tbEncoder";
			this.tbEncoder.Size = new System.Drawing.Size(595, 292);
			this.tbEncoder.Text = "Encoder";
			// 
			// txtEncoder2
			// 
			this.txtEncoder2.Location = new System.Drawing.Point(101, 159);
			this.txtEncoder2.Name = "txtEncoder2";
			this.txtEncoder2.Size = new System.Drawing.Size(106, 23);
			this.txtEncoder2.TabIndex = 55;
			// 
			// txtEncoder1
			// 
			this.txtEncoder1.Location = new System.Drawing.Point(101, 86);
			this.txtEncoder1.Name = "txtEncoder1";
			this.txtEncoder1.Size = new System.Drawing.Size(106, 23);
			this.txtEncoder1.TabIndex = 54;
			// 
			// txtEncoder0
			// 
			this.txtEncoder0.Location = new System.Drawing.Point(101, 14);
			this.txtEncoder0.Name = "txtEncoder0";
			this.txtEncoder0.Size = new System.Drawing.Size(106, 23);
			this.txtEncoder0.TabIndex = 53;
			// 
			// lbSyncOption
			// 
			this.lbSyncOption.Location = new System.Drawing.Point(14, 243);
			this.lbSyncOption.Name = "lbSyncOption";
			this.lbSyncOption.Size = new System.Drawing.Size(139, 23);
			this.lbSyncOption.Text = "Read Encoder Option\r\n";
			// 
			// cboSyncOption
			// 
			this.cboSyncOption.Items.Add("Normal Encoder Value");
			this.cboSyncOption.Items.Add("Synchronous Encoder Value");
			this.cboSyncOption.Location = new System.Drawing.Point(159, 243);
			this.cboSyncOption.Name = "cboSyncOption";
			this.cboSyncOption.Size = new System.Drawing.Size(189, 23);
			this.cboSyncOption.TabIndex = 51;
			// 
			// btnLatchSyncVal
			// 
			this.btnLatchSyncVal.Location = new System.Drawing.Point(370, 235);
			this.btnLatchSyncVal.Name = "btnLatchSyncVal";
			this.btnLatchSyncVal.Size = new System.Drawing.Size(222, 31);
			this.btnLatchSyncVal.TabIndex = 50;
			this.btnLatchSyncVal.Text = "Latch Synchronous Encoder Value";
			this.btnLatchSyncVal.Click += new System.EventHandler(this.btnLatchSyncVal_Click);
			// 
			// lbPreset2
			// 
			this.lbPreset2.Location = new System.Drawing.Point(14, 193);
			this.lbPreset2.Name = "lbPreset2";
			this.lbPreset2.Size = new System.Drawing.Size(81, 22);
			this.lbPreset2.Text = "Preset Value";
			// 
			// lbEncoder2
			// 
			this.lbEncoder2.Font = new System.Drawing.Font("Tahoma", 10f, System.Drawing.FontStyle.Bold);
			this.lbEncoder2.Location = new System.Drawing.Point(14, 161);
			this.lbEncoder2.Name = "lbEncoder2";
			this.lbEncoder2.Size = new System.Drawing.Size(81, 22);
			this.lbEncoder2.Text = "Encoder 2";
			// 
			// lbZ2
			// 
			this.lbZ2.BackColor = System.Drawing.Color.Red;
			this.lbZ2.Location = new System.Drawing.Point(253, 158);
			this.lbZ2.Name = "lbZ2";
			this.lbZ2.Size = new System.Drawing.Size(24, 22);
			// 
			// btnReset2
			// 
			this.btnReset2.Location = new System.Drawing.Point(297, 157);
			this.btnReset2.Name = "btnReset2";
			this.btnReset2.Size = new System.Drawing.Size(57, 25);
			this.btnReset2.TabIndex = 44;
			// Every per-channel control carries its channel as a Tag string, which the handlers
			// parse with short.Parse, so Tags must stay numeric and match their row.
			this.btnReset2.Tag = "2";
			this.btnReset2.Text = "Reset";
			this.btnReset2.Click += new System.EventHandler(this.ResetCh);
			// 
			// lbZCh2
			// 
			this.lbZCh2.Location = new System.Drawing.Point(216, 160);
			this.lbZCh2.Name = "lbZCh2";
			this.lbZCh2.Size = new System.Drawing.Size(35, 22);
			this.lbZCh2.Text = "Z 2";
			// 
			// ckXOR2
			// 
			this.ckXOR2.Location = new System.Drawing.Point(479, 160);
			this.ckXOR2.Name = "ckXOR2";
			this.ckXOR2.Size = new System.Drawing.Size(67, 18);
			this.ckXOR2.TabIndex = 43;
			this.ckXOR2.Tag = "2";
			this.ckXOR2.Text = "XOR";
			// Check boxes use Click, which programmatic Checked changes in GetMode do not raise;
			// the combo boxes use SelectedIndexChanged, which they do.
			this.ckXOR2.Click += new System.EventHandler(this.SetXOR);
			// 
			// ckEnBBackup2
			// 
			this.ckEnBBackup2.Location = new System.Drawing.Point(297, 197);
			this.ckEnBBackup2.Name = "ckEnBBackup2";
			this.ckEnBBackup2.Size = new System.Drawing.Size(120, 18);
			this.ckEnBBackup2.TabIndex = 42;
			this.ckEnBBackup2.Tag = "2";
			this.ckEnBBackup2.Text = "Battery Backup";
			this.ckEnBBackup2.Click += new System.EventHandler(this.SetBatteryBackup);
			// 
			// cboEncoderMode2
			// 
			this.cboEncoderMode2.Items.Add("Stop");
			this.cboEncoderMode2.Items.Add("CW/CCW");
			this.cboEncoderMode2.Items.Add("Pulse/Dir");
			this.cboEncoderMode2.Items.Add("A/B Phase");
			this.cboEncoderMode2.Location = new System.Drawing.Point(370, 157);
			this.cboEncoderMode2.Name = "cboEncoderMode2";
			this.cboEncoderMode2.Size = new System.Drawing.Size(91, 23);
			this.cboEncoderMode2.TabIndex = 41;
			this.cboEncoderMode2.Tag = "2";
			this.cboEncoderMode2.SelectedIndexChanged += new System.EventHandler(this.SetEncodeMode);
			// 
			// txtPreset2
			// 
			this.txtPreset2.Location = new System.Drawing.Point(101, 192);
			this.txtPreset2.Name = "txtPreset2";
			this.txtPreset2.Size = new System.Drawing.Size(106, 23);
			this.txtPreset2.TabIndex = 40;
			// 
			// btnSetPreset2
			// 
			this.btnSetPreset2.Location = new System.Drawing.Point(216, 190);
			this.btnSetPreset2.Name = "btnSetPreset2";
			this.btnSetPreset2.Size = new System.Drawing.Size(61, 25);
			this.btnSetPreset2.TabIndex = 39;
			this.btnSetPreset2.Tag = "2";
			this.btnSetPreset2.Text = "Set";
			this.btnSetPreset2.Click += new System.EventHandler(this.SetChPreset);
			// 
			// lbPreset1
			// 
			this.lbPreset1.Location = new System.Drawing.Point(14, 120);
			this.lbPreset1.Name = "lbPreset1";
			this.lbPreset1.Size = new System.Drawing.Size(81, 22);
			this.lbPreset1.Text = "Preset Value";
			// 
			// lbEncoder1
			// 
			this.lbEncoder1.Font = new System.Drawing.Font("Tahoma", 10f, System.Drawing.FontStyle.Bold);
			this.lbEncoder1.Location = new System.Drawing.Point(14, 88);
			this.lbEncoder1.Name = "lbEncoder1";
			this.lbEncoder1.Size = new System.Drawing.Size(81, 22);
			this.lbEncoder1.Text = "Encoder 1";
			// 
			// lbZ1
			// 
			this.lbZ1.BackColor = System.Drawing.Color.Red;
			this.lbZ1.Location = new System.Drawing.Point(253, 85);
			this.lbZ1.Name = "lbZ1";
			this.lbZ1.Size = new System.Drawing.Size(24, 22);
			// 
			// btnReset1
			// 
			this.btnReset1.Location = new System.Drawing.Point(297, 84);
			this.btnReset1.Name = "btnReset1";
			this.btnReset1.Size = new System.Drawing.Size(57, 25);
			this.btnReset1.TabIndex = 28;
			this.btnReset1.Tag = "1";
			this.btnReset1.Text = "Reset";
			this.btnReset1.Click += new System.EventHandler(this.ResetCh);
			// 
			// lbZCh1
			// 
			this.lbZCh1.Location = new System.Drawing.Point(216, 87);
			this.lbZCh1.Name = "lbZCh1";
			this.lbZCh1.Size = new System.Drawing.Size(35, 22);
			this.lbZCh1.Text = "Z 1";
			// 
			// ckXOR1
			// 
			this.ckXOR1.Location = new System.Drawing.Point(479, 87);
			this.ckXOR1.Name = "ckXOR1";
			this.ckXOR1.Size = new System.Drawing.Size(67, 18);
			this.ckXOR1.TabIndex = 27;
			this.ckXOR1.Tag = "1";
			this.ckXOR1.Text = "XOR";
			this.ckXOR1.Click += new System.EventHandler(this.SetXOR);
			// 
			// ckEnBBackup1
			// 
			this.ckEnBBackup1.Location = new System.Drawing.Point(297, 124);
			this.ckEnBBackup1.Name = "ckEnBBackup1";
			this.ckEnBBackup1.Size = new System.Drawing.Size(120, 18);
			this.ckEnBBackup1.TabIndex = 26;
			this.ckEnBBackup1.Tag = "1";
			this.ckEnBBackup1.Text = "Battery Backup";
			this.ckEnBBackup1.Click += new System.EventHandler(this.SetBatteryBackup);
			// 
			// cboEncoderMode1
			// 
			this.cboEncoderMode1.Items.Add("Stop");
			this.cboEncoderMode1.Items.Add("CW/CCW");
			this.cboEncoderMode1.Items.Add("Pulse/Dir");
			this.cboEncoderMode1.Items.Add("A/B Phase");
			this.cboEncoderMode1.Location = new System.Drawing.Point(370, 84);
			this.cboEncoderMode1.Name = "cboEncoderMode1";
			this.cboEncoderMode1.Size = new System.Drawing.Size(91, 23);
			this.cboEncoderMode1.TabIndex = 25;
			this.cboEncoderMode1.Tag = "1";
			this.cboEncoderMode1.SelectedIndexChanged += new System.EventHandler(this.SetEncodeMode);
			// 
			// txtPreset1
			// 
			this.txtPreset1.Location = new System.Drawing.Point(101, 119);
			this.txtPreset1.Name = "txtPreset1";
			this.txtPreset1.Size = new System.Drawing.Size(106, 23);
			this.txtPreset1.TabIndex = 24;
			// 
			// btnSetPreset1
			// 
			this.btnSetPreset1.Location = new System.Drawing.Point(216, 117);
			this.btnSetPreset1.Name = "btnSetPreset1";
			this.btnSetPreset1.Size = new System.Drawing.Size(61, 25);
			this.btnSetPreset1.TabIndex = 23;
			this.btnSetPreset1.Tag = "1";
			this.btnSetPreset1.Text = "Set";
			this.btnSetPreset1.Click += new System.EventHandler(this.SetChPreset);
			// 
			// lbPreset0
			// 
			this.lbPreset0.Location = new System.Drawing.Point(14, 48);
			this.lbPreset0.Name = "lbPreset0";
			this.lbPreset0.Size = new System.Drawing.Size(81, 22);
			this.lbPreset0.Text = "Preset Value";
			// 
			// lbEncoder0
			// 
			this.lbEncoder0.Font = new System.Drawing.Font("Tahoma", 10f, System.Drawing.FontStyle.Bold);
			this.lbEncoder0.Location = new System.Drawing.Point(14, 16);
			this.lbEncoder0.Name = "lbEncoder0";
			this.lbEncoder0.Size = new System.Drawing.Size(81, 22);
			this.lbEncoder0.Text = "Encoder 0";
			// 
			// lbZ0
			// 
			this.lbZ0.BackColor = System.Drawing.Color.Red;
			this.lbZ0.Location = new System.Drawing.Point(253, 15);
			this.lbZ0.Name = "lbZ0";
			this.lbZ0.Size = new System.Drawing.Size(24, 22);
			// 
			// btnReset0
			// 
			this.btnReset0.Location = new System.Drawing.Point(297, 12);
			this.btnReset0.Name = "btnReset0";
			this.btnReset0.Size = new System.Drawing.Size(57, 25);
			this.btnReset0.TabIndex = 11;
			this.btnReset0.Tag = "0";
			this.btnReset0.Text = "Reset";
			this.btnReset0.Click += new System.EventHandler(this.ResetCh);
			// 
			// lbZCh0
			// 
			this.lbZCh0.Location = new System.Drawing.Point(216, 15);
			this.lbZCh0.Name = "lbZCh0";
			this.lbZCh0.Size = new System.Drawing.Size(35, 22);
			this.lbZCh0.Text = "Z 0";
			// 
			// ckXOR0
			// 
			this.ckXOR0.Location = new System.Drawing.Point(479, 15);
			this.ckXOR0.Name = "ckXOR0";
			this.ckXOR0.Size = new System.Drawing.Size(67, 18);
			this.ckXOR0.TabIndex = 7;
			this.ckXOR0.Tag = "0";
			this.ckXOR0.Text = "XOR";
			this.ckXOR0.Click += new System.EventHandler(this.SetXOR);
			// 
			// ckEnBBackup0
			// 
			this.ckEnBBackup0.Location = new System.Drawing.Point(297, 52);
			this.ckEnBBackup0.Name = "ckEnBBackup0";
			this.ckEnBBackup0.Size = new System.Drawing.Size(120, 18);
			this.ckEnBBackup0.TabIndex = 4;
			this.ckEnBBackup0.Tag = "0";
			this.ckEnBBackup0.Text = "Battery Backup";
			this.ckEnBBackup0.Click += new System.EventHandler(this.SetBatteryBackup);
			// 
			// cboEncoderMode0
			// 
			this.cboEncoderMode0.Items.Add("Stop");
			this.cboEncoderMode0.Items.Add("CW/CCW");
			this.cboEncoderMode0.Items.Add("Pulse/Dir");
			this.cboEncoderMode0.Items.Add("A/B Phase");
			this.cboEncoderMode0.Location = new System.Drawing.Point(370, 12);
			this.cboEncoderMode0.Name = "cboEncoderMode0";
			this.cboEncoderMode0.Size = new System.Drawing.Size(91, 23);
			this.cboEncoderMode0.TabIndex = 2;
			this.cboEncoderMode0.Tag = "0";
			this.cboEncoderMode0.SelectedIndexChanged += new System.EventHandler(this.SetEncodeMode);
			// 
			// txtPreset0
			// 
			this.txtPreset0.Location = new System.Drawing.Point(101, 47);
			this.txtPreset0.Name = "txtPreset0";
			this.txtPreset0.Size = new System.Drawing.Size(106, 23);
			this.txtPreset0.TabIndex = 1;
			// 
			// btnSetPreset0
			// 
			this.btnSetPreset0.Location = new System.Drawing.Point(216, 45);
			this.btnSetPreset0.Name = "btnSetPreset0";
			this.btnSetPreset0.Size = new System.Drawing.Size(61, 25);
			this.btnSetPreset0.TabIndex = 0;
			this.btnSetPreset0.Tag = "0";
			this.btnSetPreset0.Text = "Set";
			this.btnSetPreset0.Click += new System.EventHandler(this.SetChPreset);
			// 
			// tbEvent
			// 
			this.tbEvent.Controls.Add(this.ckLogOption);
			this.tbEvent.Controls.Add(this.btnSaveEvent);
			this.tbEvent.Controls.Add(this.lstEvent);
			this.tbEvent.Controls.Add(this.btnClear);
			this.tbEvent.Location = new System.Drawing.Point(4, 25);
			this.tbEvent.Name = "tbEvent";
			this.tbEvent.Size = new System.Drawing.Size(595, 292);
			this.tbEvent.Text = "Event Log";
			// 
			// ckLogOption
			// 
			this.ckLogOption.Location = new System.Drawing.Point(399, 252);
			this.ckLogOption.Name = "ckLogOption";
			this.ckLogOption.Size = new System.Drawing.Size(147, 15);
			this.ckLogOption.TabIndex = 126;
			this.ckLogOption.Text = "Log All Commands";
			// 
			// btnSaveEvent
			// 
			this.btnSaveEvent.Location = new System.Drawing.Point(17, 251);
			this.btnSaveEvent.Name = "btnSaveEvent";
			this.btnSaveEvent.Size = new System.Drawing.Size(177, 23);
			this.btnSaveEvent.TabIndex = 125;
			this.btnSaveEvent.Text = "Save to path\\log_report\\";
			// Saving writes the current list through Document.TLog; the list itself is left as it
			// is.
			this.btnSaveEvent.Click += new System.EventHandler(this.btnSaveEvent_Click);
			// 
			// lstEvent
			// 
			this.lstEvent.Location = new System.Drawing.Point(3, 3);
			this.lstEvent.Name = "lstEvent";
			this.lstEvent.Size = new System.Drawing.Size(588, 242);
			this.lstEvent.TabIndex = 124;
			// 
			// btnClear
			// 
			this.btnClear.Location = new System.Drawing.Point(278, 252);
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
			this.tbAbout.Size = new System.Drawing.Size(595, 292);
			this.tbAbout.Text = "About";
			// 
			// lstAbout
			// 
			this.lstAbout.Location = new System.Drawing.Point(0, 0);
			this.lstAbout.Name = "lstAbout";
			this.lstAbout.Size = new System.Drawing.Size(591, 290);
			this.lstAbout.TabIndex = 1;
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(14, 243);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(193, 23);
			this.label2.Text = "Encoder Synchronous Option\r\n";
			// 
			// comboBox3
			// 
			this.comboBox3.Items.Add("Normal Encoder");
			this.comboBox3.Items.Add("Synchronous Encoder");
			this.comboBox3.Location = new System.Drawing.Point(211, 243);
			this.comboBox3.Name = "comboBox3";
			this.comboBox3.Size = new System.Drawing.Size(137, 23);
			this.comboBox3.TabIndex = 51;
			// 
			// button7
			// 
			this.button7.Location = new System.Drawing.Point(370, 235);
			this.button7.Name = "button7";
			this.button7.Size = new System.Drawing.Size(222, 31);
			this.button7.TabIndex = 50;
			this.button7.Text = "Latch Synchronous Encoder Value";
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(14, 193);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(81, 22);
			this.label4.Text = "Preset Value";
			// 
			// label6
			// 
			this.label6.Font = new System.Drawing.Font("Tahoma", 10f, System.Drawing.FontStyle.Bold);
			this.label6.Location = new System.Drawing.Point(14, 161);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(81, 22);
			this.label6.Text = "Encoder 2";
			// 
			// label9
			// 
			this.label9.BackColor = System.Drawing.Color.Red;
			this.label9.Location = new System.Drawing.Point(253, 158);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(24, 22);
			// 
			// button8
			// 
			this.button8.Location = new System.Drawing.Point(297, 157);
			this.button8.Name = "button8";
			this.button8.Size = new System.Drawing.Size(57, 25);
			this.button8.TabIndex = 44;
			this.button8.Text = "Reset";
			// 
			// label11
			// 
			this.label11.Location = new System.Drawing.Point(216, 160);
			this.label11.Name = "label11";
			this.label11.Size = new System.Drawing.Size(35, 22);
			this.label11.Text = "Z 2";
			// 
			// checkBox6
			// 
			this.checkBox6.Location = new System.Drawing.Point(479, 160);
			this.checkBox6.Name = "checkBox6";
			this.checkBox6.Size = new System.Drawing.Size(67, 18);
			this.checkBox6.TabIndex = 43;
			this.checkBox6.Text = "XOR";
			// 
			// checkBox7
			// 
			this.checkBox7.Location = new System.Drawing.Point(297, 197);
			this.checkBox7.Name = "checkBox7";
			this.checkBox7.Size = new System.Drawing.Size(120, 18);
			this.checkBox7.TabIndex = 42;
			this.checkBox7.Text = "Battery Backup";
			// 
			// comboBox4
			// 
			this.comboBox4.Items.Add("Stop");
			this.comboBox4.Items.Add("CW/CCW");
			this.comboBox4.Items.Add("Pulse/Dir");
			this.comboBox4.Items.Add("A/B Phase");
			this.comboBox4.Location = new System.Drawing.Point(370, 157);
			this.comboBox4.Name = "comboBox4";
			this.comboBox4.Size = new System.Drawing.Size(91, 23);
			this.comboBox4.TabIndex = 41;
			// 
			// textBox4
			// 
			this.textBox4.Location = new System.Drawing.Point(101, 192);
			this.textBox4.Name = "textBox4";
			this.textBox4.Size = new System.Drawing.Size(106, 23);
			this.textBox4.TabIndex = 40;
			// 
			// button9
			// 
			this.button9.Location = new System.Drawing.Point(216, 190);
			this.button9.Name = "button9";
			this.button9.Size = new System.Drawing.Size(61, 25);
			this.button9.TabIndex = 39;
			this.button9.Text = "Set";
			// 
			// label14
			// 
			this.label14.Location = new System.Drawing.Point(14, 120);
			this.label14.Name = "label14";
			this.label14.Size = new System.Drawing.Size(81, 22);
			this.label14.Text = "Preset Value";
			// 
			// label15
			// 
			this.label15.Font = new System.Drawing.Font("Tahoma", 10f, System.Drawing.FontStyle.Bold);
			this.label15.Location = new System.Drawing.Point(14, 88);
			this.label15.Name = "label15";
			this.label15.Size = new System.Drawing.Size(81, 22);
			this.label15.Text = "Encoder 1";
			// 
			// label16
			// 
			this.label16.BackColor = System.Drawing.Color.Red;
			this.label16.Location = new System.Drawing.Point(253, 85);
			this.label16.Name = "label16";
			this.label16.Size = new System.Drawing.Size(24, 22);
			// 
			// button10
			// 
			this.button10.Location = new System.Drawing.Point(297, 84);
			this.button10.Name = "button10";
			this.button10.Size = new System.Drawing.Size(57, 25);
			this.button10.TabIndex = 28;
			this.button10.Text = "Reset";
			// 
			// label17
			// 
			this.label17.Location = new System.Drawing.Point(216, 87);
			this.label17.Name = "label17";
			this.label17.Size = new System.Drawing.Size(35, 22);
			this.label17.Text = "Z 1";
			// 
			// checkBox8
			// 
			this.checkBox8.Location = new System.Drawing.Point(479, 87);
			this.checkBox8.Name = "checkBox8";
			this.checkBox8.Size = new System.Drawing.Size(67, 18);
			this.checkBox8.TabIndex = 27;
			this.checkBox8.Text = "XOR";
			// 
			// checkBox9
			// 
			this.checkBox9.Location = new System.Drawing.Point(297, 124);
			this.checkBox9.Name = "checkBox9";
			this.checkBox9.Size = new System.Drawing.Size(120, 18);
			this.checkBox9.TabIndex = 26;
			this.checkBox9.Text = "Battery Backup";
			// 
			// comboBox5
			// 
			this.comboBox5.Items.Add("Stop");
			this.comboBox5.Items.Add("CW/CCW");
			this.comboBox5.Items.Add("Pulse/Dir");
			this.comboBox5.Items.Add("A/B Phase");
			this.comboBox5.Location = new System.Drawing.Point(370, 84);
			this.comboBox5.Name = "comboBox5";
			this.comboBox5.Size = new System.Drawing.Size(91, 23);
			this.comboBox5.TabIndex = 25;
			// 
			// textBox5
			// 
			this.textBox5.Location = new System.Drawing.Point(101, 119);
			this.textBox5.Name = "textBox5";
			this.textBox5.Size = new System.Drawing.Size(106, 23);
			this.textBox5.TabIndex = 24;
			// 
			// button11
			// 
			this.button11.Location = new System.Drawing.Point(216, 117);
			this.button11.Name = "button11";
			this.button11.Size = new System.Drawing.Size(61, 25);
			this.button11.TabIndex = 23;
			this.button11.Text = "Set";
			// 
			// label18
			// 
			this.label18.Location = new System.Drawing.Point(14, 48);
			this.label18.Name = "label18";
			this.label18.Size = new System.Drawing.Size(81, 22);
			this.label18.Text = "Preset Value";
			// 
			// label19
			// 
			this.label19.Font = new System.Drawing.Font("Tahoma", 10f, System.Drawing.FontStyle.Bold);
			this.label19.Location = new System.Drawing.Point(14, 16);
			this.label19.Name = "label19";
			this.label19.Size = new System.Drawing.Size(81, 22);
			this.label19.Text = "Encoder 0";
			// 
			// label20
			// 
			this.label20.BackColor = System.Drawing.Color.Red;
			this.label20.Location = new System.Drawing.Point(253, 15);
			this.label20.Name = "label20";
			this.label20.Size = new System.Drawing.Size(24, 22);
			// 
			// button12
			// 
			this.button12.Location = new System.Drawing.Point(297, 12);
			this.button12.Name = "button12";
			this.button12.Size = new System.Drawing.Size(57, 25);
			this.button12.TabIndex = 11;
			this.button12.Text = "Reset";
			// 
			// label21
			// 
			this.label21.Location = new System.Drawing.Point(216, 15);
			this.label21.Name = "label21";
			this.label21.Size = new System.Drawing.Size(35, 22);
			this.label21.Text = "Z 0";
			// 
			// checkBox10
			// 
			this.checkBox10.Location = new System.Drawing.Point(479, 15);
			this.checkBox10.Name = "checkBox10";
			this.checkBox10.Size = new System.Drawing.Size(67, 18);
			this.checkBox10.TabIndex = 7;
			this.checkBox10.Text = "XOR";
			// 
			// checkBox11
			// 
			this.checkBox11.Location = new System.Drawing.Point(297, 52);
			this.checkBox11.Name = "checkBox11";
			this.checkBox11.Size = new System.Drawing.Size(120, 18);
			this.checkBox11.TabIndex = 4;
			this.checkBox11.Text = "Battery Backup";
			// 
			// comboBox6
			// 
			this.comboBox6.Items.Add("Stop");
			this.comboBox6.Items.Add("CW/CCW");
			this.comboBox6.Items.Add("Pulse/Dir");
			this.comboBox6.Items.Add("A/B Phase");
			this.comboBox6.Location = new System.Drawing.Point(370, 12);
			this.comboBox6.Name = "comboBox6";
			this.comboBox6.Size = new System.Drawing.Size(91, 23);
			this.comboBox6.TabIndex = 2;
			// 
			// textBox6
			// 
			this.textBox6.Location = new System.Drawing.Point(101, 47);
			this.textBox6.Name = "textBox6";
			this.textBox6.Size = new System.Drawing.Size(106, 23);
			this.textBox6.TabIndex = 1;
			// 
			// button13
			// 
			this.button13.Location = new System.Drawing.Point(216, 45);
			this.button13.Name = "button13";
			this.button13.Size = new System.Drawing.Size(61, 25);
			this.button13.TabIndex = 0;
			this.button13.Text = "Set";
			// 
			// frmEncoder
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96f, 96f);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(610, 382);
			this.Controls.Add(this.statusBar);
			this.Controls.Add(this.btnExit);
			this.Controls.Add(this.tabEncoder);
			// Fixed border and no minimize box, so the window keeps its designed size.
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MinimizeBox = false;
			this.Name = "frmEncoder";
			this.Text = "UI_Encoder";
			// Load runs before the first Activated event, which starts RunMonitor; Closing clears
			// the flags that end it.
			this.Load += new System.EventHandler(this.frmEncoder_Load);
			this.Activated += new System.EventHandler(this.frmEncoder_Activated);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.frmEncoder_Closing);
			this.tabEncoder.ResumeLayout(false);
			this.tbConfiguration.ResumeLayout(false);
			this.tbEncoder.ResumeLayout(false);
			this.tbEvent.ResumeLayout(false);
			this.tbAbout.ResumeLayout(false);
			this.ResumeLayout(false);
		}
        #endregion
        #endregion
    }
}
