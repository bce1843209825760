/*
 * Draws a column of dip switch knobs and a rotary switch image for one I/O module, then moves them
 * to match the switches read from the device. The constructor sets up the layout from the module
 * ID. It decides which side means ON, shows the rotary picture only for some IDs, and builds one
 * bar, knob and index label per switch, stacked upward from the ON label. UpdateDipSwich reads the
 * switches through Protocol, puts each knob at ONPos or OFFPos, and picks one of the 16 rotary
 * images. It passes derived settings back through its ref parameters. For IDs outside the
 * LC/SC/PIR130 group it also works out a data format and a type code (through ZBTypeCodeConvert),
 * and raises needUpdate when these change between reads.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection; // Add for Assemble version information


namespace LANNOTRA
{
	/// <summary>
	/// Shows the dip switch and rotary switch settings of a module.
	/// </summary>
	public class dipSwCtrl : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.Label lbDipTitle;
		private System.Windows.Forms.Label lbON;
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
        /// Set from the constructor's ifOffline argument.
        /// </summary>
        private bool OffLineFlag = false;
        private bool actived = false;
        /// <summary>
        /// True for every module ID except ZT-2060, ZT-2052, LC101, LC131 and LC221. When true, the
        /// ON label sits at the left and a knob at the bar's left end means ON.
        /// </summary>
        private bool leftSide = false;               
		/// <summary>
		/// ONPos and OFFPos are the knob x positions for the two states. Every bar has Left 10, so
		/// each loop pass in the constructor sets the same values.
		/// </summary>
		private int ONPos = 0;
		private int OFFPos = 0;
		/// <summary>
		/// Number of switches drawn and the length of the three label arrays. Several update paths
		/// read dipArr up to index dipCount + 3.
		/// </summary>
		private int dipCount = 0;
        /// <summary>
        /// The pre fields hold the last hardware bit, data format and type code, so the next read
        /// on the non-LC path can spot a change.
        /// </summary>
        private bool preHardwareBit = false;
        private int preDataformat = 0;
        private int preTypeCode = 0;
        /// <summary>
        /// Makes the first successful non-LC read report needUpdate as true, whatever the values
        /// are.
        /// </summary>
        private bool firstUpdate = true;
        /// <summary>
        /// Holds 16 rotary images, indices 0 to 15. An index of 16 or more throws.
        /// </summary>
        private System.Windows.Forms.ImageList imgList;
        private System.Windows.Forms.PictureBox pRotary;

		/// <summary>
		/// The module whose ID picks the layout, the read call and the bit mapping.
		/// </summary>
		private CIO gIO;
        // GUI
        private System.Windows.Forms.Label[] lbBar;
        /// <summary>
        /// lbBar, lbSwitch and lbIndex run in parallel: entry i is switch i, and i = 0 is the
        /// lowest bar.
        /// </summary>
        private System.Windows.Forms.Label[] lbSwitch;
        private System.Windows.Forms.Label[] lbIndex;
        private System.ComponentModel.IContainer components = null;

        #region Public Functions
        /// <summary>
        /// Constructor : creates the dip switch display for the given module
        /// </summary>
        public dipSwCtrl(CIO io, bool ifOffline, int height, int dipCnt, System.Drawing.Color bColor)
		{
			// Get assembly version information
			System.Reflection.Assembly ExecutingAsm = Assembly.GetExecutingAssembly();
			// The assembly name and version are read before InitializeComponent, so they do not
			// depend on the child controls.
			AssemblyName AsmName = ExecutingAsm.GetName();		
			assemName = AsmName.Name;
			assemVer = AsmName.Version.ToString();
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
            gIO = io;
            OffLineFlag = ifOffline;
			dipCount = dipCnt;
			// The ON label goes 23 px above the bottom edge, which is its 18 px height plus a
			// margin.
			this.Height = height;
            if((io.module.ID == "ZT-2060") || (io.module.ID == "ZT-2052") || (gIO.module.ID == "LC101") || (gIO.module.ID == "LC131") || (gIO.module.ID == "LC221")) leftSide = false;
            else leftSide = true;
			// On the left side the ON label sits at x 0. Otherwise it is right-aligned with a 2 px
			// gap.
			if(leftSide) lbON.Location = new Point(0, height-23);
			else lbON.Location = new Point(this.Width - lbON.Width - 2, height-23);


            if (gIO.module.ID == "LC104" || gIO.module.ID == "LC101" || gIO.module.ID == "LC131" || gIO.module.ID == "LC221" || gIO.module.ID == "SC4104" || gIO.module.ID == "SC6104" || gIO.module.ID == "PIR130")
            {
                // With the 64 px picture, this puts the rotary bottom at the control's bottom. The
                // ON label then moves 22 px above the rotary. Example, height 433: lbON.Top goes
                // from 410 to 347, and pRotary.Top is 369.
                pRotary.Top = lbON.Top - pRotary.Height + 23;
                lbON.Top = pRotary.Top - 22;
                pRotary.Visible = true;
            }
            else
            {
                pRotary.Visible = false;
            }
            lbON.BackColor = bColor;
            this.BackColor = bColor;

			// creat bar
			lbBar = new System.Windows.Forms.Label[dipCnt];
			lbSwitch = new System.Windows.Forms.Label[dipCnt];
			lbIndex = new System.Windows.Forms.Label[dipCnt];
			// Vertical room between the ON label and a point 15 px below the title. With the
			// designer title height of 21 and the rotary example above, this gives 347 - 36 = 311.
			// For dipCnt 4, barOffset is 77. Integer division drops the remainder, and a dipCnt of
			// 0 throws DivideByZeroException.
			int barSpace = lbON.Top - (lbDipTitle.Top + lbDipTitle.Height + 15);
            int barOffset = barSpace / dipCnt ;
			for(int i = 0; i < dipCnt; i++)
			{
				lbIndex[i] = new System.Windows.Forms.Label();
				lbBar[i] = new System.Windows.Forms.Label();
				lbSwitch[i] = new System.Windows.Forms.Label();
				lbIndex[i].Size = new System.Drawing.Size(28, 20);
                lbIndex[i].ForeColor = System.Drawing.Color.White;
				// LC101 and LC131 number the switches from the top down, so the lowest bar shows
				// dipCnt and the top one shows 1.
				if(gIO.module.ID == "LC101" || gIO.module.ID == "LC131") lbIndex[i].Text = (dipCnt - i).ToString();
				else lbIndex[i].Text = (i + 1).ToString();
                if (gIO.module.ID == "PIR130")
                {
                    // PIR130 uses a smaller knob (8x10) and a thinner bar (18x3) than other
                    // modules.
                    lbSwitch[i].Size = new System.Drawing.Size(8, 10);
                    lbSwitch[i].BackColor = System.Drawing.Color.White;
                    lbBar[i].Size = new System.Drawing.Size(18, 3);
                    lbBar[i].BackColor = Color.White;
                }
                else
                {
                    lbSwitch[i].Size = new System.Drawing.Size(15, 18);
                    lbSwitch[i].BackColor = System.Drawing.Color.White;
                    lbBar[i].Size = new System.Drawing.Size(30, 8);
                    lbBar[i].BackColor = Color.White;
                }

                this.Controls.Add(lbIndex[i]);
				this.Controls.Add(lbBar[i]);
				this.Controls.Add(lbSwitch[i]);
				// Bar i sits (i + 1) * barOffset above the ON label. In the example the bars are
				// at 270, 193, 116 and 39.
				lbBar[i].Location = new System.Drawing.Point(10, lbON.Top - (i + 1) * barOffset);
				lbIndex[i].Location = new System.Drawing.Point(50, lbON.Top - (i + 1) * barOffset);
				if(leftSide)
				{
					// The knob starts at the ON end, 5 px above its bar, so it overlaps the bar.
					// OFFPos is the bar's far end less the knob's width.
					lbSwitch[i].Location = new System.Drawing.Point(lbBar[i].Left, lbBar[i].Top - 5);
					ONPos = lbSwitch[i].Left;
					OFFPos = lbBar[i].Left + lbBar[i].Width - lbSwitch[i].Width;
				}
				else
				{
					// Mirror of the left-side case: the knob starts at the bar's right end, which
					// is ON here, and OFF is the bar's left edge.
					lbSwitch[i].Location = new System.Drawing.Point(lbBar[i].Left + lbBar[i].Width - lbSwitch[i].Width, lbBar[i].Top - 5);
					ONPos = lbSwitch[i].Left;
					OFFPos = lbBar[i].Left;
				}
			}
		}
		#endregion Public Functions

		#region Protected, vertual
		protected override void Dispose( bool disposing )
		{
			// components is disposed only on an explicit Dispose, not from a finalizer.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion Protected, vertual

        /// <summary>
        /// If the read returns non-zero, nothing is drawn and no ref value is written. aa is never
        /// reset: each set bit adds 2 to the value the caller passed in. hardwareConfig is true
        /// when the sum is non-zero, so a non-zero aa passed in also makes it true. dipArr is
        /// filled by the read and must be long enough for the indices used by the module's path.
        /// </summary>
        public void UpdateDipSwich(byte[] dipArr, ref int aa, ref bool hardwareConfig, ref int dataformat, ref int typeCode, ref bool needUpdate)
        {
            Int16 iRet = 0;
            CmdDebug LogCmd = new CmdDebug("ReadDipSwitch");
            Int16 rotaryByte = 0;
            Int16 typeBits = 0;
            int pos = 0;
            byte imageIndex = 0;
            Int16 rotary = 0;
            Int16 aux = 0;

            // IndexOf is a substring test, so any ID that contains LC or SC anywhere takes this
            // path. Such IDs outside the branches below only perform the read.
            if (gIO.module.ID.IndexOf("LC") >= 0 ||
                gIO.module.ID.IndexOf("SC") >= 0 ||
                gIO.module.ID == "PIR130")
            {
                // On this path needUpdate, dataformat, typeCode and the stored previous values are
                // never written. On a failed read nothing changes, as on the other path.
                iRet = Protocol.ReadLCDipSW(gIO, ref LogCmd, ref rotary, ref aux, dipArr);
                if (iRet != 0)
                    return;
                if (gIO.module.ID == "LC101")
                {
                    imageIndex = (byte)rotary;
                    // rotary must be 0..15 because imgList holds 16 images; a larger index
                    // throws.
                    pRotary.Image = imgList.Images[imageIndex];
                    // The loop walks knobs 3 down to 0, and knob pos takes dipArr[3 - pos]. So
                    // dipArr[0] drives knob 3, the top bar, which is labelled 1. This path needs
                    // at least four switches.
                    pos = 3;
                    while (pos >= 0)
                    {
                        if (dipArr[3 - pos] == 1) lbSwitch[pos].Left = ONPos;
                        else lbSwitch[pos].Left = OFFPos;
                        --pos;
                    }
                    // The hardware bit is dipArr[2], which the loop above shows on knob 1.
                    if (dipArr[2] == 1) hardwareConfig = true;
                    else hardwareConfig = false;
                }
                else if (gIO.module.ID == "LC221" || gIO.module.ID == "LC131")
                {
                    // The low nibble picks the rotary image. Any set bit in the high nibble counts
                    // as one switch: it is shown on knob 1 and written back into dipArr[3].
                    // Example: rotary 0x25 gives image 5, knob 1 ON and dipArr[3] = 1.
                    int highNibble = rotary & 0xF0;
                    imageIndex = (byte)(rotary & 0x0F);
                    pRotary.Image = imgList.Images[imageIndex];
                    // The mapping here is not one to one: dipArr[0], [1] and [2] drive knobs 0, 2
                    // and 3.
                    if (dipArr[0] == 1) lbSwitch[0].Left = ONPos;
                    else lbSwitch[0].Left = OFFPos;
                    if (dipArr[1] == 1) lbSwitch[2].Left = ONPos;
                    else lbSwitch[2].Left = OFFPos;
                    if (dipArr[2] == 1) lbSwitch[3].Left = ONPos;
                    else lbSwitch[3].Left = OFFPos;
                    if (highNibble != 0)
                    {
                        dipArr[3] = 1;
                        lbSwitch[1].Left = ONPos;
                    }
                    else
                    {
                        dipArr[3] = 0;
                        lbSwitch[1].Left = OFFPos;
                    }
                    // The hardware bit comes from dipArr[5], so dipArr must hold at least six
                    // entries.
                    if (dipArr[5] == 1) hardwareConfig = true;
                    else hardwareConfig = false;
                }
                else if (gIO.module.ID == "LC104" || gIO.module.ID == "SC4104" || gIO.module.ID == "SC6104")
                {
                    // Straight mapping: dipArr[0..3] drive knobs 0..3, and dipArr[1] is also the
                    // hardware bit.
                    imageIndex = (byte)rotary;
                    pRotary.Image = imgList.Images[imageIndex];
                    pos = 0;
                    while (pos < 4)
                    {
                        if (dipArr[pos] == 1) lbSwitch[pos].Left = ONPos;
                        else lbSwitch[pos].Left = OFFPos;
                        ++pos;
                    }
                    if (dipArr[1] == 1) hardwareConfig = true;
                    else hardwareConfig = false;
                }
                else if (gIO.module.ID == "PIR130")
                {
                    // rotary is used directly as the image index, with no masking.
                    pRotary.Image = imgList.Images[rotary];
                    pos = 0;
                    while (pos < 4)
                    {
                        // Each set bit among dipArr[0..3] adds 2 to aa. The knobs then show
                        // dipArr[4] onward.
                        aa = aa + (dipArr[pos] << 1);
                        pos++;
                    }
                    if (aa == 0) hardwareConfig = false;
                    else hardwareConfig = true;
                    pos = 4;
                    while (pos < (dipCount + 4))
                    {
                        if (dipArr[pos] == 1) lbSwitch[pos - 4].Left = ONPos;
                        else lbSwitch[pos - 4].Left = OFFPos;
                        ++pos;
                    }
                }
            }
            else
            {
                iRet = Protocol.ReadDipSW(gIO, ref LogCmd, ref rotaryByte, dipArr);

                if (iRet == 0)
                {
                    // The upper nibble of rotaryByte selects the rotary image, 0..15, matching the 16
                    // images; 0x35 gives 3.
                    imageIndex = (byte)((rotaryByte & 0xF0) >> 4);
                    pRotary.Image = imgList.Images[imageIndex];
                    pos = 0;
                    // Each set bit among dipArr[0..4] adds 2 to aa. Example: bits 0,1,0,0,1 with
                    // aa passed in as 0 give aa = 4, so hardwareConfig is true.
                    while (pos < 5)
                    {
                        aa = aa + (dipArr[pos] << 1);
                        pos++;
                    }
                    if (aa == 0) hardwareConfig = false;
                    else hardwareConfig = true;

                    // When dipCount is 12, dipArr[12] is also drawn by the knob loop below, as
                    // knob 8.
                    if (dipArr[12] == 1) dataformat = 2;
                    else dataformat = 0;
                    // dipArr[13..15] form a 3-bit value with [13] as the most significant bit. For
                    // example, 1,0,1 gives 5. For any other dipCount, typeCode keeps the caller's
                    // value, which is then compared and stored below.
                    if (dipCount == 12) // need convert typeCode
                    {
                        typeBits = (Int16)((dipArr[13] << 2) + (dipArr[14] << 1) + dipArr[15]);
                        typeCode = ZBTypeCodeConvert(typeBits);
                    }
                    // Knob k shows dipArr[k + 4], so dipArr needs dipCount + 4 entries, and 16
                    // when the type bits are read.
                    pos = 4;
                    while (pos < (dipCount + 4))
                    {
                        if (dipArr[pos] == 1) lbSwitch[pos - 4].Left = ONPos;
                        else lbSwitch[pos - 4].Left = OFFPos;
                        ++pos;
                    }
                    if (firstUpdate)
                    {
                        needUpdate = true;
                        firstUpdate = false;
                    }
                    else
                    {
                        // needUpdate is set true only when one of type code, hardware bit or data
                        // format differs from the last successful read.
                        if (preTypeCode != typeCode ||
                            preHardwareBit != hardwareConfig ||
                            preDataformat != dataformat)
                        {
                            needUpdate = true;
                        }
                        else
                        {
                            needUpdate = false;
                        }
                    }
                    // The stored values are updated after the comparison, so the next read
                    // compares against this one.
                    preDataformat = dataformat;
                    preHardwareBit = hardwareConfig;
                    preTypeCode = typeCode;
                }
            }
        }

        /// <summary>
        /// Maps the 3-bit switch value, 0 to 7, to a type code for the module ID. An unlisted ID,
        /// or a value outside 0 to 7 in the tables, gives 0. Example: ZT-2015 with 3 gives 128.
        /// </summary>
        private byte ZBTypeCodeConvert(int dipVal)
        {
            byte typeCode = 0;
            switch (gIO.module.ID)
            {
                // The Z2026/ZT-2026 and Z2017/ZT-2017 tables are the same.
                case "Z2026":
                case "ZT-2026":
                    switch (dipVal)
                    {
                        case 0:
                            typeCode = 8;
                            break;
                        case 1:
                            typeCode = 9;
                            break;
                        case 2:
                            typeCode = 10;
                            break;
                        case 3:
                            typeCode = 11;
                            break;
                        case 4:
                            typeCode = 12;
                            break;
                        case 5:
                            typeCode = 13;
                            break;
                        case 6:
                            typeCode = 7;
                            break;
                        case 7:
                            typeCode = 26;
                            break;
                    }
                    break;
                case "Z2017":
                case "ZT-2017":
                    switch (dipVal)
                    {
                        case 0:
                            typeCode = 8;
                            break;
                        case 1:
                            typeCode = 9;
                            break;
                        case 2:
                            typeCode = 10;
                            break;
                        case 3:
                            typeCode = 11;
                            break;
                        case 4:
                            typeCode = 12;
                            break;
                        case 5:
                            typeCode = 13;
                            break;
                        case 6:
                            typeCode = 7;
                            break;
                        case 7:
                            typeCode = 26;
                            break;
                    }
                    break;
                case "ZT-2017C":
                case "Z2017C":
                    // Values 0 to 5 all map to 13. Only 6 and 7 differ.
                    switch (dipVal)
                    {
                        case 0:
                            typeCode = 13;
                            break;
                        case 1:
                            typeCode = 13;
                            break;
                        case 2:
                            typeCode = 13;
                            break;
                        case 3:
                            typeCode = 13;
                            break;
                        case 4:
                            typeCode = 13;
                            break;
                        case 5:
                            typeCode = 13;
                            break;
                        case 6:
                            typeCode = 7;
                            break;
                        case 7:
                            typeCode = 26;
                            break;
                    }
                    break;
                case "Z2018":
                case "ZT-2018":
                    // Passed through unchanged, cut to a byte.
                    typeCode = (byte)dipVal;
                    break;
                case "Z2015":
                case "ZT-2015":
                    switch (dipVal)
                    {
                        case 0:
                            typeCode = 32;
                            break;
                        case 1:
                            typeCode = 40;
                            break;
                        case 2:
                            typeCode = 36;
                            break;
                        case 3:
                            typeCode = 128;
                            break;
                        case 4:
                            typeCode = 35;
                            break;
                        case 5:
                            typeCode = 42;
                            break;
                        case 6:
                            typeCode = 39;
                            break;
                        case 7:
                            typeCode = 129;
                            break;
                    }
                    break;
                case "Z2024":
                case "ZT-2024":
                    // Values 0 to 5 map to themselves, and 6 and 7 both map to 5.
                    switch (dipVal)
                    {
                        case 0:
                            typeCode = 0;
                            break;
                        case 1:
                            typeCode = 1;
                            break;
                        case 2:
                            typeCode = 2;
                            break;
                        case 3:
                            typeCode = 3;
                            break;
                        case 4:
                            typeCode = 4;
                            break;
                        case 5:
                            typeCode = 5;
                            break;
                        case 6:
                            typeCode = 5;
                            break;
                        case 7:
                            typeCode = 5;
                            break;
                    }
                    break;
            }
            return typeCode;
        }
        #region Private Functions
        /// <summary>
        /// Attached to Click in InitializeComponent. With an empty body, a click does nothing.
        /// </summary>
        private void dipSwCtrl_Click(object sender, System.EventArgs e)
        {
        }
        #endregion Private Functions

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(dipSwCtrl));
            this.lbDipTitle = new System.Windows.Forms.Label();
            this.lbON = new System.Windows.Forms.Label();
            this.imgList = new System.Windows.Forms.ImageList();
            this.pRotary = new System.Windows.Forms.PictureBox();
            this.SuspendLayout();
            this.lbDipTitle.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
            this.lbDipTitle.Location = new System.Drawing.Point(0, 0);
            this.lbDipTitle.Name = "lbDipTitle";
            this.lbDipTitle.Size = new System.Drawing.Size(69, 21);
            this.lbDipTitle.Text = "Dip Switch";
            this.lbON.BackColor = System.Drawing.Color.Red;
            this.lbON.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
            this.lbON.ForeColor = System.Drawing.Color.White;
            this.lbON.Location = new System.Drawing.Point(0, 415);
            this.lbON.Name = "lbON";
            this.lbON.Size = new System.Drawing.Size(26, 18);
            this.lbON.Text = "ON";
            this.imgList.ImageSize = new System.Drawing.Size(64, 64);
            this.imgList.Images.Clear();
            this.imgList.Images.Add(((System.Drawing.Image)(resources.GetObject("resource"))));
            this.imgList.Images.Add(((System.Drawing.Image)(resources.GetObject("resource1"))));
            this.imgList.Images.Add(((System.Drawing.Image)(resources.GetObject("resource2"))));
            this.imgList.Images.Add(((System.Drawing.Image)(resources.GetObject("resource3"))));
            this.imgList.Images.Add(((System.Drawing.Image)(resources.GetObject("resource4"))));
            this.imgList.Images.Add(((System.Drawing.Image)(resources.GetObject("resource5"))));
            this.imgList.Images.Add(((System.Drawing.Image)(resources.GetObject("resource6"))));
            this.imgList.Images.Add(((System.Drawing.Image)(resources.GetObject("resource7"))));
            this.imgList.Images.Add(((System.Drawing.Image)(resources.GetObject("resource8"))));
            this.imgList.Images.Add(((System.Drawing.Image)(resources.GetObject("resource9"))));
            this.imgList.Images.Add(((System.Drawing.Image)(resources.GetObject("resource10"))));
            this.imgList.Images.Add(((System.Drawing.Image)(resources.GetObject("resource11"))));
            this.imgList.Images.Add(((System.Drawing.Image)(resources.GetObject("resource12"))));
            this.imgList.Images.Add(((System.Drawing.Image)(resources.GetObject("resource13"))));
            this.imgList.Images.Add(((System.Drawing.Image)(resources.GetObject("resource14"))));
            this.imgList.Images.Add(((System.Drawing.Image)(resources.GetObject("resource15"))));
            this.pRotary.BackColor = System.Drawing.Color.Black;
            this.pRotary.Image = ((System.Drawing.Image)(resources.GetObject("pRotary.Image")));
            this.pRotary.Location = new System.Drawing.Point(0, 369);
            this.pRotary.Name = "pRotary";
            this.pRotary.Size = new System.Drawing.Size(64, 64);
            this.pRotary.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.Red;
            this.Controls.Add(this.pRotary);
            this.Controls.Add(this.lbON);
            this.Controls.Add(this.lbDipTitle);
            this.Name = "dipSwCtrl";
            this.Size = new System.Drawing.Size(64, 433);
            this.Click += new System.EventHandler(this.dipSwCtrl_Click);
            this.ResumeLayout(false);

        }
        #endregion Component Designer generated code
    }
}
