/*
 * Drives one analog output card. The constructor builds eight channel rows on two tabs; then, only
 * if pac9028W.Init answers 0, it seeds them from the card's current outputs, power-on type,
 * power-on and safe values, and watchdog settings. Each value is a 16-bit hex code paired with a
 * gain index from Ranges: ParseHex reads it on the way out, and it is shown as four hex digits on
 * the way in. Handlers write single outputs, all power-on and safe values, the power-on type and
 * the watchdog configuration, reporting through lbStatus. A 200 ms timer started in Load reads
 * every output back and polls the watchdog's timeout flag.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using pac9028WNet;

namespace LANNOTRA
{
    /// <summary>
    /// Outputs, power-on and safe values and the module watchdog of the analog output card at
    /// io.slotLocate. Values are hex codes of the channel's gain (range); the outputs and the
    /// watchdog's timeout status are read back while the form is open.
    /// </summary>
    public class frmI9028W : System.Windows.Forms.Form
    {
        /// <summary>
        /// Fixed at eight channels; every per-channel array and loop uses this count.
        /// </summary>
        private const int CHANNELS = 8;

        private string libVer = string.Empty;
        private string firVer = string.Empty;
        private int slotIndex;
        private CIO gIO;

        /// <summary>
        /// Seven parallel arrays indexed by channel, filled by BuildChannels before any card call
        /// touches them.
        /// </summary>
        private ComboBox[] cboGain = new ComboBox[CHANNELS];
        private TextBox[] txtValue = new TextBox[CHANNELS];
        private TextBox[] txtReadBack = new TextBox[CHANNELS];
        private ComboBox[] cboPowerOnGain = new ComboBox[CHANNELS];
        private TextBox[] txtPowerOn = new TextBox[CHANNELS];
        private ComboBox[] cboSafeGain = new ComboBox[CHANNELS];
        private TextBox[] txtSafe = new TextBox[CHANNELS];

        private TabControl tabI9028W;
        private TabPage tabAO;
        private TabPage tabPowerOn;
        private TabPage tabWDT;
        private Label lbPowerOnType;
        private ComboBox cboPowerOnType;
        private Button btnPowerOnType;
        private Button btnWriteValues;
        private Button btnReadValues;
        private CheckBox ckWDT;
        private Label lbTimeout;
        private TextBox txtTimeout;
        private CheckBox ckOverwrite;
        private Button btnSetWDT;
        private Button btnReadWDT;
        private Button btnRefreshWDT;
        private Label lbWDTStatus;
        private Label lbStatus;
        private Timer tmrRead;

        public frmI9028W(CIO io)
        {
            gIO = io;
            slotIndex = io.slotLocate;
            InitializeComponent();
            // BuildChannels runs before Init, so the arrays exist even when the card does not
            // answer, and the read-back timer still runs over them.
            BuildChannels();

            // The versions and the card's settings are shown only when the card answers Init.
            if (pac9028W.Init(slotIndex) == 0)
            {
                short firmware = 0;
                pac9028W.FirmwareVersion(slotIndex, ref firmware);
                libVer = String.Format("{0:X4}", pac9028W.LibVersion());
                firVer = String.Format("{0:X4}", firmware);
                for (int ch = 0; ch < CHANNELS; ch++)
                {
                    short gain = 0, hex = 0;
                    // Seeds each row with the card's present range and code, so a Write with no
                    // edits sends the same output back.
                    pac9028W.ReadAOHex(slotIndex, ch, ref gain, ref hex);
                    cboGain[ch].SelectedIndex = gain;
                    txtValue[ch].Text = String.Format("{0:X4}", hex);
                }
                cboPowerOnType.SelectedIndex = pac9028W.GetPowerOnType(slotIndex);
                // Each of these ends by writing lbStatus, so the status bar is left showing the
                // watchdog read's result.
                btnReadValues_Click(this, EventArgs.Empty);
                btnReadWDT_Click(this, EventArgs.Empty);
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
        /// A gain code is the position of its string here; the same list feeds every gain box and
        /// the read-back text.
        /// </summary>
        private static string[] Ranges()
        {
            return new string[] { "+/-10V", "0~10V", "+/-5V", "0~5V", "0~20mA", "4~20mA" };
        }

        private static ComboBox NewGain(Control parent, int x, int y)
        {
            ComboBox cbo = new ComboBox();
            cbo.DropDownStyle = ComboBoxStyle.DropDownList;
            cbo.Items.AddRange(Ranges());
            cbo.Location = new Point(x, y);
            cbo.Size = new Size(92, 22);
            cbo.SelectedIndex = 0;
            parent.Controls.Add(cbo);
            return cbo;
        }

        private static TextBox NewBox(Control parent, int x, int y, int width)
        {
            TextBox txt = new TextBox();
            txt.Location = new Point(x, y);
            txt.Size = new Size(width, 22);
            parent.Controls.Add(txt);
            return txt;
        }

        private static void NewLabel(Control parent, string text, int x, int y, int width)
        {
            Label lb = new Label();
            lb.Location = new Point(x, y + 3);
            lb.Size = new Size(width, 20);
            lb.Text = text;
            parent.Controls.Add(lb);
        }

        /// <summary>One row per channel on the output tab and on the power-on/safe tab.</summary>
        void BuildChannels()
        {
            NewLabel(tabAO, "Range", 56, 4, 90);
            NewLabel(tabAO, "Value (Hex)", 154, 4, 90);
            NewLabel(tabAO, "Read Back", 316, 4, 90);
            NewLabel(tabPowerOn, "Power On", 56, 36, 90);
            NewLabel(tabPowerOn, "Safe Value", 276, 36, 90);
            for (int ch = 0; ch < CHANNELS; ch++)
            {
                // Rows sit 28 pixels apart starting at y = 28. On the power-on tab they sit 32
                // lower so the power-on type row fits above: channel 2 is at 84 on the output tab
                // and at 116 on the other.
                int y = 28 + ch * 28;
                NewLabel(tabAO, "CH" + ch, 8, y, 44);
                cboGain[ch] = NewGain(tabAO, 56, y);
                txtValue[ch] = NewBox(tabAO, 154, y, 70);
                Button btnWrite = new Button();
                btnWrite.Location = new Point(230, y);
                btnWrite.Size = new Size(76, 24);
                btnWrite.Text = "Write";
                // The Tag carries the channel, so one handler serves all eight Write buttons.
                btnWrite.Tag = ch;
                btnWrite.Click += new EventHandler(this.WriteOutput);
                tabAO.Controls.Add(btnWrite);
                txtReadBack[ch] = NewBox(tabAO, 316, y, 120);
                txtReadBack[ch].ReadOnly = true;

                y += 32;
                NewLabel(tabPowerOn, "CH" + ch, 8, y, 44);
                cboPowerOnGain[ch] = NewGain(tabPowerOn, 56, y);
                txtPowerOn[ch] = NewBox(tabPowerOn, 154, y, 70);
                cboSafeGain[ch] = NewGain(tabPowerOn, 276, y);
                txtSafe[ch] = NewBox(tabPowerOn, 374, y, 70);
            }
        }

        void ShowResult(short ret)
        {
            lbStatus.Text = ret == 0 ? "OK" : "Error " + ret;
        }

        /// <summary>Reads a box as a 16-bit hex code; false, with a message, if it is none.</summary>
        bool ParseHex(TextBox box, out short value)
        {
            // HexNumber takes up to four digits as a 16-bit two's-complement code, so "FFFF" gives
            // -1 and "8000" gives -32768, matching what X4 prints for those values. "10000", a
            // sign or a "0x" prefix fails.
            if (Int16.TryParse(box.Text, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value))
                return true;
            lbStatus.Text = "Invalid hex value: " + box.Text;
            return false;
        }

        /// <summary>The button's Tag is its channel.</summary>
        private void WriteOutput(object sender, EventArgs e)
        {
            int ch = (int)((Button)sender).Tag;
            short hex;
            // An invalid code leaves the parse message in lbStatus and sends nothing.
            if (ParseHex(txtValue[ch], out hex))
                ShowResult(pac9028W.WriteAOHex(slotIndex, ch, cboGain[ch].SelectedIndex, hex));
        }

        private void btnPowerOnType_Click(object sender, EventArgs e)
        {
            // The selection index is the type code: 0 for the first list item, 1 for the second.
            ShowResult(pac9028W.SetPowerOnType(slotIndex, (short)cboPowerOnType.SelectedIndex));
        }

        /// <summary>Writes every channel's power-on and safe value; stops at the first failure.</summary>
        private void btnWriteValues_Click(object sender, EventArgs e)
        {
            short ret = 0;
            // The loop stops at the first card error, and a bad code returns without ShowResult,
            // keeping the parse message. Either way the channels before it are already written: a
            // bad safe code on CH3 leaves CH0 to CH2 written.
            for (int ch = 0; ch < CHANNELS && ret == 0; ch++)
            {
                short powerOn, safe;
                if (!ParseHex(txtPowerOn[ch], out powerOn) || !ParseHex(txtSafe[ch], out safe))
                    return;
                // The safe value is written only after the same channel's power-on value
                // succeeded.
                ret = pac9028W.WritePowerOnHex(slotIndex, ch, (short)cboPowerOnGain[ch].SelectedIndex, powerOn);
                if (ret == 0)
                    ret = pac9028W.WriteSafeHex(slotIndex, ch, (short)cboSafeGain[ch].SelectedIndex, safe);
            }
            ShowResult(ret);
        }

        private void btnReadValues_Click(object sender, EventArgs e)
        {
            short ret = 0;
            for (int ch = 0; ch < CHANNELS && ret == 0; ch++)
            {
                short gain = 0, hex = 0;
                // The boxes are set from gain and hex even after a failed read; the loop then ends
                // after that channel and the error is shown.
                ret = pac9028W.ReadPowerOnHex(slotIndex, ch, ref gain, ref hex);
                cboPowerOnGain[ch].SelectedIndex = gain;
                txtPowerOn[ch].Text = String.Format("{0:X4}", hex);
                if (ret == 0)
                    ret = pac9028W.ReadSafeHex(slotIndex, ch, ref gain, ref hex);
                cboSafeGain[ch].SelectedIndex = gain;
                txtSafe[ch].Text = String.Format("{0:X4}", hex);
            }
            ShowResult(ret);
        }

        private void btnSetWDT_Click(object sender, EventArgs e)
        {
            uint timeout;
            // Only a whole number from 0 to UInt32.MaxValue is accepted, and it goes to the card
            // unchanged.
            if (!UInt32.TryParse(txtTimeout.Text, out timeout))
            {
                lbStatus.Text = "Invalid timeout: " + txtTimeout.Text;
                return;
            }
            // Both checkboxes become 1 or 0 flags.
            ShowResult(pac9028W.SetModuleWDTConfig(slotIndex, (short)(ckWDT.Checked ? 1 : 0), timeout,
                                                   (short)(ckOverwrite.Checked ? 1 : 0)));
        }

        private void btnReadWDT_Click(object sender, EventArgs e)
        {
            short enabled = 0, overwrite = 0;
            uint timeout = 0;
            ShowResult(pac9028W.GetModuleWDTConfig(slotIndex, ref enabled, ref timeout, ref overwrite));
            // Any non-zero flag from the card counts as checked.
            ckWDT.Checked = enabled != 0;
            txtTimeout.Text = timeout.ToString();
            ckOverwrite.Checked = overwrite != 0;
        }

        private void btnRefreshWDT_Click(object sender, EventArgs e)
        {
            // The return value is not shown, so lbStatus keeps its last message.
            pac9028W.RefreshWDT(slotIndex);
        }

        /// <summary>Reads back every output and the watchdog's timeout status.</summary>
        private void tmrRead_Tick(object sender, EventArgs e)
        {
            string[] ranges = Ranges();
            for (int ch = 0; ch < CHANNELS; ch++)
            {
                short gain = 0, hex = 0;
                pac9028W.ReadAOHex(slotIndex, ch, ref gain, ref hex);
                // A gain inside the list is shown by name and any other by its number: gain 1 with
                // code 0x1234 reads "0~10V 1234".
                txtReadBack[ch].Text = (gain >= 0 && gain < ranges.Length ? ranges[gain] : gain.ToString()) +
                                       " " + String.Format("{0:X4}", hex);
            }
            short timedOut = pac9028W.IsWDTTimeout(slotIndex);
            // 1 and 0 are the two flag values; any other return is shown as an error code.
            lbWDTStatus.Text = timedOut == 1 ? "Watchdog timeout" : timedOut == 0 ? "No timeout" : "Error " + timedOut;
        }

        private void frmI9028W_Load(object sender, EventArgs e)
        {
            this.Text = "I-" + gIO.module.ID + " at slot " + slotIndex + ", Lib Version [" + libVer +
                        "], Firmware [" + firVer + "]";
            // Reading Handle makes sure the window exists before it is passed on with the module
            // ID.
            EventCenter.ActivatedEvent(ID, this.Handle);
            // Polling starts after the title is set and stops in Closing, so no tick writes to a
            // closing form.
            tmrRead.Enabled = true;
        }

        private void frmI9028W_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            tmrRead.Enabled = false;
        }

        private void InitializeComponent()
        {
            this.tabI9028W = new TabControl();
            this.tabAO = new TabPage();
            this.tabPowerOn = new TabPage();
            this.tabWDT = new TabPage();
            this.lbPowerOnType = new Label();
            this.cboPowerOnType = new ComboBox();
            this.btnPowerOnType = new Button();
            this.btnWriteValues = new Button();
            this.btnReadValues = new Button();
            this.ckWDT = new CheckBox();
            this.lbTimeout = new Label();
            this.txtTimeout = new TextBox();
            this.ckOverwrite = new CheckBox();
            this.btnSetWDT = new Button();
            this.btnReadWDT = new Button();
            this.btnRefreshWDT = new Button();
            this.lbWDTStatus = new Label();
            this.lbStatus = new Label();
            this.tmrRead = new Timer();
            this.tabI9028W.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabI9028W
            // 
            this.tabI9028W.Controls.Add(this.tabAO);
            this.tabI9028W.Controls.Add(this.tabPowerOn);
            this.tabI9028W.Controls.Add(this.tabWDT);
            this.tabI9028W.Dock = DockStyle.Fill;
            this.tabI9028W.SelectedIndex = 0;
            // 
            // tabAO
            // 
            this.tabAO.Text = "Analog Output";
            // 
            // tabPowerOn
            // 
            this.tabPowerOn.Controls.Add(this.lbPowerOnType);
            this.tabPowerOn.Controls.Add(this.cboPowerOnType);
            this.tabPowerOn.Controls.Add(this.btnPowerOnType);
            this.tabPowerOn.Controls.Add(this.btnWriteValues);
            this.tabPowerOn.Controls.Add(this.btnReadValues);
            this.tabPowerOn.Text = "Power On / Safe";
            // 
            // lbPowerOnType
            // 
            this.lbPowerOnType.Location = new Point(8, 11);
            this.lbPowerOnType.Size = new Size(110, 20);
            this.lbPowerOnType.Text = "Power-on Type";
            // 
            // cboPowerOnType
            // 
            this.cboPowerOnType.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cboPowerOnType.Items.AddRange(new object[] { "Power-on values", "Last output" });
            this.cboPowerOnType.Location = new Point(120, 8);
            this.cboPowerOnType.Size = new Size(150, 22);
            // 
            // btnPowerOnType
            // 
            this.btnPowerOnType.Location = new Point(276, 7);
            this.btnPowerOnType.Size = new Size(76, 24);
            this.btnPowerOnType.Text = "Set";
            this.btnPowerOnType.Click += new EventHandler(this.btnPowerOnType_Click);
            // 
            // btnWriteValues
            // 
            this.btnWriteValues.Location = new Point(470, 60);
            this.btnWriteValues.Size = new Size(90, 28);
            this.btnWriteValues.Text = "Write";
            this.btnWriteValues.Click += new EventHandler(this.btnWriteValues_Click);
            // 
            // btnReadValues
            // 
            this.btnReadValues.Location = new Point(470, 96);
            this.btnReadValues.Size = new Size(90, 28);
            this.btnReadValues.Text = "Read";
            this.btnReadValues.Click += new EventHandler(this.btnReadValues_Click);
            // 
            // tabWDT
            // 
            this.tabWDT.Controls.Add(this.ckWDT);
            this.tabWDT.Controls.Add(this.lbTimeout);
            this.tabWDT.Controls.Add(this.txtTimeout);
            this.tabWDT.Controls.Add(this.ckOverwrite);
            this.tabWDT.Controls.Add(this.btnSetWDT);
            this.tabWDT.Controls.Add(this.btnReadWDT);
            this.tabWDT.Controls.Add(this.btnRefreshWDT);
            this.tabWDT.Controls.Add(this.lbWDTStatus);
            this.tabWDT.Text = "Watchdog";
            // 
            // ckWDT
            // 
            this.ckWDT.Location = new Point(16, 16);
            this.ckWDT.Size = new Size(200, 22);
            this.ckWDT.Text = "Enable module watchdog";
            // 
            // lbTimeout
            // 
            this.lbTimeout.Location = new Point(16, 51);
            this.lbTimeout.Size = new Size(110, 20);
            this.lbTimeout.Text = "Timeout (ms)";
            // 
            // txtTimeout
            // 
            this.txtTimeout.Location = new Point(130, 48);
            this.txtTimeout.Size = new Size(100, 22);
            // 
            // ckOverwrite
            // 
            this.ckOverwrite.Location = new Point(16, 80);
            this.ckOverwrite.Size = new Size(300, 22);
            this.ckOverwrite.Text = "Safe values to the outputs at timeout";
            // 
            // btnSetWDT
            // 
            this.btnSetWDT.Location = new Point(16, 116);
            this.btnSetWDT.Size = new Size(90, 28);
            this.btnSetWDT.Text = "Set";
            this.btnSetWDT.Click += new EventHandler(this.btnSetWDT_Click);
            // 
            // btnReadWDT
            // 
            this.btnReadWDT.Location = new Point(114, 116);
            this.btnReadWDT.Size = new Size(90, 28);
            this.btnReadWDT.Text = "Read";
            this.btnReadWDT.Click += new EventHandler(this.btnReadWDT_Click);
            // 
            // btnRefreshWDT
            // 
            this.btnRefreshWDT.Location = new Point(212, 116);
            this.btnRefreshWDT.Size = new Size(90, 28);
            this.btnRefreshWDT.Text = "Refresh";
            this.btnRefreshWDT.Click += new EventHandler(this.btnRefreshWDT_Click);
            // 
            // lbWDTStatus
            // 
            this.lbWDTStatus.Location = new Point(16, 156);
            this.lbWDTStatus.Size = new Size(300, 20);
            // 
            // lbStatus
            // 
            this.lbStatus.Dock = DockStyle.Bottom;
            this.lbStatus.Size = new Size(600, 22);
            // 
            // tmrRead
            // 
            this.tmrRead.Interval = 200;
            this.tmrRead.Tick += new EventHandler(this.tmrRead_Tick);
            // 
            // frmI9028W
            // 
            this.ClientSize = new Size(600, 360);
            this.Controls.Add(this.tabI9028W);
            this.Controls.Add(this.lbStatus);
            this.Text = "frmI9028W";
            this.Load += new EventHandler(this.frmI9028W_Load);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.frmI9028W_Closing);
            this.tabI9028W.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
