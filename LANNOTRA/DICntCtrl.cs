/*
 * A WinForms user control that shows a counter label and a Clear button for each digital input
 * channel of the module reached through the given CIO. The constructor builds the fixed heading
 * label, then lays out the per-channel controls next to or below it and resizes itself to fit.
 * UpdateCnt reads every channel through DIOProtocol and writes the count, or "Error", into its
 * label. A Clear click sends a clear request for its channel. In offline mode neither path talks
 * to the device, so labels keep their initial "0".
 */
namespace LANNOTRA
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public class DICntCtrl : UserControl
    {
        private CIO gIO;
        private bool OffLineFlag;
        private bool if32Bit;
        private Label[] lbDICnt;
        private Button[] btnClr;
        private bool has32BitDICnt;
        private bool activated;
        private IContainer components;
        private Label lbCnt;
        public string assemName = string.Empty;
        public string assemVer = string.Empty;
        public string protoVer = string.Empty;

        public DICntCtrl(CIO io, bool ifOffline, bool hex32)
        {
            this.gIO = io;
            this.if32Bit = hex32;
            this.OffLineFlag = ifOffline;
            this.InitializeComponent();
            // InitDI must follow InitializeComponent, because every per-channel position is
            // computed from lbCnt's location and size.
            this.InitDI(this.gIO.module.diCh);
            this.activated = true;
        }

        private void ClrCntButtonHandler(object sender, EventArgs e)
        {
            short chIndex = 0;
            // Buttons are named "Clr" plus their channel index in InitDI, so Substring(3) gives
            // the index, e.g. "Clr5" gives 5. The label is not changed here; it only changes on
            // the next UpdateCnt.
            chIndex = Convert.ToInt16(((Button) sender).Name.Substring(3));
            this.ClearDICnt(chIndex);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitDI(int diCh)
        {
            try
            {
                int ctrlWidth = 50;
                int colSpacing = 15;
                int ctrlHeight = 18;
                int rowSpacing = 50;
                this.lbDICnt = new Label[diCh];
                this.btnClr = new Button[diCh];
                // From here ctrlWidth is the width of each label and button, and colSpacing is the
                // horizontal gap between them.
                ctrlWidth = 60;
                for (int i = 0; i < diCh; i++)
                {
                    this.lbDICnt[i] = new Label();
                    this.lbDICnt[i].Width = ctrlWidth;
                    this.lbDICnt[i].Height = ctrlHeight;
                    this.lbDICnt[i].BackColor = Color.Aqua;
                    this.lbDICnt[i].Name = "DICnt" + i.ToString();
                    this.lbDICnt[i].Text = "0";
                    this.lbDICnt[i].ForeColor = Color.White;
                    this.lbDICnt[i].BackColor = Color.DimGray;
                    // One channel puts the label right of the heading. Two to four channels put
                    // labels in one row right of the heading. More channels use a grid of eight
                    // per row starting at x = 20 below the heading.
                    if (diCh == 1)
                    {
                        this.lbDICnt[0].Location = new Point(this.lbCnt.Left + this.lbCnt.Width + 10, this.lbCnt.Top);
                    }
                    else if ((diCh > 1) && (diCh <= 4))
                    {
                        this.lbDICnt[i].Location = new Point((this.lbCnt.Left + this.lbCnt.Width) + (((i % 8) * (this.lbDICnt[i].Width + colSpacing))), this.lbCnt.Top);
                    }
                    else
                    {
                        // Example with width 60 and gap 15: channel 9 is column 1, row 1, so x =
                        // 20 + 75 = 95 and y = 10 + 30 + 50 = 90.
                        this.lbDICnt[i].Location = new Point(20 + ((i % 8) * (this.lbDICnt[i].Width + colSpacing)), (this.lbCnt.Top + 30) + ((i / 8) * rowSpacing));
                    }
                    base.Controls.Add(this.lbDICnt[i]);
                    this.btnClr[i] = new Button();
                    this.btnClr[i].Width = ctrlWidth;
                    this.btnClr[i].Height = ctrlHeight + 3;
                    this.btnClr[i].Name = "Clr" + i.ToString();
                    this.btnClr[i].Text = "Clear";
                    if (diCh == 1)
                    {
                        // With a single channel the button sits on the same row, 10 pixels right
                        // of its label.
                        this.btnClr[0].Location = new Point(this.lbDICnt[0].Left + this.lbDICnt[0].Width + 10, this.lbCnt.Top);
                    }
                    else if ((diCh > 1) && (diCh <= 4))
                    {
                        this.btnClr[i].Location = new Point((this.lbCnt.Left + this.lbCnt.Width) + (((i % 8) * (this.btnClr[i].Width + colSpacing))), this.lbDICnt[0].Top + 30);
                    }
                    else
                    {
                        // Buttons are offset from the first label's top, so each grid button sits
                        // 30 pixels below its own label in the same row.
                        this.btnClr[i].Location = new Point(20 + ((i % 8) * (this.btnClr[i].Width + colSpacing)), (this.lbDICnt[0].Top + 30) + ((i / 8) * rowSpacing));
                    }
                    base.Controls.Add(this.btnClr[i]);
                    this.btnClr[i].Click += new EventHandler(this.ClrCntButtonHandler);
                }
                // With zero channels the index -1 throws here, and the catch reports it through
                // EventCenter instead of resizing.
                base.Height = (this.btnClr[diCh - 1].Top + this.btnClr[diCh - 1].Height) + 10;
                // With more than eight channels the width is set by the eighth column, since later
                // channels wrap to new rows.
                if (diCh > 8)
                {
                    base.Width = (this.btnClr[7].Left + this.btnClr[7].Width) + 5;
                }
                else
                {
                    base.Width = (this.btnClr[diCh - 1].Left + this.btnClr[diCh - 1].Width) + 5;
                }
            }
            catch (Exception exception)
            {
                EventCenter.Raise(exception.Message, "InitDI failed ");
            }
        }

        private void InitializeComponent()
        {
            this.lbCnt = new Label();
            base.SuspendLayout();
            this.lbCnt.Font = new Font("Tahoma", 11f, FontStyle.Regular);
            this.lbCnt.Location = new Point(20, 10);
            this.lbCnt.Name = "lbCnt";
            this.lbCnt.Size = new Size(94, 20);
            this.lbCnt.Text = "DI Counter";
            base.AutoScaleDimensions = new SizeF(96f, 96f);
            base.AutoScaleMode = AutoScaleMode.Dpi;
            base.Controls.Add(this.lbCnt);
            base.Name = "DICntCtrl";
            base.Size = new Size(503, 284);
            base.ResumeLayout(false);
        }

        /// <summary>
        /// Returns the protocol status, where 0 means success. A nonzero status shows "Error" in
        /// the label. Offline it returns 0 and leaves the label as it is.
        /// </summary>
        private short ReadDICnt(int chIndex)
        {
            short ret = 0;
            uint count = 0;
            CmdDebug cdeb = new CmdDebug("ReadDICnt");
            if (!this.OffLineFlag)
            {
                ret = DIOProtocol.ReadDICnt(this.gIO, ref cdeb, chIndex, ref count);
                if (ret == 0)
                {
                    this.lbDICnt[chIndex].Text = count.ToString();
                }
                else
                {
                    this.lbDICnt[chIndex].Text = "Error";
                }
            }
            return ret;
        }

        public void UpdateCnt()
        {
            // Return codes are ignored; failures show only as "Error" labels. The loop assumes
            // diCh still matches the label array built in InitDI.
            for (int i = 0; i < this.gIO.module.diCh; i++)
            {
                this.ReadDICnt(i);
            }
        }

        /// <summary>
        /// Returns the protocol status, or 0 offline without sending anything.
        /// </summary>
        private short ClearDICnt(int chIndex)
        {
            short ret = 0;
            CmdDebug cdeb = new CmdDebug("ClearDICnt");
            if (!this.OffLineFlag)
            {
                ret = DIOProtocol.ClearDICnt(this.gIO, ref cdeb, chIndex);
            }
            return ret;
        }
    }
}
