/*
 * A WinForms user control that shows and edits the analog-input channels of one module reached
 * through a CIO object. The constructor builds one row of controls per channel, choosing the
 * layout from the channel count and substrings of the module ID: reading labels, enable
 * checkboxes, type-code combos and CJC offset editors. It then reads type codes and CJC offsets
 * from the module. Handlers send a set command and re-read the value, while the `actived` flag is
 * cleared whenever code writes device replies into controls, so those writes do not send commands
 * back. UpdateAI reads each enabled channel and formats the reading into its label, and
 * GetAIStatus copies out the values cached by the last UpdateAI.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;

namespace LANNOTRA
{
    /// <summary>
    /// An instance is bound to one CIO for its lifetime, and the ID, Firmware and channel-count
    /// properties at the end read gIO.module on every access rather than caching it.
    /// </summary>
    public class AICtrl : UserControl
    {
        /// <summary>
        /// Hardware IO_Module Object
        /// </summary>
        private CIO gIO;

        /// <summary>
        /// One byte per channel: 1 means UpdateAI reads the channel and 0 means its label is
        /// blanked. In the 7016 two-channel layout only two entries exist, set from the module's
        /// select mode by GetChSelectMode.
        /// </summary>
        private byte[] channelEnableBit;                // Every Channel Whether Available
        /// <summary>
        /// Checkboxes whose Checked state is written from the module's status mask by
        /// GetChannelStatus and read back into a mask by OnCHStatusChanged.
        /// </summary>
        private CheckBox[] chSelected;						// Channel Selected Enable
        /// <summary>
        /// Enable/Disable Channel Maximum =16
        /// </summary>
         private uint channelStatus = 0;

        /// <summary>
        /// Last type code read or forced for each channel. It is allocated only in multi-type mode,
        /// and UpdateAI both uses it per channel and returns this same array to its caller.
        /// </summary>
        public byte[] channelTypeCode;                  //channel type code setting
        /// <summary>
        /// Raw hex value of each channel from the last UpdateAI, copied out by GetAIStatus.
        /// </summary>
        private short[] hArray;
        /// <summary>
        /// Float value of each channel from the last UpdateAI, copied out by GetAIStatus.
        /// </summary>
        private float[] fArray;
        /// <summary>
        /// Per-channel reading labels whose Text is rewritten by UpdateAI.
        /// </summary>
        private Label[] lbAI;
        /// <summary>
        /// Static "CH:nn" captions, used in the 1-, 2- and 3-channel layouts.
        /// </summary>
        private Label[] lbCH;

        /// <summary>
        /// Radio buttons used only in the 7016 two-channel layout to pick the single channel the
        /// module converts.
        /// </summary>
        private RadioButton[] rdoCh;

        /// <summary>
        /// Filled in the constructor from the executing assembly's name.
        /// </summary>
        public string assemName = string.Empty;
        /// <summary>
        /// Filled in the constructor from the executing assembly's version.
        /// </summary>
        public string assemVer = string.Empty;

        public string protoVer = string.Empty;
        /// <summary>
        /// Current All Channel Type Code ComboBox
        /// </summary>
        public ComboBox[] cboChType;        

        /// <summary>
        /// Type codes the module accepts; InitChTypeCode turns each one into a combo entry.
        /// </summary>
        public byte[] supportChannelTypeCode;    //  the 87K series current type code
        /// <summary>
        /// These three arrays are allocated only when hasCJC is set, so any code touching them
        /// depends on that flag.
        /// </summary>
        private Button[] upCJC;
        private Button[] downCJC;
        private TextBox[] txtCHCJC;
        private Label lbSampleRate;
        private ComboBox cboSampleRate;
        private CheckBox ckAsCh0;

        /// <summary>
        /// offline Mode Or Online Mode
        /// </summary>
        private bool OffLineFlag = false;

        /// <summary>
        /// the module has multi type
        /// </summary>
        private bool ifMultiTypeCode = false;

        /// <summary>
        /// Form Actived- Load Partial Object
        /// </summary>
        private bool actived = false;

        /// <summary>
        /// 7016 Channel Select Mode
        /// </summary>
        private short chMode = 0;

        /// <summary>
        /// whether a 87K all channel has hardware dip-switch like 87K4T
        /// </summary>
        private bool hardWareConfig = false;

        /// <summary>
        /// has a CJC calibration function
        /// 18 and 19 series
        /// </summary>
        private bool hasCJC = false;

        /// <summary>
        /// Designer container released in Dispose; no code shown here adds components to it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// AI Control Constructure Function
        /// </summary>
        /// <param name="io">IO hardware instance</param>
        /// <param name="ifOffline">if off-line mode?</param>
        /// <param name="ifMulti">if module is 87K? </param>
        /// <param name="supportChTypeCode">Support Channel Type Code</param>
        /// <param name="useChannelType">Channel Type Code - the 1st time</param>
        public AICtrl(CIO io, bool ifOffline, bool ifMulti, byte[] supportChTypeCode, byte[] useChannelType)
        {
            // get the assembly information
            System.Reflection.Assembly assem = System.Reflection.Assembly.GetExecutingAssembly();
            // Reads the executing assembly's name and version into the public assemName and
            // assemVer fields.
            System.Reflection.AssemblyName assemName = assem.GetName();
            this.assemName = assemName.Name;
            this.assemVer = assemName.Version.ToString();

            // Must run before InitAI, because InitAI repositions and relabels lbSampleRate,
            // cboSampleRate and ckAsCh0, which are created here.
            InitializeComponent();

            gIO = io;

            OffLineFlag = ifOffline;

            ifMultiTypeCode = ifMulti;

            // Builds every dynamic control. This must come before InitChTypeCode, which fills the
            // combos created here.
            InitAI(gIO.module.aiCh);

            // Copies the supported codes element by element into a new array, then the next
            // assignment makes the field refer to the caller's array instead.
            supportChannelTypeCode = new byte[supportChTypeCode.Length];

            for (int i = 0; i < supportChTypeCode.Length; i++)
            {
                supportChannelTypeCode[i] = supportChTypeCode[i];
            }

            supportChannelTypeCode = supportChTypeCode;

            // In multi-type mode each combo gets the supported code list, then every channel's
            // current code is read from the module, which also selects the matching combo entry.
            // The codes are copied into the caller's useChannelType, which must be at least as
            // long as channelTypeCode.
            if (ifMulti)
            {
                // notify to every channel support type code
                InitChTypeCode(supportChTypeCode);

                // Update 87K AI Module Every Channel Type Code
                for (int i = 0; i < gIO.module.aiCh; i++) GetChTypeCode((short)i);

                for (int i = 0; i < channelTypeCode.Length; i++)
                {
                    useChannelType[i] = channelTypeCode[i];
                }
            }

            // IndexOf matches anywhere in the ID, so an ID such as "7018" also qualifies. Each
            // channel's CJC offset is read into its text box.
            if ((io.module.ID.IndexOf("18") >= 0) || (io.module.ID.IndexOf("19") >= 0))
            {
                for (short i = 0; i < gIO.module.aiCh; i++)
                {
                    GetChCJCOffset(i);
                }
            }

            // Set last so that the Checked, SelectedIndex and text changes made while building and
            // loading do not send commands to the module.
            actived = true;
        }

#region UI relative function 

        /// <summary>
        /// Initialize 87K All Channel Type Code
        /// </summary>
        /// <param name="supportTypeCode">87K Support TypecCode</param>
        private void InitChTypeCode(byte[] supportTypeCode)
        {
            // Each entry reads "[hh] name", with the code as two hex digits at positions 1-2 and
            // the range name from Var.gsRangeCode. GetChTypeCode, OnCHTypeCodeChanged and
            // UpdateZTDipswitchConfig parse the code back with Substring(1, 2) in base 16.
            for (int i = 0; i < gIO.module.aiCh; i++)
            {
                cboChType[i].Items.Clear();
                for (int k = 0; k < supportTypeCode.Length; k++)
                    cboChType[i].Items.Add("[" + Utility.Hex(supportTypeCode[k], 2) + "] " + Var.gsRangeCode[supportTypeCode[k]]);
            }
        }

        /// <summary>
        /// AI mutlti type code
        /// channel Type Code Combobox
        /// </summary>
        /// <param name="aiCh">AI Channel Numbers</param>
        private void InitAI(int aiCh)
        {
            // Column pitch: channel i is shifted right by (i / everyCol) * 330, so channels of the
            // second column start 330 pixels further right.
            const int LabelWidth = 330;
            int ComboBoxWidth = 40;

            const int top = 15;

            const int HeightGap = 10;           // Between Every Channel
            int HeightSpace = 35;      // Between Each Level

            // Provisional value; it is recomputed below once aiCh may have been adjusted.
            int everyCol = aiCh / 2;

            int currentLeft = 20;

            // Sized with the passed channel count, before the 17Z/17D adjustment below.
            hArray = new short[aiCh];
            fArray = new float[aiCh];

            // For 87016 the sample-rate pair shows the rate read from the module. For other 7016
            // variants with two channels, the same pair is relabelled further down as the
            // channel-select-mode picker.
            if (gIO.module.ID.IndexOf("7016") >= 0)
            {
                // 7016 relative function
                lbSampleRate.Visible = true;
                cboSampleRate.Visible = true;
                if (ID == "87016") GetAISampleRate();
            }

            // Overrides the passed count with 20 rows for 17Z and 16 for 17D. Every array
            // allocated from here on uses the adjusted value.
            if (gIO.module.ID.IndexOf("17Z") >= 0) aiCh = 20;
            else if (gIO.module.ID.IndexOf("17D") >= 0) aiCh = 16;

            // Type-combo width: 230 when the ID contains "15" or "05", otherwise 110. tTH8 and
            // 7005 get 240 later.
            if ((gIO.module.ID.IndexOf("15") >= 0) || (gIO.module.ID.IndexOf("05") >= 0)) ComboBoxWidth = 230;
            else ComboBoxWidth = 110;

            /// 7011 18 19 has type code and  CJC
            if ((gIO.module.ID.IndexOf("7011") >= 0) || (gIO.module.ID.IndexOf("18") >= 0) || (gIO.module.ID.IndexOf("19") >= 0))
            {
                // 7011, "18" and "19" IDs get a CJC offset text box and +/- buttons per channel,
                // and hasCJC tells the rest of the class those arrays exist.
                upCJC = new Button[aiCh];
                downCJC = new Button[aiCh];
                txtCHCJC = new TextBox[aiCh];
                hasCJC = true;
            }

            if (ifMultiTypeCode)
            {
                // Type combos and the channelTypeCode array exist only in multi-type mode. Every
                // later use of them is guarded by ifMultiTypeCode or assumes it.
                cboChType = new ComboBox[aiCh];
                channelTypeCode = new byte[aiCh];
            }

            // More than 10 channels split into two columns, e.g. 16 gives 8 rows per column; 10 or
            // fewer stay in one column.
            if (aiCh > 10) everyCol = aiCh / 2;
            else everyCol = aiCh;

            // Row pitch is 27 for 10 or 20 channels, otherwise 30. With 20 channels, channel 13
            // lands in column 13/10 = 1 and row 13%10 = 3, so its checkbox sits at x = 5 + 330 =
            // 335 and y = 10 + 3*27 = 91.
            if ((aiCh == 10) || (aiCh == 20)) HeightSpace = 27;
            else HeightSpace = 30;
            //  7016 choose type
            if ((gIO.module.ID == "7016") || (gIO.module.ID == "7016D") || (gIO.module.ID == "7016P") || (gIO.module.ID == "7016PD"))
            {                
                // Only the exact IDs 7016, 7016D, 7016P and 7016PD take this branch; 87016 uses
                // the general one. GetChSelectMode writes channelEnableBit[0..1], so the array
                // must be allocated before the call.
                this.channelEnableBit = new byte[2];  // 7016 only has 2 channel
                GetChSelectMode();

                rdoCh = new RadioButton[2];     
                lbAI = new Label[2];
                lbCH = new Label[2];

                rdoCh[0] = new RadioButton();
                rdoCh[1] = new RadioButton();
                lbCH[0] = new Label();
                lbCH[1] = new Label();
                lbAI[0] = new Label();
                lbAI[1] = new Label();
            }
            else 
            {
                // General layout: one checkbox, caption, reading label and radio per channel, plus
                // a type combo and CJC controls when those modes apply.
                channelEnableBit = new byte[aiCh];
                rdoCh = new RadioButton[aiCh];
                lbCH = new Label[aiCh];
                lbAI = new Label[aiCh];
                chSelected = new CheckBox[aiCh];                

                for (int i = 0; i < aiCh; i++)
                {
                    chSelected[i] = new CheckBox();
                    lbCH[i] = new Label();
                    lbAI[i] = new Label();
                    rdoCh[i] = new RadioButton();

                    // if multiple type labe
                    if (ifMultiTypeCode) 
                    {
                        // IDs starting with "Z" get their type combos disabled from the start;
                        // UpdateZTDipswitchConfig can enable them later.
                        cboChType[i] = new ComboBox();

                        // 87K ZT type can't set
                        if (gIO.module.ID.Substring(0, 1) == "Z") cboChType[i].Enabled = false;
                    }

                    // 87K as 18 or 19 relative operation
                    if (hasCJC)
                    {
                        upCJC[i] = new Button();
                        downCJC[i] = new Button();
                        txtCHCJC[i] = new TextBox();
                    }
                }
            }
         
            // Dynamic Create Controls
            for (int i = 0; i < aiCh; i++)
            {
                // Three layouts. With 1 or 3 channels there is a caption per channel and every
                // channel is always read. With 2 channels there are 7016 radios or 87016
                // checkboxes. With more than 3 there is a checkbox per channel, and the module's
                // status decides which channels are read.
                if (aiCh <= 3)
                {
                    if (aiCh == 1)
                    {
                        // No status is read in this layout, so the channel is marked enabled here
                        // so that UpdateAI reads it.
                        channelEnableBit[i] = 1;
                        currentLeft = 20;

                        lbCH[i].Width = 60;
                        lbCH[i].Height = 20;
                        lbCH[i].Name = "AI_CH" + i.ToString();
                        lbCH[i].Text = string.Format("CH:{0:D2}", i);
                        lbCH[i].Location = new Point(currentLeft + (i / everyCol) * LabelWidth, HeightGap + ((i % everyCol) * HeightSpace));
                        this.Controls.Add(lbCH[i]);  
                        currentLeft = currentLeft + lbCH[i].Width + 5;
                    }
                    else if (aiCh == 2)
                    {
                        // 7016 2-Channel can switch by computer
                        if ((gIO.module.ID.IndexOf("7016") >= 0) && (gIO.module.ID != "87016"))
                        {
                            currentLeft = 20;
                            // The sample-rate label and combo are reused as the
                            // channel-select-mode picker. The second item is added only when
                            // Firmware is at least 0xB103.
                            lbSampleRate.Text = "Channel Selected Mode";
                            lbSampleRate.Width = 128;
                            lbSampleRate.Location = new Point(10, 10);
                            cboSampleRate.Location = new Point(10 + lbSampleRate.Left + lbSampleRate.Width, 10);
                            cboSampleRate.Items.Clear();

                            cboSampleRate.Items.Add("Single Channel");

                            if (Firmware >= 0xB103)
                              cboSampleRate.Items.Add("2-Channel (By  Switch)");

                            // Shows radios or captions according to chMode, which GetChSelectMode
                            // read above. Setting cboSampleRate.SelectedIndex inside it raises the
                            // combo's handler, but actived is still false, so nothing is sent.
                            Change7016ChSel(chMode);
                            currentLeft = 20;
                            rdoCh[i].Width = 60;
                            rdoCh[i].Height = 20;
                            rdoCh[i].Name = "RDO_" + i.ToString();
                            rdoCh[i].Text = string.Format("CH:{0:D2}", i);
                            rdoCh[i].CheckedChanged += new EventHandler(this.OnCHSelectChanged);
                            // Radios sit at x = 10 below the mode picker. With aiCh = 2 the rows
                            // are at y = 50 and y = 50 + 30 = 80.
                            rdoCh[i].Location = new Point(10,  50 + (i % everyCol) * HeightSpace);
                            this.Controls.Add(rdoCh[i]);
                            currentLeft = currentLeft + rdoCh[i].Width + 5;

                            lbCH[i].Width = 60;
                            lbCH[i].Height = 20;
                            lbCH[i].Name = "AI_CH" + i.ToString();
                            lbCH[i].Text = string.Format("CH:{0:D2}", i);
                            // The caption occupies the radio's position; Change7016ChSel makes
                            // exactly one of the two visible, depending on the mode.
                            lbCH[i].Location = rdoCh[i].Location;
                            this.Controls.Add(lbCH[i]);
                            currentLeft = currentLeft + lbCH[i].Width + 5;
                        }
                        else if (gIO.module.ID == "87016")
                        {    // set 2 channel system
                            currentLeft = 20;
                            // chSelected
                            chSelected[i].Width = 60;
                            chSelected[i].Height = 25;
                            chSelected[i].Name = "Sel_CH" + i.ToString();
                            chSelected[i].Text = string.Format("CH:{0:D2}", i);
                            chSelected[i].Location = new Point(10, 50 + (i % everyCol) * HeightSpace);
                            this.Controls.Add(chSelected[i]);
                            chSelected[i].CheckStateChanged += new EventHandler(this.OnCHStatusChanged);
                            currentLeft = currentLeft + chSelected[i].Width + 5;
                            // This condition recurs below: for an 87K module with auto
                            // configuration while online, the input is disabled so the user cannot
                            // change the setting from this control.
                            if (gIO.module.ru87K && gIO.module.autoConfig && !gIO.isOffline)
                            {  // 87K supports Protocol V2.1
                                chSelected[i].Enabled = false;
                                cboSampleRate.Enabled = false;
                            }
                        }
                    }
                    else
                    {
                        channelEnableBit[i] = 1;
                        currentLeft = 20;

                        lbCH[i].Width = 60;
                        lbCH[i].Height = 20;
                        lbCH[i].Name = "AI_CH" + i.ToString();
                        lbCH[i].Text = string.Format("CH:{0:D2}", i);
                        lbCH[i].Location = new Point(currentLeft + (i / everyCol) * LabelWidth, HeightGap + ((i % everyCol) * HeightSpace));
                        this.Controls.Add(lbCH[i]);                            
                        currentLeft = currentLeft + lbCH[i].Width + 5;
                    }                        
                }
                else 
                { 
                    // The checkbox starts at x = 5 and currentLeft then advances to 5 + 60 + 5 =
                    // 70, where the reading label of the same row goes.
                    currentLeft = 5;
                    // chSelected
                    chSelected[i].Width = 60;
                    chSelected[i].Height = 25;                     
                    chSelected[i].Name = "Sel_CH" + i.ToString();
                    chSelected[i].Text = string.Format("CH:{0:D2}", i);
                    chSelected[i].Location = new Point(currentLeft + (i / everyCol) * LabelWidth, HeightGap + ((i % everyCol) * HeightSpace));
                    this.Controls.Add(chSelected[i]);
                    chSelected[i].CheckStateChanged += new EventHandler(this.OnCHStatusChanged);
                    currentLeft = currentLeft + chSelected[i].Width + 5;
                    if (gIO.module.ru87K && gIO.module.autoConfig && !gIO.isOffline)
                    {  // 87K supports Protocol V2.1
                        chSelected[i].Enabled = false;
                    }
                }
                
                lbAI[i].Width = 140;
                lbAI[i].Height = 22;
                lbAI[i].Name = "AI" + i.ToString();
                lbAI[i].Text = "CH:" + i.ToString();
                lbAI[i].ForeColor = Color.Black;
                lbAI[i].BackColor = Color.White;

                // Reading-label placement depends on the layout. LC104 and SC4104 put it beside
                // the caption, other single-channel modules put it below, two-channel layouts put
                // it right of the radio or checkbox, and larger layouts use the column/row grid.
                if (aiCh == 1)
                {
                    if ((gIO.module.ID == "LC104") || (gIO.module.ID == "SC4104")) 
                        lbAI[i].Location = new Point(lbCH[i].Left + lbCH[i].Width +10, lbCH[i].Top);
                    else
                        lbAI[i].Location = new Point(lbCH[i].Left + (i / everyCol) * LabelWidth, lbCH[i].Top + lbCH[i].Height + 5);
                }
                else if (aiCh == 2)
                {
                    if (ID == "87016")
                        lbAI[i].Location = new Point(chSelected[i].Left + chSelected[i].Width + 10, chSelected[i].Top);
                    else
                        lbAI[i].Location = new Point(rdoCh[i].Left + rdoCh[i].Width + 10, lbCH[i].Top);
                }
                else
                {
                    lbAI[i].Location = new Point(currentLeft + (i / everyCol) * LabelWidth, HeightGap + ((i % everyCol) * HeightSpace));
                }
                this.Controls.Add(lbAI[i]);

                if (ifMultiTypeCode)
                {
                    // The "Set As CH0" checkbox is shown only in multi-type mode;
                    // OnCHTypeCodeChanged reads it.
                    ckAsCh0.Visible = true;
                    currentLeft = currentLeft + lbAI[i].Width + 5;                    

                    if ((gIO.module.ID == "tTH8") || (gIO.module.ID.IndexOf("7005") >= 0))
                        cboChType[i].Width = 240;
                    else
                        cboChType[i].Width = ComboBoxWidth;

                    cboChType[i].Height = 25;
                    cboChType[i].Name = "TY" + i.ToString();
                    // The channel index is kept in Tag, and OnCHTypeCodeChanged parses it back to
                    // know which channel to set.
                    cboChType[i].Tag = i;
                    cboChType[i].Location = new Point(currentLeft + (i / everyCol) * LabelWidth, lbAI[i].Top);
                    this.Controls.Add(cboChType[i]);
                    // The combo has no items yet; the constructor fills them afterwards through
                    // InitChTypeCode.
                    cboChType[i].SelectedIndexChanged += new EventHandler(this.OnCHTypeCodeChanged);
                    if (gIO.module.ru87K && gIO.module.autoConfig && !gIO.isOffline)
                    {  // 87K supports Protocol V2.1
                        cboChType[i].Enabled = false;
                    }
       
                    // 87K the high version has 18 or 19 relative operation
                    if (hasCJC)
                    {
                        // The CJC group follows the type combo: a 40-pixel text box, then "+" and
                        // "-" buttons 20 pixels apart.
                        currentLeft = cboChType[i].Left + cboChType[i].Width + 5;

                        // Replaces the instance created in the earlier allocation loop; only this
                        // one is added to Controls and later written by GetChCJCOffset.
                        txtCHCJC[i] = new TextBox();
                        txtCHCJC[i].Width = 40;
                        txtCHCJC[i].Height = 20;
                        txtCHCJC[i].Name = "CJC" + i.ToString();
                        // Placeholder text, overwritten when GetChCJCOffset succeeds.
                        txtCHCJC[i].Text = "+00.00";                    
                        txtCHCJC[i].Location = new Point(currentLeft ,lbAI[i].Top);
                        this.Controls.Add(txtCHCJC[i]);                  
                        
                        currentLeft = currentLeft + txtCHCJC[i].Width + 5;

                        upCJC[i] = new Button();
                        upCJC[i].Width = 20;
                        upCJC[i].Height = 20;
                        upCJC[i].Name = "CP" + i.ToString();
                        // Tag holds the channel index, which upEvent parses to pick the text box
                        // and channel.
                        upCJC[i].Tag = i;
                        upCJC[i].Text = "+";
                        upCJC[i].Font = new Font("Arial", 7, FontStyle.Regular);                        
                        upCJC[i].Location = new Point(currentLeft , lbAI[i].Top  );
                        this.Controls.Add(upCJC[i]);
                        upCJC[i].Click += new EventHandler(upEvent);

                        downCJC[i] = new Button();
                        downCJC[i].Width = 20;
                        downCJC[i].Height = 20;
                        downCJC[i].Name = "CN" + i.ToString();
                        downCJC[i].Text = "-";
                        downCJC[i].Font = new Font("Arial", 7, FontStyle.Regular);                        
                        downCJC[i].Tag = i;
                        downCJC[i].Location = new Point(currentLeft + 20, lbAI[i].Top ); 
                        this.Controls.Add(downCJC[i]);
                        downCJC[i].Click += new EventHandler(downEvent);
                        if (gIO.module.ru87K && gIO.module.autoConfig && !gIO.isOffline)
                        {  // 87K supports Protocol V2.1
                            downCJC[i].Enabled = false;
                            upCJC[i].Enabled = false;
                        }
                    }
                }
                else
                {
                    ckAsCh0.Visible = false;
                    if (hasCJC)
                    {
                        // Without type combos, the CJC group follows the reading label directly.
                        currentLeft = lbAI[i].Left + lbAI[i].Width + 5;

                        txtCHCJC[i] = new TextBox();
                        txtCHCJC[i].Width = 40;
                        txtCHCJC[i].Height = 20;
                        txtCHCJC[i].Name = "CJC" + i.ToString();
                        txtCHCJC[i].Text = "+00.00";
                        txtCHCJC[i].Location = new Point(currentLeft, lbAI[i].Top);
                        this.Controls.Add(txtCHCJC[i]);
                        
                        currentLeft = currentLeft + txtCHCJC[i].Width + 5;

                        upCJC[i] = new Button();
                        upCJC[i].Width = 20;
                        upCJC[i].Height = 20;
                        upCJC[i].Name = "CP" + i.ToString();
                        upCJC[i].Tag = i;
                        upCJC[i].Text = "+";
                        upCJC[i].Font = new Font("Arial", 7, FontStyle.Regular);
                        upCJC[i].Location = new Point(currentLeft , lbAI[i].Top );
                        this.Controls.Add(upCJC[i]);
                        upCJC[i].Click += new EventHandler(upEvent);

                        downCJC[i] = new Button();
                        downCJC[i].Width = 20;
                        downCJC[i].Height = 20;
                        downCJC[i].Name = "CN" + i.ToString();
                        downCJC[i].Text = "-";
                        downCJC[i].Font = new Font("Arial", 7, FontStyle.Regular);
                        downCJC[i].Tag = i;
                        downCJC[i].Location = new Point(currentLeft + 20,  lbAI[i].Top ); 
                        this.Controls.Add(downCJC[i]);
                        downCJC[i].Click += new EventHandler(downEvent);
                        if (gIO.module.ru87K && gIO.module.autoConfig && !gIO.isOffline)
                        {  // 87K supports Protocol V2.1
                            downCJC[i].Enabled = false;
                            upCJC[i].Enabled = false;
                        }
                    }
                }
            }
            // Reads the module's enable mask into the checkboxes and channelEnableBit for the
            // checkbox layouts. Smaller layouts keep the bits set during construction.
            if ((aiCh > 3) || (ID == "87016")) GetChannelStatus();
            if (ifMultiTypeCode)
            {
                // Places "Set As CH0" under the last combo. The control is then sized to reach the
                // right edge of the last row's rightmost control, which is in the last column when
                // there are two.
                ckAsCh0.Left = cboChType[0].Left;
                ckAsCh0.Top = cboChType[aiCh - 1].Top + cboChType[aiCh - 1].Height + ckAsCh0.Height - 2;
                if (hasCJC)
                {
                    // Width is the right edge of the last "-" button plus 10 pixels.
                    this.Width = downCJC[aiCh - 1].Left + downCJC[aiCh - 1].Width + 10;
                }
                else
                {
                    this.Width = cboChType[aiCh - 1].Left + cboChType[aiCh - 1].Width; 
                }
                this.Height = ckAsCh0.Top + cboChType[aiCh - 1].Height + 10;
            }
            else
            {
                if (hasCJC)
                {
                    this.Width = downCJC[aiCh - 1].Left + downCJC[aiCh - 1].Width + 10;
                }
                else
                {
                    this.Width = lbAI[aiCh - 1].Left + lbAI[aiCh - 1].Width + 5; 
                }
                this.Height = lbAI[aiCh - 1].Top + lbAI[aiCh - 1].Height + 10;   
            }
        }

        private void OnCHSelectChanged(object sender, System.EventArgs e)
        {
            short err = 0;
            short no = 0;
            CmdDebug _cmd = null;

            // Radio names are "RDO_0" and "RDO_1", so character 4 is the channel index.
            if (((RadioButton)sender).Name.Substring(0, 3) == "RDO")
            {
                if (actived)
                {
                    no = System.Convert.ToInt16(((RadioButton)sender).Name.Substring(4, 1));

                    _cmd = new CmdDebug("Set7016ChannelSelect");


                    // Asks the module to convert only this channel. On success the mode is re-read
                    // so that channelEnableBit follows the module.
                    err = AIProtocol.Set7016ChannelSelect(gIO, ref _cmd, no);

                    if (err == 0) GetChSelectMode();
                }
            }
        }

        /// <summary>
        /// Locks every combo to hardType when hardware (DIP-switch) configuration is active.
        /// Otherwise it enables the combos and, when needUpdate is set, re-reads each code. For ZT
        /// modules zbAA = 0 always takes the software path. The method always returns true.
        /// </summary>
        public bool UpdateZTDipswitchConfig(bool isZT, int zbAA, bool hardConfig, int hardType, bool needUpdate)
        {
            int i = 0;
            // Stored for OnCHTypeCodeChanged, which ignores combo changes while it is true, so the
            // SelectedIndex writes below send nothing to the module.
            hardWareConfig = hardConfig;

            if (isZT)
            {  // 87KZT
                if (zbAA == 0)
                {   // default as single ended mode
                    for (i = 0; i < gIO.module.aiCh; i++) cboChType[i].Enabled = true;
                    if (needUpdate) for (i = 0; i < gIO.module.aiCh; i++) GetChTypeCode((short)i);
                }
                else
                {
                    if (hardWareConfig)
                    {
                        bool hit = false;
                        for (i = 0; i < gIO.module.aiCh; i++)
                        {
                            cboChType[i].Enabled = false;
                            // In hardware mode the code is forced locally rather than read from
                            // the module, and the matching combo entry is selected. If the list
                            // has no entry for hardType, an error box names the code.
                            channelTypeCode[i] = (byte)hardType;
                            for (int j = 0; j < cboChType[i].Items.Count; j++)
                            {
                                String str = (String)cboChType[i].Items[j];

                                if (System.Convert.ToByte(str.Substring(1, 2), 16) == hardType)
                                {
                                    cboChType[i].SelectedIndex = j;
                                    hit = true;
                                }
                            }
                            if (!hit)
                                MessageBox.Show(gIO.module.ID + "has not channel type " + String.Format("{0:X2}h", hardType), "Error");
                        }
                    }
                    else
                    {   // software config mode                        
                        for (i = 0; i < gIO.module.aiCh; i++) cboChType[i].Enabled = true;
                        if (needUpdate) for (i = 0; i < gIO.module.aiCh; i++) GetChTypeCode((short)i);
                    }
                }
            }
            else
            {
                if (hardWareConfig)
                {
                    bool hit = false;
                    for (i = 0; i < gIO.module.aiCh; i++)
                    {
                        cboChType[i].Enabled = false;
                        channelTypeCode[i] = (byte)hardType;
                        for (int j = 0; j < cboChType[i].Items.Count; j++)
                        {
                            String str = (String)cboChType[i].Items[j];

                            if (System.Convert.ToByte(str.Substring(1, 2), 16) == hardType)
                            {
                                cboChType[i].SelectedIndex = j;
                                hit = true;
                            }
                        }
                        if (!hit)
                            MessageBox.Show(gIO.module.ID + "has not channel type " + String.Format("{0:X2}h", hardType), "Error");
                    }
                }
                else
                {   // software config mode                        
                    for (i = 0; i < gIO.module.aiCh; i++) cboChType[i].Enabled = true;
                    if (needUpdate) for (i = 0; i < gIO.module.aiCh; i++) GetChTypeCode((short)i);
                }
            }
            return true;
        }

        /// <summary>
        /// As per selected channel-enable the enable 
        /// And reflenish status again
        /// </summary>
        private void OnCHStatusChanged(object sender, System.EventArgs e)
        {
            // Builds the enable mask from the checkboxes; e.g. channels 0, 2 and 3 checked give 1
            // + 4 + 8 = 13. It then writes the mask and reads it back so the checkboxes show what
            // the module accepted.
            uint statusMask = 0;

            if (actived)
            {
                for (int i = 0; i < gIO.module.aiCh; i++)
                {
                    // Mask the relevant channel as per selected enabled   
                    if (chSelected[i].Checked) statusMask += (uint)(1 << i);
                }

                SetChannelStatus(statusMask);
                GetChannelStatus();
            }
        }

        /// <summary>
        /// Writes the enable mask and returns the protocol result. Exceptions are reported through
        /// EventCenter rather than thrown.
        /// </summary>
        private short SetChannelStatus(uint status)
        {
            short err = 0;
            CmdDebug _cmd = new CmdDebug("SetChannelStatus");
            // Set relative Channel Status
            try
            {               
                err = Protocol.SetChannelStatus(gIO,ref _cmd,status);
                // Blocks the calling thread for 500 ms after the write when moduleType is not -1,
                // before the caller reads the status back.
                if (gIO.module.moduleType != -1) Thread.Sleep(500);
            }
            catch (Exception ex)
            {
                EventCenter.Raise(ex.Message,"Exception at SetChannelStatus");
            }
            return err;
        }

        /// <summary>
        /// Reads the enable mask, stores it in channelStatus, and splits it into 0/1 flags per
        /// channel for channelEnableBit and the checkboxes.
        /// </summary>
        private short GetChannelStatus()
	    {
            short err = 0;
            uint status = 0;
            byte[] bitStatus = new byte [gIO.module.aiCh];
            CmdDebug _cmd = new CmdDebug("GetChannelStatus");
		    // Get Relative Channel Status
		
		    try
		    {
                // Cleared while Checked is set below, because each change raises
                // OnCHStatusChanged, which would otherwise write the mask again.
                actived = false;
			    err = Protocol.GetChannelStatus(gIO,ref _cmd,ref status);
	            if (err == 0)
		        {
			        channelStatus = status;
			        Protocol.toBinary(channelStatus, gIO.module.aiCh, bitStatus);
			
			        for (short i = 0; i < gIO.module.aiCh; i++) 
			        {
				        channelEnableBit[i] = bitStatus[i];
                        if (bitStatus[i] == 1) chSelected [i].Checked = true;
                        else chSelected [i].Checked = false; 
			        }
		        }

                actived = true;			
	        }
            catch (Exception ex)
            {
                EventCenter.Raise(ex.Message, "Exception at GetChannelStatus");
            }
		    return err;
        }

        /// <summary>
        /// Set 87K in 7011 or 7018 hardware A/D Channel 
        /// Suppose Channel Type Code
        /// </summary>
        /// <param name="sender">the combobox argument of sender</param>
        /// <param name="e">event passing parameter</param>
        private void OnCHTypeCodeChanged(object sender, System.EventArgs e)
        {
            CmdDebug _cmd = new CmdDebug("");
            short no = 0;
            short err = 0;
            byte tcode;

            if (!hardWareConfig)
            {
                // Tag holds the channel index set in InitAI.
                no = Int16.Parse(((ComboBox)sender).Tag.ToString());

                err = 0;

                try
                {
                    if (actived)
                    {
                        // When channel 0 changes and "Set As CH0" is checked, channel 0's code is
                        // written to every channel, each followed by a read-back. GetChTypeCode
                        // clears actived while it selects entries, so those selections do not
                        // re-enter this handler.
                        if ((no == 0) && ckAsCh0.Checked)
                        {
                            // The code is taken from the "[hh]" prefix of the combo text and
                            // parsed as hexadecimal.
                            tcode = System.Convert.ToByte(cboChType[0].Text.Substring(1, 2), 16);
                            for (no = 0; no < gIO.module.aiCh; no++)
                            {
                                _cmd = new CmdDebug("SetChTypeCode_" + no.ToString());
                                err = Protocol.SetChTypeCode(gIO, ref _cmd, no, tcode);
                                if (err == 0)
                                {
                                    GetChTypeCode(no);
                                }
                            }
                        }
                        else
                        {
                            tcode = System.Convert.ToByte(cboChType[no].Text.Substring(1, 2), 16);

                            _cmd = new CmdDebug("SetChTypeCode_" + no.ToString());
                            err = Protocol.SetChTypeCode(gIO, ref _cmd, no, tcode);
                            if (err == 0)
                            {
                                GetChTypeCode(no);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The report includes the last command and reply held by _cmd, which is the
                    // one for the channel that failed.
                    EventCenter.Raise(ex.Message, "Exception at SetChTypeCode cmd=" + _cmd.cmd + "rec=" + _cmd.rec);
                }
            }
        }

        /// <summary>
        /// Rebuilds the type lists and arrays for single-ended or differential input, updates the
        /// enable mask, then sets which rows are editable and re-reads their codes.
        /// </summary>
        public void UpdateUI(bool isSingleEnded, byte[] supportTypeCode)
        {
            short channel = 10;
            short slotCount = 10;

            if (ifMultiTypeCode) InitChTypeCode(supportTypeCode);
            channel = 10;
            slotCount = 10;
            // 17Z modules use 20 slots, all others 16; the cached value arrays are reallocated to
            // that size.
            if (gIO.module.ID.IndexOf("17Z") >= 0) slotCount = 20;
            else slotCount = 16;
            hArray = new short[slotCount];
            fArray = new float[slotCount];

            if (isSingleEnded)
            {
                uint statusMask = channelStatus;
                // In single-ended mode the upper half is forced on. With slotCount = 16, channel = 8, and
                // bits 8 up to aiCh - 1 are ORed into the current status.
                channel = (short)(slotCount / 2);
                for (short j = channel; j < gIO.module.aiCh; j++) statusMask = statusMask | (uint)(1 << j);
                SetChannelStatus(statusMask);
            }
            else channel = gIO.module.aiCh;
            GetChannelStatus(); 
            // GET Individual Channel Type Code

            for (short j = 0; j < slotCount; j++)
            {
                if (j < channel)
                {
                    chSelected[j].Enabled = isSingleEnded;
                    cboChType[j].Enabled = isSingleEnded;
                    if (isSingleEnded)
                        GetChTypeCode(j);
                }
                else GetChTypeCode(j);
            }
        }

        /// <summary>
        ///  Get 87K AI Aggregation Channel Type Code
        /// </summary>
        public short GetChTypeCode(short chIndex)
        {
            // Starts as -1, so a thrown exception returns -1 unless the protocol call already
            // returned a value.
            short err = -1;
            bool hit = false;
            byte tc = 0;

            try
            {
                // Cleared so that selecting the matching combo entry does not raise a set command
                // through OnCHTypeCodeChanged.
                actived = false;
                CmdDebug _cmd = new CmdDebug("GetChTypeCode_" + chIndex.ToString());
                err = Protocol.GetChTypeCode(gIO,ref _cmd,chIndex,ref tc);
                if (err == 0)
                {
                    this.channelTypeCode[chIndex] = tc;
                    // Selects the first entry whose "[hh]" prefix equals the returned code. If
                    // none matches, an error box shows the code in hex and the combo keeps its
                    // previous selection.
                    for (int i = 0; i < cboChType[chIndex].Items.Count; i++)
                    {
                        String str = (String)cboChType[chIndex].Items[i];

                        if (System.Convert.ToByte(str.Substring(1, 2), 16) == tc)
                        {
                            cboChType[chIndex].SelectedIndex = i;
                            hit = true;
                            break;
                        }
                    }
                    if (!hit)
                        MessageBox.Show(gIO.module.ID + "has not channel type " + String.Format("{0:X2}h", tc), "Error");
                }
                actived = true;
            }
            catch (Exception ex)
            {
                EventCenter.Raise(ex.Message, "Exception at GetChTypeCode");
            }
            return (err);
        }

        // 7016 used the sample mode
        private void cboSampleRate_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The combo has two roles. For 87016 its index is written as the sample configuration
            // and read back. For other 7016 modules, index 0 selects single-channel mode on
            // channel 0 and index 1 selects dual channel (mode 2), after which the mode is re-read
            // and the radios or captions are switched.
            short err = -1;
            string module = gIO.module.ID;
            CmdDebug _cmd;

            if (actived)
            {
                if (module.IndexOf("87016") >= 0)
                {   //87016 used Sample Config , not support Sample Config mode.

                    _cmd = new CmdDebug("SetSampleRate");
                    err = AIProtocol.SetSampleConfig_AI(gIO,ref _cmd,(byte)cboSampleRate.SelectedIndex);
                    GetAISampleRate();
                }
                else
                {
                    _cmd = new CmdDebug("Set7016ChannelSelect");
                    if (cboSampleRate.SelectedIndex == 0)
                    {
                        // These local chMode values are replaced by whatever GetChSelectMode reads
                        // back when that read succeeds.
                        chMode = 0;
                        err = AIProtocol.Set7016ChannelSelect(gIO,ref _cmd,0);
                    }
                    else
                    { // 2-channel (By Switch)
                        chMode = 2;
                        _cmd = new CmdDebug("Set7016DualChannel");
                        err = AIProtocol.Set7016DualChannel(gIO,ref _cmd);
                    }

                    // 7016 used the channel mode
                    err = GetChSelectMode();

                    if (err == 0) Change7016ChSel(chMode);
                }
            }
        }

        /// <summary>
        /// Reads the 7016 select mode into chMode and maps it to enable bits: 0 enables channel 0
        /// only, 1 channel 1 only, 2 both. Any other value is stored but leaves the bits as they
        /// were.
        /// </summary>
        private short GetChSelectMode()
        {
            short err = 0;
            short mode = 0;

            CmdDebug _cmd = new CmdDebug("Get7016ChannelSelect");

            err = AIProtocol.Get7016ChannelSelect(gIO,ref _cmd,ref mode);

            if (err == 0)
            {
                this.chMode = mode;

                switch (mode)
                {
                    case 0:
                        channelEnableBit[0] = 1;
                        channelEnableBit[1] = 0;
                        break;
                    case 1:
                        channelEnableBit[0] = 0;
                        channelEnableBit[1] = 1;
                        break;
                    case 2:
                        channelEnableBit[0] = 1;
                        channelEnableBit[1] = 1;
                        break;
                }
            }
            return err;
        }


        /// <summary>
        /// Modes 0 and 1 show the radios, check the matching one and select combo index 0. Mode 2
        /// shows plain captions and selects index 1 ("2-Channel"). Any other mode changes nothing.
        /// </summary>
        private void Change7016ChSel(int mode)
        {
            switch (mode)
            {
                case 0:
                    lbCH[0].Visible = false;
                    lbCH[1].Visible = false;
                    rdoCh[0].Visible = true;
                    rdoCh[1].Visible = true;
                    rdoCh[0].Checked = true;
                    cboSampleRate.SelectedIndex = 0;
                    break;

                case 1:
                    lbCH[0].Visible = false;
                    lbCH[1].Visible = false;
                    rdoCh[0].Visible = true;
                    rdoCh[1].Visible = true;
                    rdoCh[1].Checked = true;
                    cboSampleRate.SelectedIndex = 0;
                    break;

                case 2:
                    lbCH[0].Visible = true;
                    lbCH[1].Visible = true;
                    rdoCh[0].Visible = false;
                    rdoCh[1].Visible = false;
                    cboSampleRate.SelectedIndex = 1;
                    break;
            }
        }

        /// <summary>
        /// Only for 87016: the byte returned by the module is used directly as the combo index, so
        /// it must be within the combo's item count.
        /// </summary>
        private void GetAISampleRate()
        {
            short err = -1;
            byte smpRate = 0;
            string module = gIO.module.ID;

            try
            {
                if (module.IndexOf("87016") >= 0)
                {
                    CmdDebug _cmd = new CmdDebug("GetSampleRate");

                    err = AIProtocol.GetSampleConfig_AI(gIO,ref _cmd,ref smpRate);
                    if (err == 0)
                        cboSampleRate.SelectedIndex = smpRate;
                }
            }
            catch (Exception ex)
            {
                EventCenter.Raise(ex.Message, "Exception at Set Sample Rate");
            }
        }
#endregion

        /// <summary>
        /// Get 87K AI Aggregation Channel Status
        /// </summary>
        /// <param name="fArr">Aggregation CH Disply</param>
        /// <param name="hArr">Every A/D Channel Value</param>
        /// <param name="bitArr">Update 87K channel Status</param>
        /// <param name="format">87K A/D data disply format</param>
        public void GetAIStatus(float [] fArr, short[] hArr, byte[] bitArr, ref short format)
        {
            // Copies the values cached by the last UpdateAI. Each array passed must hold at least
            // aiCh entries, and format receives the low two bits of gIO.FF, the same data-format
            // value UpdateAI uses.
            for (int i = 0; i < gIO.module.aiCh; i++)
            {
                fArr[i] = this.fArray[i];
                hArr[i] = this.hArray[i];
                bitArr[i] = this.channelEnableBit[i];
            }
            format = (short)(gIO.FF & 0x03);
        }

        /// <summary>
        /// Reads each enabled channel, caches its raw and float values, and writes formatted text
        /// into its label. It returns the type codes in use.
        /// </summary>
        public byte[] UpdateAI()
        {
            short err = 0;
            CmdDebug _cmd = new CmdDebug("ReadAI");
            float fv = 0;
            short hx = 0;
            byte[] typeCodes;
            byte FF;
            short i;
            byte TT;

            // In multi-type mode the array returned is channelTypeCode itself, not a copy;
            // otherwise it is a one-element array holding gIO.TT.
            if (ifMultiTypeCode)
                typeCodes = new byte[gIO.module.aiCh];
            else
                typeCodes = new byte[1];

            FF = (byte)(gIO.FF & 0x03);

            if (ifMultiTypeCode)
                typeCodes = channelTypeCode;
            else
                typeCodes[0] = (byte)gIO.TT;

            for (i = 0; i < gIO.module.aiCh; i++)
            {
                // Each channel uses its own code in multi-type mode, and the module-wide gIO.TT
                // otherwise.
                TT = (byte)gIO.TT;
                if (ifMultiTypeCode)
                    TT = channelTypeCode[i];

                if (channelEnableBit[i] == 1)
                {
                    // A plain 7016 (not 87016) that is not in dual mode and uses Traditional_DCON
                    // is read with channel -1 instead of i.
                    if ((this.ID.IndexOf("7016") >= 0) && (ID != "87016") && (chMode != 2) && this.gIO.useProtocol == COMM_PROTOCOL.Traditional_DCON)
                    {  // 7016 used the default protocol
                        err = AIProtocol.ReadAI(gIO, ref _cmd, -1, FF, TT, ref fv, ref hx);
                    }
                    else
                        err = AIProtocol.ReadAI(gIO, ref _cmd, i, FF, TT, ref fv, ref hx);

                    // Cached even when the read fails, so GetAIStatus returns whatever the
                    // protocol call left in hx and fv.
                    this.hArray[i] = hx;
                    this.fArray[i] = fv;

                    if (err == 0)
                    {
                        // Data format 2 shows the hex value followed by the float in brackets. A
                        // "+" is added for non-negative values, and types 4, 5, 9, 10 and 0x1D use
                        // different Float2Str arguments from the rest.
                        if (FF == 2)
                        {
                            if (fv >= 0)
                            {
                                if ((TT == 4) || (TT == 5) || (TT == 9) || (TT == 10) || (TT == 0x1D))
                                    lbAI[i].Text = string.Format("{0:X4}", hx) + " [+" + Utility.Float2Str(fv, 2, 4) + "]";
                                else
                                    lbAI[i].Text = string.Format("{0:X4}", hx) + " [+" + Utility.Float2Str(fv, 3, 3) + "]";
                            }
                            else
                            {
                                if ((TT == 4) || (TT == 5) || (TT == 9) || (TT == 10) || (TT == 0x1D))
                                    lbAI[i].Text = string.Format("{0:X4}", hx) + " [" + Utility.Float2Str(fv, 2, 4) + "]";
                                else
                                    lbAI[i].Text = string.Format("{0:X4}", hx) + " [" + Utility.Float2Str(fv, 3, 3) + "]";
                            }
                        }
                        else
                        {
                            if (fv >= 0)
                            {
                                // With useProtocol of 1 or more, fv is printed as five digits and
                                // then divided by Var.gMEnginSize[TT]. For example, fv = 123 with
                                // a divisor of 100 gives "00123 [+" plus Float2Str of 1.23 and
                                // "]".
                                if (gIO.useProtocol >= 1)
                                {
                                    if ((TT == 4) || (TT == 5) || (TT == 9) || (TT == 10))
                                        lbAI[i].Text = string.Format("{0:00000} [+{1}]", fv, Utility.Float2Str(fv / Var.gMEnginSize[TT], 2, 4));
                                    else
                                        lbAI[i].Text = string.Format("{0:00000} [+{1}]", fv, Utility.Float2Str(fv / Var.gMEnginSize[TT], 3, 3));
                                }
                                else
                                {
                                    if ((TT == 4) || (TT == 5) || (TT == 9) || (TT == 10))
                                        lbAI[i].Text = string.Format("+{0}", Utility.Float2Str(fv, 2, 4));
                                    else
                                        lbAI[i].Text = string.Format("+{0}", Utility.Float2Str(fv, 3, 3));
                                }
                            }
                            else
                            {
                                if (gIO.useProtocol >= 1)
                                {
                                    if ((TT == 4) || (TT == 5) || (TT == 9) || (TT == 10))
                                        lbAI[i].Text = string.Format("{0:00000} [{1}]", fv, Utility.Float2Str(fv / Var.gMEnginSize[TT], 2, 4));
                                    else
                                        lbAI[i].Text = string.Format("{0:00000} [{1}]", fv, Utility.Float2Str(fv / Var.gMEnginSize[TT], 3, 3));
                                }
                                else
                                {
                                    if ((TT == 4) || (TT == 5) || (TT == 9) || (TT == 10))
                                        lbAI[i].Text = string.Format("{0}", Utility.Float2Str(fv, 2, 4));
                                    else
                                        lbAI[i].Text = string.Format("{0}", Utility.Float2Str(fv, 3, 3));
                                }
                            }
                        }
                    }
                    else
                    {
                        // Under-range and over-range errors get a tag after the value. Any other
                        // error leaves the label showing its previous text.
                        if (err == (short)ErrorCode.UnderInputRange)
                        {
                            if (FF == 2)
                            {       // UnderRange
                                // Default the Hex and Engineer value
                                lbAI[i].Text = string.Format("{0:X4}", hx) + " [UnderRange]";
                            }
                            else
                            {
                                lbAI[i].Text = Utility.Float2Str(fv, 3, 2) + " [UnderRange]";
                            }
                        }
                        else if (err == (short)ErrorCode.ExceedInputRange)
                        {
                            if (FF == 2)
                            {       // ExceedRange
                                // Default the Hex and Engineer value
                                lbAI[i].Text = string.Format("{0:X4}", hx) + " [ExceedRange]";
                            }
                            else
                            {
                                lbAI[i].Text = Utility.Float2Str(fv, 3, 2) + " [ExceedRange]";
                            }
                        }
                    }
                }
                else
                {
                    // Disabled channels show an empty label.
                    this.lbAI[i].Text = "";
                }
        }// end of every up

            return typeCodes;
        }

#region 87K 7018Z 7018Z18/19 relative CJC function

        /// <summary>
        /// Adds 0.1 to the shown offset, capped at 40; e.g. 39.95 becomes 40.05 and is capped to
        /// 40. It writes the value and, on success, reads it back so the text box shows what the
        /// module holds.
        /// </summary>
        private void upEvent(object sender, System.EventArgs e)
        {
            short err = 0;
            float cjcf = 0;

            short Chindex = Int16.Parse(((Button)sender).Tag.ToString());

            cjcf = Utility.Str2Float(txtCHCJC[Chindex].Text);

            cjcf = cjcf + 0.1f;
            if (cjcf >= 40)
                cjcf = 40;

            err = SetChCJCOffset(Chindex, cjcf);
            if (err == 0) err = GetChCJCOffset(Chindex);
        }

        /// <summary>
        /// Subtracts 0.1 from the shown offset, limited at -40, then writes it and reads it back
        /// the same way as upEvent.
        /// </summary>
        private void downEvent(object sender, System.EventArgs e)
        {
            float cjcf = 0;
            short err = 0;

            short Chindex = Int16.Parse(((Button)sender).Tag.ToString());

            cjcf = Utility.Str2Float(txtCHCJC[Chindex].Text);

            cjcf = cjcf - 0.1f;
            if (cjcf < -40)
                cjcf = -40;

            err = SetChCJCOffset(Chindex, cjcf);
            if (err == 0) err = GetChCJCOffset(Chindex);
        }

        /// <summary>
        /// Converts the offset to a scaled integer by module family. IDs containing "18" are
        /// checked first; with neither "18" nor "19" no command is sent and 0 is returned.
        /// </summary>
        public short SetChCJCOffset(short chIndex, float cjcOffset)
        {
            short err = 0;
            CmdDebug _cmd = new CmdDebug("SetChCJC");
            {
                string module = gIO.module.ID;

                // For "18" the value is moved 0.05 away from zero, scaled, and truncated toward
                // zero by the short cast. Scale 10: 1.26 gives 1.31 * 10 = 13.1, sent as 13, and
                // -1.26 gives -13. Scale 110 (useProtocol of 2 or more): 1.2 gives 1.25 * 110 =
                // 137.5, sent as 137.
                if (module.IndexOf("18") >= 0)
                {
                    if (this.gIO.useProtocol >= 2)
                    {
                        if (cjcOffset > 0)
                            err = AIProtocol.SetCJCOffset(gIO, ref _cmd, chIndex, (short)((cjcOffset + 0.05) * 110));
                        else
                            err = AIProtocol.SetCJCOffset(gIO, ref _cmd, chIndex, (short)((cjcOffset - 0.05) * 110));
                    }
                    else
                    {
                        if (cjcOffset > 0)
                            err = AIProtocol.SetCJCOffset(gIO, ref _cmd, chIndex, (short)((cjcOffset + 0.05) * 10));
                        else
                            err = AIProtocol.SetCJCOffset(gIO, ref _cmd, chIndex, (short)((cjcOffset - 0.05) * 10));
                    }

                }
                else if (module.IndexOf("19") >= 0)
                {
                    // For "19" both branches scale by 100 and truncate without the 0.05
                    // adjustment; e.g. 1.239 is sent as 123.
                    if (cjcOffset > 0)
                        err = AIProtocol.SetCJCOffset(gIO, ref _cmd, chIndex, (short)(cjcOffset * 100));
                    else
                        err = AIProtocol.SetCJCOffset(gIO, ref _cmd, chIndex, (short)(cjcOffset * 100));
                }
            }
            return err;
        }

        /// <summary>
        /// Updata As Per Multi-type labe and Default Channel-Type
        /// information
        /// </summary>
        public void UpdateCHCJCEnable(bool isMultiType, byte[] channelType)
        {
            // Requires the CJC button arrays, which exist only when hasCJC is set. For an 87K
            // module with auto configuration while online, every button is disabled and the method
            // returns.
            if (gIO.module.ru87K && gIO.module.autoConfig && !gIO.isOffline)
            {
                // if 87K series and Support New Protocol
                // Diable CJC-calibration
                for (int i = 0; i < AICh; i++)
                {
                    this.upCJC[i].Enabled = false;
                    this.downCJC[i].Enabled = false;
                }
                return; 
            }

            // A channel's buttons are enabled only when its type code is between 0x0E and 0x19
            // inclusive. In single-type mode channelType[0] decides for all channels.
            if (isMultiType)
            {
                for (int i = 0; i < AICh; i++)
                {
                    if ((channelType[i] >= 0x0E) && (channelType[i] <= 0x19))
                    {
                        this.upCJC[i].Enabled = true;
                        this.downCJC[i].Enabled = true;
                    }
                    else
                    {
                        this.upCJC[i].Enabled = false;
                        this.downCJC[i].Enabled = false;
                    }
                }
            }
            else
            {
                for (int i = 0; i < AICh; i++)
                {
                    if ((channelType[0] >= 0x0E) && (channelType[0] <= 0x19))
                    {
                        this.upCJC[i].Enabled = true;
                        this.downCJC[i].Enabled = true;
                    }
                    else
                    {
                        this.upCJC[i].Enabled = false;
                        this.downCJC[i].Enabled = false;
                    }
                }
            }
        }

        /// <summary>
        /// Get 87K single A/D channel cjc setting offset
        /// </summary>
        /// <param name="chIndex">A/D channel no</param>
        /// <returns>Ok.Fail</returns>
        public short GetChCJCOffset(short chIndex)
        {
            // Reads one channel's offset and writes Float2Str(cjcf, 1, 2) into its text box.
            // upEvent and downEvent parse that text back as the starting value, and a failed read
            // leaves the text unchanged.
            short err = 0;
            float cjcf = 0;
            String module = gIO.module.ID;
            CmdDebug _cmd = new CmdDebug("GetChCJC");
            try
            {
                err = AIProtocol.GetCJCOffset(gIO, ref _cmd,chIndex, ref cjcf);
                if (err == 0) this.txtCHCJC[chIndex].Text = Utility.Float2Str(cjcf,1,2);
            }
            catch (Exception ex)
            {
                EventCenter.Raise(ex.Message, "Exception at GetChCJCOffset");
            }                 
            return err;
        }
    
#endregion

        /// <summary>
        /// Get Firmware Version
        /// </summary>
        public int Firmware
        {
            get
            {
                // Converts the module's firmware field to an integer; the 7016 layout compares it
                // with 0xB103.
                return Utility.ToFirmware(gIO.module.Firmware);
            }
        }

        /// <summary>
        /// Get Module ID
        /// </summary>
        public string ID       
        {
            get
            {
                // Reads the live module ID. InitAI and UpdateAI compare it both exactly and by
                // substring.
                return gIO.module.ID;               
            }

        }

        /// <summary>
        /// Total Module DOCh No
        /// </summary>
        public short DOCh
        {
            get
            {
                // Pass-through of the module's digital-output count; nothing in this control uses
                // it.
                return gIO.module.doCh;
            }
        }

        /// <summary>
        /// Total Module DICh No
        /// </summary>
        public short DICh
        {
            get
            {
                // Pass-through of the module's digital-input count; nothing in this control uses
                // it.
                return gIO.module.diCh;
            }
        }


        /// <summary>
        /// Total Module AICh No
        /// </summary>
        public short AICh
        {
            get
            {
                // Pass-through of the module's analog-input count. This can differ from the row
                // count InitAI built for 17Z and 17D modules.
                return gIO.module.aiCh;
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Releases the designer container; the dynamic controls are children in Controls and
            // are disposed by the base class.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the three fixed controls. The rate combo is preloaded with "2Hz" and "10Hz",
        /// which InitAI clears for non-87016 7016 modules. Only the rate combo gets a handler here;
        /// "Set As CH0" is just read by OnCHTypeCodeChanged.
        /// </summary>
        private void InitializeComponent()
        {
            this.lbSampleRate = new System.Windows.Forms.Label();
            this.cboSampleRate = new System.Windows.Forms.ComboBox();
            this.ckAsCh0 = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // lbSampleRate
            // 
            this.lbSampleRate.Location = new System.Drawing.Point(16, 12);
            this.lbSampleRate.Name = "lbSampleRate";
            this.lbSampleRate.Size = new System.Drawing.Size(88, 16);
            this.lbSampleRate.Text = "Sample Rate";
            this.lbSampleRate.Visible = false;
            // 
            // cboSampleRate
            // 
            this.cboSampleRate.Items.Add("2Hz");
            this.cboSampleRate.Items.Add("10Hz");
            this.cboSampleRate.Location = new System.Drawing.Point(123, 5);
            this.cboSampleRate.Name = "cboSampleRate";
            this.cboSampleRate.Size = new System.Drawing.Size(158, 23);
            this.cboSampleRate.TabIndex = 95;
            this.cboSampleRate.Visible = false;
            this.cboSampleRate.SelectedIndexChanged += new System.EventHandler(this.cboSampleRate_SelectedIndexChanged);
            // 
            // ckAsCh0
            // 
            this.ckAsCh0.Location = new System.Drawing.Point(16, 300);
            this.ckAsCh0.Name = "ckAsCh0";
            this.ckAsCh0.Size = new System.Drawing.Size(213, 20);
            this.ckAsCh0.TabIndex = 96;
            this.ckAsCh0.Text = "Set As CH0";
            // 
            // AICtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.ckAsCh0);
            this.Controls.Add(this.lbSampleRate);
            this.Controls.Add(this.cboSampleRate);
            this.Name = "AICtrl";
            this.Size = new System.Drawing.Size(599, 336);
            this.ResumeLayout(false);
        }
    }
}
