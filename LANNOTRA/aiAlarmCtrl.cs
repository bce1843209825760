using System;
using System.Drawing;
using System.Windows.Forms;

namespace LANNOTRA
{
    /// <summary>
    /// Alarm of each analog input: mode (disabled, momentary, latch), high and low limits beside
    /// the unit of the channel's range, a Set button per channel that writes them and reads them back, Clear
    /// Latch, and a high and a low alarm lamp per channel. A module with one type code for all
    /// its inputs (typeCodes of one element) has a single row, whose commands go to every channel.
    /// </summary>
    public class aiAlarmCtrl : AIAlarmRowsCtrl
    {
        private bool settingsRead = false;
        private Label lbMode;
        private Label lbHigh;
        private Label lbLow;
        private Label lbAlarmOn;
        private Label[] lbCh;

        public aiAlarmCtrl(CIO io, bool ifOffline, byte[] typeCodes)
            : base(io, ifOffline, typeCodes)
        {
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
            NewRows(rows);
            lbCh = new Label[rows];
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
        protected override short RowCh(int row)
        {
            return (short)(modes.Length == 1 ? -1 : row);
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
            ShowAlarms(settingsRead);
            for (int k = 0; k < alarmDO.Length && k < modes.Length; k++)
                alarmDO[k] = (short)(modes[k] != 0 ? 1 : 0);
            return alarmDO;
        }
    }
}
