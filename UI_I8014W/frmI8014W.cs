/*
 * Shows and calibrates one analog input card. The constructor asks pac8014cal.Init for the slot,
 * and only if it answers 0 does it read the versions and the single-ended or differential jumper,
 * then build 16 or 8 channel rows. While the form is open, a 200 ms timer reads every row at the
 * gain picked in that row's box, so the channel arrays drive both the layout and the polling loop.
 * On the calibration tab, the gain picked in cboCalGain selects which gain and offset values Read,
 * Set, Save and Recover act on, and every result lands in lbCalStatus.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace LANNOTRA
{
    /// <summary>
    /// Live view and calibration of the analog input card at io.slotLocate: each channel is read
    /// at its own gain (range) in volts and hex; the calibration values of a gain are read, set,
    /// saved as the user's values or recovered from the factory's through pac8014cal.
    /// </summary>
    public class frmI8014W : System.Windows.Forms.Form
    {
        /// <summary>Register types of the card's calibration values.</summary>
        private const short FACTORY_SETTING = 0;
        private const short USER_SETTING = 1;

        private string libVer = string.Empty;
        private string firVer = string.Empty;
        /// <summary>
        /// Copied from io.slotLocate once; every card call passes it.
        /// </summary>
        private short slotIndex;
        private CIO gIO;

        /// <summary>
        /// These start empty, so the timer loop does nothing when Init fails and BuildChannels
        /// never runs; afterwards all three arrays hold one entry per channel, indexed by channel
        /// number.
        /// </summary>
        private ComboBox[] cboGain = new ComboBox[0];
        private TextBox[] txtVolt = new TextBox[0];
        private TextBox[] txtHex = new TextBox[0];

        private TabControl tabI8014W;
        private TabPage tabAI;
        private TabPage tabCal;
        private Label lbMode;
        private Label lbCalGain;
        private ComboBox cboCalGain;
        private Label lbGainValue;
        private TextBox txtGainValue;
        private Label lbOffsetValue;
        private TextBox txtOffsetValue;
        private Button btnRead;
        private Button btnSet;
        private Button btnSave;
        private Button btnRecover;
        private Label lbCalStatus;
        private Timer tmrRead;

        public frmI8014W(CIO io)
        {
            gIO = io;
            slotIndex = io.slotLocate;
            InitializeComponent();

            // The versions and channels are shown only when the card answers Init.
            if (pac8014cal.Init(slotIndex) == 0)
            {
                libVer = String.Format("{0:X4}", pac8014cal.LibVersion());
                firVer = String.Format("{0:X4}.{1:X4}", pac8014cal.FirmwareVer_L1(slotIndex),
                                       pac8014cal.FirmwareVer_L2(slotIndex));
                // Only a return of 1 counts as single-ended; any other value is treated as
                // differential, which halves the channel count.
                bool singleEnded = pac8014cal.SingleEndJumper(slotIndex) == 1;
                lbMode.Text = singleEnded ? "Single-ended, 16 channels" : "Differential, 8 channels";
                BuildChannels(singleEnded ? 16 : 8);
                // ReadCalibration is already wired to SelectedIndexChanged, so moving the
                // selection from none to 0 reads the first range's calibration at once.
                cboCalGain.SelectedIndex = 0;
            }
        }

        public string ID
        {
            get
            {
                return this.gIO.module.ID;
            }
        }

        /// <summary>
        /// Each string's position is the gain code passed to the card, so the order must match the
        /// card's gain numbering; the channel boxes and cboCalGain share it.
        /// </summary>
        private static string[] Ranges()
        {
            return new string[] { "+/-10V", "+/-5V", "+/-2.5V", "+/-1.25V" };
        }

        /// <summary>One row per channel: its gain box, volts and hex; eight rows to a column.</summary>
        void BuildChannels(int count)
        {
            cboGain = new ComboBox[count];
            txtVolt = new TextBox[count];
            txtHex = new TextBox[count];
            for (int ch = 0; ch < count; ch++)
            {
                // Channels go in columns of eight: channel 11 gives x = 8 + 1 * 300 = 308 and y =
                // 40 + 3 * 28 = 124, the fourth row of the second column. Rows start at 40 to
                // leave room for lbMode above them.
                int x = 8 + ch / 8 * 300;
                int y = 40 + ch % 8 * 28;
                Label lbCh = new Label();
                lbCh.Location = new Point(x, y + 3);
                lbCh.Size = new Size(44, 20);
                lbCh.Text = "CH" + ch;

                cboGain[ch] = new ComboBox();
                cboGain[ch].DropDownStyle = ComboBoxStyle.DropDownList;
                cboGain[ch].Items.AddRange(Ranges());
                cboGain[ch].Location = new Point(x + 48, y);
                cboGain[ch].Size = new Size(92, 22);
                // Every channel starts at index 0, the +/-10V range.
                cboGain[ch].SelectedIndex = 0;

                txtVolt[ch] = new TextBox();
                txtVolt[ch].ReadOnly = true;
                txtVolt[ch].Location = new Point(x + 146, y);
                txtVolt[ch].Size = new Size(80, 22);

                txtHex[ch] = new TextBox();
                txtHex[ch].ReadOnly = true;
                txtHex[ch].Location = new Point(x + 232, y);
                txtHex[ch].Size = new Size(56, 22);

                tabAI.Controls.AddRange(new Control[] { lbCh, cboGain[ch], txtVolt[ch], txtHex[ch] });
            }
        }

        /// <summary>Reads every channel at its chosen gain; a failed read shows the error.</summary>
        private void tmrRead_Tick(object sender, EventArgs e)
        {
            for (short ch = 0; ch < cboGain.Length; ch++)
            {
                // SelectedIndex is read on each tick, so a newly picked range takes effect on the
                // next read with no other call.
                short gain = (short)cboGain[ch].SelectedIndex;
                float fVal = 0;
                short hVal = 0;
                short ret = pac8014cal.ReadAI(slotIndex, ch, gain, ref fVal);
                // The hex read runs only after a good volt read. On either failure the volt box
                // shows the error's enum name (or the bare number if ErrorCode has no such
                // member), and the hex box is cleared.
                if (ret == 0)
                    ret = pac8014cal.ReadAIHex(slotIndex, ch, gain, ref hVal);
                txtVolt[ch].Text = ret == 0 ? fVal.ToString("0.0000") : ((pac8014cal.ErrorCode)ret).ToString();
                txtHex[ch].Text = ret == 0 ? String.Format("{0:X4}", hVal) : string.Empty;
            }
        }

        void ShowResult(short ret)
        {
            lbCalStatus.Text = ret == 0 ? "OK" : ((pac8014cal.ErrorCode)ret).ToString();
        }

        private void ReadCalibration(object sender, EventArgs e)
        {
            ushort gainValue = 0;
            short offsetValue = 0;
            // The boxes are filled even when ret is non-zero, so lbCalStatus must be checked
            // before their values are trusted.
            short ret = pac8014cal.LANNOTRA.pac_i8014W_ReadGainOffset_Info(slotIndex,
                (short)cboCalGain.SelectedIndex, ref gainValue, ref offsetValue);
            txtGainValue.Text = gainValue.ToString();
            txtOffsetValue.Text = offsetValue.ToString();
            ShowResult(ret);
        }

        /// <summary>Puts the values in the boxes in use for the chosen gain; false if they are not numbers in range.</summary>
        bool SetCalibration()
        {
            ushort gainValue;
            short offsetValue;
            // The parse limits match the types the card call takes, so "70000" or "-1" for the
            // gain fails here before any card call.
            if (!UInt16.TryParse(txtGainValue.Text, out gainValue) || !Int16.TryParse(txtOffsetValue.Text, out offsetValue))
            {
                lbCalStatus.Text = "Gain value 0-65535, offset -32768-32767";
                return false;
            }
            // Set changes only the values in use; writing them as the user's values is left to the
            // save handler.
            short ret = pac8014cal.LANNOTRA.pac_i8014W_SetGainOffset_Info(slotIndex,
                (short)cboCalGain.SelectedIndex, gainValue, offsetValue);
            ShowResult(ret);
            return ret == 0;
        }

        private void btnSet_Click(object sender, EventArgs e)
        {
            SetCalibration();
        }

        /// <summary>Puts the values in use and saves them as the user's, which Init loads.</summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            // The boxes are parsed again only after SetCalibration parsed them successfully, so
            // Parse cannot throw here; the save's own status replaces the "OK" from Set.
            if (SetCalibration())
                ShowResult(pac8014cal.LANNOTRA.pac_i8014W_SaveDefaultSetting(slotIndex,
                    (short)cboCalGain.SelectedIndex, UInt16.Parse(txtGainValue.Text),
                    Int16.Parse(txtOffsetValue.Text), USER_SETTING));
        }

        /// <summary>Brings back the factory values of every gain and shows the chosen gain's.</summary>
        private void btnRecover_Click(object sender, EventArgs e)
        {
            // FACTORY_SETTING selects the factory register set as the source.
            short ret = pac8014cal.LANNOTRA.pac_i8014W_RecoverDefaultSetting(slotIndex, FACTORY_SETTING);
            // ReadCalibration reloads the boxes and shows the read's status. The recover's error,
            // if any, is then written over it, so a failed recover is not hidden by a good read.
            ReadCalibration(sender, e);
            if (ret != 0)
                ShowResult(ret);
        }

        private void frmI8014W_Load(object sender, EventArgs e)
        {
            this.Text = "I-" + gIO.module.ID + " at slot " + slotIndex + ", Lib Version [" + libVer +
                        "], Firmware [" + firVer + "]";
            // Reading Handle makes sure the window exists before its handle is passed on with the
            // module ID.
            EventCenter.ActivatedEvent(ID, this.Handle);
            // Polling starts only once the form is loaded and stops in Closing, so no tick touches
            // the controls of a closed form.
            tmrRead.Enabled = true;
        }

        private void frmI8014W_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            tmrRead.Enabled = false;
        }

        private void InitializeComponent()
        {
            this.tabI8014W = new TabControl();
            this.tabAI = new TabPage();
            this.tabCal = new TabPage();
            this.lbMode = new Label();
            this.lbCalGain = new Label();
            this.cboCalGain = new ComboBox();
            this.lbGainValue = new Label();
            this.txtGainValue = new TextBox();
            this.lbOffsetValue = new Label();
            this.txtOffsetValue = new TextBox();
            this.btnRead = new Button();
            this.btnSet = new Button();
            this.btnSave = new Button();
            this.btnRecover = new Button();
            this.lbCalStatus = new Label();
            this.tmrRead = new Timer();
            this.tabI8014W.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabI8014W
            // 
            this.tabI8014W.Controls.Add(this.tabAI);
            this.tabI8014W.Controls.Add(this.tabCal);
            this.tabI8014W.Dock = DockStyle.Fill;
            this.tabI8014W.SelectedIndex = 0;
            // 
            // tabAI
            // 
            this.tabAI.Controls.Add(this.lbMode);
            this.tabAI.Text = "Analog Input";
            // 
            // lbMode
            // 
            this.lbMode.Location = new Point(8, 8);
            this.lbMode.Size = new Size(400, 20);
            // 
            // tabCal
            // 
            this.tabCal.Controls.Add(this.lbCalGain);
            this.tabCal.Controls.Add(this.cboCalGain);
            this.tabCal.Controls.Add(this.lbGainValue);
            this.tabCal.Controls.Add(this.txtGainValue);
            this.tabCal.Controls.Add(this.lbOffsetValue);
            this.tabCal.Controls.Add(this.txtOffsetValue);
            this.tabCal.Controls.Add(this.btnRead);
            this.tabCal.Controls.Add(this.btnSet);
            this.tabCal.Controls.Add(this.btnSave);
            this.tabCal.Controls.Add(this.btnRecover);
            this.tabCal.Controls.Add(this.lbCalStatus);
            this.tabCal.Text = "Calibration";
            // 
            // lbCalGain
            // 
            this.lbCalGain.Location = new Point(16, 19);
            this.lbCalGain.Size = new Size(100, 20);
            this.lbCalGain.Text = "Range";
            // 
            // cboCalGain
            // 
            this.cboCalGain.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cboCalGain.Items.AddRange(Ranges());
            this.cboCalGain.Location = new Point(120, 16);
            this.cboCalGain.Size = new Size(110, 22);
            this.cboCalGain.SelectedIndexChanged += new EventHandler(this.ReadCalibration);
            // 
            // lbGainValue
            // 
            this.lbGainValue.Location = new Point(16, 51);
            this.lbGainValue.Size = new Size(100, 20);
            this.lbGainValue.Text = "Gain Value";
            // 
            // txtGainValue
            // 
            this.txtGainValue.Location = new Point(120, 48);
            this.txtGainValue.Size = new Size(110, 22);
            // 
            // lbOffsetValue
            // 
            this.lbOffsetValue.Location = new Point(16, 83);
            this.lbOffsetValue.Size = new Size(100, 20);
            this.lbOffsetValue.Text = "Offset Value";
            // 
            // txtOffsetValue
            // 
            this.txtOffsetValue.Location = new Point(120, 80);
            this.txtOffsetValue.Size = new Size(110, 22);
            // 
            // btnRead
            // 
            this.btnRead.Location = new Point(16, 120);
            this.btnRead.Size = new Size(100, 28);
            this.btnRead.Text = "Read";
            this.btnRead.Click += new EventHandler(this.ReadCalibration);
            // 
            // btnSet
            // 
            this.btnSet.Location = new Point(124, 120);
            this.btnSet.Size = new Size(100, 28);
            this.btnSet.Text = "Set";
            this.btnSet.Click += new EventHandler(this.btnSet_Click);
            // 
            // btnSave
            // 
            this.btnSave.Location = new Point(232, 120);
            this.btnSave.Size = new Size(100, 28);
            this.btnSave.Text = "Save";
            this.btnSave.Click += new EventHandler(this.btnSave_Click);
            // 
            // btnRecover
            // 
            this.btnRecover.Location = new Point(340, 120);
            this.btnRecover.Size = new Size(130, 28);
            this.btnRecover.Text = "Recover Default";
            this.btnRecover.Click += new EventHandler(this.btnRecover_Click);
            // 
            // lbCalStatus
            // 
            this.lbCalStatus.Location = new Point(16, 160);
            this.lbCalStatus.Size = new Size(450, 20);
            // 
            // tmrRead
            // 
            this.tmrRead.Interval = 200;
            this.tmrRead.Tick += new EventHandler(this.tmrRead_Tick);
            // 
            // frmI8014W
            // 
            this.ClientSize = new Size(620, 300);
            this.Controls.Add(this.tabI8014W);
            this.Text = "frmI8014W";
            this.Load += new EventHandler(this.frmI8014W_Load);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.frmI8014W_Closing);
            this.tabI8014W.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
