using System;
using System.Drawing;
using System.Windows.Forms;

namespace LANNOTRA
{
    /// <summary>
    /// Alarm of each analog input of a module whose channels each have their own type code (up
    /// to 8 rows): mode (disabled, momentary, latch), high and low limits beside the unit of the
    /// channel's range, a high and a low alarm lamp and a Set button per channel that writes the
    /// limits and the mode and reads them back, and one Clear Latch for every channel.
    /// </summary>
    public class MultiAIAlarmCtrl : AIAlarmRowsCtrl
    {
        private bool settingsRead = false;
        private bool settingsOk = false;
        private Label lbMode;
        private Label lbHigh;
        private Label lbLow;
        private Label lbUnitTitle;
        private Label lbAlarmOn;
        private Label[] lbCh;

        public MultiAIAlarmCtrl(CIO io, bool ifOffline)
            : base(io, ifOffline, new byte[0])
        {
            InitializeComponent();
            InitRows(Math.Max(0, Math.Min((int)gIO.module.aiCh, 8)));
        }

        private void InitializeComponent()
        {
            this.lbAlarm = new Label();
            this.lbMode = new Label();
            this.lbHigh = new Label();
            this.lbLow = new Label();
            this.lbUnitTitle = new Label();
            this.lbAlarmOn = new Label();
            this.btnClearLatch = new Button();
            this.SuspendLayout();
            this.lbAlarm.Font = new Font("Tahoma", 11F, FontStyle.Regular);
            this.lbAlarm.Location = new Point(10, 5);
            this.lbAlarm.Name = "lbAlarm";
            this.lbAlarm.Size = new Size(400, 20);
            this.lbAlarm.Text = "AI Alarm";
            this.lbMode.Location = new Point(60, 26);
            this.lbMode.Name = "lbMode";
            this.lbMode.Size = new Size(100, 18);
            this.lbMode.Text = "Mode";
            this.lbHigh.Location = new Point(170, 26);
            this.lbHigh.Name = "lbHigh";
            this.lbHigh.Size = new Size(80, 18);
            this.lbHigh.Text = "High Limit";
            this.lbLow.Location = new Point(260, 26);
            this.lbLow.Name = "lbLow";
            this.lbLow.Size = new Size(80, 18);
            this.lbLow.Text = "Low Limit";
            this.lbUnitTitle.Location = new Point(350, 26);
            this.lbUnitTitle.Name = "lbUnitTitle";
            this.lbUnitTitle.Size = new Size(40, 18);
            this.lbUnitTitle.Text = "Unit";
            this.lbAlarmOn.Location = new Point(400, 26);
            this.lbAlarmOn.Name = "lbAlarmOn";
            this.lbAlarmOn.Size = new Size(60, 18);
            this.lbAlarmOn.Text = "High Low";
            this.btnClearLatch.Name = "btnClearLatch";
            this.btnClearLatch.Size = new Size(120, 26);
            this.btnClearLatch.Text = "Clear Latch";
            this.btnClearLatch.Click += new EventHandler(this.btnClearLatch_Click);
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.Controls.Add(this.lbAlarm);
            this.Controls.Add(this.lbMode);
            this.Controls.Add(this.lbHigh);
            this.Controls.Add(this.lbLow);
            this.Controls.Add(this.lbUnitTitle);
            this.Controls.Add(this.lbAlarmOn);
            this.Controls.Add(this.btnClearLatch);
            this.Name = "MultiAIAlarmCtrl";
            this.Size = new Size(660, 270);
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
            int top = lbMode.Bottom + 4;
            for (int i = 0; i < rows; i++)
            {
                int y = top + i * 27;
                lbCh[i] = aiAlarmCtrl.RowLabel(this, "lbCh" + i.ToString(), "CH" + i.ToString(), 10, y, 45);
                cboMode[i] = new ComboBox();
                cboMode[i].Name = "cboMode" + i.ToString();
                cboMode[i].DropDownStyle = ComboBoxStyle.DropDownList;
                cboMode[i].Items.AddRange(new object[] { "Disable", "Momentary", "Latch" });
                cboMode[i].SelectedIndex = 0;
                cboMode[i].Location = new Point(60, y);
                cboMode[i].Size = new Size(100, 22);
                txtHigh[i] = new TextBox();
                txtHigh[i].Name = "txtHigh" + i.ToString();
                txtHigh[i].Location = new Point(170, y);
                txtHigh[i].Size = new Size(80, 22);
                txtLow[i] = new TextBox();
                txtLow[i].Name = "txtLow" + i.ToString();
                txtLow[i].Location = new Point(260, y);
                txtLow[i].Size = new Size(80, 22);
                lbUnit[i] = aiAlarmCtrl.RowLabel(this, "lbUnit" + i.ToString(), string.Empty, 350, y, 40);
                lbHighCh[i] = aiAlarmCtrl.RowLabel(this, "lbHighCh" + i.ToString(), string.Empty, 404, y, 22);
                lbHighCh[i].BackColor = Color.DimGray;
                lbLowCh[i] = aiAlarmCtrl.RowLabel(this, "lbLowCh" + i.ToString(), string.Empty, 434, y, 22);
                lbLowCh[i].BackColor = Color.DimGray;
                btnSet[i] = new Button();
                btnSet[i].Name = "btnSet" + i.ToString();
                btnSet[i].Text = "Set";
                btnSet[i].Tag = i;
                btnSet[i].Location = new Point(470, y);
                btnSet[i].Size = new Size(60, 24);
                btnSet[i].Click += new EventHandler(this.btnSet_Click);
                Controls.Add(cboMode[i]);
                Controls.Add(txtHigh[i]);
                Controls.Add(txtLow[i]);
                Controls.Add(btnSet[i]);
            }
            // Clear Latch beside the rows, so that 8 rows fit a tab page 275 pixels high.
            btnClearLatch.Location = new Point(540, top);
            Height = Math.Max(btnSet[rows - 1].Bottom, btnClearLatch.Bottom) + 5;
        }

        /// <summary>
        /// Called on every poll with the channel type codes: shows their units, reads the modes
        /// and limits the first time and lights the alarm lamps.
        /// </summary>
        public void UpdateAlarmTypeCode(byte[] typeCodes)
        {
            if (typeCodes != null)
            {
                useTypeCodes = typeCodes;
                ShowUnits();
            }
            if (OffLineFlag)
                return;
            // Read once, at the first poll; a failure shows in the title from then on.
            if (!settingsRead)
            {
                settingsRead = true;
                settingsOk = ReadSettings() == 0;
            }
            ShowAlarms(settingsOk);
        }
    }
}
