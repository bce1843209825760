/*
 * Edits each channel's temperature offset on the module in fixed steps instead of by typing. The
 * constructor builds one row per analog channel (at least one) and, when online, reads every
 * offset. The offsets field caches the last value read per row. Step adds to that cached value,
 * writes the result and reads the row back, so the box and the cache both show what the module
 * returned. The title label carries the error state of the last read-all or step.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace LANNOTRA
{
    /// <summary>
    /// Temperature offset of each analog input, in degrees of the channel's unit: a read-only
    /// box per channel with "+" and "-" buttons that add or subtract the chosen step (1 or 0.1),
    /// write the offset and read it back. The offsets are read once, when the control is made.
    /// </summary>
    public class TemperOffsetCtrl : UserControl
    {
        private const string Title = "Temperature Offset";
        private CIO gIO;
        private bool OffLineFlag;
        /// <summary>
        /// Holds the last value read for each row. A row whose read failed keeps its earlier value
        /// (0 at first), and Step builds on that value.
        /// </summary>
        private float[] offsets;
        private Label lbTitle;
        private RadioButton rdoOne;
        private RadioButton rdoTenth;
        private Label[] lbCh;
        private TextBox[] txtOffset;
        private Button[] btnUp;
        private Button[] btnDown;
        public string assemName = string.Empty;
        public string assemVer = string.Empty;

        public TemperOffsetCtrl(CIO io, bool ifOffline)
        {
            AssemblyName name = Assembly.GetExecutingAssembly().GetName();
            assemName = name.Name;
            assemVer = name.Version.ToString();
            gIO = io;
            OffLineFlag = ifOffline;
            InitializeComponent();
            // At least one row is built even when the module reports no analog channels, because
            // InitRows sizes the control from its last row.
            InitRows(Math.Max(1, (int)gIO.module.aiCh));
            if (!OffLineFlag)
                ReadOffsets();
        }

        private void InitializeComponent()
        {
            this.lbTitle = new Label();
            this.rdoOne = new RadioButton();
            this.rdoTenth = new RadioButton();
            this.SuspendLayout();
            this.lbTitle.Font = new Font("Tahoma", 11F, FontStyle.Regular);
            this.lbTitle.Location = new Point(10, 2);
            this.lbTitle.Name = "lbTitle";
            this.lbTitle.Size = new Size(230, 20);
            this.lbTitle.Text = Title;
            this.rdoOne.Checked = true;
            this.rdoOne.Location = new Point(20, 24);
            this.rdoOne.Name = "rdoOne";
            this.rdoOne.Size = new Size(70, 22);
            this.rdoOne.Text = "Step 1";
            this.rdoTenth.Location = new Point(100, 24);
            this.rdoTenth.Name = "rdoTenth";
            this.rdoTenth.Size = new Size(80, 22);
            this.rdoTenth.Text = "Step 0.1";
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.Controls.Add(this.lbTitle);
            this.Controls.Add(this.rdoOne);
            this.Controls.Add(this.rdoTenth);
            this.Name = "TemperOffsetCtrl";
            this.Size = new Size(240, 300);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// A row per channel: channel label, offset box, "+" and "-".
        /// </summary>
        private void InitRows(int rows)
        {
            offsets = new float[rows];
            lbCh = new Label[rows];
            txtOffset = new TextBox[rows];
            btnUp = new Button[rows];
            btnDown = new Button[rows];
            // Rows start under the step buttons and sit 27 px apart, so row 2 is at top + 54.
            int top = rdoOne.Bottom + 6;
            for (int i = 0; i < rows; i++)
            {
                int y = top + i * 27;
                lbCh[i] = new Label();
                lbCh[i].Name = "lbCh" + i.ToString();
                lbCh[i].Text = "CH" + i.ToString();
                lbCh[i].Location = new Point(20, y + 3);
                lbCh[i].Size = new Size(40, 20);
                txtOffset[i] = new TextBox();
                txtOffset[i].Name = "txtOffset" + i.ToString();
                txtOffset[i].ReadOnly = true;
                txtOffset[i].TextAlign = HorizontalAlignment.Right;
                txtOffset[i].Location = new Point(62, y);
                txtOffset[i].Size = new Size(70, 22);
                btnUp[i] = new Button();
                btnUp[i].Name = "btnUp" + i.ToString();
                btnUp[i].Text = "+";
                btnUp[i].Tag = i;
                btnUp[i].Location = new Point(140, y);
                btnUp[i].Size = new Size(32, 24);
                btnUp[i].Click += new EventHandler(this.btnUp_Click);
                btnDown[i] = new Button();
                btnDown[i].Name = "btnDown" + i.ToString();
                btnDown[i].Text = "-";
                btnDown[i].Tag = i;
                btnDown[i].Location = new Point(176, y);
                btnDown[i].Size = new Size(32, 24);
                btnDown[i].Click += new EventHandler(this.btnDown_Click);
                Controls.Add(lbCh[i]);
                Controls.Add(txtOffset[i]);
                Controls.Add(btnUp[i]);
                Controls.Add(btnDown[i]);
            }
            Height = btnDown[rows - 1].Bottom + 8;
        }

        /// <summary>
        /// Offset with its sign and 2 decimals: "+01.50", "-00.40".
        /// </summary>
        private static string OffsetText(float value)
        {
            float rounded = (float)Math.Round(value, 2);
            // Rounding -0.004 gives negative zero. It compares equal to 0, so it is replaced by
            // positive zero and gets the "+" prefix.
            if (rounded == 0)
                rounded = 0;    // no "-00.00"
            // Only non-negative values get a "+" here; a negative value is passed on with its own
            // sign.
            return (rounded < 0 ? string.Empty : "+") + Utility.Float2Str(rounded, 2, 2);
        }

        private void ReadOffsets()
        {
            short ret = 0;
            // Every row is read even after a failure. ret keeps the first nonzero result, so
            // results of 0, 3 and 5 give 3 and the title shows an error.
            for (int i = 0; i < txtOffset.Length; i++)
            {
                short r = ReadRow(i);
                if (ret == 0)
                    ret = r;
            }
            lbTitle.Text = ret == 0 ? Title : Title + ": Error";
        }

        /// <summary>
        /// Reads the offset of a row into its box.
        /// </summary>
        private short ReadRow(int row)
        {
            float value = 0;
            CmdDebug cmd = new CmdDebug("GetTemperatureOffset");
            short ret = AIProtocol.GetTemperatureOffset(gIO, ref cmd, (short)row, ref value);
            // On a failed read, neither the cache nor the box changes.
            if (ret == 0)
            {
                offsets[row] = value;
                txtOffset[row].Text = OffsetText(value);
            }
            return ret;
        }

        private void btnUp_Click(object sender, EventArgs e)
        {
            Step((int)((Button)sender).Tag, 1);
        }

        private void btnDown_Click(object sender, EventArgs e)
        {
            Step((int)((Button)sender).Tag, -1);
        }

        /// <summary>
        /// Adds (direction 1) or subtracts (-1) the step to the row's offset, writes it and
        /// reads it back.
        /// </summary>
        private void Step(int row, int direction)
        {
            if (OffLineFlag)
                return;
            double step = rdoOne.Checked ? 1 : 0.1;
            // Rounding to 2 decimals stops float error from building up over many steps; for
            // example, 1.5 minus a 0.1 step is written as 1.4.
            float value = (float)Math.Round(offsets[row] + direction * step, 2);
            CmdDebug cmd = new CmdDebug("SetTemperatureOffset");
            short ret = AIProtocol.SetTemperatureOffset(gIO, ref cmd, (short)row, value);
            // The row is read back whether or not the write worked, so the box shows the module's
            // value. ret keeps the write's error first and otherwise takes the read's result.
            short read = ReadRow(row);
            if (ret == 0)
                ret = read;
            lbTitle.Text = ret == 0 ? Title : Title + ": Error";
        }
    }
}
