using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace LANNOTRA
{
    /// <summary>
    /// A button per digital output of a module whose analog channels each have an alarm, showing
    /// the output the module reports (red on, grey off). DO k is driven by the alarm of channel k
    /// while that alarm is not disabled: its button then reads "AL" and cannot be clicked.
    /// Clicking the button of an undriven output switches it.
    /// </summary>
    public class MultiDOAlarmCtrl : UserControl
    {
        private CIO gIO;
        private bool OffLineFlag;
        private byte[] useTypeCodes;
        private int pollCount = 0;
        private bool modesOk = true;
        private short[] modes;
        private short outputs = 0;
        private Label lbDO;
        private Label lbNote;
        private Label[] lbCh;
        private Button[] btnCh;
        public string assemName = string.Empty;
        public string assemVer = string.Empty;

        public MultiDOAlarmCtrl(CIO io, bool ifOffline)
        {
            AssemblyName name = Assembly.GetExecutingAssembly().GetName();
            assemName = name.Name;
            assemVer = name.Version.ToString();
            gIO = io;
            OffLineFlag = ifOffline;
            InitializeComponent();
            int count = Math.Max(0, (int)gIO.module.doCh);
            modes = new short[count];
            lbCh = new Label[count];
            btnCh = new Button[count];
            for (int i = 0; i < count; i++)
            {
                int left = 20 + (i % 8) * 75;
                int top = lbDO.Bottom + 10 + (i / 8) * 70;
                lbCh[i] = new Label();
                lbCh[i].Name = "lbCh" + i.ToString();
                lbCh[i].Text = "DO" + i.ToString();
                lbCh[i].TextAlign = ContentAlignment.MiddleCenter;
                lbCh[i].Location = new Point(left, top);
                lbCh[i].Size = new Size(60, 20);
                btnCh[i] = new Button();
                btnCh[i].Name = "btnCh" + i.ToString();
                btnCh[i].Text = i.ToString();
                btnCh[i].Tag = i;
                btnCh[i].ForeColor = Color.White;
                btnCh[i].BackColor = Color.DimGray;
                btnCh[i].Location = new Point(left, top + 22);
                btnCh[i].Size = new Size(60, 36);
                btnCh[i].Click += new EventHandler(this.btnCh_Click);
                Controls.Add(lbCh[i]);
                Controls.Add(btnCh[i]);
            }
            if (count > 0)
                lbNote.Top = btnCh[count - 1].Bottom + 10;
            Height = lbNote.Bottom + 5;
        }

        private void InitializeComponent()
        {
            this.lbDO = new Label();
            this.lbNote = new Label();
            this.SuspendLayout();
            this.lbDO.Font = new Font("Tahoma", 11F, FontStyle.Regular);
            this.lbDO.Location = new Point(20, 10);
            this.lbDO.Name = "lbDO";
            this.lbDO.Size = new Size(300, 20);
            this.lbDO.Text = "DO Status";
            this.lbNote.Location = new Point(20, 40);
            this.lbNote.Name = "lbNote";
            this.lbNote.Size = new Size(580, 20);
            this.lbNote.Text = "AL: the output is driven by the alarm of the AI channel with the same number.";
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.Controls.Add(this.lbDO);
            this.Controls.Add(this.lbNote);
            this.Name = "MultiDOAlarmCtrl";
            this.Size = new Size(620, 200);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Called on every poll: reads the alarm modes at the first poll and every 10th after
        /// it, marks the outputs their alarms drive and reads the outputs back. typeCodes is
        /// kept.
        /// </summary>
        public void UpdateMultiDOAlarmStatus(byte[] typeCodes)
        {
            useTypeCodes = typeCodes;
            if (OffLineFlag)
                return;
            if (pollCount % 10 == 0)
                modesOk = ReadModes() == 0;
            pollCount++;
            for (int i = 0; i < btnCh.Length; i++)
            {
                bool driven = modes[i] != 0;
                btnCh[i].Enabled = !driven;
                btnCh[i].Text = driven ? "AL" : i.ToString();
            }
            lbDO.Text = ReadDO() == 0 && modesOk ? "DO Status" : "DO Status: Error";
        }

        /// <summary>
        /// Alarm mode of the channel of each output (0 disabled); outputs without a channel
        /// stay 0.
        /// </summary>
        private short ReadModes()
        {
            short ret = 0;
            for (int i = 0; i < modes.Length && i < gIO.module.aiCh && ret == 0; i++)
            {
                short mode = 0;
                CmdDebug cmd = new CmdDebug("GetAI_ChAlarmMode");
                ret = AIProtocol.GetAI_ChAlarmMode(gIO, ref cmd, (short)i, ref mode);
                if (ret == 0)
                    modes[i] = mode;
            }
            return ret;
        }

        private short ReadDO()
        {
            short mode = 0, inputs = 0;
            CmdDebug cmd = new CmdDebug("GetSimpleAI_AlarmStatus_DIO");
            short ret = AIProtocol.GetSimpleAI_AlarmStatus_DIO(gIO, ref cmd, ref mode, ref outputs, ref inputs);
            if (ret == 0)
                DICtrl.ShowBits(btnCh, (ushort)outputs);
            return ret;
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
            if (AIProtocol.SetAI_DOOutput(gIO, ref cmd, (short)ch, (short)(((outputs >> ch) & 1) != 0 ? 0 : 1)) != 0 || ReadDO() != 0)
                lbDO.Text = "DO Status: Error";
        }
    }
}
