/*
 * Shows a Windows Forms panel for a PIR sensor module that has a temperature channel. It displays
 * the temperature, the PIR input and the relay and alarm state, and lets the user set a high alarm
 * limit, an alarm mode and four PIR settings. All device traffic goes through static AIProtocol
 * and DIOProtocol calls on the CIO given to the constructor, which loads the current settings once
 * the controls exist. The host refreshes readings by calling UpdateIOStatus, which reads the
 * analog value and then calls GetAlarmDIOStatus to repaint the indicators. Set Alarm and Apply
 * write their values and then read them back, and gIO.useProtocol decides whether analog values
 * and limits are scaled by 100.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using LANNOTRA;

namespace LANNOTRA {
    /// <summary>
    /// Holds no device state of its own: every displayed value comes from a read through gIO, and
    /// the combos double as the store for the next write.
    /// </summary>
    public class pirCtrl : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Every protocol call uses this CIO, and its useProtocol value selects both the read
        /// format and the scaling by 100.
        /// </summary>
        private LANNOTRA.CIO gIO = null;
        private System.Windows.Forms.Label lbReadDI;
        private System.Windows.Forms.Label lbDIValue;
        private System.Windows.Forms.CheckBox ckPirRelay;
        private System.Windows.Forms.ComboBox cboLux;
        private System.Windows.Forms.Label lbTemperature;
        private System.Windows.Forms.Label lbAI;
        private System.Windows.Forms.Button btnSetAlarm;
        private System.Windows.Forms.Label lbHi;
        private System.Windows.Forms.TextBox txtAlarmLimit;
        private System.Windows.Forms.Label lbAlarmMode;
        private System.Windows.Forms.ComboBox cboAlarmMode;
        private System.Windows.Forms.Label lbLuminance;
        private System.Windows.Forms.Label lbSensitivity;
        private System.Windows.Forms.ComboBox cboSensitivity;
        private System.Windows.Forms.Label lbOnTime;
        private System.Windows.Forms.ComboBox cboRelayON;
        private System.Windows.Forms.Label lbSec;
        private System.Windows.Forms.Label lbLux;
        private System.Windows.Forms.Label lbBuzzer;
        private System.Windows.Forms.ComboBox cboBuzzer;
        private System.Windows.Forms.Button btnPir;
        private System.Windows.Forms.Button btnClearLatch;
        private System.Windows.Forms.Label lbAlarmStatus;
        /// <summary>
        /// InitializeComponent never assigns this, so it stays null and Dispose skips it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Construction already talks to the device, so the panel opens showing the module's PIR
        /// settings, alarm limit and alarm mode. Any read that fails leaves its field blank.
        /// </summary>
        public pirCtrl(LANNOTRA.CIO io, bool ifOffline)
        {
            System.Reflection.Assembly thisExe;
            // GetExecutingAssembly returns the assembly that holds this control, not the host
            // application.
            thisExe = System.Reflection.Assembly.GetExecutingAssembly();
            System.Reflection.AssemblyName name = thisExe.GetName();
            this.assemName = name.Name;
            this.assemVer = name.Version.ToString();
            this.gIO = io;
            this.OffLineFlag = ifOffline;
            
            
            // onColor and offColor paint the PIR status label in GetAlarmDIOStatus.
            onColor = Color.Lime;
            onForeColor = Color.DimGray;
            offColor = Color.FromArgb(0, 64, 0);   // Dark GREEN
            offForeColor = Color.LightGray;
            // The colours must be set before the device reads below, because GetAlarmDIOStatus
            // paints with onColor and offColor.
            InitializeComponent();

            // The device reads need the combo items created by InitializeComponent, since they set
            // SelectedIndex.
            LoadPIRConfig();
            this.GetAlarmConfig();

        }


        #region custom fields.
        /// <summary>
        /// Makes up to three device requests: the analog read, the combined status read and, when
        /// that succeeds, the alarm-state read.
        /// </summary>
        public void UpdateIOStatus(CIO io) {
            short err = 0;
            short ch = 0;   // always Ch-0
            short tunit = 0;
            LANNOTRA.CmdDebug cmd = new LANNOTRA.CmdDebug("ReadAI");
            float engValue = 0;
            short hexValue = 0;
            short dataFormat = 0;

            // The format code for ReadAI follows the same split as the display branch below: 2 for
            // protocol 1 and above, 0 for protocol 0.
            if (gIO.useProtocol >= 1)
                dataFormat = 2;
            else
                dataFormat = 0;
            
           
            // The read goes to the io argument, while the format choice above and the status
            // refresh below use the stored gIO.
            err = AIProtocol.ReadAI(io, ref cmd, ch, dataFormat, tunit, ref engValue, ref hexValue);

            if (err == 0) {
                // When useProtocol is 1 or more, the raw hex reading carries the value scaled by
                // 100, so 0x0960 (2400) shows as "0960 [024.00]".
                if (gIO.useProtocol >= 1) {
                    lbAI.Text = string.Format("{0:X4} [{1:000.00}]", hexValue, (hexValue / 100f));
                }
                else {
                    // Protocol 0 shows engValue with default float formatting, so 24.5 appears as
                    // "24.5".
                    lbAI.Text = string.Format("{0}", engValue);
                }
            }
            else {
                // A failed read blanks the temperature instead of leaving an old value on screen.
                lbAI.Text = "";
            }


            // Argument 1 refreshes the relay and PIR indicators without resetting the alarm mode
            // combo the user may be editing.
            this.GetAlarmDIOStatus(1);

        }
        #endregion

        #region custom events
        /// <summary>
        /// Writes the mode and limit as shown in the controls, then repaints them from the device.
        /// </summary>
        private void btnSetAlarm_Click(object sender, System.EventArgs e)
        {
            UpdateAlarmConfig();

        }


        #endregion

        #region custom routines

        /// <summary>
        /// The order is mode first, then the limit, then a read-back of both.
        /// </summary>
        private void UpdateAlarmConfig()
        {
            float highLimit = 0;
            short modeIndex = 0;
            short err = 0;
            // Indexed by the Alarm Mode combo position: 1 sends "M" (Momentary), 2 sends "L"
            // (Latch). Index 0 is handled by the disable branch, so "D" is never sent from here.
            string[] amode = new string[] { "D", "M", "L" };
            err = -1;
            LANNOTRA.CmdDebug cmd = new LANNOTRA.CmdDebug("");

            // SelectedIndex is -1 when nothing is chosen (the mode could not be read); then
            // nothing is sent.
            modeIndex = (short)this.cboAlarmMode.SelectedIndex;
            if (modeIndex < 0) return;
            // Disable uses its own call rather than sending "D" through EnableSimpleAI_Alarm.
            if (modeIndex == 0){
                cmd = new LANNOTRA.CmdDebug("DisableAI_Alarm");
                err = LANNOTRA.AIProtocol.DisableAI_Alarm(this.gIO, ref cmd, -1, -1);
            }
            else{
                cmd = new LANNOTRA.CmdDebug("EnableSimpleAI_Alarm");
                err = LANNOTRA.AIProtocol.EnableSimpleAI_Alarm(this.gIO, ref cmd, amode[modeIndex]);
            }

            // Protocol 0 sends the limit as typed; otherwise it is scaled by 100 to match the raw
            // units, so "30.5" is sent as 3050. GetAlarmConfig divides by 100 on the way back.
            if (gIO.useProtocol == 0) highLimit = Utility.Str2Float(this.txtAlarmLimit.Text);
            else highLimit = Utility.Str2Float(this.txtAlarmLimit.Text) * 100.0F;

            cmd = new LANNOTRA.CmdDebug("Set_High_AlarmLimit");
            // The limit is written after the mode change whatever that step returned; only the
            // last err is kept, and it is never checked.
            err = LANNOTRA.AIProtocol.SetSimpleAI_AlarmLimit(this.gIO, ref cmd, -1, 2, 1, highLimit);

            // Reads the limit and mode back from the module, so the panel shows what the device
            // holds rather than what was typed.
            this.GetAlarmConfig();
            
        }


        /// <summary>
        /// Returns only the result of the limit read; the result of the mode read inside
        /// GetAlarmDIOStatus is dropped. With useProtocol 1, a stored 3050 shows as "30.5".
        /// </summary>
        public short GetAlarmConfig() {
            short err = 0;
            float highLimit = 0;
            LANNOTRA.CmdDebug cmd = new LANNOTRA.CmdDebug("");
            
            

            cmd = new LANNOTRA.CmdDebug("Get_High_AlarmLimit");
            err = LANNOTRA.AIProtocol.GetSimpleAI_AlarmLimit(this.gIO, ref cmd, -1, 1, ref highLimit);
            if (err == 0){
                // On a read failure the text box keeps its previous content.
                if (gIO.useProtocol == 0) this.txtAlarmLimit.Text = highLimit.ToString();
                else this.txtAlarmLimit.Text = (highLimit / 100.0F).ToString();
            }
            


            // Action 0 puts the device's alarm mode into the combo, which UpdateAlarmConfig later
            // reads as the value to send.
            this.GetAlarmDIOStatus(0);
            

            return err;

        }

        /// <summary>
        /// action 0 only loads the alarm mode into the combo; any other value refreshes the relay,
        /// alarm and PIR indicators and leaves the combo alone.
        /// </summary>
        public short GetAlarmDIOStatus(int action) {
            short err = 0;
            short amode = 0;
            short doValue = 0;
            short diValue = 0;

            LANNOTRA.CmdDebug cmd = new LANNOTRA.CmdDebug("GetAlarmStatus_DIO");
            // One request returns the alarm mode, the relay output and the PIR input together.
            err = LANNOTRA.AIProtocol.GetSimpleAI_AlarmStatus_DIO(this.gIO, ref cmd, ref amode, ref doValue, ref diValue);

            // On failure no control is touched and the error is returned.
            if (err == 0){
                if (action == 0) {
                    // Relies on the device's mode code (0 Disable, 1 Momentary, 2 Latch) matching
                    // the combo item order; a value outside 0..2 throws.
                    this.cboAlarmMode.SelectedIndex = amode;
                }
                else  {

                    cmd = new LANNOTRA.CmdDebug("PIR_High_AlarmON");
                    short state = 0;
                    // The alarm state comes from a second request, made only on the refresh path.
                    short alarmErr = LANNOTRA.AIProtocol.GetPIR_High_AlarmON(this.gIO, ref cmd, ref state);

                    // doValue 0 means the relay is off, so the alarm banner is cleared whatever
                    // state reports.
                    if (alarmErr != 0) {
                        // The temperature alarm state is unknown: the relay and alarm
                        // indicators keep what they show.
                    }
                    else if (doValue == 0) {
                        // The relay checkbox is disabled in the designer, so it serves only as an
                        // indicator.
                        this.ckPirRelay.Checked = false;
                        this.ckPirRelay.Text = "Relay OFF";
                        this.lbAlarmStatus.BackColor = System.Drawing.Color.Transparent;
                        this.lbAlarmStatus.Text = "";
                    }
                    else {
                        // Trace: doValue 1, diValue 1, state 0 clears the banner, checks the relay
                        // box and shows "Relay ON [PIR]".
                        if (state == 0) {
                            this.lbAlarmStatus.BackColor = System.Drawing.Color.Transparent;
                            this.lbAlarmStatus.Text = "";
                        }
                        else {
                            this.lbAlarmStatus.BackColor = System.Drawing.Color.Red;
                            // The banner colour turns red for any non-zero state, but the text is
                            // set only for modes 1 and 2; any other mode keeps the earlier text.
                            if (amode == 1) this.lbAlarmStatus.Text = "Alarm ON";
                            else if (amode == 2) this.lbAlarmStatus.Text = "Alarm Latched";
                        }

                        this.ckPirRelay.Checked = true;
                        // diValue is read as the PIR input and state as the temperature alarm.
                        // Combinations not listed here, such as diValue 2 with state 1, leave the
                        // previous relay text.
                        if ((diValue > 0) && (state == 0)) this.ckPirRelay.Text = "Relay ON [PIR]";
                        else if ((diValue == 0) && (state == 1)) this.ckPirRelay.Text = "Relay ON [Temperature]";
                        else if ((diValue == 1) && (state == 1)) this.ckPirRelay.Text = "Relay ON [PIR + Temperature]";
                    }
                   

                    // Any diValue above zero counts as PIR active.
                    if (diValue > 0) {
                        this.lbDIValue.Text = "ON";
                        this.lbDIValue.BackColor = this.onColor;
                    }
                    else {
                        this.lbDIValue.Text = "OFF";
                        this.lbDIValue.BackColor = this.offColor;
                    }

                }
            }

            return err;

        }


        #endregion

        #region For PIR Configuration
        /// <summary>
        /// Each stored index goes straight into its combo, so device values must stay within the
        /// item counts: 10 sensitivity, 5 lux, 16 on-time, 2 buzzer. A larger value throws.
        /// </summary>
        private void LoadPIRConfig() {


			// The four reads are independent: a failure in one does not stop the others, and its
			// combo keeps whatever it showed before.
			short err = -1;
			short state = 0;
			LANNOTRA.CmdDebug cmd = new LANNOTRA.CmdDebug("Get");
			err = LANNOTRA.DIOProtocol.Get_PIR_Sensitivity(this.gIO, ref cmd, ref state);
			// Sensitivity items read "0" to "9", so here the index and the displayed text match.
			if (err == 0) this.cboSensitivity.SelectedIndex = state;
			
			state = 0;
			cmd = new LANNOTRA.CmdDebug("Get");
			err = LANNOTRA.DIOProtocol.GetPIR_Luminance(this.gIO, ref cmd, ref state);
			// A stored 3 selects "500 ".
			if (err == 0) this.cboLux.SelectedIndex = state;
			

			state = 0;
			cmd = new LANNOTRA.CmdDebug("Get");
			err = LANNOTRA.DIOProtocol.GetPIR_ONDelayTime(this.gIO, ref cmd, ref state);
			// A stored 4 selects "16" seconds, the fifth item.
			if (err == 0) this.cboRelayON.SelectedIndex = state;
			
			state = 0;
			cmd = new LANNOTRA.CmdDebug("Get");
			err = LANNOTRA.DIOProtocol.GetPIR_BuzzerMode(this.gIO, ref cmd, ref state);
			// A stored 0 selects "Disable", 1 selects "Enable".
			if (err == 0) this.cboBuzzer.SelectedIndex = state;
			
		}

        
		/// <summary>
		/// Sends combo indexes, not the displayed numbers. On-time index 4 sends 4, not 16 seconds.
		/// An empty combo (its setting could not be read) is not sent.
		/// </summary>
		private void UpdatePIRConfig() {


			// Each write overwrites err, and no result is checked, so a failed write shows up only
			// as a changed combo after the read-back.
			short err = -1;
			short state = 0;
			LANNOTRA.CmdDebug cmd = new LANNOTRA.CmdDebug("Set");
			state = (short)this.cboSensitivity.SelectedIndex;
			// The order of writes is sensitivity, luminance, on-time, then buzzer.
			if (state >= 0) err = LANNOTRA.DIOProtocol.Set_PIR_Sensitivity(this.gIO, ref cmd, state);
			
			state = (short)this.cboLux.SelectedIndex;
			cmd = new LANNOTRA.CmdDebug("Set");
			// Choosing "1000 " sends index 4.
			if (state >= 0) err = LANNOTRA.DIOProtocol.SetPIR_Luminance(this.gIO, ref cmd, state);
			
			state = (short)this.cboRelayON.SelectedIndex;
			cmd = new LANNOTRA.CmdDebug("Set");
			if (state >= 0) err = LANNOTRA.DIOProtocol.SetPIR_ONDelayTime(this.gIO, ref cmd, state);
			
			state = (short)this.cboBuzzer.SelectedIndex;
			cmd = new LANNOTRA.CmdDebug("Set");
			if (state >= 0) err = LANNOTRA.DIOProtocol.SetPIR_BuzzerMode(this.gIO, ref cmd, state);
			
            // Reads the settings back so the combos show what the device accepted.
            LoadPIRConfig();
		}


        #endregion

        #region Events

        private void btnPir_Click(object sender, EventArgs e) {
            this.UpdatePIRConfig();
        }

        /// <summary>
        /// Sends the latch clear without changing the alarm mode or limit.
        /// </summary>
        private void btnClearLatch_Click(object sender, EventArgs e) {

            short err = -1;
            LANNOTRA.CmdDebug cmd = new LANNOTRA.CmdDebug("Set");
            // The result is not used, and the alarm indicators are not refreshed here; the latched
            // banner stays until the next UpdateIOStatus call.
            err = LANNOTRA.AIProtocol.ClearAI_AlarmLatch(this.gIO, ref cmd,1, -1);

        }
        #endregion


        /// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The child controls live in Controls and are released by the base Dispose, which runs
			// in both branches.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
        {
            this.lbReadDI = new System.Windows.Forms.Label();
            this.lbDIValue = new System.Windows.Forms.Label();
            this.ckPirRelay = new System.Windows.Forms.CheckBox();
            this.cboLux = new System.Windows.Forms.ComboBox();
            this.lbTemperature = new System.Windows.Forms.Label();
            this.lbAI = new System.Windows.Forms.Label();
            this.btnSetAlarm = new System.Windows.Forms.Button();
            this.lbHi = new System.Windows.Forms.Label();
            this.txtAlarmLimit = new System.Windows.Forms.TextBox();
            this.lbAlarmMode = new System.Windows.Forms.Label();
            this.cboAlarmMode = new System.Windows.Forms.ComboBox();
            this.lbLuminance = new System.Windows.Forms.Label();
            this.lbSensitivity = new System.Windows.Forms.Label();
            this.cboSensitivity = new System.Windows.Forms.ComboBox();
            this.lbOnTime = new System.Windows.Forms.Label();
            this.cboRelayON = new System.Windows.Forms.ComboBox();
            this.lbSec = new System.Windows.Forms.Label();
            this.lbLux = new System.Windows.Forms.Label();
            this.lbBuzzer = new System.Windows.Forms.Label();
            this.cboBuzzer = new System.Windows.Forms.ComboBox();
            this.btnPir = new System.Windows.Forms.Button();
            this.btnClearLatch = new System.Windows.Forms.Button();
            this.lbAlarmStatus = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lbReadDI
            // 
            this.lbReadDI.Font = new System.Drawing.Font("Tahoma", 11F);
            this.lbReadDI.Location = new System.Drawing.Point(11, 132);
            this.lbReadDI.Name = "lbReadDI";
            this.lbReadDI.Size = new System.Drawing.Size(94, 20);
            this.lbReadDI.Text = "PIR Status";
            // 
            // lbDIValue
            // 
            this.lbDIValue.BackColor = System.Drawing.Color.DimGray;
            this.lbDIValue.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.lbDIValue.ForeColor = System.Drawing.Color.White;
            this.lbDIValue.Location = new System.Drawing.Point(133, 132);
            this.lbDIValue.Name = "lbDIValue";
            this.lbDIValue.Size = new System.Drawing.Size(134, 20);
            this.lbDIValue.Text = "0";
            this.lbDIValue.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // ckPirRelay
            // 
            this.ckPirRelay.Enabled = false;
            this.ckPirRelay.Font = new System.Drawing.Font("Tahoma", 12F);
            this.ckPirRelay.Location = new System.Drawing.Point(316, 132);
            this.ckPirRelay.Name = "ckPirRelay";
            this.ckPirRelay.Size = new System.Drawing.Size(325, 23);
            this.ckPirRelay.TabIndex = 82;
            this.ckPirRelay.Text = "Relay Status";
            // 
            // cboLux
            // 
            this.cboLux.Items.Add("Disable");
            this.cboLux.Items.Add("100 ");
            this.cboLux.Items.Add("200 ");
            this.cboLux.Items.Add("500 ");
            this.cboLux.Items.Add("1000 ");
            this.cboLux.Location = new System.Drawing.Point(133, 203);
            this.cboLux.Name = "cboLux";
            this.cboLux.Size = new System.Drawing.Size(135, 23);
            this.cboLux.TabIndex = 83;
            // 
            // lbTemperature
            // 
            this.lbTemperature.Font = new System.Drawing.Font("Tahoma", 11F);
            this.lbTemperature.Location = new System.Drawing.Point(7, 25);
            this.lbTemperature.Name = "lbTemperature";
            this.lbTemperature.Size = new System.Drawing.Size(94, 20);
            this.lbTemperature.Text = "Temperature";
            // 
            // lbAI
            // 
            this.lbAI.BackColor = System.Drawing.Color.DimGray;
            this.lbAI.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.lbAI.ForeColor = System.Drawing.Color.White;
            this.lbAI.Location = new System.Drawing.Point(133, 25);
            this.lbAI.Name = "lbAI";
            this.lbAI.Size = new System.Drawing.Size(134, 20);
            this.lbAI.Text = "0";
            this.lbAI.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // btnSetAlarm
            // 
            this.btnSetAlarm.Location = new System.Drawing.Point(316, 83);
            this.btnSetAlarm.Name = "btnSetAlarm";
            this.btnSetAlarm.Size = new System.Drawing.Size(81, 32);
            this.btnSetAlarm.TabIndex = 88;
            this.btnSetAlarm.Text = "Set Alarm";
            this.btnSetAlarm.Click += new System.EventHandler(this.btnSetAlarm_Click);
            // 
            // lbHi
            // 
            this.lbHi.Font = new System.Drawing.Font("Tahoma", 11F);
            this.lbHi.Location = new System.Drawing.Point(7, 59);
            this.lbHi.Name = "lbHi";
            this.lbHi.Size = new System.Drawing.Size(125, 20);
            this.lbHi.Text = "High Alarm Limit";
            // 
            // txtAlarmLimit
            // 
            this.txtAlarmLimit.Location = new System.Drawing.Point(133, 56);
            this.txtAlarmLimit.Name = "txtAlarmLimit";
            this.txtAlarmLimit.Size = new System.Drawing.Size(134, 23);
            this.txtAlarmLimit.TabIndex = 91;
            // 
            // lbAlarmMode
            // 
            this.lbAlarmMode.Font = new System.Drawing.Font("Tahoma", 11F);
            this.lbAlarmMode.Location = new System.Drawing.Point(10, 95);
            this.lbAlarmMode.Name = "lbAlarmMode";
            this.lbAlarmMode.Size = new System.Drawing.Size(92, 20);
            this.lbAlarmMode.Text = "Alarm Mode";
            // 
            // cboAlarmMode
            // 
            this.cboAlarmMode.Items.Add("Disable");
            this.cboAlarmMode.Items.Add("Momentary");
            this.cboAlarmMode.Items.Add("Latch");
            this.cboAlarmMode.Location = new System.Drawing.Point(133, 92);
            this.cboAlarmMode.Name = "cboAlarmMode";
            this.cboAlarmMode.Size = new System.Drawing.Size(134, 23);
            this.cboAlarmMode.TabIndex = 95;
            // 
            // lbLuminance
            // 
            this.lbLuminance.Font = new System.Drawing.Font("Tahoma", 11F);
            this.lbLuminance.Location = new System.Drawing.Point(11, 203);
            this.lbLuminance.Name = "lbLuminance";
            this.lbLuminance.Size = new System.Drawing.Size(121, 20);
            this.lbLuminance.Text = "PIR Luminance";
            // 
            // lbSensitivity
            // 
            this.lbSensitivity.Font = new System.Drawing.Font("Tahoma", 11F);
            this.lbSensitivity.Location = new System.Drawing.Point(10, 174);
            this.lbSensitivity.Name = "lbSensitivity";
            this.lbSensitivity.Size = new System.Drawing.Size(121, 20);
            this.lbSensitivity.Text = "PIR Sensitivity";
            // 
            // cboSensitivity
            // 
            this.cboSensitivity.Items.Add("0");
            this.cboSensitivity.Items.Add("1");
            this.cboSensitivity.Items.Add("2");
            this.cboSensitivity.Items.Add("3");
            this.cboSensitivity.Items.Add("4");
            this.cboSensitivity.Items.Add("5");
            this.cboSensitivity.Items.Add("6");
            this.cboSensitivity.Items.Add("7");
            this.cboSensitivity.Items.Add("8");
            this.cboSensitivity.Items.Add("9");
            this.cboSensitivity.Location = new System.Drawing.Point(133, 174);
            this.cboSensitivity.Name = "cboSensitivity";
            this.cboSensitivity.Size = new System.Drawing.Size(134, 23);
            this.cboSensitivity.TabIndex = 99;
            // 
            // lbOnTime
            // 
            this.lbOnTime.Font = new System.Drawing.Font("Tahoma", 11F);
            this.lbOnTime.Location = new System.Drawing.Point(11, 232);
            this.lbOnTime.Name = "lbOnTime";
            this.lbOnTime.Size = new System.Drawing.Size(121, 20);
            this.lbOnTime.Text = "Relay ON Time";
            // 
            // cboRelayON
            // 
            this.cboRelayON.Items.Add("2");
            this.cboRelayON.Items.Add("4");
            this.cboRelayON.Items.Add("6");
            this.cboRelayON.Items.Add("8");
            this.cboRelayON.Items.Add("16");
            this.cboRelayON.Items.Add("33");
            this.cboRelayON.Items.Add("49");
            this.cboRelayON.Items.Add("66");
            this.cboRelayON.Items.Add("131");
            this.cboRelayON.Items.Add("262");
            this.cboRelayON.Items.Add("393");
            this.cboRelayON.Items.Add("524");
            this.cboRelayON.Items.Add("1049");
            this.cboRelayON.Items.Add("2097");
            this.cboRelayON.Items.Add("3146");
            this.cboRelayON.Items.Add("4194");
            this.cboRelayON.Location = new System.Drawing.Point(133, 232);
            this.cboRelayON.Name = "cboRelayON";
            this.cboRelayON.Size = new System.Drawing.Size(135, 23);
            this.cboRelayON.TabIndex = 102;
            // 
            // lbSec
            // 
            this.lbSec.Font = new System.Drawing.Font("Tahoma", 11F);
            this.lbSec.Location = new System.Drawing.Point(274, 232);
            this.lbSec.Name = "lbSec";
            this.lbSec.Size = new System.Drawing.Size(36, 20);
            this.lbSec.Text = "Sec";
            // 
            // lbLux
            // 
            this.lbLux.Font = new System.Drawing.Font("Tahoma", 11F);
            this.lbLux.Location = new System.Drawing.Point(274, 203);
            this.lbLux.Name = "lbLux";
            this.lbLux.Size = new System.Drawing.Size(36, 20);
            this.lbLux.Text = "LUX";
            // 
            // lbBuzzer
            // 
            this.lbBuzzer.Font = new System.Drawing.Font("Tahoma", 11F);
            this.lbBuzzer.Location = new System.Drawing.Point(10, 261);
            this.lbBuzzer.Name = "lbBuzzer";
            this.lbBuzzer.Size = new System.Drawing.Size(121, 20);
            this.lbBuzzer.Text = "Buzzer Operation";
            // 
            // cboBuzzer
            // 
            this.cboBuzzer.Items.Add("Disable");
            this.cboBuzzer.Items.Add("Enable");
            this.cboBuzzer.Location = new System.Drawing.Point(133, 261);
            this.cboBuzzer.Name = "cboBuzzer";
            this.cboBuzzer.Size = new System.Drawing.Size(134, 23);
            this.cboBuzzer.TabIndex = 109;
            // 
            // btnPir
            // 
            this.btnPir.Location = new System.Drawing.Point(316, 252);
            this.btnPir.Name = "btnPir";
            this.btnPir.Size = new System.Drawing.Size(81, 32);
            this.btnPir.TabIndex = 121;
            this.btnPir.Text = "Apply";
            this.btnPir.Click += new System.EventHandler(this.btnPir_Click);
            // 
            // btnClearLatch
            // 
            this.btnClearLatch.Location = new System.Drawing.Point(414, 83);
            this.btnClearLatch.Name = "btnClearLatch";
            this.btnClearLatch.Size = new System.Drawing.Size(81, 32);
            this.btnClearLatch.TabIndex = 122;
            this.btnClearLatch.Text = "Clear Latch";
            this.btnClearLatch.Click += new System.EventHandler(this.btnClearLatch_Click);
            // 
            // lbAlarmStatus
            // 
            this.lbAlarmStatus.BackColor = System.Drawing.Color.Transparent;
            this.lbAlarmStatus.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular);
            this.lbAlarmStatus.ForeColor = System.Drawing.Color.White;
            this.lbAlarmStatus.Location = new System.Drawing.Point(316, 56);
            this.lbAlarmStatus.Name = "lbAlarmStatus";
            this.lbAlarmStatus.Size = new System.Drawing.Size(179, 22);
            this.lbAlarmStatus.Text = "";
            this.lbAlarmStatus.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // pirCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.lbAlarmStatus);
            this.Controls.Add(this.btnClearLatch);
            this.Controls.Add(this.btnPir);
            this.Controls.Add(this.lbBuzzer);
            this.Controls.Add(this.cboBuzzer);
            this.Controls.Add(this.lbLux);
            this.Controls.Add(this.lbSec);
            this.Controls.Add(this.lbOnTime);
            this.Controls.Add(this.cboRelayON);
            this.Controls.Add(this.lbSensitivity);
            this.Controls.Add(this.cboSensitivity);
            this.Controls.Add(this.lbLuminance);
            this.Controls.Add(this.cboAlarmMode);
            this.Controls.Add(this.lbAlarmMode);
            this.Controls.Add(this.txtAlarmLimit);
            this.Controls.Add(this.lbHi);
            this.Controls.Add(this.btnSetAlarm);
            this.Controls.Add(this.lbTemperature);
            this.Controls.Add(this.lbAI);
            this.Controls.Add(this.cboLux);
            this.Controls.Add(this.ckPirRelay);
            this.Controls.Add(this.lbReadDI);
            this.Controls.Add(this.lbDIValue);
            this.ForeColor = System.Drawing.Color.Black;
            this.Name = "pirCtrl";
            this.Size = new System.Drawing.Size(644, 302);
            this.ResumeLayout(false);

        }
		#endregion

        #region local params.
        /// <summary>
        /// Set once in the constructor from the executing assembly.
        /// </summary>
        public string assemName = "";     // Assembly name
        public string assemVer = "";      // Assembly version
        public string protoVer = "";      // Protocol version
        
        private bool OffLineFlag = false;
        /// <summary>
        /// Used for the PIR status background: onColor when diValue is above zero, offColor
        /// otherwise.
        /// </summary>
        private System.Drawing.Color offColor;
        private System.Drawing.Color onColor;
        private System.Drawing.Color offForeColor;
        private System.Drawing.Color onForeColor;
        private bool actived = false;



        #endregion

    }
}
