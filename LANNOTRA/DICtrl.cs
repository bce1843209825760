using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace LANNOTRA
{
    /// <summary>
    /// The state of each digital input as a lamp: red when on, grey when off.
    /// </summary>
    public class DICtrl : UserControl
    {
        private CIO gIO;
        private bool OffLineFlag;
        private Label lbDI;
        private Label[] lbCh;
        public string assemName = string.Empty;
        public string assemVer = string.Empty;

        public DICtrl(CIO io, bool ifOffline)
        {
            AssemblyName name = Assembly.GetExecutingAssembly().GetName();
            assemName = name.Name;
            assemVer = name.Version.ToString();
            gIO = io;
            OffLineFlag = ifOffline;
            InitializeComponent();
            lbCh = Lamps(this, "DI", gIO.module.diCh, lbDI.Top + 30);
            Height = lbCh[lbCh.Length - 1].Bottom + 10;
            Width = Math.Max(lbCh[Math.Min(lbCh.Length, 8) - 1].Right, lbDI.Right) + 10;
        }

        private void InitializeComponent()
        {
            this.lbDI = new Label();
            this.SuspendLayout();
            this.lbDI.Font = new Font("Tahoma", 11F, FontStyle.Regular);
            this.lbDI.Location = new Point(20, 10);
            this.lbDI.Name = "lbDI";
            this.lbDI.Size = new Size(160, 20);
            this.lbDI.Text = "DI Status";
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.Controls.Add(this.lbDI);
            this.Name = "DICtrl";
            this.Size = new Size(600, 200);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Reads the inputs; "Error" in the title when the module does not answer.
        /// </summary>
        public void UpdateDI()
        {
            if (OffLineFlag)
                return;
            uint bits = 0;
            CmdDebug cmd = new CmdDebug("ReadDI");
            if (DIOProtocol.ReadDI(gIO, ref cmd, ref bits) == 0)
            {
                ShowBits(lbCh, bits);
                lbDI.Text = "DI Status";
            }
            else
                lbDI.Text = "DI Status: Error";
        }

        /// <summary>
        /// Reads the alarm mode of channel 0, the DO bits and the DI bits of a module with
        /// analog inputs and shows the DI bits; "Error" in the title when the module does not
        /// answer.
        /// </summary>
        public void UpdateAlarmDIO(ref short alarmMode, ref short doValue, ref short diValue)
        {
            if (OffLineFlag)
                return;
            CmdDebug cmd = new CmdDebug("GetSimpleAI_AlarmStatus_DIO");
            if (AIProtocol.GetSimpleAI_AlarmStatus_DIO(gIO, ref cmd, ref alarmMode, ref doValue, ref diValue) == 0)
            {
                ShowBits(lbCh, (ushort)diValue);
                lbDI.Text = "DI Status";
            }
            else
                lbDI.Text = "DI Status: Error";
        }

        /// <summary>
        /// A row of count lamps named prefix + channel, 8 a row, from top down.
        /// </summary>
        internal static Label[] Lamps(Control parent, string prefix, int count, int top)
        {
            Label[] lamps = new Label[count];
            for (int i = 0; i < count; i++)
            {
                lamps[i] = new Label();
                lamps[i].Name = prefix + i.ToString();
                lamps[i].Text = i.ToString();
                lamps[i].TextAlign = ContentAlignment.MiddleCenter;
                lamps[i].ForeColor = Color.White;
                lamps[i].BackColor = Color.DimGray;
                lamps[i].Size = new Size(40, 22);
                lamps[i].Location = new Point(20 + (i % 8) * 50, top + (i / 8) * 30);
                parent.Controls.Add(lamps[i]);
            }
            return lamps;
        }

        /// <summary>
        /// Lamp i red when bit i is set, grey when not.
        /// </summary>
        internal static void ShowBits(Control[] lamps, uint bits)
        {
            for (int i = 0; i < lamps.Length; i++)
                lamps[i].BackColor = ((bits >> i) & 1) != 0 ? Color.Red : Color.DimGray;
        }
    }
}
