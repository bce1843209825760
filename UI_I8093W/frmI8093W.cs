/*
 * Configures and monitors the three encoder channels of a pac8093W card at the slot taken from the
 * CIO passed to the constructor. The constructor initializes the card and loads the version
 * strings and XOR boxes. Load applies the selected channel mode and puts the versions into the
 * title. The first Activated then runs a polling loop on the UI thread that refreshes every
 * channel's readings. Button and combo handlers run between reads through Application.DoEvents,
 * and take their channel from the button Tag. Closing clears the flags that end the loop, and
 * every library call uses the shared slotIndex.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using pac8093WNet;


namespace LANNOTRA
{
    /// <summary>
    /// Settings and live view for three encoder channels on the card at io.slotLocate. Channel
    /// numbers 0..2 index the parallel control arrays built in each method.
    /// </summary>
    public class frmI8093W : System.Windows.Forms.Form
    {

        /// <summary>
        /// Four-digit uppercase hex strings, so a version of 258 shows as "0102". They stay empty
        /// when Init fails, and Load puts them into the title as they are.
        /// </summary>
        private string libVer = string.Empty;
        private string firVer = string.Empty;
        /// <summary>
        /// Each open instance of this form has its own slot, activated and run flags.
        /// </summary>
        private short slotIndex;
        private bool activated;
        private bool runFlag;
        /// <summary>
        /// Source of the slot at construction and of the module ID used by the title and by ID.
        /// </summary>
        private CIO gIO;

        public frmI8093W(CIO io)
        {
            gIO = io;
            // Must run before Initfrm93W, because GetChannelXOR writes to the XOR checkboxes that
            // InitializeComponent creates.
            InitializeComponent();
            Initfrm93W(io.slotLocate);
        }

        /// <summary>
        /// Versions and XOR checkboxes are filled only when Init returns 0. Otherwise the versions
        /// stay empty and the checkboxes keep their designer state.
        /// </summary>
        void Initfrm93W(short slot)
        {
            short ret = -1;
            // Stored before Init because every later pac8093W call in this form addresses the card
            // through slotIndex.
            slotIndex = slot;

            //Initial the library
            ret = pac8093W.Init(slotIndex);

            //If Successful
            if (ret == 0)
            {
                //Show library version
                libVer = String.Format("{0:X4}", pac8093W.LibVersion());

                //Show firmware version
                firVer = String.Format("{0:X4}", pac8093W.FirmwareVersion(slotIndex));

                //Initialize the XOR checkboxes
                for (short ch = 0; ch < 3; ch++)
                {
                    GetChannelXOR(ch);
                }
            }
        }

        /// <summary>
        /// Example: text "1F" sends 31 as the preset, and "FFFFFFFF" parses as a 32-bit
        /// two's-complement value and sends -1.
        /// </summary>
        void SetPresetValue(short index)
        {
            //Create reference to the preset textboxes 
            TextBox[] refPreset = new TextBox[3] { txtPreset0, 
                                    txtPreset1, 
                                    txtPreset2 };

            // Convert.ToInt32 reads the text as a hexadecimal integer, as the label asks, and
            // throws FormatException on anything else. The index must be 0..2.
            pac8093W.SetPreset(slotIndex, index,
                                Convert.ToInt32(refPreset[index].Text, 16));
        }

        /// <summary>
        /// Writes 1 or 0 from the checkbox and does not read it back. The card's latch-enable state
        /// appears in the txtEn boxes on the next monitor pass.
        /// </summary>
        void SetLatchIndex(short index)
        {
            //Create reference to the check buttons 
            CheckBox[] refLatch = new CheckBox[3] { ckLatch0, 
                                    ckLatch1, 
                                    ckLatch2 };

            //Set Latch Control
            if (refLatch[index].Checked == true)
            {
                pac8093W.SetIndexLatchStatus(slotIndex, index, 1);
            }
            else
            {
                pac8093W.SetIndexLatchStatus(slotIndex, index, 0);
            }
        }

        void SetXor(short index)
        {
            //Create reference to the check buttons
            CheckBox[] refXor = new CheckBox[3] { ckXOR0, ckXOR1, ckXOR2 };

            int status;

            //Set XOR
            if (refXor[index].Checked == true)
            {
                status = 1;
            }
            else
            {
                status = 0;
            }
            // The checkbox is reloaded from the card so it shows the state the card accepted, not
            // just the click.
            pac8093W.SetXor(slotIndex, index, status);

            //Get the XOR setting
            GetChannelXOR(index);
        }

        /// <summary>
        /// Copies one channel's XOR state from the card into its checkbox, so the box reflects the
        /// card and not the last click.
        /// </summary>
        void GetChannelXOR(short ch)
        {
            //Create reference to the check buttons 
            CheckBox[] refXor = new CheckBox[3] { ckXOR0, ckXOR1, ckXOR2 };

            // Must be assigned before it is passed by ref. It starts at 0, so a read that leaves
            // it unwritten clears the box.
            int status = 0;

            pac8093W.ReadXor(slotIndex, ch, ref status);
            // Any nonzero status counts as XOR on.
            if (status == 0)
            {
                refXor[ch].Checked = false;
            }
            else
            {
                refXor[ch].Checked = true;
            }
        }


        /// <summary>
        /// Clearing runFlag is what lets runMonitor, and with it the Activated handler, return.
        /// </summary>
        private void frmI8093W_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            activated = false;
            // runMonitor tests runFlag only at the top of each pass, so the current pass finishes
            // its three channels first.
            runFlag = false;
        }

        private void frmI8093W_Load(System.Object sender, System.EventArgs e)
        {
            // Example: with module ID "8093W", slot 2 and library version 0x0102, the title begins
            // "I-8093W at slot 2, Lib Version [0102]".
            this.Text = "I-" + gIO.module.ID + " at slot " + slotIndex + ", Lib Version [" + libVer +
                        "], Firmware [" + firVer + "]";

            // Selecting index 0 applies CW/CCW to all channels and resets them as soon as the
            // window loads.
            cboMode.SelectedIndex = 0;
            // The explicit call applies the mode whether or not the SelectedIndex assignment above
            // raised SelectedIndexChanged.
            SetEncoderMode();

            EventCenter.ActivatedEvent(ID, this.Handle);

        }

        /// <summary>
        /// Read from gIO on each access. Load uses it for the title and for the EventCenter call.
        /// </summary>
        public string ID
        {
            get
            {
                return this.gIO.module.ID;
            }
        }

        /// <summary>
        /// Puts every channel's controls back to preset "0", latch off and XOR off, then writes
        /// each channel to the card in that order. Because SetXor reads back, the XOR box ends up
        /// showing the card's state.
        /// </summary>
        void SetInitConfig()
        {

            //Create reference to the preset textboxes 
            TextBox[] refPreset = new TextBox[3] { txtPreset0, 
                                    txtPreset1, 
                                    txtPreset2 };

            //Create reference to the latch checkbox 
            CheckBox[] refLatch = new CheckBox[3] { ckLatch0, 
                                    ckLatch1, 
                                    ckLatch2 };
            //Create reference to the XOR checkbox
            CheckBox[] refXor = new CheckBox[3] { ckXOR0, ckXOR1, ckXOR2 };

            // The controls are set before the Set* calls because those methods read their values
            // from the controls.
            for (short idx = 0; idx < 3; idx++)
            {
                // "0" is valid hex, so SetPresetValue cannot throw a FormatException in this loop.
                refPreset[idx].Text = "0";

                refLatch[idx].Checked = false;

                refXor[idx].Checked = false;

                SetPresetValue(idx);

                SetLatchIndex(idx);

                SetXor(idx);
            }
        }

        /// <summary>
        /// Polls encoder count, Z-index, latch value, latch enable and frequency for channels 0..2
        /// and writes them to the matching textboxes.
        /// </summary>
        void runMonitor()
        {

            // These locals are shared by all channels and passes. Each ref read overwrites its
            // value before the value is shown.
            int encoderCount = 0;
            int latchstatus = 0;
            int latchValue = 0;

            //Create reference to the encoder textboxes 
            TextBox[] refCH = new TextBox[3] { txtCH00, 
                                                txtCH01,
                                                txtCH02 };

            //Create reference to the latch enable textboxes 
            TextBox[] refEn = new TextBox[3] { txtEn0, 
                                                    txtEn1, 
                                                    txtEn2 };

            TextBox[] refLatch = new TextBox[3] { txtL0, 
                                                    txtL1, 
                                                    txtL2};

            //Create reference to the Z-Index textboxes 
            TextBox[] refZ = new TextBox[3] { txtZ0,
                                                txtZ1,
                                                txtZ2 };

            //Create reference to the Frequency textboxes 
            TextBox[] refFreq = new TextBox[3] { txtFreq0,
                                                txtFreq1,
                                                txtFreq2 };


            int zIndex = 0;
            float freq = 0;

            // The loop ends only when runFlag is cleared, which is done in the Closing handler. A
            // close therefore stops polling after the current pass.
            while (runFlag)
            {
                // Each channel is read in a fixed order: count, Z-index, latch, frequency.
                // DoEvents follows each channel, then the pass sleeps 100 ms. The window does not
                // respond during that sleep, so input waits up to about 100 ms.
                for (int ch = 0; ch < 3; ch++)
                {
                    //Read Encoder
                    pac8093W.ReadEncoder(slotIndex, ch, ref encoderCount);
                    refCH[ch].Text = encoderCount.ToString();

                    //Read Z-Index
                    pac8093W.ReadIndex(slotIndex, ch, ref zIndex);
                    refZ[ch].Text = zIndex.ToString();

                    //Get Latch & Latch-Enable Status
                    pac8093W.GetIndexLatchStatus(slotIndex, ch, ref latchValue, ref latchstatus);
                    // GetIndexLatchStatus returns the latched value first and the enable status
                    // second. The status goes to the "Latch Enable Status" column, and the value
                    // goes to the Latched_Z column.
                    refEn[ch].Text = latchstatus.ToString();
                    refLatch[ch].Text = latchValue.ToString();

                    //Read Frequency
                    pac8093W.ReadFreq(slotIndex, ch, ref freq);
                    // The float is formatted with the current culture.
                    refFreq[ch].Text = freq.ToString();

                    //DoEvent()
                    Application.DoEvents();
                }

                //Sleep(100)
                System.Threading.Thread.Sleep(100);
            }
        }

        private void cboMode_SelectedIndexChanged(System.Object sender, System.EventArgs e)
        {
            SetEncoderMode();

        }

        void SetEncoderMode()
        {
            // With no item selected SelectedIndex is -1, which would make chmode 0.
            short chmode;
            // SelectedIndex 0..2 maps to channel modes 1..3 in item order: CW/CCW=1, Dir/Pulse=2,
            // A/B Phase=3.
            chmode = Convert.ToInt16(cboMode.SelectedIndex + 1);
            // Mode is one value for the whole card view: all three channels get the same chmode.
            for (int ch = 0; ch < 3; ch++)
            {
                pac8093W.SetChannelMode(slotIndex, ch, chmode);
                // Every mode change zeroes all three encoders, so counts do not carry over between
                // modes.
                pac8093W.ResetEncoder(slotIndex, ch);
            }
        }

        /// <summary>
        /// Zeroes all three counts and leaves the channel mode as it is.
        /// </summary>
        private void btnReset_Click(System.Object sender, System.EventArgs e)
        {
            for (int ch = 0; ch < 3; ch++)
            {
                pac8093W.ResetEncoder(slotIndex, ch);
            }
        }

        /// <summary>
        /// Activated starts the monitor loop on the UI thread, so this handler does not return
        /// until runFlag goes false. Buttons, the mode box and closing are still serviced through
        /// Application.DoEvents inside the loop; the activated latch keeps a later Activated from
        /// starting a second, nested loop.
        /// </summary>
        private void frmI8093W_Activated(System.Object sender, System.EventArgs e)
        {
            // Checking and setting the latch before the loop starts is what makes re-activation by
            // DoEvents inside the loop a no-op.
            if (!activated)
            {
                activated = true;
                runFlag = true;
                runMonitor();
            }
        }

        private void timer1_Tick(System.Object sender, System.EventArgs e)
        {

        }

        /// <summary>
        /// The button Tag holds the channel number "0".."2". The order is preset, then latch, then
        /// XOR, so a bad preset text throws before latch and XOR are applied.
        /// </summary>
        private void SetEncoderConfig(System.Object sender, System.EventArgs e)
        {
            // Int16.Parse throws if the Tag is not numeric, and the cast needs a Button sender.
            // Tags outside "0".."2" would index past the three-element control arrays in the Set
            // methods.
            short chIndex = Int16.Parse(((Button)sender).Tag.ToString());

            SetPresetValue(chIndex);

            SetLatchIndex(chIndex);

            SetXor(chIndex);
        }

        private void ResetEncoder(System.Object sender, System.EventArgs e)
        {
            // Zeroes only the channel named by the button Tag. This form handler shares its name
            // with the library call it makes.
            short chIndex = Int16.Parse(((Button)sender).Tag.ToString());

            pac8093W.ResetEncoder(slotIndex, chIndex);
        }

        private void ClearLatchIndex(System.Object sender, System.EventArgs e)
        {
            // The cleared latch shows in the Latched_Z and enable boxes on the next monitor pass.
            short chIndex = Int16.Parse(((Button)sender).Tag.ToString());

            pac8093W.ClearLatchedIndex(slotIndex, chIndex);

        }

        #region Windows Form Designer generated code

        /// <summary>
        /// InitializeComponent never assigns components, so in practice only base.Dispose does work
        /// here.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The order of the cboMode items fixes the mode numbers that SetEncoderMode sends. The Tag
        /// strings "0".."2" on the buttons are the channel numbers the click handlers parse. Load,
        /// Activated and Closing are wired at the end.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmI8093W));
            this.cboMode = new System.Windows.Forms.ComboBox();
            this.lbChannelMode = new System.Windows.Forms.Label();
            this.lbLatchEnable = new System.Windows.Forms.Label();
            this.ckLatch2 = new System.Windows.Forms.CheckBox();
            this.ckLatch1 = new System.Windows.Forms.CheckBox();
            this.ckLatch0 = new System.Windows.Forms.CheckBox();
            this.txtEn2 = new System.Windows.Forms.TextBox();
            this.txtEn1 = new System.Windows.Forms.TextBox();
            this.lbValueCH2 = new System.Windows.Forms.Label();
            this.lbValueCH0 = new System.Windows.Forms.Label();
            this.txtEn0 = new System.Windows.Forms.TextBox();
            this.lbValueCH1 = new System.Windows.Forms.Label();
            this.lbFrequency = new System.Windows.Forms.Label();
            this.cmdPreset2 = new System.Windows.Forms.Button();
            this.cmdPreset1 = new System.Windows.Forms.Button();
            this.cmdPreset0 = new System.Windows.Forms.Button();
            this.txtFreq2 = new System.Windows.Forms.TextBox();
            this.txtFreq1 = new System.Windows.Forms.TextBox();
            this.txtFreq0 = new System.Windows.Forms.TextBox();
            this.txtPreset2 = new System.Windows.Forms.TextBox();
            this.txtPreset1 = new System.Windows.Forms.TextBox();
            this.txtPreset0 = new System.Windows.Forms.TextBox();
            this.lbPreset = new System.Windows.Forms.Label();
            this.ckXOR2 = new System.Windows.Forms.CheckBox();
            this.ckXOR1 = new System.Windows.Forms.CheckBox();
            this.ckXOR0 = new System.Windows.Forms.CheckBox();
            this.lbZIndex = new System.Windows.Forms.Label();
            this.txtZ2 = new System.Windows.Forms.TextBox();
            this.txtZ1 = new System.Windows.Forms.TextBox();
            this.txtZ0 = new System.Windows.Forms.TextBox();
            this.lbLatchedZ = new System.Windows.Forms.Label();
            this.txtL2 = new System.Windows.Forms.TextBox();
            this.txtL1 = new System.Windows.Forms.TextBox();
            this.txtL0 = new System.Windows.Forms.TextBox();
            this.lbEncoderValue = new System.Windows.Forms.Label();
            this.btnReset0 = new System.Windows.Forms.Button();
            this.txtCH02 = new System.Windows.Forms.TextBox();
            this.lbPresetCH2 = new System.Windows.Forms.Label();
            this.txtCH01 = new System.Windows.Forms.TextBox();
            this.lbPresetCH1 = new System.Windows.Forms.Label();
            this.txtCH00 = new System.Windows.Forms.TextBox();
            this.lbPresetCH0 = new System.Windows.Forms.Label();
            this.btnClearLatch0 = new System.Windows.Forms.Button();
            this.btnClearLatch01 = new System.Windows.Forms.Button();
            this.btnReset1 = new System.Windows.Forms.Button();
            this.btnClearLatch2 = new System.Windows.Forms.Button();
            this.btnReset2 = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // cboMode
            // 
            this.cboMode.Items.Add("CW/CCW");
            this.cboMode.Items.Add("Dir/Pulse");
            this.cboMode.Items.Add("A/B Phase");
            this.cboMode.Location = new System.Drawing.Point(166, 11);
            this.cboMode.Name = "cboMode";
            this.cboMode.Size = new System.Drawing.Size(150, 23);
            this.cboMode.TabIndex = 301;
            this.cboMode.SelectedIndexChanged += new System.EventHandler(cboMode_SelectedIndexChanged);
            // 
            // lbChannelMode
            // 
            this.lbChannelMode.Location = new System.Drawing.Point(13, 12);
            this.lbChannelMode.Name = "lbChannelMode";
            this.lbChannelMode.Size = new System.Drawing.Size(147, 22);
            this.lbChannelMode.Text = "8093W Channel Mode";
            // 
            // lbLatchEnable
            // 
            this.lbLatchEnable.Location = new System.Drawing.Point(463, 171);
            this.lbLatchEnable.Name = "lbLatchEnable";
            this.lbLatchEnable.Size = new System.Drawing.Size(129, 18);
            this.lbLatchEnable.Text = "Latch Enable Status";
            // 
            // ckLatch2
            // 
            this.ckLatch2.Location = new System.Drawing.Point(247, 127);
            this.ckLatch2.Name = "ckLatch2";
            this.ckLatch2.Size = new System.Drawing.Size(146, 24);
            this.ckLatch2.TabIndex = 288;
            this.ckLatch2.Tag = "2";
            this.ckLatch2.Text = "Enable Latch Index";
            // 
            // ckLatch1
            // 
            this.ckLatch1.Location = new System.Drawing.Point(246, 98);
            this.ckLatch1.Name = "ckLatch1";
            this.ckLatch1.Size = new System.Drawing.Size(146, 22);
            this.ckLatch1.TabIndex = 287;
            this.ckLatch1.Tag = "1";
            this.ckLatch1.Text = "Enable Latch Index";
            // 
            // ckLatch0
            // 
            this.ckLatch0.Location = new System.Drawing.Point(247, 70);
            this.ckLatch0.Name = "ckLatch0";
            this.ckLatch0.Size = new System.Drawing.Size(146, 22);
            this.ckLatch0.TabIndex = 286;
            this.ckLatch0.Tag = "0";
            this.ckLatch0.Text = "Enable Latch Index";
            // 
            // txtEn2
            // 
            this.txtEn2.Location = new System.Drawing.Point(490, 255);
            this.txtEn2.Name = "txtEn2";
            this.txtEn2.Size = new System.Drawing.Size(26, 23);
            this.txtEn2.TabIndex = 285;
            // 
            // txtEn1
            // 
            this.txtEn1.Location = new System.Drawing.Point(490, 226);
            this.txtEn1.Name = "txtEn1";
            this.txtEn1.Size = new System.Drawing.Size(26, 23);
            this.txtEn1.TabIndex = 284;
            // 
            // lbValueCH2
            // 
            this.lbValueCH2.Location = new System.Drawing.Point(10, 255);
            this.lbValueCH2.Name = "lbValueCH2";
            this.lbValueCH2.Size = new System.Drawing.Size(42, 22);
            this.lbValueCH2.Text = "CH:02";
            // 
            // lbValueCH0
            // 
            this.lbValueCH0.Location = new System.Drawing.Point(10, 197);
            this.lbValueCH0.Name = "lbValueCH0";
            this.lbValueCH0.Size = new System.Drawing.Size(42, 22);
            this.lbValueCH0.Text = "CH:00";
            // 
            // txtEn0
            // 
            this.txtEn0.Location = new System.Drawing.Point(490, 197);
            this.txtEn0.Name = "txtEn0";
            this.txtEn0.Size = new System.Drawing.Size(26, 23);
            this.txtEn0.TabIndex = 283;
            // 
            // lbValueCH1
            // 
            this.lbValueCH1.Location = new System.Drawing.Point(10, 226);
            this.lbValueCH1.Name = "lbValueCH1";
            this.lbValueCH1.Size = new System.Drawing.Size(42, 23);
            this.lbValueCH1.Text = "CH:01";
            // 
            // lbFrequency
            // 
            this.lbFrequency.Location = new System.Drawing.Point(204, 173);
            this.lbFrequency.Name = "lbFrequency";
            this.lbFrequency.Size = new System.Drawing.Size(77, 24);
            this.lbFrequency.Text = "Frequency";
            // 
            // cmdPreset2
            // 
            this.cmdPreset2.Location = new System.Drawing.Point(399, 131);
            this.cmdPreset2.Name = "cmdPreset2";
            this.cmdPreset2.Size = new System.Drawing.Size(34, 21);
            this.cmdPreset2.TabIndex = 282;
            this.cmdPreset2.Tag = "2";
            this.cmdPreset2.Text = "Set";
            this.cmdPreset2.Click += new System.EventHandler(this.SetEncoderConfig);
            // 
            // cmdPreset1
            // 
            this.cmdPreset1.Location = new System.Drawing.Point(399, 102);
            this.cmdPreset1.Name = "cmdPreset1";
            this.cmdPreset1.Size = new System.Drawing.Size(34, 23);
            this.cmdPreset1.TabIndex = 281;
            this.cmdPreset1.Tag = "1";
            this.cmdPreset1.Text = "Set";
            this.cmdPreset1.Click += new System.EventHandler(this.SetEncoderConfig);
            // 
            // cmdPreset0
            // 
            this.cmdPreset0.Location = new System.Drawing.Point(399, 72);
            this.cmdPreset0.Name = "cmdPreset0";
            this.cmdPreset0.Size = new System.Drawing.Size(34, 24);
            this.cmdPreset0.TabIndex = 280;
            this.cmdPreset0.Tag = "0";
            this.cmdPreset0.Text = "Set";
            this.cmdPreset0.Click += new System.EventHandler(this.SetEncoderConfig);
            // 
            // txtFreq2
            // 
            this.txtFreq2.Location = new System.Drawing.Point(204, 254);
            this.txtFreq2.Name = "txtFreq2";
            this.txtFreq2.Size = new System.Drawing.Size(93, 23);
            this.txtFreq2.TabIndex = 279;
            // 
            // txtFreq1
            // 
            this.txtFreq1.Location = new System.Drawing.Point(204, 225);
            this.txtFreq1.Name = "txtFreq1";
            this.txtFreq1.Size = new System.Drawing.Size(93, 23);
            this.txtFreq1.TabIndex = 278;
            // 
            // txtFreq0
            // 
            this.txtFreq0.Location = new System.Drawing.Point(204, 197);
            this.txtFreq0.Name = "txtFreq0";
            this.txtFreq0.Size = new System.Drawing.Size(93, 23);
            this.txtFreq0.TabIndex = 277;
            // 
            // txtPreset2
            // 
            this.txtPreset2.Location = new System.Drawing.Point(54, 128);
            this.txtPreset2.Name = "txtPreset2";
            this.txtPreset2.Size = new System.Drawing.Size(108, 23);
            this.txtPreset2.TabIndex = 276;
            this.txtPreset2.Text = "0";
            // 
            // txtPreset1
            // 
            this.txtPreset1.Location = new System.Drawing.Point(54, 99);
            this.txtPreset1.Name = "txtPreset1";
            this.txtPreset1.Size = new System.Drawing.Size(108, 23);
            this.txtPreset1.TabIndex = 275;
            this.txtPreset1.Text = "0";
            // 
            // txtPreset0
            // 
            this.txtPreset0.Location = new System.Drawing.Point(54, 72);
            this.txtPreset0.Name = "txtPreset0";
            this.txtPreset0.Size = new System.Drawing.Size(108, 23);
            this.txtPreset0.TabIndex = 274;
            this.txtPreset0.Text = "0";
            // 
            // lbPreset
            // 
            this.lbPreset.Location = new System.Drawing.Point(54, 45);
            this.lbPreset.Name = "lbPreset";
            this.lbPreset.Size = new System.Drawing.Size(120, 18);
            this.lbPreset.Text = "Preset Value (Hex)";
            // 
            // ckXOR2
            // 
            this.ckXOR2.Location = new System.Drawing.Point(168, 129);
            this.ckXOR2.Name = "ckXOR2";
            this.ckXOR2.Size = new System.Drawing.Size(83, 22);
            this.ckXOR2.TabIndex = 273;
            this.ckXOR2.Tag = "2";
            this.ckXOR2.Text = "XOR Bit";
            // 
            // ckXOR1
            // 
            this.ckXOR1.Location = new System.Drawing.Point(168, 101);
            this.ckXOR1.Name = "ckXOR1";
            this.ckXOR1.Size = new System.Drawing.Size(83, 22);
            this.ckXOR1.TabIndex = 272;
            this.ckXOR1.Tag = "1";
            this.ckXOR1.Text = "XOR Bit";
            // 
            // ckXOR0
            // 
            this.ckXOR0.Location = new System.Drawing.Point(168, 73);
            this.ckXOR0.Name = "ckXOR0";
            this.ckXOR0.Size = new System.Drawing.Size(83, 21);
            this.ckXOR0.TabIndex = 271;
            this.ckXOR0.Tag = "0";
            this.ckXOR0.Text = "XOR Bit";
            // 
            // lbZIndex
            // 
            this.lbZIndex.Location = new System.Drawing.Point(294, 171);
            this.lbZIndex.Name = "lbZIndex";
            this.lbZIndex.Size = new System.Drawing.Size(59, 24);
            this.lbZIndex.Text = "Z_Index";
            // 
            // txtZ2
            // 
            this.txtZ2.Location = new System.Drawing.Point(313, 255);
            this.txtZ2.Name = "txtZ2";
            this.txtZ2.Size = new System.Drawing.Size(27, 23);
            this.txtZ2.TabIndex = 270;
            // 
            // txtZ1
            // 
            this.txtZ1.Location = new System.Drawing.Point(313, 226);
            this.txtZ1.Name = "txtZ1";
            this.txtZ1.Size = new System.Drawing.Size(27, 23);
            this.txtZ1.TabIndex = 269;
            // 
            // txtZ0
            // 
            this.txtZ0.Location = new System.Drawing.Point(313, 197);
            this.txtZ0.Name = "txtZ0";
            this.txtZ0.Size = new System.Drawing.Size(27, 23);
            this.txtZ0.TabIndex = 268;
            // 
            // lbLatchedZ
            // 
            this.lbLatchedZ.Location = new System.Drawing.Point(371, 173);
            this.lbLatchedZ.Name = "lbLatchedZ";
            this.lbLatchedZ.Size = new System.Drawing.Size(69, 18);
            this.lbLatchedZ.Text = "Latched_Z";
            // 
            // txtL2
            // 
            this.txtL2.Location = new System.Drawing.Point(387, 254);
            this.txtL2.Name = "txtL2";
            this.txtL2.Size = new System.Drawing.Size(26, 23);
            this.txtL2.TabIndex = 267;
            // 
            // txtL1
            // 
            this.txtL1.Location = new System.Drawing.Point(387, 225);
            this.txtL1.Name = "txtL1";
            this.txtL1.Size = new System.Drawing.Size(26, 23);
            this.txtL1.TabIndex = 266;
            // 
            // txtL0
            // 
            this.txtL0.Location = new System.Drawing.Point(387, 196);
            this.txtL0.Name = "txtL0";
            this.txtL0.Size = new System.Drawing.Size(26, 23);
            this.txtL0.TabIndex = 265;
            // 
            // lbEncoderValue
            // 
            this.lbEncoderValue.Location = new System.Drawing.Point(79, 173);
            this.lbEncoderValue.Name = "lbEncoderValue";
            this.lbEncoderValue.Size = new System.Drawing.Size(100, 24);
            this.lbEncoderValue.Text = "Encoder Value";
            // 
            // btnReset0
            // 
            this.btnReset0.Location = new System.Drawing.Point(585, 191);
            this.btnReset0.Name = "btnReset0";
            this.btnReset0.Size = new System.Drawing.Size(102, 28);
            this.btnReset0.TabIndex = 264;
            this.btnReset0.Tag = "0";
            this.btnReset0.Text = "Reset Encoder";
            this.btnReset0.Click += new System.EventHandler(ResetEncoder);
            // 
            // txtCH02
            // 
            this.txtCH02.Location = new System.Drawing.Point(58, 255);
            this.txtCH02.Name = "txtCH02";
            this.txtCH02.Size = new System.Drawing.Size(133, 23);
            this.txtCH02.TabIndex = 261;
            // 
            // lbPresetCH2
            // 
            this.lbPresetCH2.Location = new System.Drawing.Point(10, 131);
            this.lbPresetCH2.Name = "lbPresetCH2";
            this.lbPresetCH2.Size = new System.Drawing.Size(42, 21);
            this.lbPresetCH2.Text = "CH:02";
            // 
            // txtCH01
            // 
            this.txtCH01.Location = new System.Drawing.Point(58, 226);
            this.txtCH01.Name = "txtCH01";
            this.txtCH01.Size = new System.Drawing.Size(133, 23);
            this.txtCH01.TabIndex = 260;
            // 
            // lbPresetCH1
            // 
            this.lbPresetCH1.Location = new System.Drawing.Point(10, 102);
            this.lbPresetCH1.Name = "lbPresetCH1";
            this.lbPresetCH1.Size = new System.Drawing.Size(42, 28);
            this.lbPresetCH1.Text = "CH:01";
            // 
            // txtCH00
            // 
            this.txtCH00.Location = new System.Drawing.Point(58, 197);
            this.txtCH00.Name = "txtCH00";
            this.txtCH00.Size = new System.Drawing.Size(133, 23);
            this.txtCH00.TabIndex = 259;
            // 
            // lbPresetCH0
            // 
            this.lbPresetCH0.Location = new System.Drawing.Point(10, 73);
            this.lbPresetCH0.Name = "lbPresetCH0";
            this.lbPresetCH0.Size = new System.Drawing.Size(42, 28);
            this.lbPresetCH0.Text = "CH:00";
            // 
            // btnClearLatch0
            // 
            this.btnClearLatch0.Location = new System.Drawing.Point(693, 191);
            this.btnClearLatch0.Name = "btnClearLatch0";
            this.btnClearLatch0.Size = new System.Drawing.Size(129, 28);
            this.btnClearLatch0.TabIndex = 315;
            this.btnClearLatch0.Tag = "0";
            this.btnClearLatch0.Text = "Clear Latched Index";
            this.btnClearLatch0.Click += new System.EventHandler(ClearLatchIndex);
            // 
            // btnClearLatch01
            // 
            this.btnClearLatch01.Location = new System.Drawing.Point(693, 223);
            this.btnClearLatch01.Name = "btnClearLatch01";
            this.btnClearLatch01.Size = new System.Drawing.Size(129, 28);
            this.btnClearLatch01.TabIndex = 317;
            this.btnClearLatch01.Tag = "1";
            this.btnClearLatch01.Text = "Clear Latched Index";
            this.btnClearLatch01.Click += new System.EventHandler(ClearLatchIndex);
            // 
            // btnReset1
            // 
            this.btnReset1.Location = new System.Drawing.Point(585, 223);
            this.btnReset1.Name = "btnReset1";
            this.btnReset1.Size = new System.Drawing.Size(102, 28);
            this.btnReset1.TabIndex = 316;
            this.btnReset1.Tag = "1";
            this.btnReset1.Text = "Reset Encoder";
            this.btnReset1.Click += new System.EventHandler(ResetEncoder);
            // 
            // btnClearLatch2
            // 
            this.btnClearLatch2.Location = new System.Drawing.Point(693, 255);
            this.btnClearLatch2.Name = "btnClearLatch2";
            this.btnClearLatch2.Size = new System.Drawing.Size(129, 28);
            this.btnClearLatch2.TabIndex = 319;
            this.btnClearLatch2.Tag = "2";
            this.btnClearLatch2.Text = "Clear Latched Index";
            this.btnClearLatch2.Click += new System.EventHandler(ClearLatchIndex);
            // 
            // btnReset2
            // 
            this.btnReset2.Location = new System.Drawing.Point(585, 255);
            this.btnReset2.Name = "btnReset2";
            this.btnReset2.Size = new System.Drawing.Size(102, 28);
            this.btnReset2.TabIndex = 318;
            this.btnReset2.Tag = "2";
            this.btnReset2.Text = "Reset Encoder";
            this.btnReset2.Click += new System.EventHandler(ResetEncoder);
            // 
            // frmI8093W
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScroll = true;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(879, 294);
            this.Controls.Add(this.btnClearLatch2);
            this.Controls.Add(this.btnReset2);
            this.Controls.Add(this.btnClearLatch01);
            this.Controls.Add(this.btnReset1);
            this.Controls.Add(this.btnClearLatch0);
            this.Controls.Add(this.cboMode);
            this.Controls.Add(this.lbChannelMode);
            this.Controls.Add(this.lbLatchEnable);
            this.Controls.Add(this.lbPresetCH0);
            this.Controls.Add(this.ckLatch2);
            this.Controls.Add(this.txtCH00);
            this.Controls.Add(this.ckLatch1);
            this.Controls.Add(this.lbPresetCH1);
            this.Controls.Add(this.ckLatch0);
            this.Controls.Add(this.txtCH01);
            this.Controls.Add(this.txtEn2);
            this.Controls.Add(this.lbPresetCH2);
            this.Controls.Add(this.txtEn1);
            this.Controls.Add(this.txtCH02);
            this.Controls.Add(this.txtEn0);
            this.Controls.Add(this.btnReset0);
            this.Controls.Add(this.lbValueCH2);
            this.Controls.Add(this.lbEncoderValue);
            this.Controls.Add(this.lbValueCH1);
            this.Controls.Add(this.txtL0);
            this.Controls.Add(this.lbValueCH0);
            this.Controls.Add(this.txtL1);
            this.Controls.Add(this.lbFrequency);
            this.Controls.Add(this.txtL2);
            this.Controls.Add(this.cmdPreset2);
            this.Controls.Add(this.lbLatchedZ);
            this.Controls.Add(this.cmdPreset1);
            this.Controls.Add(this.txtZ0);
            this.Controls.Add(this.cmdPreset0);
            this.Controls.Add(this.txtZ1);
            this.Controls.Add(this.txtFreq2);
            this.Controls.Add(this.txtZ2);
            this.Controls.Add(this.txtFreq1);
            this.Controls.Add(this.lbZIndex);
            this.Controls.Add(this.txtFreq0);
            this.Controls.Add(this.ckXOR0);
            this.Controls.Add(this.txtPreset2);
            this.Controls.Add(this.ckXOR1);
            this.Controls.Add(this.txtPreset1);
            this.Controls.Add(this.ckXOR2);
            this.Controls.Add(this.txtPreset0);
            this.Controls.Add(this.lbPreset);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmI8093W";
            this.Text = "frmI8093W";
            this.Load += new System.EventHandler(this.frmI8093W_Load);
            this.Activated += new System.EventHandler(this.frmI8093W_Activated);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.frmI8093W_Closing);
            this.ResumeLayout(false);

        }

        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Its SelectedIndex plus one is the channel mode, so reordering the items changes what is
        /// sent to the card.
        /// </summary>
        private System.Windows.Forms.ComboBox cboMode;
        private System.Windows.Forms.Label lbChannelMode;
        private System.Windows.Forms.Label lbLatchEnable;
        private System.Windows.Forms.CheckBox ckLatch2;
        private System.Windows.Forms.CheckBox ckLatch1;
        private System.Windows.Forms.CheckBox ckLatch0;
        private System.Windows.Forms.TextBox txtEn2;
        private System.Windows.Forms.TextBox txtEn1;
        private System.Windows.Forms.Label lbValueCH2;
        private System.Windows.Forms.Label lbValueCH0;
        private System.Windows.Forms.TextBox txtEn0;
        private System.Windows.Forms.Label lbValueCH1;
        private System.Windows.Forms.Label lbFrequency;
        private System.Windows.Forms.Button cmdPreset2;
        private System.Windows.Forms.Button cmdPreset1;
        private System.Windows.Forms.Button cmdPreset0;
        private System.Windows.Forms.TextBox txtFreq2;
        private System.Windows.Forms.TextBox txtFreq1;
        private System.Windows.Forms.TextBox txtFreq0;
        /// <summary>
        /// The preset boxes are parsed as hexadecimal when a Set button is pressed. The designer
        /// text "0" makes the first press send zero.
        /// </summary>
        private System.Windows.Forms.TextBox txtPreset2;
        private System.Windows.Forms.TextBox txtPreset1;
        private System.Windows.Forms.TextBox txtPreset0;
        private System.Windows.Forms.Label lbPreset;
        private System.Windows.Forms.CheckBox ckXOR2;
        private System.Windows.Forms.CheckBox ckXOR1;
        private System.Windows.Forms.CheckBox ckXOR0;
        private System.Windows.Forms.Label lbZIndex;
        private System.Windows.Forms.TextBox txtZ2;
        private System.Windows.Forms.TextBox txtZ1;
        private System.Windows.Forms.TextBox txtZ0;
        private System.Windows.Forms.Label lbLatchedZ;
        private System.Windows.Forms.TextBox txtL2;
        private System.Windows.Forms.TextBox txtL1;
        private System.Windows.Forms.TextBox txtL0;
        private System.Windows.Forms.Label lbEncoderValue;
        /// <summary>
        /// The Reset and Clear buttons on each row share handlers and are told apart only by their
        /// Tag strings.
        /// </summary>
        private System.Windows.Forms.Button btnReset0;
        private System.Windows.Forms.TextBox txtCH02;
        private System.Windows.Forms.Label lbPresetCH2;
        private System.Windows.Forms.TextBox txtCH01;
        private System.Windows.Forms.Label lbPresetCH1;
        private System.Windows.Forms.TextBox txtCH00;
        private System.Windows.Forms.Label lbPresetCH0;
        private System.Windows.Forms.Button btnClearLatch0;
        private System.Windows.Forms.Button btnClearLatch01;
        private System.Windows.Forms.Button btnReset1;
        private System.Windows.Forms.Button btnClearLatch2;
        private System.Windows.Forms.Button btnReset2;
        #endregion
    }
}
