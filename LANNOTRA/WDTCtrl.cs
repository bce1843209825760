/*
 * Shows and sets the module's host watchdog. The owner calls UpdateWDT repeatedly: it reads the
 * enable flag and timeout until one such read succeeds, then polls only the status byte and copies
 * its timeout bit into the shared CIO. Set writes the check box and timeout to the module and
 * reads them back. Clear Status sends the clear and leaves the label to be updated by the next
 * UpdateWDT.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace LANNOTRA
{
    /// <summary>
    /// The module's host watchdog: whether it timed out (with a button to clear that), and its
    /// enable flag and timeout, which Set writes.
    /// </summary>
    public class WDTCtrl : UserControl
    {
        private CIO gIO;
        private bool OffLineFlag;
        /// <summary>
        /// Becomes true after the first successful settings read, so later polls do not overwrite
        /// values the user has entered but not yet set.
        /// </summary>
        private bool settingsRead = false;
        private Label lbStatus;
        private Button btnClearStatus;
        private CheckBox ckEnable;
        private Label lbTimeout;
        private NumericUpDown txtTimeout;
        private Label lbUnit;
        private Button btnSet;
        public string assemName = string.Empty;
        public string assemVer = string.Empty;

        public WDTCtrl(CIO io, bool ifOffline)
        {
            AssemblyName name = Assembly.GetExecutingAssembly().GetName();
            assemName = name.Name;
            assemVer = name.Version.ToString();
            gIO = io;
            OffLineFlag = ifOffline;
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.lbStatus = new Label();
            this.btnClearStatus = new Button();
            this.ckEnable = new CheckBox();
            this.lbTimeout = new Label();
            this.txtTimeout = new NumericUpDown();
            this.lbUnit = new Label();
            this.btnSet = new Button();
            this.SuspendLayout();
            this.lbStatus.Font = new Font("Tahoma", 11F, FontStyle.Regular);
            this.lbStatus.Location = new Point(20, 10);
            this.lbStatus.Name = "lbStatus";
            this.lbStatus.Size = new Size(300, 22);
            this.lbStatus.Text = "Host WDT Status";
            this.btnClearStatus.Location = new Point(330, 8);
            this.btnClearStatus.Name = "btnClearStatus";
            this.btnClearStatus.Size = new Size(120, 24);
            this.btnClearStatus.Text = "Clear Status";
            this.btnClearStatus.Click += new EventHandler(this.btnClearStatus_Click);
            this.ckEnable.Location = new Point(20, 50);
            this.ckEnable.Name = "ckEnable";
            this.ckEnable.Size = new Size(200, 22);
            this.ckEnable.Text = "Enable Host WDT";
            this.lbTimeout.Location = new Point(20, 85);
            this.lbTimeout.Name = "lbTimeout";
            this.lbTimeout.Size = new Size(80, 22);
            this.lbTimeout.Text = "Timeout";
            this.txtTimeout.Location = new Point(100, 83);
            this.txtTimeout.Maximum = 255;
            this.txtTimeout.Name = "txtTimeout";
            this.txtTimeout.Size = new Size(70, 22);
            this.lbUnit.Location = new Point(175, 85);
            this.lbUnit.Name = "lbUnit";
            this.lbUnit.Size = new Size(60, 22);
            this.lbUnit.Text = "x 0.1 s";
            this.btnSet.Location = new Point(330, 82);
            this.btnSet.Name = "btnSet";
            this.btnSet.Size = new Size(120, 24);
            this.btnSet.Text = "Set";
            this.btnSet.Click += new EventHandler(this.btnSet_Click);
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.Controls.Add(this.lbStatus);
            this.Controls.Add(this.btnClearStatus);
            this.Controls.Add(this.ckEnable);
            this.Controls.Add(this.lbTimeout);
            this.Controls.Add(this.txtTimeout);
            this.Controls.Add(this.lbUnit);
            this.Controls.Add(this.btnSet);
            this.Name = "WDTCtrl";
            this.Size = new Size(600, 120);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Reads the status (and, the first time, the settings). io.wdtTimeout follows the
        /// status, so the transport does not report the failures a timed-out module causes.
        /// </summary>
        public void UpdateWDT()
        {
            if (OffLineFlag)
                return;
            if (!settingsRead)
                settingsRead = ReadSettings() == 0;
            byte status = 0;
            CmdDebug cmd = new CmdDebug("GetModuleStatus");
            if (Protocol.GetModuleStatus(gIO, ref cmd, ref status) == 0)
            {
                // Bit 0x04 of the status drives the timeout flag. A failed status read leaves both
                // the flag and the label as they were.
                gIO.wdtTimeout = (status & 0x04) != 0;
                lbStatus.Text = gIO.wdtTimeout ? "Host WDT Status: Timeout" : "Host WDT Status: Normal";
            }
        }

        private short ReadSettings()
        {
            short enable = 0, timeout = 0;
            CmdDebug cmd = new CmdDebug("GetHostWDT");
            short ret = Protocol.GetHostWDT(gIO, ref cmd, ref enable, ref timeout);
            if (ret == 0)
            {
                ckEnable.Checked = enable != 0;
                // The box counts in units of 0.1 s, as lbUnit shows, from 0 to 255; a value of 30
                // means 3.0 s.
                txtTimeout.Value = timeout;
            }
            return ret;
        }

        private void btnClearStatus_Click(object sender, EventArgs e)
        {
            if (OffLineFlag)
                return;
            CmdDebug cmd = new CmdDebug("ClearModuleStatus");
            Protocol.ClearModuleStatus(gIO, ref cmd);
        }

        private void btnSet_Click(object sender, EventArgs e)
        {
            if (OffLineFlag)
                return;
            CmdDebug cmd = new CmdDebug("SetHostWDT");
            // On success the settings are read back, so the controls show what the module
            // accepted.
            if (Protocol.SetHostWDT(gIO, ref cmd, (short)(ckEnable.Checked ? 1 : 0), (short)txtTimeout.Value) == 0)
                ReadSettings();
        }
    }
}
