/*
 * Shows and drives the analog-output channels of one I/O module reached through a CIO object, as a
 * WinForms user control. The constructor builds one row of widgets per channel, choosing which
 * widgets to create by testing the module ID string. It then reads channel type codes and
 * battery-backup state from the device and fills the output text boxes through GetInitOutput. The
 * host then calls UpdateAO repeatedly: each call re-reads the data format from gIO.FF, refreshes
 * the value and readback columns for the selected radio button, reacts to type-code changes and
 * returns the per-channel type codes. Values move between the text boxes, realAO/realAOHex (what
 * Set Power On and Set Safe Value store) and offlineAO/offlineAOHex (served instead of device
 * reads when offline). Helper methods convert between engineering floats, percent and raw hex,
 * chosen by range code modulo 48.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Timers;

namespace LANNOTRA
{
    public class AOCtrl : UserControl
    {
        private Label lbWireStatus;
        private Label lbReadBack;
        private Label lbAO;
        /// <summary>
        /// The three radio buttons choose what UpdateAO shows on each pass: rdoAO shows live output
        /// and readback, rdoPO shows stored power-on values and rdoSA shows stored safe values.
        /// rdoAO starts checked, so the first passes read live values.
        /// </summary>
        private RadioButton rdoSA;
        private RadioButton rdoPO;
        private RadioButton rdoAO;
        private Button btnSetSafeValue;
        private Button btnSetPowerOn;
        private CheckBox ckAsEngineer;
        private CheckBox ckTypeSlew;

        // The user control API ---------------------------
        public AOCtrl(CIO io, bool ifOffline, bool ifMulti, byte[] supportChTypeCode)
        {
            // The assembly name and version are copied into public fields for the host to read.
            // They do not depend on the module, so they are filled before any device access.
            System.Reflection.Assembly assem = System.Reflection.Assembly.GetExecutingAssembly();
            System.Reflection.AssemblyName nameAssem = assem.GetName();
            assemName = nameAssem.Name;
            assemVer = nameAssem.Version.ToString();

            //Required for Windows Form Designer support
            InitializeComponent();
            // gIO must be stored before InitAO runs, because the ID and AOCh properties read
            // gIO.module on every access.
            gIO = io;
            // Only the low two bits of FF are kept, giving 0 for engineering, 1 for percent and 2
            // for hex. For example FF = 0x06 gives 0x06 & 0x03 = 2, so hex. UpdateAO repeats this
            // read on every pass.
            useDataFormat = (byte)(gIO.FF & 0x03);
            OffLineFlag = ifOffline;
            ifMultiTypeCode = ifMulti;
            // The "as CH 0" check box is shown only for modules with a type code per channel,
            // because only the TS path of AOButtonHandler reads it.
            ckTypeSlew.Visible = ifMulti;
            // InitAO has to run before InitChTypeCode and GetTypeSlew, because both index the
            // cboChType, cboChSlew and lbUnit arrays that InitAO creates.
            InitAO( gIO.module.aoCh );

            // 20180206 add supportChannelTypeCode array
            supportChannelTypeCode = supportChTypeCode;

            // In multi-type mode both code arrays get one slot per channel. GetTypeSlew fills
            // useChTypeCode from the device, while preChTypeCode stays zero-filled. So on the
            // first UpdateAO any channel whose code is not 0 counts as changed and triggers a
            // refresh.
            if (ifMulti)
            {
                useChTypeCode = new byte[AOCh];
                preChTypeCode = new byte[AOCh];
                InitChTypeCode(supportChTypeCode);
                for (short i = 0; i < gIO.module.aoCh; i++) GetTypeSlew(i);
            }
            else
            {
                // In single-type mode one slot stands for the whole module. preChTypeCode[0] is
                // seeded from gIO.TT so that the first UpdateAO, which copies gIO.TT into
                // useChTypeCode[0], sees no change unless TT has moved since construction.
                useChTypeCode = new byte[1];
                preChTypeCode = new byte[1];
                preChTypeCode[0] = (byte)gIO.TT;
            }

            // Only 24U/28U modules of the W type create the ckBatterybackup boxes in InitAO, so
            // the battery read is limited to those.
            if ((ID.IndexOf("24U") >= 0 || ID.IndexOf("28U") >= 0) && gIO.module.moduleType == -1) GetBatteryBackup();

            // Offline, the text boxes are seeded from the stored power-on values (action 1).
            // Online, they are seeded from the current or last written output (action 0).
            if (OffLineFlag)
                GetInitOutput(1);
            else
                GetInitOutput(0);
            // activated is set last so that EnableBatteryBackup and OnCHTypeCodeChanged ignore
            // events raised while the constructor is still filling check boxes and combo boxes.
            activated = true;
        }

        /// <summary>
        /// Follows the standard designer dispose pattern. The per-channel widgets created in InitAO
        /// are added to Controls, so base.Dispose releases them with the control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Lays out the fixed header labels, radio buttons, set buttons and check boxes. InitAO
        /// later moves several of these headers to line up with the columns it builds, and hides
        /// some of them.
        /// </summary>
        private void InitializeComponent()
        {
            this.lbWireStatus = new System.Windows.Forms.Label();
            this.lbReadBack = new System.Windows.Forms.Label();
            this.lbAO = new System.Windows.Forms.Label();
            this.rdoSA = new System.Windows.Forms.RadioButton();
            this.rdoPO = new System.Windows.Forms.RadioButton();
            this.rdoAO = new System.Windows.Forms.RadioButton();
            this.btnSetSafeValue = new System.Windows.Forms.Button();
            this.btnSetPowerOn = new System.Windows.Forms.Button();
            this.ckAsEngineer = new System.Windows.Forms.CheckBox();
            this.ckTypeSlew = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // lbWireStatus
            // 
            this.lbWireStatus.Location = new System.Drawing.Point(247, 2);
            this.lbWireStatus.Name = "lbWireStatus";
            this.lbWireStatus.Size = new System.Drawing.Size(45, 19);
            this.lbWireStatus.Text = "Wiring";
            // 
            // lbReadBack
            // 
            this.lbReadBack.Location = new System.Drawing.Point(375, 3);
            this.lbReadBack.Name = "lbReadBack";
            this.lbReadBack.Size = new System.Drawing.Size(69, 18);
            this.lbReadBack.Text = "Readback";
            // 
            // lbAO
            // 
            this.lbAO.Location = new System.Drawing.Point(304, 3);
            this.lbAO.Name = "lbAO";
            this.lbAO.Size = new System.Drawing.Size(65, 18);
            this.lbAO.Text = "AO Value";
            // 
            // rdoSA
            // 
            this.rdoSA.Location = new System.Drawing.Point(133, 277);
            this.rdoSA.Name = "rdoSA";
            this.rdoSA.Size = new System.Drawing.Size(165, 23);
            this.rdoSA.TabIndex = 52;
            this.rdoSA.Text = "Read Safe Value";
            // 
            // rdoPO
            // 
            this.rdoPO.Location = new System.Drawing.Point(135, 259);
            this.rdoPO.Name = "rdoPO";
            this.rdoPO.Size = new System.Drawing.Size(165, 19);
            this.rdoPO.TabIndex = 51;
            this.rdoPO.Text = "Read Power ON Value";
            // 
            // rdoAO
            // 
            this.rdoAO.Checked = true;
            this.rdoAO.Location = new System.Drawing.Point(135, 238);
            this.rdoAO.Name = "rdoAO";
            this.rdoAO.Size = new System.Drawing.Size(84, 20);
            this.rdoAO.TabIndex = 50;
            this.rdoAO.Text = "Read AO";
            // 
            // btnSetSafeValue
            // 
            this.btnSetSafeValue.Location = new System.Drawing.Point(18, 275);
            this.btnSetSafeValue.Name = "btnSetSafeValue";
            this.btnSetSafeValue.Size = new System.Drawing.Size(102, 26);
            this.btnSetSafeValue.TabIndex = 49;
            this.btnSetSafeValue.Text = "Set Safe Value";
            this.btnSetSafeValue.Click += new System.EventHandler(this.btnSetSafeValue_Click);
            // 
            // btnSetPowerOn
            // 
            this.btnSetPowerOn.Location = new System.Drawing.Point(17, 243);
            this.btnSetPowerOn.Name = "btnSetPowerOn";
            this.btnSetPowerOn.Size = new System.Drawing.Size(103, 26);
            this.btnSetPowerOn.TabIndex = 48;
            this.btnSetPowerOn.Text = "Set Power On";
            this.btnSetPowerOn.Click += new System.EventHandler(this.btnSetPowerOn_Click);
            // 
            // ckAsEngineer
            // 
            this.ckAsEngineer.Location = new System.Drawing.Point(304, 277);
            this.ckAsEngineer.Name = "ckAsEngineer";
            this.ckAsEngineer.Size = new System.Drawing.Size(279, 21);
            this.ckAsEngineer.TabIndex = 53;
            this.ckAsEngineer.Text = "Operate AO Data as engineering format";
            // 
            // ckTypeSlew
            // 
            this.ckTypeSlew.Location = new System.Drawing.Point(304, 243);
            this.ckTypeSlew.Name = "ckTypeSlew";
            this.ckTypeSlew.Size = new System.Drawing.Size(279, 21);
            this.ckTypeSlew.TabIndex = 57;
            this.ckTypeSlew.Text = "Set Channel Type Code As CH 0";
            // 
            // AOCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.ckTypeSlew);
            this.Controls.Add(this.ckAsEngineer);
            this.Controls.Add(this.lbWireStatus);
            this.Controls.Add(this.lbReadBack);
            this.Controls.Add(this.lbAO);
            this.Controls.Add(this.rdoSA);
            this.Controls.Add(this.rdoPO);
            this.Controls.Add(this.rdoAO);
            this.Controls.Add(this.btnSetSafeValue);
            this.Controls.Add(this.btnSetPowerOn);
            this.Name = "AOCtrl";
            this.Size = new System.Drawing.Size(589, 310);
            this.ResumeLayout(false);

        }
        #endregion

        // User control API -------------------------------

        public string assemName = string.Empty;
        /// <summary>
        /// Set in the constructor from the executing assembly, so it reports this control library's
        /// version, not the host's.
        /// </summary>
        public string assemVer = string.Empty;
        public string protoVer = string.Empty;

        /// <summary>
        /// Chosen by the host at construction. It switches ReadAO, ReadLastAO, GetWiring and
        /// UpdateAO to their offline paths. WriteAO instead tests gIO.isOffline.
        /// </summary>
        private bool OffLineFlag = false;
        /// <summary>
        /// When true, each channel has its own type code in useChTypeCode. When false, the single
        /// module code gIO.TT applies to all channels.
        /// </summary>
        private bool ifMultiTypeCode = false;
        /// <summary>
        /// Event guard. While it is false, the battery-backup and type-code handlers do nothing, so
        /// code can set Checked or SelectedIndex without sending commands.
        /// </summary>
        private bool activated = false;
        private byte useDataFormat = 0x00;    //0-->Engineer 1-->Percent 2-->Hex
        /// <summary>
        /// The format the text boxes were last filled in. It starts at engineering (0), so if the
        /// module first reports percent or hex, the first UpdateAO refills every text box.
        /// </summary>
        private byte preDataFormat = 0x00;    //0-->Engineer 1-->Percent 2-->Hex
        /// <summary>
        /// Together with selectUpdateIndex, this remembers the engineering check box and radio
        /// choice from the last pass. A difference makes UpdateAO copy the value labels into the
        /// text boxes.
        /// </summary>
        private bool showAsEngineer = false;
        private bool changeFlag = false;
        private int selectUpdateIndex = 0x00;
        /// <summary>
        /// Holds one 0/1 flag per channel for battery backup. EnableBatteryBackup packs the first
        /// AOCh entries into a bit mask, with channel i at bit i.
        /// </summary>
        private byte[] BatteryBackup = new byte[8];
        /// <summary>
        /// Set by OnCHTypeCodeChanged after a type-code command. UpdateAO consumes and clears it,
        /// so the text boxes are refilled once per change.
        /// </summary>
        private bool typeCodeChanged = false;
        /// <summary>
        /// Stores the hardware-config flag passed to UpdateZTDipswitchConfig. When set, the type
        /// combos are locked to the code that method receives.
        /// </summary>
        private bool hardWareConfig = false;

        /// <summary>
        /// Fills every channel's type combo with the supported codes, each item formatted as "[hh]
        /// name". Codes below 48 are shifted up by 48 for the name lookup, so code 0x01 takes its
        /// name from index 49. The two hex digits in brackets are what GetTypeSlew, GetChTypeCode
        /// and OnCHTypeCodeChanged parse back with Substring(1, 2). Any change to the item format
        /// must keep that prefix.
        /// </summary>
        private void InitChTypeCode(byte[] supportTypeCode)
        {
            for (int ch = 0; ch < gIO.module.aoCh; ch++)
            {
                cboChType[ch].Items.Clear();
                for (int i = 0; i < supportTypeCode.Length; i++)
                {
                    if (supportTypeCode[i] < 48)
                        cboChType[ch].Items.Add("[" + Utility.Hex(supportTypeCode[i], 2) + "] " + Var.gsRangeCode[supportTypeCode[i] + 48]);
                    else
                        cboChType[ch].Items.Add("[" + Utility.Hex(supportTypeCode[i], 2) + "] " + Var.gsRangeCode[supportTypeCode[i]]);
                }
            }
        }

        /// <summary>
        /// Builds one row of controls per channel. Each widget is placed only if the module ID
        /// calls for it, so array slots for unused widgets stay null and later code must use the
        /// same ID tests. rowPitch is the row spacing and left the running left edge.
        /// </summary>
        private void InitAO(short aoCh)
        {
            try
            {
                // rowPitch is reassigned from the module ID just below, before it is used. left is
                // reset at the start of each row.
                int rowPitch = 40;
                int left = 20;

                lbCH = new Label[aoCh];
                txtOutput = new TextBox[aoCh];
                btnAO = new Button[aoCh];
                lbWire = new Label[aoCh];
                lbAOVal = new Label[aoCh];
                lbAOReadBack = new Label[aoCh];
                lbUnit = new Label[aoCh];
                lbRange = new Label[aoCh];

                cboChType = new ComboBox[aoCh];
                cboChSlew = new ComboBox[aoCh];
                btnTypeSlew = new Button[aoCh];
                // Battery-backup check boxes exist only for IDs containing 28U or 24U. Any code
                // that touches ckBatterybackup has to repeat this test.
                if (ID.IndexOf("28U") >= 0 || ID.IndexOf("24U") >= 0)
                {
                    ckBatterybackup = new CheckBox[gIO.module.aoCh];
                }

                // The families listed here get rows 25 pixels apart instead of 40. For example,
                // channel 3 has its top at 30 + 3*25 = 105 instead of 30 + 3*40 = 150.
                if (ID.IndexOf("28") >= 0 || ID.IndexOf("22") >= 0 || ID.IndexOf("26") >= 0 || ID.IndexOf("24C") >= 0
                    || ID.IndexOf("24U") >= 0 || ID.IndexOf("XV") >= 0)
                {
                    rowPitch = 25;
                }
                else
                {
                    rowPitch = 40;
                }

                // realAO/realAOHex hold the last value written or read back as the live output.
                // offlineAO/offlineAOHex hold what offline reads return. All four are indexed by
                // channel.
                realAO = new float[aoCh];
                realAOHex = new short[aoCh];
                offlineAO = new float[aoCh];
                offlineAOHex = new short[aoCh];

                for (int i = 0; i < aoCh; i++)
                {
                    // Each row rebuilds its left edge from 5 by adding the width of every widget
                    // placed, so all rows produce the same column positions.
                    left = 5;
                    //channel label --CH
                    lbCH[i] = new Label();
                    lbCH[i].Width = 35;
                    lbCH[i].Height = 18;
                    lbCH[i].Name = "CH" + i.ToString();
                    lbCH[i].Text = "CH:" + i.ToString();
                    // Point takes (left, top); the row top is 30 + i*rowPitch.
                    lbCH[i].Location = new Point(left, 30 + i * rowPitch);
                    this.Controls.Add(lbCH[i]);
                    left = left + lbCH[i].Width + 2;

                    //AO range
                    if (ID.IndexOf("28") >= 0 || ID.IndexOf("22") >= 0 || ID.IndexOf("26") >= 0 || ID.IndexOf("24C") >= 0
                        || ID.IndexOf("24U") >= 0 || ID == "LC221" || ID == "tDA1P1R1" || gIO.module.ID == "8024" 
                        || (gIO.module.ID == "8026" && gIO.module.moduleType == 1) || (gIO.module.ID == "8022" && gIO.module.moduleType == 1) 
                        || ID.IndexOf("XV") >= 0 || ID.IndexOf("2024") >= 0)
                    {
                        //channel type code --CT
                        cboChType[i] = new ComboBox();
                        cboChType[i].Width = 100;
                        cboChType[i].Height = 20;
                        cboChType[i].Name = "CT" + i.ToString();
                        // The channel index is kept in Tag so that OnCHTypeCodeChanged can tell
                        // which channel's combo fired.
                        cboChType[i].Tag = i;
                        cboChType[i].Location = new Point(left, 30 + i * rowPitch);
                        this.Controls.Add(cboChType[i]);
                        left = left + cboChType[i].Width + 2;

                        //channel slew rate --CS
                        if (ID == "8024" || ID == "8022" || ID == "8026" || ID == "8028C" || ID == "8028U" || ID == "8028V" || ID == "8028V2")
                        {
                            // For these exact IDs, picking a type sends the command at once
                            // through OnCHTypeCodeChanged, and no slew combo or Set button is
                            // built. Every other matching ID gets a slew combo and a Set button
                            // instead, and the type is sent only when Set is pressed.
                            cboChType[i].SelectedIndexChanged += new EventHandler(OnCHTypeCodeChanged);
                        }
                        else
                        {
                            // The slew combo starts empty. GetTypeSlew fills it with 16 current or
                            // voltage entries, chosen from the channel's type code.
                            cboChSlew[i] = new ComboBox();
                            cboChSlew[i].Width = 95;
                            cboChSlew[i].Height = 20;
                            cboChSlew[i].Name = "CS" + i.ToString();
                            cboChSlew[i].Location = new Point(left, 30 + i * rowPitch);
                            this.Controls.Add(cboChSlew[i]);
                            left = left + cboChSlew[i].Width + 2;

                            btnTypeSlew[i] = new Button();
                            btnTypeSlew[i].Width = 40;
                            btnTypeSlew[i].Height = 20;
                            // AOButtonHandler picks the action from the first two letters of the
                            // name ("TS" or "AO") and the channel from its last character, for
                            // example "TS2" means channel 2.
                            btnTypeSlew[i].Name = "TS" + i.ToString();
                            btnTypeSlew[i].Text = "Set";
                            btnTypeSlew[i].Location = new Point(left, 30 + i * rowPitch);
                            this.Controls.Add(btnTypeSlew[i]);
                            left = left + btnTypeSlew[i].Width + 5;
                            btnTypeSlew[i].Click += new EventHandler(AOButtonHandler);
                            // With an 87K module in auto-config mode and online, the Set button is
                            // disabled, so the type and slew rate cannot be changed from here.
                            if (gIO.module.ru87K == true && gIO.module.autoConfig == true && gIO.isOffline == false)
                            {
                                btnTypeSlew[i].Enabled = false;     //87K + AutoConfig case
                            }
                        }                       
                    }

                    btnAO[i] = new Button();
                    btnAO[i].Width = 50;
                    btnAO[i].Height = 20;
                    // The "AO" prefix sends a click on this button down the write-output branch of
                    // AOButtonHandler.
                    btnAO[i].Name = "AO" + i.ToString();
                    btnAO[i].Text = "Output";
                    btnAO[i].Location = new Point(left, 30 + i * rowPitch);
                    this.Controls.Add(btnAO[i]);
                    left += btnAO[i].Width;

                    txtOutput[i] = new TextBox();
                    txtOutput[i].Width = 50;
                    txtOutput[i].Height = 20;
                    txtOutput[i].Name = "txtAO" + i.ToString();
                    txtOutput[i].Text = "0";
                    txtOutput[i].Location = new Point(left, 30 + i * rowPitch);
                    this.Controls.Add(txtOutput[i]);
                    left = left + txtOutput[i].Width + 5;
                    
                    // The wiring column exists only for IDs containing 28, 24C or 24U, and the
                    // "Wiring" header is moved over it. For other IDs the header is hidden and the
                    // lbWire slots stay null. UpdateAO uses the same test before it calls
                    // GetWiring.
                    if (ID.IndexOf("28") >= 0 || ID.IndexOf("24C") >= 0 || ID.IndexOf("24U") >= 0)
                    {
                        lbWireStatus.Left = left - 5;
                        lbWire[i] = new System.Windows.Forms.Label();
                        lbWire[i].Width = 40;
                        lbWire[i].Height = 18;
                        lbWire[i].Name = "Wire" + i.ToString();
                        lbWire[i].Text = "Open";
                        lbWire[i].BackColor = Color.White;
                        lbWire[i].Location = new Point(left, 30 + i * rowPitch);
                        this.Controls.Add(lbWire[i]);
                        left = left + lbWire[i].Width + 5;
                    }
                    else
                    {
                        lbWireStatus.Visible = false;
                    }

                    // The "AO Value" header moves to the current column. For the four exact IDs
                    // that get no value label it is hidden, and their lbAOVal slots stay null.
                    lbAO.Left =left-5;
                    if (ID != "8024" && ID != "8022" && ID != "8026" && ID != "8028C")
                    {
                        //AO value --AOV
                        lbAOVal[i] = new Label();
                        lbAOVal[i].Width = 60;
                        lbAOVal[i].Height = 18;
                        lbAOVal[i].Name = "AOVal" + i.ToString();
                        lbAOVal[i].Text = "0";
                        lbAOVal[i].BackColor = Color.White;
                        lbAOVal[i].Location = new Point(left, 30 + i * rowPitch);
                        this.Controls.Add(lbAOVal[i]);
                        left = left + lbAOVal[i].Width + 5;
                    }
                    else
                    {
                        lbAO.Visible = false;
                    }


                    // The readback header is placed on every row. Because every row computes left
                    // the same way, the last placement matches the column.
                    lbReadBack.Left = left;
                    lbReadBack.Width = 72;
                    lbReadBack.Text = "ReadBack";

                    //AO read back value --ARB
                    lbAOReadBack[i] = new Label();
                    lbAOReadBack[i].Width = 60;
                    lbAOReadBack[i].Height = 18;
                    lbAOReadBack[i].Name = "AOVal" + i.ToString();
                    lbAOReadBack[i].Text = "0";
                    // The readback column is yellow, the value column white. ReadAO writes to this
                    // column (ShowData type 1), while ReadLastAO and the power-on or safe readers
                    // write to the white column.
                    lbAOReadBack[i].BackColor = Color.Yellow;
                    lbAOReadBack[i].Location = new Point(left, 30 + i * rowPitch);
                    this.Controls.Add(lbAOReadBack[i]);

                    // The unit label, and the step of left past the readback column, happen only
                    // for IDs outside this exact list. For the listed IDs the lbUnit slots stay
                    // null.
                    if (ID != "8024" && ID != "8022" && ID != "8026" && ID != "8028C"&& ID != "8028U" && ID != "8028V1" && ID != "8028V2")
                    {
                        left = left + lbAOReadBack[i].Width + 5;
                        //channel unit --UNT
                        lbUnit[i] = new Label();
                        lbUnit[i].Width = 70;
                        lbUnit[i].Height = 18;
                        lbUnit[i].Name = "Unit" + i.ToString();
                        lbUnit[i].Text = "**";
                        lbUnit[i].Location = new Point(left, 30 + i * rowPitch);
                        this.Controls.Add(lbUnit[i]);
                    }

                    // A moduleType of -1 marks the W module kind. Only W modules with 24U or 28U
                    // in the ID get battery-backup boxes, placed after the unit column.
                    if (gIO.module.moduleType == -1)//W
                    {
                        if (ID.IndexOf("28U") >= 0 || ID.IndexOf("24U") >= 0)
                        {
                            left = left + lbUnit[i].Width + 5;
                            ckBatterybackup[i] = new CheckBox();
                            ckBatterybackup[i].Width = 110;
                            ckBatterybackup[i].Height = 18;
                            ckBatterybackup[i].Name = "BatteryBackup" + i.ToString();
                            ckBatterybackup[i].Text = "Battery Backup";
                            ckBatterybackup[i].Location = new Point(left, 30 + i * rowPitch);
                            // Tag carries the channel index that EnableBatteryBackup parses to
                            // choose which BatteryBackup entry to flip.
                            ckBatterybackup[i].Tag = i;
                            this.Controls.Add(ckBatterybackup[i]);
                            ckBatterybackup[i].Click += new EventHandler(EnableBatteryBackup);
                            if (gIO.module.ru87K == true && gIO.module.autoConfig == true && gIO.isOffline == false)
                            {
                                ckBatterybackup[i].Enabled = false;     //87K + AutoConfig case
                            }
                        }
                    }

                    // The Output button's handler is attached after the whole row is built. It
                    // reads the value to write from txtOutput of the same channel.
                    btnAO[i].Click += new EventHandler(AOButtonHandler);

                    //7022 no change (2016/06/01)
                    if ((ID.IndexOf("21") >= 0 || ID.IndexOf("22") >= 0 || ID == "87026") && gIO.module.remote8K == false)
                    {
                        // For 21/22/87026 modules that are not remote 8K, the power-on radio is
                        // hidden and the safe-value button and radio move up one step. The 7021A
                        // under protocol 1 keeps the designer layout. These moves run once per
                        // channel but always set the same positions.
                        if (ID == "7021A" && gIO.useProtocol == 1)  //8024+7021A has no power on or safe function 
                        {
                        }
                        else
                        {
                            rdoAO.Top = btnSetPowerOn.Top;
                            btnSetSafeValue.Top = btnSetPowerOn.Top + btnSetPowerOn.Height;
                            rdoPO.Visible = false;
                            rdoSA.Top = btnSetSafeValue.Top;
                        }
                    }
                    else if (ID.IndexOf("XV") >= 0)
                    {
                        // XV modules keep power-on handling but lose the safe-value button and
                        // radio.
                        btnSetSafeValue.Visible = false;
                        rdoSA.Visible = false;
                    }
                    else if (gIO.module.remote8K == true)
                    {
                        // Remote 8K modules keep only the Set Power On button. The radios and the
                        // engineering check box are hidden, so UpdateAO's radio tests see the
                        // designer default, rdoAO checked.
                        btnSetSafeValue.Visible = false;
                        rdoAO.Visible = false;
                        rdoPO.Visible = false;
                        rdoSA.Visible = false;
                        ckAsEngineer.Visible = false;
                    }
                }

                // When 87K + AutoConfig case, the power on & safe value no need to set.
                if (gIO.module.ru87K == true && gIO.module.autoConfig == true && gIO.isOffline == false)
                {
                    // This is the same 87K auto-config test as for the per-row Set buttons.
                    // UpdateAO repeats it whenever the AO radio is selected, so the buttons stay
                    // disabled in that mode.
                    btnSetPowerOn.Enabled = false;
                    btnSetSafeValue.Enabled = false;
                }
                // Multi-type W modules shrink the control to end 20 pixels after the battery or
                // unit column of row 0. Single-type modules end just after the engineering check
                // box. Multi-type modules of other kinds keep the designer width.
                if (ifMultiTypeCode)
                {
                    if (gIO.module.moduleType == -1)//W
                    {
                        if (ID.IndexOf("24U") >= 0 || ID.IndexOf("28U") >= 0)
                            base.Width = ckBatterybackup[0].Left + ckBatterybackup[0].Width + 20;
                        else
                            base.Width = lbUnit[0].Left + lbUnit[0].Width + 20;
                    }
                }
                else
                    base.Width = ckAsEngineer.Left + ckAsEngineer.Width + 5;
            }
            catch (Exception Ex)
            {
                // Any exception ends the layout early and is reported through EventCenter. Widgets
                // created before the failure stay on the control.
                EventCenter.Raise(Ex.Message, "InitAO failed ");
            }
        }
        /// <summary>
        /// Builds the full channel mask from all check boxes, not only the clicked one. For
        /// example, channels 0 and 2 checked gives 1 + 4 = 5. After a successful write the state is
        /// read back so the boxes match the device.
        /// </summary>
        private void EnableBatteryBackup(object sender, EventArgs e)
        {
            if (activated)
            {
                short setCh = short.Parse(((CheckBox)sender).Tag.ToString());
                CheckBox ckTemp = (CheckBox)sender;
                if (ckTemp.Checked)
                    BatteryBackup[setCh] = 1;
                else
                    BatteryBackup[setCh] = 0;

                short setValue = 0;
                for (int i = 0; i < AOCh; i++)
                    setValue = (short)(setValue + (BatteryBackup[i] << i));

                short ret = 0;
                CmdDebug d = new CmdDebug("EnableBatteryBackup");
                ret = CFProtocol.EnableBatteryBackup_CF(gIO, ref d,setValue);
                if (ret == 0)
                    GetBatteryBackup();
            }

        }
        /// <summary>
        /// On success, Protocol.toBinary spreads the returned value into one BatteryBackup entry
        /// per channel, and each entry sets its check box. activated is cleared around the loop so
        /// the check-box handler does not send a new mask while the boxes are being updated.
        /// </summary>
        private void GetBatteryBackup()
        {
            short ret = 0;
            int dataLVal = 0;
            CmdDebug d = new CmdDebug("GetBatteryBackup");
            ret = CFProtocol.GetBatteryBackup_CF(gIO, ref d, ref dataLVal);
            if (ret == 0)
            {
                Protocol.toBinary((UInt16)dataLVal, AOCh, BatteryBackup);
                activated = false;
                for (int i = 0; i < AOCh; i++)
                {
                    if (BatteryBackup[i] == 1)
                        ckBatterybackup[i].Checked = true;
                    else
                        ckBatterybackup[i].Checked = false;
                }
                activated = true;
            }
        }

        /// <summary>
        /// Handles both the per-channel Output buttons ("AO") and the type/slew Set buttons ("TS").
        /// Errors such as unparseable text end up in the catch and go to EventCenter, and nothing
        /// is written.
        /// </summary>
        private void AOButtonHandler(object sender, EventArgs e)
        {
            float aoFVal = 0;
            Int16 aoHex = 0;
            short idx = 0;
            short ret = 0;

            try
            {
                idx = Convert.ToInt16(((Button)sender).Name.Substring(((Button)sender).Name.Length - 1));

                if (((Button)sender).Name.Substring(0, 2) == "AO")
                {
                    // The range code drives the unit conversions below. In multi-type mode it is
                    // the channel's own code, otherwise the module code.
                    byte TT = 0;
                    if (ifMultiTypeCode)
                        TT = useChTypeCode[idx];
                    else
                        TT = (byte)gIO.TT;

                    //From text box
                    if (useDataFormat == 0)   //Engineering
                    {
                        if (gIO.useProtocol < 1)  //Old protocol
                        {
                            aoFVal = Utility.Str2Float(txtOutput[idx].Text);
                            aoHex = 0;
                        }
                        else
                        {//new protocol
                            if (ckAsEngineer.Checked == true)
                                aoFVal = FloatToEngineering(TT, Utility.Str2Float(txtOutput[idx].Text));
                            else
                                aoFVal = Utility.Str2Float(txtOutput[idx].Text);
                            aoHex = 0;
                        }
                    }
                    else if (useDataFormat == 1)   //Percentage
                    {
                        // Percent format. With the box checked, the text is taken in engineering
                        // units and turned into percent, so 12 mA on 4~20 mA gives (12 - 4)/16*100
                        // = 50. Otherwise the text is already a percent.
                        if (ckAsEngineer.Checked == true)
                            aoFVal = ToAOPercent(TT, Utility.Str2Float(txtOutput[idx].Text));
                        else
                            aoFVal = Utility.Str2Float(txtOutput[idx].Text);
                        aoHex = 0;
                    }
                    else//Hex
                    {
                        // Hex format. With the box checked, the text is an engineering value
                        // converted by ToAOHex, so 5 V on a 12-bit 0~10 V channel gives 2047.
                        // Otherwise the text is parsed as base-16.
                        if (ckAsEngineer.Checked == true)
                            aoHex = (short)ToAOHex(TT, Utility.Str2Float(txtOutput[idx].Text));
                        else
                            aoHex = Convert.ToInt16(txtOutput[idx].Text, 16);
                        aoFVal = 0;
                    }
                    //PC ----> 7x2x
                    ret = WriteAO(idx, aoFVal, aoHex);//engineering data format
                }
                else if (((Button)sender).Name.Substring(0, 2) == "TS")
                {
                    int typeCode = 0;
                    // Pressing channel 0's Set button with "as CH 0" checked copies channel 0's
                    // type and slew selection to every channel, one command per channel. Each
                    // channel is re-read after a successful set.
                    if (idx == 0 && ckTypeSlew.Checked == true)
                    {
                        idx = 0;//ch0
                        for (; idx < gIO.module.aoCh; idx++)
                        {
                            //7022 not support firmware before and include 4.06
                            if (ID.IndexOf("22") >= 0)
                            {
                                // The combo index stands for the type code here, not the "[hh]"
                                // prefix of the item. For the 7022, index 3 is sent as code 4.
                                if (ID == "7022" && (byte)cboChType[0].SelectedIndex == 3)//7022 ch1 +/-10V not support
                                    ret = SetChTypeSlew(idx, 4, (byte)cboChSlew[0].SelectedIndex);
                                else
                                    ret = SetChTypeSlew(idx, (byte)cboChType[0].SelectedIndex, (byte)cboChSlew[0].SelectedIndex);
                            }
                            else
                            {
                                // Each ID family has its own offset from index to code: 87026P
                                // adds 48 (index 1 gives 0x31), ZT-2026/Z2026 add 2 (index 1 gives
                                // 3), and tDA1P1R1/LC221 send 4 for index 3. The item order in the
                                // combos has to follow these rules.
                                if (ID == "87026P")
                                    ret = SetChTypeSlew(idx, (byte)(cboChType[0].SelectedIndex + 48), (byte)cboChSlew[0].SelectedIndex);
                                else
                                {
                                    if ((ID == "tDA1P1R1" || ID == "LC221") && cboChType[0].SelectedIndex == 3)
                                        typeCode = 4;
                                    else
                                    {
                                        if (ID == "ZT-2026" || ID == "Z2026")
                                            typeCode = cboChType[0].SelectedIndex + 2;
                                        else
                                            typeCode = cboChType[0].SelectedIndex;
                                    }
                                    ret = SetChTypeSlew(idx, (byte)typeCode, (byte)cboChSlew[0].SelectedIndex);
                                }
                            }

                            // Re-reading after a successful set refreshes the slew list, the unit
                            // label and useChTypeCode from what the device reports.
                            if (ret == 0)
                            {
                                GetTypeSlew(idx);
                            }
                        }
                    }
                    else
                    {
                        //7022 not support firmware before and include 4.06
                        if (ID.IndexOf("22") >= 0)
                        {
                            if (ID == "7022" && (byte)cboChType[idx].SelectedIndex == 3)//7022 ch1 +/-10V not support
                                ret = SetChTypeSlew(idx, 4, (byte)cboChSlew[idx].SelectedIndex);
                            else
                                ret = SetChTypeSlew(idx, (byte)cboChType[idx].SelectedIndex, (byte)cboChSlew[idx].SelectedIndex);
                        }
                        else
                        {
                            if (ID == "87026P")
                                ret = SetChTypeSlew(idx, (byte)(cboChType[idx].SelectedIndex + 48), (byte)cboChSlew[idx].SelectedIndex);
                            else
                            {
                                if ((ID == "tDA1P1R1" || ID == "LC221") && cboChType[idx].SelectedIndex == 3)
                                    typeCode = 4;
                                else
                                {
                                    if (ID == "ZT-2026" || ID == "Z2026")
                                        typeCode = cboChType[idx].SelectedIndex + 2;
                                    else
                                        typeCode = cboChType[idx].SelectedIndex;
                                }
                                ret = SetChTypeSlew(idx, (byte)typeCode, (byte)cboChSlew[idx].SelectedIndex);
                            }
                        }
                        // For a single channel, a failed set leaves the combos showing the user's
                        // choice and useChTypeCode unchanged.
                        if (ret == 0)
                        {
                            GetTypeSlew(idx);
                        }
                    }
                }
            }
            catch (Exception Ex)
            {
                EventCenter.Raise(Ex.Message, "Write Analog output error");
            }
        }
        /// <summary>
        /// The device is written only when gIO.isOffline is false. Offline, errVal stays 0, so both
        /// the offline and real arrays take the new value. Online, the offline arrays take it
        /// whatever the result, and realAO only on success. realAO is what Set Power On and Set
        /// Safe Value later store.
        /// </summary>
        private short WriteAO(short chIndex, float aoFVal, short aoHex)
        {
            short errVal = 0;
            CmdDebug d = new CmdDebug("WriteAO_" + chIndex.ToString());

            if (!gIO.isOffline)
                errVal = AOProtocol.Write_AO(gIO, ref d, chIndex, useDataFormat, aoFVal, aoHex);
            offlineAO[chIndex] = aoFVal;
            offlineAOHex[chIndex] = aoHex;
            if (errVal == 0)
            {
                realAO[chIndex] = aoFVal;
                realAOHex[chIndex] = aoHex;
            }
            return errVal;
        }
        /// <summary>
        /// Runs one refresh pass and returns useChTypeCode. The order matters: the format change
        /// and type-code change are handled first, so the reads that follow use the current format,
        /// and the text-box sync runs last so it copies freshly filled labels.
        /// </summary>
        public byte[] UpdateAO()
        {
            float aoFVal = 0.0f;
            float aoFVal1 = 0.0f;
            int aoHval = 0, aoHex1 = 0;//for engineering data && percentage data
            int actionIndex = 0;
            bool updateFlag = false;
            // FF can change between passes, so the format is re-read here and compared with
            // preDataFormat.
            useDataFormat = (byte)(gIO.FF & 0x03);

            //----------------------------------------------
            // Update output when changing data format ......
            if (preDataFormat != useDataFormat)
            {
                //7022 is different
                if (OffLineFlag || gIO.slotLocate >= 0)
                {
                    // Offline, or when the module sits in a slot, each channel's safe value is
                    // read, and for IDs other than 7022, 87022 and 87026 also its power-on value.
                    // There is a 10 ms pause after each read to give the link time to respond.
                    for (short ch = 0; ch < AOCh; ch++)
                    {
                        GetSafeValue(ch, ref aoFVal1, ref aoHex1);
                        //In X77+Ethernet+auto-scan mode command response is over little
                        System.Threading.Thread.Sleep(10);

                        if (ID != "7022" && ID != "87022" && ID != "87026")
                        {
                            GetPowerOnValue(ch, ref aoFVal1, ref aoHex1);

                            System.Threading.Thread.Sleep(10);
                        }
                    }
                }
                // The text boxes are refilled from the output in the new format before
                // preDataFormat is updated, so the next pass does not refill them again.
                GetInitOutput(0);//update txtoutput--use useDataFormat compute data
                preDataFormat = useDataFormat;
            }
            //----------------------------------------------

            if (typeCodeChanged)
            {
                for (int i = 0; i < 10; i++)
                    GetInitOutput(0);
                // Clearing the flag after the refills means one type-code change triggers only one
                // round of text-box refills.
                typeCodeChanged = false;
            }

            if (rdoAO.Checked == true)
            {
                actionIndex = 0;
                if (gIO.module.ru87K == true && gIO.module.autoConfig == true && gIO.isOffline == false)
                {
                    //When 87K + AutoConfig mode, no change sefe value, power on values.
                    btnSetPowerOn.Enabled = false;
                    btnSetSafeValue.Enabled = false;
                }

                else
                {
                    btnSetPowerOn.Enabled = true;
                    btnSetSafeValue.Enabled = true;
                }
                // For each channel, ReadAO fills the readback column. Then, except on remote 8K
                // modules, ReadLastAO fills the value column and updates realAO.
                for (short i = 0; i < AOCh; i++)
                {
                    ReadAO(i, ref aoFVal, ref aoHval);
                    //87K ip address don't support get hist AO value , also not need to display, because AO set is 0.
                    //simple21 not support 87k
                    if (!(gIO.module.remote8K))
                        ReadLastAO(i, ref aoFVal, ref aoHval);
                }
            }

            // While stored power-on values are shown, both Set buttons are disabled. ReadPowerON
            // shows the same value in the value and readback columns.
            if (rdoPO.Checked == true)
            {
                actionIndex = 1;
                btnSetPowerOn.Enabled = false;
                btnSetSafeValue.Enabled = false;
                ReadPowerON();
            }
            else if (rdoSA.Checked == true)
            {
                actionIndex = 2;
                btnSetSafeValue.Enabled = false;
                btnSetPowerOn.Enabled = false;
                ReadSafeValue();
            }


            // A type-code change is acted on only offline. The channel is reset to 4 when code %
            // 48 is 1 (0x31 is 49 and 49 % 48 = 1), and to 0 for any other code. The reset value
            // is stored as both power-on and safe value. Online, the new code is only recorded.
            if (ifMultiTypeCode)       //87026,8028 
            {
                for (short i = 0; i < AOCh; i++)
                {
                    if (useChTypeCode[i] != preChTypeCode[i])
                    {
                        updateFlag = true;
                        if (OffLineFlag)
                        {
                            if (useChTypeCode[i] % 48 == 1)
                            {
                                realAO[i] = offlineAO[i] = 4.0f;
                                realAOHex[i] = offlineAOHex[i] = 0x4;
                                WriteAO(i, 4.0f, 4);
                            }
                            else
                            {
                                realAO[i] = offlineAO[i] = 0;
                                realAOHex[i] = offlineAOHex[i] = 0;
                                WriteAO(i, 0, 0);
                            }
                            SetPowerOnValue(i);
                            SetSafeValue(i);
                        }
                        preChTypeCode[i] = useChTypeCode[i];
                    }
                }
             }
            else        //7022, 8024, 87022, 87088C
            {
                // In single-type mode gIO.TT is copied in on every pass. A change resets every
                // channel in the same way as the per-channel branch.
                useChTypeCode[0] = (byte)gIO.TT;
                if (useChTypeCode[0] != preChTypeCode[0])
                {
                    updateFlag = true;
                    if (OffLineFlag)
                    {
                        for (short i = 0; i < AOCh; i++)
                        {
                            if (useChTypeCode[0] % 48 == 1)
                            {
                                realAO[i] = offlineAO[i] = 4.0f;
                                realAOHex[i] = offlineAOHex[i] = 0x4;
                                WriteAO(i, 4.0f, 4);
                            }
                            else
                            {
                                realAO[i] = offlineAO[i] = 0;
                                realAOHex[i] = offlineAOHex[i] = 0;
                                WriteAO(i, 0, 0);
                            }
                            SetPowerOnValue(i);
                            SetSafeValue(i);
                        }
                    }
                    preChTypeCode[0] = useChTypeCode[0];
                }
            }

            // After a code change, the text boxes are refilled from the source that matches the
            // radio: 0 output, 1 power-on, 2 safe.
            if (updateFlag == true)
            {
                GetInitOutput(actionIndex);
            }

            // When the engineering box or the radio changes, the text boxes take the text already
            // in the value labels, so the next Output press starts from what is displayed.
            if (showAsEngineer != ckAsEngineer.Checked || selectUpdateIndex != actionIndex)
            {
                for (int i = 0; i < AOCh; i++) txtOutput[i].Text = lbAOVal[i].Text;
                showAsEngineer = ckAsEngineer.Checked;
                selectUpdateIndex = actionIndex;
            }

            if (ID.IndexOf("28") >= 0 || ID.IndexOf("24C") >= 0 || ID.IndexOf("24U") >= 0)
            {
                GetWiring();
            }
            // The field itself is returned, not a copy, so the host sees later updates to it and
            // any changes the host makes reach this control.
            return useChTypeCode;
        }
        /// <summary>
        /// The exact IDs read only the type code through GetChTypeCode. The other listed families
        /// read type and slew rate together. The slew list gets 16 current names for codes with
        /// code % 48 below 2, and 16 voltage names otherwise. The type combo is matched on the
        /// "[hh]" prefix, and the last matching item wins. slewRate is used directly as the slew
        /// index, so a value of 16 or more throws and is reported through EventCenter.
        /// </summary>
        private void GetTypeSlew(short chIndex)
        {
            short ret = 0;
            byte typeCode = 0;
            byte slewRate = 0;
            bool found = false;
            string mID = gIO.module.ID;

            try
            {
                if (mID == "8024" || mID == "8022" || mID == "8026" || mID == "8028C" || mID == "8028U" || mID == "8028V" || mID == "8028V2")
                {
                    GetChTypeCode(chIndex);
                }
                else
                {
                    if (mID.IndexOf("28") >= 0 || mID.IndexOf("22") >= 0 || mID.IndexOf("26") >= 0 || ID.IndexOf("24C") >= 0
                        || ID.IndexOf("24U") >= 0 || ID == "LC221" || ID == "tDA1P1R1" || ID.IndexOf("XV") >= 0 || ID.IndexOf("2024") >= 0)//87K is 37
                    {
                        CmdDebug d = new CmdDebug("GetChTypeSlew_" + chIndex.ToString());
                        ret = AOProtocol.GetAOTypeSlew(gIO, ref d, chIndex, ref typeCode, ref slewRate);

                        if (ret == 0)
                        {
                            cboChSlew[chIndex].Items.Clear();

                            if (typeCode % 48 < 2)
                            {
                                if (useDataFormat == 1)
                                    lbUnit[chIndex].Text = "%";
                                else
                                    lbUnit[chIndex].Text = "mA";

                                for (int i = 0; i < 16; i++)
                                    cboChSlew[chIndex].Items.Add(Var.gsSlewRate_Current[i]);
                            }
                            else
                            {
                                if (useDataFormat == 1)
                                    lbUnit[chIndex].Text = "%";
                                else
                                {
                                    if (typeCode % 48 < 2)
                                        lbUnit[chIndex].Text = "mA";
                                    else
                                        lbUnit[chIndex].Text = "V";
                                }

                                for (int i = 0; i < 16; i++)
                                    cboChSlew[chIndex].Items.Add(Var.gsSlewRate_Voltage[i]);
                            }

                            useChTypeCode[chIndex] = typeCode;
                            for (int i = 0; i < cboChType[chIndex].Items.Count; i++)
                            {
                                string str = (string)cboChType[chIndex].Items[i];
                                if (Convert.ToByte(str.Substring(1, 2), 16) == typeCode)
                                {
                                    cboChType[chIndex].SelectedIndex = i;
                                    found = true;
                                }
                            }
                            if (found == false)
                                MessageBox.Show(gIO.module.ID + "has not channel type " + string.Format("{0:X2}h", typeCode), "Error");

                            cboChSlew[chIndex].SelectedIndex = slewRate;
                        }
                    }
                }

            }
            catch (Exception Ex)
            {
                EventCenter.Raise(Ex.Message, "Exception at GetChTypeSlew");
            }

        }

        /// <summary>
        /// Applies the module's DIP-switch state. ZT modules with zbAA of 0, and any module without
        /// a hardware config, get enabled combos and optionally a re-read. With a hardware config,
        /// every channel's combo is disabled and its code forced to hardType (for ZT the slew combo
        /// too), with the matching item selected. The method returns true on every path.
        /// </summary>
        public bool UpdateZTDipswitchConfig(bool isZT, int zbAA, bool hardConfig, int hardType, bool needUpdate)     //call by webaccess
        {
            //update hardware type code from #AA command return
            int index = 0;
            hardWareConfig = hardConfig;
            useDataFormat = (byte)(gIO.FF & 0x03);
            if (isZT)
            {
                if (zbAA == 0)  //can change range and slew rate
                {
                    for (index = 0; index < gIO.module.aoCh; index++)
                    {
                        cboChType[index].Enabled = true;
                    }

                    if (needUpdate)
                    {
                        for (index = 0; index < gIO.module.aoCh; index++)
                            GetTypeSlew((short)index);
                    }
                }
                else
                {
                    if (hardWareConfig == true)
                    {
                        bool found = false;
                        for (index = 0; index < gIO.module.aoCh; index++)
                        {
                            cboChType[index].Enabled = false;
                            cboChSlew[index].Enabled = false;
                            useChTypeCode[index] = (byte)hardType;
                            for (int i = 0; i < cboChType[index].Items.Count; i++)
                            {
                                string str = (string)cboChType[index].Items[i];
                                if (Convert.ToByte(str.Substring(1, 2), 16) == hardType)
                                {
                                    cboChType[index].SelectedIndex = i;
                                    found = true;
                                }
                            }
                            if (found == false)
                                MessageBox.Show(gIO.module.ID + "has not channel type " + string.Format("{0:X2}h", hardType), "Error");
                        }
                    }
                    else
                    {
                        for (index = 0; index < gIO.module.aoCh; index++)
                        {
                            cboChType[index].Enabled = true;
                            cboChSlew[index].Enabled = true;
                        }

                        if (needUpdate)
                        {
                            for (index = 0; index < gIO.module.aoCh; index++)
                                GetTypeSlew((short)index);
                        }
                    }
                }
            }
            else        //ZA
            {
                if (hardWareConfig == true)
                {
                    bool found = false;
                    for (index = 0; index < gIO.module.aoCh; index++)
                    {
                        cboChType[index].Enabled = false;
                        useChTypeCode[index] = (byte)hardType;
                        for (int i = 0; i < cboChType[index].Items.Count; i++)
                        {
                            string str = (string)cboChType[index].Items[i];
                            if (Convert.ToByte(str.Substring(1, 2), 16) == hardType)
                            {
                                cboChType[index].SelectedIndex = i;
                                found = true;
                            }
                        }
                        if (found == false)
                            MessageBox.Show(gIO.module.ID + "has not channel type " + string.Format("{0:X2}h", hardType), "Error");
                    }
                }
                else
                {
                    for (index = 0; index < gIO.module.aoCh; index++)
                    {
                        cboChType[index].Enabled = true;
                    }
                    if (needUpdate)
                    {
                        for (index = 0; index < gIO.module.aoCh; index++) GetTypeSlew((short)index);
                    }
                }

            }

            return true;
        }

        /// <summary>
        /// The code is parsed from the "[hh]" prefix of the selected text, so "[32] ..." sends
        /// 0x32. On success the channel is re-read, and for the 8024 all channels are re-read
        /// because one set can change the others. typeCodeChanged is set even if the command fails,
        /// so UpdateAO still refreshes the text boxes.
        /// </summary>
        private void OnCHTypeCodeChanged(object sender, EventArgs e)
        {
            if (activated)
            {
                CmdDebug d = new CmdDebug("");
                short chIndex = short.Parse(((ComboBox)sender).Tag.ToString());
                short ret = 0;
                byte typeCode = Convert.ToByte(cboChType[chIndex].Text.Substring(1, 2), 16);

                try
                {
                    d = new CmdDebug("SetChTypeCode_" + chIndex.ToString());
                    ret = Protocol.SetChTypeCode(gIO, ref d, chIndex, typeCode);
                    if (ret == 0)
                    {
                        if (ID == "8024")//for module type code is different
                        {
                            for (chIndex = 0; chIndex < AOCh; chIndex++)
                                GetChTypeCode(chIndex);
                        }
                        else
                            GetChTypeCode(chIndex);
                    }
                    typeCodeChanged = true;
                }
                catch (Exception ex)
                {
                    EventCenter.Raise(ex.Message, "Exception at SetChTypeCode cmd=" + d.cmd + "rec=" + d.rec);
                }
            }
        }
        /// <summary>
        /// Returns the protocol result, or -1 if the read throws before returning. For codes of 48
        /// or more, the selected index is code - 48 instead of the matched item position, so 0x32
        /// selects index 2. Such lists must therefore start at 0x30 and run in order with no gaps.
        /// </summary>
        public short GetChTypeCode(short chIndex)
        {
            short ret = -1;
            bool found = false;
            CmdDebug d;
            byte typeCode = 0;
            try
            {
                d = new CmdDebug("GetChTypeCode_" + chIndex.ToString());
                ret = Protocol.GetChTypeCode(gIO, ref d, chIndex, ref typeCode);
                if (ret == 0)
                {
                    useChTypeCode[chIndex] = typeCode;
                    for (int i = 0; i < cboChType[chIndex].Items.Count; i++)
                    {
                        string str = (string)cboChType[chIndex].Items[i];
                        if (Convert.ToByte(str.Substring(1, 2), 16) == typeCode)
                        {
                            if (typeCode >= 48)//2016/06/01
                                cboChType[chIndex].SelectedIndex = typeCode - 48;
                            else
                                cboChType[chIndex].SelectedIndex = i;
                            found = true;

                            break;
                        }

                    }

                    if (found == false)
                        MessageBox.Show(gIO.module.ID + "has not channel type " + string.Format("{0:X2}h", typeCode), "Error");
                }

            }
            catch (Exception Ex)
            {
                EventCenter.Raise(Ex.Message, "Exception at GetChTypeCode");
            }
            return ret;
        }
        /// <summary>
        /// Fills the readback column (ShowData type 1). Offline it serves the stored offline values
        /// with ret left at 0, so they are always shown. Online it shows the device value only when
        /// the read succeeds.
        /// </summary>
        private short ReadAO(short chIndex, ref float aoFVal, ref int aoHVal)
        {
            short ret = 0;
            byte TT = 0;
            if (ifMultiTypeCode)
                TT = useChTypeCode[chIndex];
            else
                TT = (byte)gIO.TT;

            CmdDebug d = new CmdDebug("ReadAO_" + chIndex.ToString());

            if (OffLineFlag == true)
            {
                aoFVal = offlineAO[chIndex];
                aoHVal = offlineAOHex[chIndex];
            }
            else//engineering data format
            {
                ret = AOProtocol.Read_AO(gIO, ref d, chIndex, useDataFormat, ref aoFVal, ref aoHVal);
            }

            if (ret == 0)
            {
                ShowData(chIndex, 1, TT, aoFVal, aoHVal);
            }
            return ret;
        }
        /// <summary>
        /// Fills the value column (ShowData type 0). Online, realAO/realAOHex take whatever the
        /// read left in the ref arguments, whether or not ret is 0, so later power-on or safe
        /// stores use it.
        /// </summary>
        private short ReadLastAO(short chIndex, ref float aoFVal, ref int aoHVal)
        {
            short ret = 0;
            CmdDebug d = new CmdDebug("ReadLastAO_" + chIndex.ToString());
            byte TT = 0;
            if (ifMultiTypeCode)
                TT = useChTypeCode[chIndex];
            else
                TT = (byte)gIO.TT;

            if (OffLineFlag == true)
            {
                aoFVal = offlineAO[chIndex];
                aoHVal = offlineAOHex[chIndex];
            }
            else
            {
                //engineering data format
                ret = AOProtocol.Read_LastAO(gIO, ref d, chIndex, useDataFormat, ref aoFVal, ref aoHVal);
                // Keep the readed last AO value
                realAO[chIndex] = aoFVal;
                realAOHex[chIndex] = (short)aoHVal;
            }

            if (ret == 0)
            {
                ShowData(chIndex, 0, TT, aoFVal, aoHVal);
            }
            return ret;
        }

        /// <summary>
        /// type 0 writes the value label and the unit label, any other type writes only the
        /// readback label. rangeIndex is used only to look up the range name. In hex format, IDs
        /// containing "26" treat the raw value as unsigned 16-bit and all others as signed.
        /// 7021/7022/87028C show three hex digits masked to 0x0FFF, others four masked to 0xFFFF,
        /// so -1 shows as FFFF.
        /// </summary>
        private void ShowData(short chIndex, int type, byte tt, float aoFVal, int aoHVal)
        {
            byte rangeIndex = 0;

            // rangeIndex is the code normalised to 48 or more for indexing Var.gsRangeCode. The raw tt,
            // taken modulo 48, is what selects the range and conversion.
            if (tt >= 48)
                rangeIndex = tt;
            else
                rangeIndex = (byte)(tt + 48);
            if (type == 0)
            {
                if (useDataFormat == 2)//hex data type
                {
                    if (ID.IndexOf("26") >= 0)
                        aoFVal = ToAOFloat(tt, (UInt16)(aoHVal));
                    else
                        aoFVal = ToAOFloat(tt, (Int16)(aoHVal));

                    if (ckAsEngineer.Checked == true)
                    {
                        lbUnit[chIndex].Text = Var.gsRangeCode[rangeIndex];
                        lbAOVal[chIndex].Text = string.Format("{0}", Utility.Float2Str(aoFVal, 2, 3));
                    }
                    else
                    {
                        if ((ID.IndexOf("7022") >= 0) || (ID.IndexOf("7021") >= 0) || (ID == "87028C"))
                            lbAOVal[chIndex].Text = string.Format("{0:X3}", aoHVal & 0x0FFF);
                        else
                            lbAOVal[chIndex].Text = string.Format("{0:X4}", aoHVal & 0xFFFF);

                        // Without the engineering box, the unit label shows the raw code span for
                        // the resolution: 12-bit IDs, the 7024 with 14 bits, and 16 bits for the
                        // rest. Codes 3 and 5 are the bipolar ranges, shown with their negative
                        // bound first.
                        switch (ID)
                        {
                            case "7021": case "7021P": case "7021A": case "7022": case "87022": case "87028C":
                                switch (tt % 48)
                        {
                            case 0: case 1: case 2: case 4:
                                lbUnit[chIndex].Text = "0~ FFF";
                                break;
                            case 3: case 5:
                                lbUnit[chIndex].Text = "800~ 7FF";
                                break;
                        }
                                break;
                            case "7024":
                                switch (tt % 48)
                        {
                            case 0: case 1: case 2: case 4:
                                lbUnit[chIndex].Text = "0~ 3FFF";
                                break;
                            case 3: case 5:
                                lbUnit[chIndex].Text = "C000~ 3FFF";
                                break;
                        }
                                break;
                            default:
                                switch (tt % 48)
                        {
                            case 0: case 1: case 2: case 4:
                                lbUnit[chIndex].Text = "0~ FFFF";
                                break;
                            case 3: case 5:
                                lbUnit[chIndex].Text = "8000~ 7FFF";
                                break;
                        }
                                break;
                        }
                    }
                }
                else if (useDataFormat == 1)   //Percentage   
                {
                    if (ckAsEngineer.Checked == true)
                    {
                        // Percent format with the box checked shows engineering units: 50 on 4~20
                        // mA gives 50/100*16 + 4 = 12.
                        lbAOVal[chIndex].Text = Utility.Float2Str(PercentToAO(tt, aoFVal), 2, 3);
                        lbUnit[chIndex].Text = Var.gsRangeCode[rangeIndex];
                    }
                    else
                    {
                        lbAOVal[chIndex].Text = Utility.Float2Str(aoFVal, 2, 3);
                        lbUnit[chIndex].Text = "(0~100)%";
                    }
                }
                else
                {
                    if (gIO.useProtocol < 1)
                    {
                        lbUnit[chIndex].Text = Var.gsRangeCode[rangeIndex];
                        lbAOVal[chIndex].Text = Utility.Float2Str(aoFVal, 2, 3);
                    }
                    else
                    {
                        //87K is hidden when aoCh=0
                        if (ckAsEngineer.Checked == true)
                        {
                            lbUnit[chIndex].Text = Var.gsRangeCode[rangeIndex];
                            lbAOVal[chIndex].Text = Utility.Float2Str(EngineeringToAOFloat(tt, aoFVal), 2, 3);
                        }
                        else
                        {
                            // Without the engineering box, engineering counts are shown as
                            // thousandths next to their span. For bipolar codes 3 and 5, values
                            // above 36767 are shown as negative after subtracting 0x10000, so
                            // 63036 shows as -2500.
                            switch (tt % 48)
                            {
                                case 0:
                                    lbAOVal[chIndex].Text = string.Format("{0}", aoFVal); lbUnit[chIndex].Text = "0~20000";
                                    break;
                                case 1:
                                    lbAOVal[chIndex].Text = string.Format("{0}", aoFVal); lbUnit[chIndex].Text = "4000~20000";
                                    break;
                                case 2:
                                    lbAOVal[chIndex].Text = string.Format("{0}", aoFVal); lbUnit[chIndex].Text = "0~10000";
                                    break;
                                case 3:
                                    if (aoFVal > 36767f)
                                        lbAOVal[chIndex].Text = string.Format("{0}", (Int16)(aoFVal - 0x10000));
                                    else
                                        lbAOVal[chIndex].Text = string.Format("{0}", aoFVal);

                                    lbUnit[chIndex].Text = "-10000~10000";
                                    break;
                                case 4:
                                    lbAOVal[chIndex].Text = string.Format("{0}", aoFVal);
                                    lbUnit[chIndex].Text = "0~5000";
                                    break;
                                case 5:
                                    if (aoFVal > 36767f)
                                        lbAOVal[chIndex].Text = string.Format("{0}", (Int16)(aoFVal - 0x10000));
                                    else
                                        lbAOVal[chIndex].Text = string.Format("{0}", aoFVal);

                                    lbUnit[chIndex].Text = "-5000~5000";
                                    break;
                            }
                        }
                    }
                }
            }
            else
            {
                //abs(*100)/65536 ----(0.153% error when data format is hex)
                if (useDataFormat == 2)
                {
                    if (ID.IndexOf("26") >= 0)
                        aoFVal = ToAOFloat(tt, (UInt16)aoHVal);
                    else
                        aoFVal = ToAOFloat(tt, (Int16)aoHVal);
                    if (ckAsEngineer.Checked == true)
                        lbAOReadBack[chIndex].Text = Utility.Float2Str(aoFVal, 2, 3);

                    else
                    {
                        if ((ID.IndexOf("7022") >= 0) || (ID.IndexOf("7021") >= 0) || (ID == "87028C"))
                            lbAOReadBack[chIndex].Text = string.Format("{0:X3}", aoHVal & 0x0FFF);
                        else
                            lbAOReadBack[chIndex].Text = string.Format("{0:X4}", aoHVal & 0xFFFF);
                    }
                }
                else if (useDataFormat == 1)   //Percentage
                {
                    if (ckAsEngineer.Checked == true)
                        lbAOReadBack[chIndex].Text = Utility.Float2Str(PercentToAO(tt, aoFVal), 2, 3);
                    else
                        lbAOReadBack[chIndex].Text = Utility.Float2Str(aoFVal, 2, 3);
                }
                else
                {
                    //87K is hidden when aoCh=0
                    if (gIO.useProtocol < 1)
                        lbAOReadBack[chIndex].Text = Utility.Float2Str(aoFVal, 2, 3);
                    else
                    {
                        if (ckAsEngineer.Checked == true)
                            lbAOReadBack[chIndex].Text = Utility.Float2Str(EngineeringToAOFloat(tt, aoFVal), 2, 3);
                        else
                        {
                            switch (tt % 48)
                            {
                                case 0: case 1: case 2: case 4:
                                    lbAOReadBack[chIndex].Text = string.Format("{0}", aoFVal);
                                    break;
                                case 3: case 5:
                                    if (aoFVal > 36767f)
                                        lbAOReadBack[chIndex].Text = string.Format("{0}", (Int16)(aoFVal - 0x10000));
                                    else
                                        lbAOReadBack[chIndex].Text = string.Format("{0}", aoFVal);

                                    break;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// For each channel, reads the value for action 0 (output: ReadLastAO on W modules, ReadAO
        /// otherwise), 1 (power-on) or 2 (safe) and copies it into the text box in the current
        /// format. The offline arrays take the read value even when the read fails. ReadAO and
        /// ReadLastAO also update their display labels on the way.
        /// </summary>
        private void GetInitOutput(int action)       //Output  --Last output, readback, power on ,safe value
        {
            short ret = -1;
            for (short chIndex = 0; chIndex < AOCh; chIndex++)
            {
                float aoFVal = 0f;
                int aoHVal = 0;
                byte TT = 0;

                if (ifMultiTypeCode)
                    TT = useChTypeCode[chIndex];
                else
                    TT = (byte)gIO.TT;

                if (action == 0)
                {
                    if (gIO.module.moduleType == -1) //W module not support read history AO value
                        ret = ReadLastAO(chIndex, ref aoFVal, ref aoHVal);
                    else
                        ret = ReadAO(chIndex, ref aoFVal, ref aoHVal);
                }
                else if (action == 1)
                {
                    ret = GetPowerOnValue(chIndex, ref aoFVal, ref aoHVal);
                }
                else if (action == 2)
                    ret = GetSafeValue(chIndex, ref aoFVal, ref aoHVal);


                offlineAO[chIndex] = aoFVal;
                offlineAOHex[chIndex] = (short)aoHVal;

                if (ret == 0)
                {
                    switch (useDataFormat)
                    {
                        case 0: //engineering data
                            if (gIO.useProtocol < 1)
                                txtOutput[chIndex].Text = Utility.Float2Str(aoFVal, 1, 3);
                            else
                            {
                                //87K is hidden when aoCh=0
                                if (ckAsEngineer.Checked == true)
                                    txtOutput[chIndex].Text = Utility.Float2Str(EngineeringToAOFloat(TT, aoFVal), 1, 3);
                                else
                                {
                                    // These are the same count rules as in ShowData. Bipolar
                                    // counts above 36767 become negative after subtracting
                                    // 0x10000, so the text box shows signed thousandths that
                                    // Output sends back unchanged.
                                    switch (TT % 48)
                                    {
                                        case 0: case 1: case 2: case 4:
                                            txtOutput[chIndex].Text = string.Format("{0}", aoFVal);
                                            break;
                                        case 3: case 5:
                                            if (aoFVal > 36767f)
                                                txtOutput[chIndex].Text = string.Format("{0}", (Int16)(aoFVal - 0x10000));
                                            else
                                                txtOutput[chIndex].Text = string.Format("{0}", aoFVal);
                                            break;

                                    }
                                }
                            }
                            break;
                        case 1:      //Percentage
                            if (ckAsEngineer.Checked == true)
                                txtOutput[chIndex].Text = Utility.Float2Str(PercentToAO(TT, aoFVal), 1, 3);
                            else
                                txtOutput[chIndex].Text = Utility.Float2Str(aoFVal, 1, 3);
                            break;
                        case 2:     //Hex  --all
                            if (ckAsEngineer.Checked == true)
                            {
                                if (ID.IndexOf("26") >= 0)
                                    txtOutput[chIndex].Text = Utility.Float2Str(ToAOFloat(TT, (UInt16)aoHVal), 1, 3);
                                else
                                    txtOutput[chIndex].Text = Utility.Float2Str(ToAOFloat(TT, (Int16)aoHVal), 1, 3);
                            }
                            else
                            {
                                if ((ID.IndexOf("7022") >= 0) || (ID.IndexOf("7021") >= 0))
                                    txtOutput[chIndex].Text = string.Format("{0:X3}", (Int16)aoHVal);
                                else
                                    txtOutput[chIndex].Text = string.Format("{0:X4}", (Int16)aoHVal);
                            }
                            break;
                    }
                }
            }
        }
        /// <summary>
        /// 7021A asks once with channel -1 and uses that answer for each channel. The other listed
        /// IDs send no request, so the display shows the values left from earlier passes of the
        /// loop, starting at zero. Both columns get the same value, and exceptions are reported per
        /// channel.
        /// </summary>
        private void ReadPowerON()
        {
            short ret = 0;
            float aoVal = 0; ;
            int hexVal = 0;
            for (short i = 0; i < AOCh; ++i)
            {
                try
                {
                    if (ID != "7021" && ID != "7021P" && ID != "7021A" && ID != "7022" 
                        && ID != "87022" && ID != "87026") //Though 87026 support, not use once
                        ret = GetPowerOnValue(i, ref aoVal, ref hexVal);
                    else 
                    {
                        if (ID == "7021A")  //only index -1 get success, old module really support only ch=0
                            ret = GetPowerOnValue(-1, ref aoVal, ref hexVal);
                    }

                    byte TT = 0;
                    if (ifMultiTypeCode)
                        TT = useChTypeCode[i];
                    else
                        TT = (byte)gIO.TT;

                    ShowData(i, 0, TT, aoVal, hexVal);
                    ShowData(i, 1, TT, aoVal, hexVal);//also use for power on values
                }
                catch (Exception Ex)
                {
                    EventCenter.Raise(Ex.Message, " Exception at Read Power ON Value");
                }
            }
        }
        /// <summary>
        /// IDs containing 7021 ask with channel -1, which covers all outputs. A failed read skips
        /// that channel's display, leaving its labels as they were.
        /// </summary>
        private void ReadSafeValue()
        {
            short ret = 0;
            float aoVal = 0;
            int hexVal = 0;
            for (short i = 0; i < AOCh; ++i)
            {
                //7021 index=-1 affect all AO
                if (ID.IndexOf("7021") < 0)
                    ret = GetSafeValue(i, ref aoVal, ref hexVal);
                else
                {
                    ret = GetSafeValue(-1, ref aoVal, ref hexVal);
                }

                if(ret != 0)
                    continue;

                byte TT = 0;
                if (ifMultiTypeCode)
                    TT = useChTypeCode[i];
                else
                    TT = (byte)gIO.TT;

                ShowData(i, 0, TT, aoVal, hexVal);
                //for 7021 have only one value
                ShowData(i, 1, TT, aoVal, hexVal); //also use for power on values
            }
        }
        /// <summary>
        /// Called offline when the format changes. Each channel's realAO/realAOHex pair is stored
        /// again as power-on and safe value under the new format. The output and text boxes are
        /// left alone.
        /// </summary>
        public void UpdateOfflineDataFormat(short format)
        {
            // This function will be excuted when change data operate format in offline mode
            useDataFormat = (byte)format;
            for (short i = 0; i < gIO.module.aoCh; i++)
            {
                //Update power on & safe value only.
                SetPowerOnValue(i);
                SetSafeValue(i);
            }
        }

        /// <summary>
        /// Stores the channel's realAO and realAOHex as its power-on value, passing both along with
        /// the current format. So Set Power On stores the last output that was written successfully
        /// or read back.
        /// </summary>
        private short SetPowerOnValue(short chIndex)
        {
            short ret = 0;
            CmdDebug d = new CmdDebug("SetAOPowerOnValue_" + chIndex.ToString());
            //Set storage value (Engineering data type value)
            ret = AOProtocol.SetPowerOn_AO(gIO, ref d, useDataFormat, chIndex, realAOHex[chIndex], realAO[chIndex]);

            return ret;
        }
        /// <summary>
        /// Exceptions from the protocol call are swallowed. The method then returns 0 with
        /// powerOnLVal reset to 0 and powerOnFVal unchanged, so callers treat it as a successful
        /// read.
        /// </summary>
        private short GetPowerOnValue(short chIndex, ref float powerOnFVal, ref int powerOnLVal)
        {
            short ret = 0;
            powerOnLVal = 0;
            CmdDebug d = new CmdDebug("GetAOPowerOnValue_" + chIndex.ToString());
            try
            {
                ret = AOProtocol.GetPowerOn_AO(gIO, ref d, useDataFormat, chIndex, ref powerOnFVal, ref powerOnLVal);
            }
            catch (Exception)
            {

            }
            return ret;
        }

        /// <summary>
        /// Mirrors SetPowerOnValue for the safe value, storing realAO/realAOHex in the current
        /// format.
        /// </summary>
        private short SetSafeValue(short chIndex)
        {
            short ret = 0;
            CmdDebug d = new CmdDebug("SetAOSafeValue_" + chIndex.ToString());
            //Set storage value (Engineering data type value)
            ret = AOProtocol.SetSafeValue_AO(gIO, ref d, useDataFormat, chIndex, realAOHex[chIndex], realAO[chIndex]);
            return ret;
        }
        /// <summary>
        /// Unlike GetPowerOnValue this has no catch, so exceptions reach the caller. ReadSafeValue
        /// has no handler of its own.
        /// </summary>
        private short GetSafeValue(short chIndex, ref float safeFVal, ref int safeLVal)
        {
            short ret = 0;
            safeLVal = 0;
            CmdDebug d = new CmdDebug("GetAOSafeValue_" + chIndex.ToString());
            ret = AOProtocol.GetSafeValue_AO(gIO, ref d, useDataFormat, chIndex, ref safeFVal, ref safeLVal);
            return ret;
        }

        /// <summary>
        /// Returns -1 with no command sent when the ID matches none of the listed families. On
        /// success, useChTypeCode takes the code that was sent, before GetTypeSlew re-reads it.
        /// </summary>
        private short SetChTypeSlew(short chIndex, byte typeCode, byte slewRate)
        {
            short ret = -1;
            string id = gIO.module.ID;

            if (id.IndexOf("28") >= 0 || id.IndexOf("22") >= 0 || id.IndexOf("26") >= 0 || id.IndexOf("24C") >= 0
                || ID.IndexOf("24U") >= 0 || id == "LC221" || id == "tDA1P1R1" || ID.IndexOf("XV") >= 0 || ID.IndexOf("2024") >= 0)
            {
                CmdDebug d = new CmdDebug("SetChTypeSlew_" + chIndex.ToString());
                ret = AOProtocol.SetAOTypeSlew(gIO, ref d, chIndex, typeCode, slewRate);
                if (ret == 0)
                {
                    useChTypeCode[chIndex] = typeCode;
                }
            }
            return ret;
        }

        private void UpdateUnit()
        {
            byte typeCode = 0;

            for (int i = 0; i < AOCh; ++i)
            {
                if (ifMultiTypeCode)
                {
                    typeCode = useChTypeCode[i];//87026
                }
                else
                {
                    typeCode = useChTypeCode[0];//7022
                }

                if (!ifMultiTypeCode)
                {
                    if (typeCode < 48)
                        lbRange[i].Text = Var.gsRangeCode[typeCode + 48];
                    else
                        lbRange[i].Text = Var.gsRangeCode[typeCode];
                }

                if (typeCode % 48 < 2)
                {
                    if (useDataFormat == 1)
                    {
                        //87K is hidden when aoCh=0
                        if (ckAsEngineer.Checked == true)
                            lbUnit[i].Text = "mA";
                        else
                            lbUnit[i].Text = "%";
                    }
                    else
                        lbUnit[i].Text = "mA";
                }
                else
                {
                    if (useDataFormat == 1)
                    {
                        //87K is hidden when aoCh=0
                        if (ckAsEngineer.Checked == true)
                            lbUnit[i].Text = "V";
                        else
                            lbUnit[i].Text = "%";
                    }
                    else
                        lbUnit[i].Text = "V";
                }
            }
        }

        private int Firmware { get { return Utility.ToFirmware(gIO.module.Firmware); } }
        /// <summary>
        /// The module ID is read from gIO.module on every access, so the many ID tests always see
        /// the current module.
        /// </summary>
        private string ID
        {
            get { return gIO.module.ID; }
        }
        private short DOCh
        {
            get { return gIO.module.doCh; }
        }
        private short DICh
        {
            get { return gIO.module.diCh; }
        }
        private short AICh
        {
            get { return gIO.module.aiCh; }
        }
        private short AOCh
        {
            get { return gIO.module.aoCh; }
        }
        // ReadBack    --used for GetFloatReturnValue;
        private float ToAOFloat(short typeCode, int rawData)
        {
            float fVal = 0f;
            // typeCode % 48 picks the range, and the ID picks the resolution: 12-bit (0..0xFFF)
            // for 7021/7022/87028C, 14-bit (0..0x3FFF) for 7024 unless 24C/24U, and 16-bit
            // otherwise. For example, 16-bit 4~20 mA with raw 0x8000 gives about 12.0 mA.
            switch (typeCode % 48)
            {

                case 0: //0~20mA
                    if (ID.IndexOf("7021") >= 0 || ID.IndexOf("7022") >= 0 || ID =="87028C")
                        aoHexToFloat((UInt16)rawData, 0, 0xFFF, 0, 20, out fVal);
                    else if (ID.IndexOf("7024") >= 0 && ID.IndexOf("24C") < 0 && ID.IndexOf("24U") < 0)
                        aoHexToFloat((UInt16)rawData, 0, 0x3FFF, 0, 20, out fVal);
                    else
                        aoHexToFloat((UInt16)rawData, 0, 0XFFFF, 0, 20, out fVal);
                    break;
                case 1: //4~20mA	
                    if (ID.IndexOf("7021") >= 0 || ID.IndexOf("7022") >= 0 || ID =="87028C")
                            aoHexToFloat((UInt16)rawData, 0, 0xFFF, 4, 20, out fVal);
                    else if (ID.IndexOf("7024") >= 0 && ID.IndexOf("24C") < 0 && ID.IndexOf("24U") < 0)
                            aoHexToFloat((UInt16)rawData, 0, 0x3FFF, 4, 20, out fVal);
                    else
                        aoHexToFloat((UInt16)rawData, 0, 0XFFFF, 4, 20, out fVal);
                    break;
                case 2: //0~10V	
                    if (ID.IndexOf("7021") >= 0 || ID.IndexOf("7022") >= 0 || ID =="87028C")
                        aoHexToFloat((UInt16)rawData, 0, 0xFFF, 0, 10, out fVal);
                    else if (ID.IndexOf("7024") >= 0 && ID.IndexOf("24C") < 0 && ID.IndexOf("24U") < 0)
                        aoHexToFloat((UInt16)rawData, 0, 0x3FFF, 0, 10, out fVal);
                    else
                        aoHexToFloat((UInt16)rawData, 0, 0XFFFF, 0, 10, out fVal);
                    break;
                case 3: //+/-10V 
                    if (ID.IndexOf("7024") >= 0 && ID.IndexOf("24C") < 0 && ID.IndexOf("24U") < 0)
                        aoHexToFloat(rawData, -16384, 0x3FFF, -10, 10, out fVal);
                    else if (ID == "87028C" || ID == "7021A")
                    {
                        // 12-bit bipolar raw values above 0x7FF are sign-extended. 0xC00 becomes
                        // -(0x1000 - 0xC00) = -1024, which maps to about -5.0 V on ±10 V. The 7024
                        // branch maps from -16384 without sign-extending.
                        if(rawData > 0x7FF)
                            rawData = -1 * (0xFFF + 1 - rawData);
                            aoHexToFloat(rawData, -2048, 0x7FF, -10, 10, out fVal);
                    }
                    else
                    {
                        if(rawData > 0x7FFF)
                            rawData = -1*(0xFFFF + 1 - rawData);
                        aoHexToFloat(rawData, -32768, 0x7FFF, -10, 10, out fVal);
                    }

                    break;
                case 4: //0~5V	
                    if (ID.IndexOf("7022") >= 0 || ID == "87028C" || ID == "7021A")
                        aoHexToFloat((UInt16)rawData, 0, 0xFFF, 0, 5, out fVal);
                    else
                    {
                        if (ID.IndexOf("7024") >= 0 && ID.IndexOf("24C") < 0 && ID.IndexOf("24U") < 0)
                            aoHexToFloat((UInt16)rawData, 0, 0x3FFF, 0, 5, out fVal);
                        else
                            aoHexToFloat((UInt16)rawData, 0, 0XFFFF, 0, 5, out fVal);
                    }
                    break;
                case 5: //+/-5V	
                    if (ID.IndexOf("7024") >= 0 && ID.IndexOf("24C") < 0 && ID.IndexOf("24U") < 0)
                        aoHexToFloat(rawData, -16384, 0x3FFF, -5, 5, out fVal);
                    else if (ID == "87028C" ||ID == "7021A")
                    {
                        if (rawData > 0x7FF)
                            rawData = -1 * (0xFFF + 1 - rawData);

                        aoHexToFloat(rawData, -2048, 0x7FF, -5, 5, out fVal);
                    }
                    else
                    {
                        if (rawData > 0x7FFF)
                            rawData = -1*(0xFFFF + 1 - rawData);
                       
                        aoHexToFloat(rawData, -32768, 0x7FFF, -5, 5, out fVal);
                    }
                    break;
            }
            return fVal;
        }
        /// <summary>
        /// Linear map from the reference span to the target span, computed back from refEnd. On
        /// 0..0xFFF to 0..20, a raw value of 0 gives 0 and 0xFFF gives 20.
        /// </summary>
        private void aoHexToFloat(int rawData, int refBegin, int refEnd, float targetBegin, float targetEnd, out float ResultData)
        {
            ResultData = (float)(targetEnd - (targetEnd - targetBegin) *
               ((refEnd - rawData) / (float)(refEnd - refBegin)));
        }
        // SetBack     --used for float value = ReadBack or don't set or check AO value Text;
        private int ToAOHex(short typeCode, float rawData)
        {
            // The inverse of ToAOFloat with the same family and resolution choices. For example, 5
            // V on a 12-bit 0~10 V channel gives 4095 - 4095*(5/10) = 2047.5, truncated to 2047.
            int aoHex = 0;
            switch (typeCode % 48)
            {

                case 0: //0~20mA
                    if ((ID.IndexOf("7022") >= 0) || (ID.IndexOf("7021") >= 0) || ID == "87028C")
                        aoFloatToHex(rawData, 0, 20, 0, 0xFFF, out aoHex);
                    else if (ID.IndexOf("7024") >= 0 && ID.IndexOf("24C") < 0 && ID.IndexOf("24U") < 0)
                        aoFloatToHex(rawData, 0, 20, 0, 0x3FFF, out aoHex);
                    else
                        aoFloatToHex(rawData, 0, 20, 0, 0xFFFF, out aoHex);
                    break;
                case 1: //4~20mA	
                    if ((ID.IndexOf("7022") >= 0) || (ID.IndexOf("7021") >= 0) || ID == "87028C")
                        aoFloatToHex(rawData, 4, 20, 0, 0xFFF, out aoHex);
                    else if (ID.IndexOf("7024") >= 0 && ID.IndexOf("24C") < 0 && ID.IndexOf("24U") < 0)
                        aoFloatToHex(rawData, 4, 20, 0, 0x3FFF, out aoHex);
                    else
                        aoFloatToHex(rawData, 4, 20, 0, 0xFFFF, out aoHex);
                    break;
                case 2: //0~10V
                    if ((ID.IndexOf("7022") >= 0) || (ID.IndexOf("7021") >= 0) || ID == "87028C")
                        aoFloatToHex(rawData, 0, 10, 0, 0xFFF, out aoHex);
                    else if (ID.IndexOf("7024") >= 0 && ID.IndexOf("24C") < 0 && ID.IndexOf("24U") < 0)
                        aoFloatToHex(rawData, 0, 10, 0, 0x3FFF, out aoHex);
                    else
                        aoFloatToHex(rawData, 0, 10, 0, 0xFFFF, out aoHex);
                    break;
                case 3: //+/-10V 
                    if (ID.IndexOf("7024") >= 0 && ID.IndexOf("24C") < 0 && ID.IndexOf("24U") < 0)
                        aoFloatToHex(rawData, -10, 10, -16384, 0x3FFF, out aoHex);
                    else if (ID == "87028C"|| ID == "7021A")
                    {
                        // 12-bit bipolar results below zero are folded into 12-bit two's
                        // complement. -5 V on ±10 V gives -1024, then 4096 - 1024 = 3072 (0xC00),
                        // the value ToAOFloat decodes back to about -5 V.
                        aoFloatToHex(rawData, -10f, 10f, -0x800, 0x7FF, out aoHex);
                        if (aoHex < 0)
                            aoHex = 0xFFF + 1 + aoHex;
                    }
                    else
                        aoFloatToHex(rawData, -10f, 10f, -0x8000, 0x7FFF, out aoHex);

                    break;
                case 4: //0~5V	
                    if ((ID.IndexOf("7022") >= 0) || ID == "87028C"|| ID == "7021A")
                        aoFloatToHex(rawData, 0, 5, 0, 0xFFF, out aoHex);
                    else if (ID.IndexOf("7024") >= 0 && ID.IndexOf("24C") < 0 && ID.IndexOf("24U") < 0)
                        aoFloatToHex(rawData, 0, 5, 0, 0x3FFF, out aoHex);
                    else
                        aoFloatToHex(rawData, 0, 5, 0, 0xFFFF, out aoHex);
                    break;
                case 5: //+/-5V	
                    if (ID.IndexOf("7024") >= 0 && ID.IndexOf("24C") < 0 && ID.IndexOf("24U") < 0)
                        aoFloatToHex(rawData, -5, 5, -16384, 0x3FFF, out aoHex);
                    else if (ID == "87028C" || ID == "7021A")
                    {
                        aoFloatToHex(rawData, -5, 5, -0x800, 0x7FF, out aoHex);
                        if (aoHex < 0)
                            aoHex = 0xFFF + 1 + aoHex;
                    }
                    else
                        aoFloatToHex(rawData, -5, 5, -0x8000, 0x7FFF, out aoHex);
                    break;
            }
            return aoHex;
        }
        /// <summary>
        /// The same linear map in the other direction. The result is cast through Int16, which
        /// truncates toward zero, so 2047.5 becomes 2047.
        /// </summary>
        private void aoFloatToHex(float rawData, float refBegin, float refEnd, int targetBegin, int targetEnd, out int ResultData)
        {
            ResultData = (Int16)(targetEnd - ((targetEnd - targetBegin) *
               ((refEnd - rawData) / (float)(refEnd - refBegin))));
        }
        // Percent
        private float ToAOPercent(short typeCode, float rawData)
        {
            // Turns an engineering value into percent of span. Bipolar codes divide by the
            // positive bound, so -5 V on ±10 V gives -50. Codes outside 0..5 give 0.
            float percent = 0;
            switch (typeCode % 48)
            {

                case 0: // 0~20mA	
                    percent = (rawData) / 20 * 100;
                    break;
                case 1: // 4~20mA	
                    percent = (rawData - 4) / 16 * 100;
                    break;
                case 2: // 0~10V	
                    percent = (rawData) / 10 * 100;
                    break;
                case 3: // +/-10V	
                    percent = (rawData) / 10 * 100;
                    break;
                case 4: // 0~5V	
                    percent = (rawData) / 5 * 100;
                    break;
                case 5: // +/-5V	
                    percent = (rawData) / 5 * 100;
                    break;
            }
            return percent;
        }
        private float PercentToAO(short typeCode, float rawData)
        {
            // The inverse of ToAOPercent. Code 6 is also treated as 0~20 mA, and codes outside
            // 0..6 give 0.
            float data = 0;
            switch (typeCode % 48)
            {
                case 0: // 0~20mA	
                    data = rawData / 100 * 20;
                    break;
                case 1: // 4~20mA	
                    data = rawData / 100 * 16 + 4;
                    break;
                case 2: // 0~10V	
                    data = rawData / 100 * 10;
                    break;
                case 3: // +/-10V	
                    data = rawData / 100 * 10;
                    break;
                case 4: // 0~5V	
                    data = rawData / 100 * 5;
                    break;
                case 5: // +/-5V	
                    data = rawData / 100 * 5;
                    break;
                case 6: // 0~20 mA
                    data = rawData / 100 * 20;
                    break;
            }

            return data;
        }
        // Engineering
        private int FloatToEngineering(short typeCode, float rawData)
        {
            // Turns volts or mA into integer thousandths, truncated. Negative bipolar values wrap
            // by 65536 into unsigned 16-bit form, so -2.5 gives 63036.
            float fData = 0;
            switch (typeCode % 48)
            {
                case 0: // 0~20mA	
                case 1: // 4~20mA	
                case 2: // 0~10V	
                case 4: // 0~5V	
                case 6: // 0~20 mA
                    fData = rawData * 1000;
                    break;
                case 3: // +/-10V	
                case 5: // +/-5V	
                    if (rawData < 0)
                        fData = rawData * 1000 + 65536;
                    else
                        fData = rawData * 1000;
                    break;
            }

            return (int)fData;
        }
        private float EngineeringToAOFloat(short typeCode, float rawData)
        {
            // The inverse of FloatToEngineering. Bipolar counts above 0x7FFF are unwrapped, so
            // 63036 gives -(65536 - 63036)/1000 = -2.5. Codes outside 0..6 give 0.
            float fData = 0;
            switch (typeCode % 48)
            {
                case 0: // 0~20mA	
                case 1: // 4~20mA	
                case 2: // 0~10V	
                case 4: // 0~5V	
                case 6: // 0~20 mA
                    fData = rawData / 1000f;
                    break;
                case 3: // +/-10V	
                case 5: // +/-5V	
                    if (rawData > 0x7fff)
                        fData = (-1 * (65536 - rawData)) / 1000f;
                    else
                        fData = rawData / 1000f;
                    break;
            }

            return fData;
        }

        //-------------------------------------------------

        /// <summary>
        /// Read wire status of the channel
        /// </summary>
        /// <returns>
        /// Return the configuration result
        /// </returns>
        private short GetWiring()
        {
            // Online, the wiring query fills one entry per channel. Offline, a zero status is
            // expanded so every channel shows Normal. A flagged channel reads "Open" for current
            // ranges (code % 48 of 0, 1 or 6) and "Short" for all others. lbWire exists only for
            // the ID families that UpdateAO tests before calling this.
            short ret = 0;
            uint wiringStatus = 0;
            byte[] binaryData = new byte[gIO.module.aoCh];

            CmdDebug d = new CmdDebug("GetWiring");
            if (!OffLineFlag)
            {
                ret = AOProtocol.GetChWiringStatus(gIO, ref d, ref wiringStatus, binaryData);
            }
            else
            {
                wiringStatus = 0;
                Protocol.toBinary(wiringStatus, gIO.module.aoCh, binaryData);
            }
            for (int chidx = 0; chidx < AOCh; chidx++)
            {
                if (binaryData[chidx] == 1)
                {
                    if (((useChTypeCode[chidx] % 48) == 1) || ((useChTypeCode[chidx] % 48) == 0) 
                        || ((useChTypeCode[chidx] % 48) == 6))
                        lbWire[chidx].Text = "Open";
                    else
                        lbWire[chidx].Text = "Short";
                }
                else
                {
                    lbWire[chidx].Text = "Normal";
                }
            }
            return ret;
        }

        private void btnSetPowerOn_Click(object sender, EventArgs e)
        {
            ConfigPowerOn();
        }
        /// <summary>
        /// Stores each channel's realAO as its power-on value, one command per channel, so it needs
        /// a successful write or read-back first to hold the intended value.
        /// </summary>
        private void ConfigPowerOn()
        {
            for (short i = 0; i < AOCh; i++)
            {
                SetPowerOnValue(i);
            }
        }
        private void btnSetSafeValue_Click(object sender, EventArgs e)
        {
            ConfigSafeValue();
        }
        /// <summary>
        /// Stores each channel's realAO as its safe value, one command per channel, in the current
        /// data format.
        /// </summary>
        private void ConfigSafeValue()
        {
            for (short i = 0; i < AOCh; i++)
            {
                //Set storage value (Engineering data type value)
                SetSafeValue(i);
            }
        }

        /// <summary>
        /// These are per-channel widget arrays indexed by channel number. InitAO creates them, and
        /// slots for columns the module ID does not call for stay null.
        /// </summary>
        private System.Windows.Forms.Label[] lbCH = null;
        private System.Windows.Forms.Label[] lbAOVal = null;
        private System.Windows.Forms.Label[] lbWire = null;
        private System.Windows.Forms.Label[] lbAOReadBack = null;
        private System.Windows.Forms.Label[] lbUnit = null;
        private System.Windows.Forms.Label[] lbRange = null;
        private System.Windows.Forms.TextBox[] txtOutput = null;
        private System.Windows.Forms.Button[] btnAO = null;
        private CIO gIO;
        /// <summary>
        /// Holds the live output per channel: set by a successful WriteAO and by ReadLastAO. It is
        /// the source for power-on and safe stores.
        /// </summary>
        private float[] realAO;
        private short[] realAOHex;
        /// <summary>
        /// Holds what offline reads return. WriteAO and GetInitOutput update it, and offline
        /// type-code resets set it to 4 or 0.
        /// </summary>
        private float[] offlineAO;
        private short[] offlineAOHex;

        private ComboBox[] cboChType = null;
        private ComboBox[] cboChSlew = null;
        private Button[] btnTypeSlew = null;
        private CheckBox[] ckBatterybackup = null;
        /// <summary>
        /// Holds the current type code: one per channel in multi-type mode, otherwise a single
        /// entry copied from gIO.TT. UpdateAO returns this array to the host.
        /// </summary>
        private byte[] useChTypeCode;
        /// <summary>
        /// Holds the type codes UpdateAO last acted on. A difference from useChTypeCode triggers
        /// the reset and refresh logic.
        /// </summary>
        private byte[] preChTypeCode;
        private byte[] supportChannelTypeCode;
    }

}
