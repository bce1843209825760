/*
 * Shows one button per digital output and lets the user switch an output by clicking its button.
 * UpdateDO reads the outputs into the outputs field and colours the buttons. A click flips one bit
 * of that field, writes the whole word and reads it back, so the field is the state shared between
 * reading and writing. Offline, both paths do nothing.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace LANNOTRA
{
    /// <summary>
    /// A button per digital output showing the state the module reports (red on, grey off);
    /// clicking it switches that output.
    /// </summary>
    public class DOCtrl : UserControl
    {
        private CIO gIO;
        private bool OffLineFlag;
        private Label lbDO;
        private Button[] btnCh;
        /// <summary>
        /// Holds the last word read from the module, with bit n for output n. It stays 0 until the
        /// first successful read, so a click before then writes only the clicked output on.
        /// </summary>
        private uint outputs = 0;
        public string assemName = string.Empty;
        public string assemVer = string.Empty;

        public DOCtrl(CIO io, bool ifOffline)
        {
            AssemblyName name = Assembly.GetExecutingAssembly().GetName();
            assemName = name.Name;
            assemVer = name.Version.ToString();
            gIO = io;
            OffLineFlag = ifOffline;
            InitializeComponent();
            btnCh = new Button[gIO.module.doCh];
            for (int i = 0; i < btnCh.Length; i++)
            {
                btnCh[i] = new Button();
                btnCh[i].Name = "DO" + i.ToString();
                btnCh[i].Text = i.ToString();
                btnCh[i].Tag = i;
                btnCh[i].ForeColor = Color.White;
                btnCh[i].BackColor = Color.DimGray;
                btnCh[i].Size = new Size(40, 26);
                // Buttons are laid out eight per row, 50 px apart, with rows 34 px apart. For
                // example, output 10 goes to column 2 (x = 120) of the second row.
                btnCh[i].Location = new Point(20 + (i % 8) * 50, lbDO.Bottom + 10 + (i / 8) * 34);
                btnCh[i].Click += new EventHandler(this.btnCh_Click);
                Controls.Add(btnCh[i]);
            }
            if (btnCh.Length > 0)
                Height = btnCh[btnCh.Length - 1].Bottom + 10;
        }

        private void InitializeComponent()
        {
            this.lbDO = new Label();
            this.SuspendLayout();
            this.lbDO.Font = new Font("Tahoma", 11F, FontStyle.Regular);
            this.lbDO.Location = new Point(20, 10);
            this.lbDO.Name = "lbDO";
            this.lbDO.Size = new Size(300, 20);
            this.lbDO.Text = "DO Status";
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.Controls.Add(this.lbDO);
            this.Name = "DOCtrl";
            this.Size = new Size(600, 200);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Reads back the outputs.
        /// </summary>
        public void UpdateDO()
        {
            if (OffLineFlag)
                return;
            CmdDebug cmd = new CmdDebug("ReadDO");
            if (DIOProtocol.ReadDO(gIO, ref cmd, ref outputs) == 0)
            {
                DICtrl.ShowBits(btnCh, outputs);
                lbDO.Text = "DO Status";
            }
            else
                lbDO.Text = "DO Status: Error";
        }

        /// <summary>
        /// Writes the last read outputs with the clicked channel switched.
        /// </summary>
        private void btnCh_Click(object sender, EventArgs e)
        {
            if (OffLineFlag)
                return;
            int ch = (int)((Button)sender).Tag;
            CmdDebug cmd = new CmdDebug("WriteDO");
            // XOR flips only the clicked bit. With outputs 0101 and channel 1, the word written is
            // 0111.
            if (DIOProtocol.WriteDO(gIO, ref cmd, outputs ^ (1u << ch)) == 0)
                UpdateDO();
        }
    }
}
