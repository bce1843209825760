using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace LANNOTRA
{
    /// <summary>
    /// A button per digital output of a module with analog alarms, showing the state the module
    /// reports (red on, grey off); clicking it switches that output. An output driven by an
    /// enabled alarm cannot be clicked.
    /// </summary>
    public class DOAlarmCtrl : UserControl
    {
        private CIO gIO;
        private bool OffLineFlag;
        private Label lbDO;
        private Button[] btnCh;
        private short outputs = 0;
        public string assemName = string.Empty;
        public string assemVer = string.Empty;

        public DOAlarmCtrl(CIO io, bool ifOffline, short doCount)
        {
            AssemblyName name = Assembly.GetExecutingAssembly().GetName();
            assemName = name.Name;
            assemVer = name.Version.ToString();
            gIO = io;
            OffLineFlag = ifOffline;
            InitializeComponent();
            btnCh = new Button[Math.Max((short)0, doCount)];
            for (int i = 0; i < btnCh.Length; i++)
            {
                btnCh[i] = new Button();
                btnCh[i].Name = "DO" + i.ToString();
                btnCh[i].Text = i.ToString();
                btnCh[i].Tag = i;
                btnCh[i].ForeColor = Color.White;
                btnCh[i].BackColor = Color.DimGray;
                btnCh[i].Size = new Size(30, 22);
                btnCh[i].Location = new Point(lbDO.Right + (i % 8) * 34, (i / 8) * 24);
                btnCh[i].Click += new EventHandler(this.btnCh_Click);
                Controls.Add(btnCh[i]);
            }
            if (btnCh.Length > 0)
                Height = btnCh[btnCh.Length - 1].Bottom + 2;
        }

        private void InitializeComponent()
        {
            this.lbDO = new Label();
            this.SuspendLayout();
            this.lbDO.Location = new Point(20, 3);
            this.lbDO.Name = "lbDO";
            this.lbDO.Size = new Size(110, 20);
            this.lbDO.Text = "DO Status";
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.Controls.Add(this.lbDO);
            this.Name = "DOAlarmCtrl";
            this.Size = new Size(420, 24);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Called on every poll: the button of DO k is disabled when alarmDO[k] is 1 (the alarm
        /// drives it), and the outputs are read back.
        /// </summary>
        public void UpdateAlarmDO(short[] alarmDO)
        {
            if (OffLineFlag)
                return;
            for (int i = 0; i < btnCh.Length; i++)
                btnCh[i].Enabled = !(alarmDO != null && i < alarmDO.Length && alarmDO[i] == 1);
            ReadDO();
        }

        private void ReadDO()
        {
            short mode = 0, inputs = 0;
            CmdDebug cmd = new CmdDebug("GetSimpleAI_AlarmStatus_DIO");
            if (AIProtocol.GetSimpleAI_AlarmStatus_DIO(gIO, ref cmd, ref mode, ref outputs, ref inputs) == 0)
            {
                DICtrl.ShowBits(btnCh, (ushort)outputs);
                lbDO.Text = "DO Status";
            }
            else
                lbDO.Text = "DO Status: Error";
        }

        /// <summary>
        /// Switches the clicked output from its last read state.
        /// </summary>
        private void btnCh_Click(object sender, EventArgs e)
        {
            if (OffLineFlag)
                return;
            int ch = (int)((Button)sender).Tag;
            CmdDebug cmd = new CmdDebug("SetAI_DOOutput");
            if (AIProtocol.SetAI_DOOutput(gIO, ref cmd, (short)ch, (short)(((outputs >> ch) & 1) != 0 ? 0 : 1)) == 0)
                ReadDO();
            else
                lbDO.Text = "DO Status: Error";
        }
    }
}
