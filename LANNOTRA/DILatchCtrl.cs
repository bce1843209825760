/*
 * Shows two rows of lamps, one lamp per digital input: inputs that latched high and inputs that
 * latched low. The constructor builds both rows with DICtrl.Lamps and stacks the title labels,
 * lamp rows and button vertically. The owner calls UpdateDILatch to refresh the lamps; the Clear
 * button sends the clear but does not refresh the lamps itself.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace LANNOTRA
{
    /// <summary>
    /// The inputs latched high and latched low since the last clear, as lamps, and a button that
    /// clears both latches.
    /// </summary>
    public class DILatchCtrl : UserControl
    {
        private CIO gIO;
        private bool OffLineFlag;
        private Label lbHigh;
        private Label lbLow;
        private Button btnClear;
        private Label[] lbHighCh;
        private Label[] lbLowCh;
        public string assemName = string.Empty;
        public string assemVer = string.Empty;

        public DILatchCtrl(CIO io, bool ifOffline)
        {
            AssemblyName name = Assembly.GetExecutingAssembly().GetName();
            assemName = name.Name;
            assemVer = name.Version.ToString();
            gIO = io;
            OffLineFlag = ifOffline;
            InitializeComponent();
            // Each element is placed under the one above it by indexing the last lamp's Bottom, so
            // Lamps must return at least one lamp.
            lbHighCh = DICtrl.Lamps(this, "High", gIO.module.diCh, lbHigh.Bottom + 5);
            lbLow.Top = lbHighCh[lbHighCh.Length - 1].Bottom + 15;
            lbLowCh = DICtrl.Lamps(this, "Low", gIO.module.diCh, lbLow.Bottom + 5);
            btnClear.Top = lbLowCh[lbLowCh.Length - 1].Bottom + 15;
            Height = btnClear.Bottom + 10;
        }

        private void InitializeComponent()
        {
            this.lbHigh = new Label();
            this.lbLow = new Label();
            this.btnClear = new Button();
            this.SuspendLayout();
            this.lbHigh.Font = new Font("Tahoma", 11F, FontStyle.Regular);
            this.lbHigh.Location = new Point(20, 10);
            this.lbHigh.Name = "lbHigh";
            this.lbHigh.Size = new Size(300, 20);
            this.lbHigh.Text = "Latched High";
            this.lbLow.Font = new Font("Tahoma", 11F, FontStyle.Regular);
            this.lbLow.Location = new Point(20, 70);
            this.lbLow.Name = "lbLow";
            this.lbLow.Size = new Size(300, 20);
            this.lbLow.Text = "Latched Low";
            this.btnClear.Location = new Point(20, 140);
            this.btnClear.Name = "btnClear";
            this.btnClear.Size = new Size(120, 24);
            this.btnClear.Text = "Clear Latch";
            this.btnClear.Click += new EventHandler(this.btnClear_Click);
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.Controls.Add(this.lbHigh);
            this.Controls.Add(this.lbLow);
            this.Controls.Add(this.btnClear);
            this.Name = "DILatchCtrl";
            this.Size = new Size(600, 200);
            this.ResumeLayout(false);
        }

        public void UpdateDILatch()
        {
            if (OffLineFlag)
                return;
            uint high = 0, low = 0;
            CmdDebug cmd = new CmdDebug("ReadDILatch");
            // Argument 1 reads the high latch and 0 reads the low latch. A failed read leaves that
            // row as it was last shown.
            if (DIOProtocol.ReadDILatch(gIO, ref cmd, 1, ref high) == 0)
                DICtrl.ShowBits(lbHighCh, high);
            cmd = new CmdDebug("ReadDILatch");
            if (DIOProtocol.ReadDILatch(gIO, ref cmd, 0, ref low) == 0)
                DICtrl.ShowBits(lbLowCh, low);
        }

        private void btnClear_Click(object sender, EventArgs e)
        {
            if (OffLineFlag)
                return;
            CmdDebug cmd = new CmdDebug("ClearDILatch");
            DIOProtocol.ClearDILatch(gIO, ref cmd);
        }
    }
}
