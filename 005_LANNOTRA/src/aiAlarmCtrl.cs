using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace LANNOTRA
{
    /// <summary>
    /// Alarm of each analog input: mode (disabled, momentary, latch), high and low limits beside
    /// the unit of the channel's range, a Set button per channel that writes them and reads them back, Clear
    /// Latch, and a high and a low alarm lamp per channel. A module with one type code for all
    /// its inputs (typeCodes of one element) has a single row, whose commands go to every channel.
    /// </summary>
    public class aiAlarmCtrl : UserControl
    {
        private CIO gIO;
        private bool OffLineFlag;
        private bool settingsRead = false;
        private byte[] useTypeCodes;
        private short[] modes;
        private bool limitRefused = false;
        private Label lbAlarm;
        private Label lbMode;
        private Label lbHigh;
        private Label lbLow;
        private Label lbAlarmOn;
        private Label[] lbCh;
        private ComboBox[] cboMode;
        private TextBox[] txtHigh;
        private TextBox[] txtLow;
        private Label[] lbUnit;
        private Button[] btnSet;
        private Button btnClearLatch;
        private Label[] lbHighCh;
        private Label[] lbLowCh;
        public string assemName = string.Empty;
        public string assemVer = string.Empty;

        public aiAlarmCtrl(CIO io, bool ifOffline, byte[] typeCodes)
        {
            AssemblyName name = Assembly.GetExecutingAssembly().GetName();
            assemName = name.Name;
            assemVer = name.Version.ToString();
            gIO = io;
            OffLineFlag = ifOffline;
            useTypeCodes = typeCodes;
            InitializeComponent();
            InitRows(typeCodes.Length == 1 || gIO.module.aiCh < 1 ? 1 : gIO.module.aiCh);
            ShowUnits();
        }

        private void InitializeComponent()
        {
            this.lbAlarm = new Label();
            this.lbMode = new Label();
            this.lbHigh = new Label();
            this.lbLow = new Label();
            this.lbAlarmOn = new Label();
            this.btnClearLatch = new Button();
            this.SuspendLayout();
            this.lbAlarm.Font = new Font("Tahoma", 11F, FontStyle.Regular);
            this.lbAlarm.Location = new Point(0, 5);
            this.lbAlarm.Name = "lbAlarm";
            this.lbAlarm.Size = new Size(300, 20);
            this.lbAlarm.Text = "AI Alarm";
            this.lbMode.Location = new Point(36, 28);
            this.lbMode.Name = "lbMode";
            this.lbMode.Size = new Size(78, 18);
            this.lbMode.Text = "Mode";
            this.lbHigh.Location = new Point(116, 28);
            this.lbHigh.Name = "lbHigh";
            this.lbHigh.Size = new Size(50, 18);
            this.lbHigh.Text = "High";
            this.lbLow.Location = new Point(168, 28);
            this.lbLow.Name = "lbLow";
            this.lbLow.Size = new Size(50, 18);
            this.lbLow.Text = "Low";
            this.lbAlarmOn.Location = new Point(248, 28);
            this.lbAlarmOn.Name = "lbAlarmOn";
            this.lbAlarmOn.Size = new Size(40, 18);
            this.lbAlarmOn.Text = "H  L";
            this.btnClearLatch.Name = "btnClearLatch";
            this.btnClearLatch.Size = new Size(100, 24);
            this.btnClearLatch.Text = "Clear Latch";
            this.btnClearLatch.Click += new EventHandler(this.btnClearLatch_Click);
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.Controls.Add(this.lbAlarm);
            this.Controls.Add(this.lbMode);
            this.Controls.Add(this.lbHigh);
            this.Controls.Add(this.lbLow);
            this.Controls.Add(this.lbAlarmOn);
            this.Controls.Add(this.btnClearLatch);
            this.Name = "aiAlarmCtrl";
            this.Size = new Size(330, 200);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// A row per channel: mode, high and low limits, unit, high and low alarm lamps and Set;
        /// then Clear Latch.
        /// </summary>
        private void InitRows(int rows)
        {
            modes = new short[rows];
            lbCh = new Label[rows];
            cboMode = new ComboBox[rows];
            txtHigh = new TextBox[rows];
            txtLow = new TextBox[rows];
            lbUnit = new Label[rows];
            btnSet = new Button[rows];
            lbHighCh = new Label[rows];
            lbLowCh = new Label[rows];
            int top = lbMode.Bottom + 2;
            for (int i = 0; i < rows; i++)
            {
                int y = top + i * 26;
                lbCh[i] = RowLabel(this, "lbCh" + i.ToString(), rows == 1 ? "AI" : "CH" + i.ToString(), 10, y, 26);
                cboMode[i] = new ComboBox();
                cboMode[i].Name = "cboMode" + i.ToString();
                cboMode[i].DropDownStyle = ComboBoxStyle.DropDownList;
                cboMode[i].Items.AddRange(new object[] { "Disable", "Momentary", "Latch" });
                cboMode[i].SelectedIndex = 0;
                cboMode[i].Location = new Point(36, y);
                cboMode[i].Size = new Size(78, 22);
                txtHigh[i] = new TextBox();
                txtHigh[i].Name = "txtHigh" + i.ToString();
                txtHigh[i].Location = new Point(116, y);
                txtHigh[i].Size = new Size(50, 22);
                txtLow[i] = new TextBox();
                txtLow[i].Name = "txtLow" + i.ToString();
                txtLow[i].Location = new Point(168, y);
                txtLow[i].Size = new Size(50, 22);
                lbUnit[i] = RowLabel(this, "lbUnit" + i.ToString(), string.Empty, 220, y, 26);
                lbHighCh[i] = RowLabel(this, "HI" + i.ToString(), string.Empty, 248, y, 18);
                lbHighCh[i].BackColor = Color.DimGray;
                lbLowCh[i] = RowLabel(this, "LO" + i.ToString(), string.Empty, 268, y, 18);
                lbLowCh[i].BackColor = Color.DimGray;
                btnSet[i] = new Button();
                btnSet[i].Name = "btnSet" + i.ToString();
                btnSet[i].Text = "Set";
                btnSet[i].Tag = i;
                btnSet[i].Location = new Point(290, y);
                btnSet[i].Size = new Size(36, 22);
                btnSet[i].Click += new EventHandler(this.btnSet_Click);
                Controls.Add(cboMode[i]);
                Controls.Add(txtHigh[i]);
                Controls.Add(txtLow[i]);
                Controls.Add(btnSet[i]);
            }
            btnClearLatch.Location = new Point(36, top + rows * 26 + 2);
            // At least as tall as an LED panel under a one-channel AI panel beside it.
            Height = Math.Max(btnClearLatch.Bottom + 5, 170);
        }

        /// <summary>
        /// A label of a row of parent's channel rows, added to parent.
        /// </summary>
        internal static Label RowLabel(Control parent, string name, string text, int left, int top, int width)
        {
            Label label = new Label();
            label.Name = name;
            label.Text = text;
            label.Location = new Point(left, top + 2);
            label.Size = new Size(width, 20);
            parent.Controls.Add(label);
            return label;
        }

        /// <summary>
        /// Channel of a row: -1 (every channel) when there is a single row.
        /// </summary>
        private short RowCh(int row)
        {
            return (short)(modes.Length == 1 ? -1 : row);
        }

        /// <summary>
        /// The unit of each row's type code beside its limits.
        /// </summary>
        private void ShowUnits()
        {
            for (int i = 0; i < lbUnit.Length && i < useTypeCodes.Length; i++)
            {
                string range = Var.gsRangeCode[useTypeCodes[i]];
                lbUnit[i].Text = range.Substring(range.LastIndexOf(' ') + 1);
            }
        }

        /// <summary>
        /// Called on every poll: keeps the type codes, reads (the first time) the modes and
        /// limits and lights the alarm lamps. Element k of the result is 1 when the alarm of
        /// channel k is enabled, so it drives DO k.
        /// </summary>
        public short[] UpdateUseTypeCode(byte[] typeCodes)
        {
            short[] alarmDO = new short[gIO.module.doCh];
            if (typeCodes != null)
            {
                useTypeCodes = typeCodes;
                ShowUnits();
            }
            if (OffLineFlag)
                return alarmDO;
            if (!settingsRead)
                settingsRead = ReadSettings() == 0;
            short hi = 0, lo = 0;
            byte[] hiBits = new byte[modes.Length];
            byte[] loBits = new byte[modes.Length];
            CmdDebug cmd = new CmdDebug("GetAIAlarmON_HiLo");
            if (AIProtocol.GetAIAlarmON_HiLo(gIO, ref cmd, -1, ref hi, ref lo, hiBits, loBits) == 0)
            {
                DICtrl.ShowBits(lbHighCh, Mask(hiBits));
                DICtrl.ShowBits(lbLowCh, Mask(loBits));
                lbAlarm.Text = !settingsRead ? "AI Alarm: Error" : limitRefused ? "AI Alarm: Invalid limit" : "AI Alarm";
            }
            else
                lbAlarm.Text = "AI Alarm: Error";
            for (int k = 0; k < alarmDO.Length && k < modes.Length; k++)
                alarmDO[k] = (short)(modes[k] != 0 ? 1 : 0);
            return alarmDO;
        }

        /// <summary>
        /// One 0/1 byte per channel as a bit mask, channel 0 in bit 0.
        /// </summary>
        internal static uint Mask(byte[] bits)
        {
            uint mask = 0;
            for (int i = 0; i < bits.Length; i++)
                if (bits[i] != 0)
                    mask |= 1u << i;
            return mask;
        }

        private short ReadSettings()
        {
            short ret = 0;
            for (int i = 0; i < modes.Length; i++)
            {
                short r = ReadRow(i);
                if (ret == 0)
                    ret = r;
            }
            return ret;
        }

        /// <summary>
        /// Reads the mode and the limits of a row.
        /// </summary>
        private short ReadRow(int row)
        {
            short ch = RowCh(row);
            short mode = 0;
            float high = 0, low = 0;
            short ret = aiAlarmCtrl.ReadAlarm(gIO, ch, ref mode, ref high, ref low);
            if (ret == 0)
            {
                modes[row] = mode;
                cboMode[row].SelectedIndex = mode;
                txtHigh[row].Text = Utility.Float2Str(high, 1, 3);
                txtLow[row].Text = Utility.Float2Str(low, 1, 3);
            }
            return ret;
        }

        /// <summary>
        /// Reads the alarm mode (0 off, 1 momentary, 2 latch) and the high and low limits of
        /// channel ch.
        /// </summary>
        internal static short ReadAlarm(CIO io, short ch, ref short mode, ref float high, ref float low)
        {
            CmdDebug cmd = new CmdDebug("GetAI_ChAlarmMode");
            short ret = AIProtocol.GetAI_ChAlarmMode(io, ref cmd, ch, ref mode);
            if (ret == 0)
            {
                cmd = new CmdDebug("GetSimpleAI_AlarmLimit");
                ret = AIProtocol.GetSimpleAI_AlarmLimit(io, ref cmd, ch, 1, ref high);
            }
            if (ret == 0)
            {
                cmd = new CmdDebug("GetSimpleAI_AlarmLimit");
                ret = AIProtocol.GetSimpleAI_AlarmLimit(io, ref cmd, ch, 0, ref low);
            }
            return ret;
        }

        /// <summary>
        /// Writes the high and low limits of channel ch, then its mode (0 or less disables).
        /// </summary>
        internal static short WriteAlarm(CIO io, short ch, int mode, float high, float low)
        {
            // a = 2 as pirCtrl passes it; it is not part of the command.
            CmdDebug cmd = new CmdDebug("SetSimpleAI_AlarmLimit");
            short ret = AIProtocol.SetSimpleAI_AlarmLimit(io, ref cmd, ch, 2, 1, high);
            if (ret == 0)
            {
                cmd = new CmdDebug("SetSimpleAI_AlarmLimit");
                ret = AIProtocol.SetSimpleAI_AlarmLimit(io, ref cmd, ch, 2, 0, low);
            }
            if (ret == 0)
            {
                if (mode <= 0)
                {
                    cmd = new CmdDebug("DisableAI_ChAlarm");
                    ret = AIProtocol.DisableAI_ChAlarm(io, ref cmd, ch);
                }
                else
                {
                    cmd = new CmdDebug("EnableAI_ChAlarmMode");
                    ret = AIProtocol.EnableAI_ChAlarmMode(io, ref cmd, ch, mode == 1 ? "M" : "L");
                }
            }
            return ret;
        }

        /// <summary>
        /// Writes the row's limits and mode, then reads them back.
        /// </summary>
        private void btnSet_Click(object sender, EventArgs e)
        {
            if (OffLineFlag)
                return;
            int row = (int)((Button)sender).Tag;
            limitRefused = false;
            short ch = RowCh(row);
            float high, low;
            try
            {
                high = Utility.Str2Float(txtHigh[row].Text);
                low = Utility.Str2Float(txtLow[row].Text);
            }
            catch (Exception)
            {
                limitRefused = true;
                lbAlarm.Text = "AI Alarm: Invalid limit";
                return;
            }
            short ret = aiAlarmCtrl.WriteAlarm(gIO, ch, cboMode[row].SelectedIndex, high, low);
            short read = ReadRow(row);
            lbAlarm.Text = ret == 0 && read == 0 ? "AI Alarm" : "AI Alarm: Error";
        }

        /// <summary>
        /// Clears the latched alarms of every channel.
        /// </summary>
        private void btnClearLatch_Click(object sender, EventArgs e)
        {
            if (OffLineFlag)
                return;
            limitRefused = false;
            CmdDebug cmd = new CmdDebug("ClearAI_AlarmLatch");
            if (AIProtocol.ClearAI_AlarmLatch(gIO, ref cmd, 1, -1) != 0)
                lbAlarm.Text = "AI Alarm: Error";
        }
    }
}
