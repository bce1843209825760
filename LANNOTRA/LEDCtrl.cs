/*
 * Reads and writes which source drives the LED display: the module's analog input (mode 0) or data
 * sent by the host (any other mode); it also sends that host data. ReadConfig sets the radio
 * buttons from the module at construction and again after every write. The loading flag keeps
 * those programmatic changes from being written back to the module.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace LANNOTRA
{
    /// <summary>
    /// What the LED display of a D model shows: the module's analog input or data the host
    /// sends (the text box and Send). The setting is read when the control is made and written
    /// when it is changed.
    /// </summary>
    public class LEDCtrl : UserControl
    {
        private CIO gIO;
        private bool OffLineFlag;
        /// <summary>
        /// Is true only while ReadConfig sets the radio buttons, so the CheckedChanged events that
        /// this raises are ignored instead of being written back.
        /// </summary>
        private bool loading = false;
        private Label lbLED;
        private RadioButton rdoModule;
        private RadioButton rdoHost;
        private TextBox txtData;
        private Button btnSend;
        public string assemName = string.Empty;
        public string assemVer = string.Empty;

        public LEDCtrl(CIO io, bool ifOffline)
        {
            AssemblyName name = Assembly.GetExecutingAssembly().GetName();
            assemName = name.Name;
            assemVer = name.Version.ToString();
            gIO = io;
            OffLineFlag = ifOffline;
            InitializeComponent();
            ReadConfig();
        }

        private void InitializeComponent()
        {
            this.lbLED = new Label();
            this.rdoModule = new RadioButton();
            this.rdoHost = new RadioButton();
            this.txtData = new TextBox();
            this.btnSend = new Button();
            this.SuspendLayout();
            this.lbLED.Location = new Point(20, 0);
            this.lbLED.Name = "lbLED";
            this.lbLED.Size = new Size(120, 20);
            this.lbLED.Text = "LED Display";
            this.rdoModule.Location = new Point(20, 18);
            this.rdoModule.Name = "rdoModule";
            this.rdoModule.Size = new Size(50, 22);
            this.rdoModule.Text = "AI";
            this.rdoModule.CheckedChanged += new EventHandler(this.rdo_CheckedChanged);
            this.rdoHost.Location = new Point(75, 18);
            this.rdoHost.Name = "rdoHost";
            this.rdoHost.Size = new Size(70, 22);
            this.rdoHost.Text = "Host";
            this.rdoHost.CheckedChanged += new EventHandler(this.rdo_CheckedChanged);
            this.txtData.Location = new Point(20, 41);
            this.txtData.MaxLength = 5;
            this.txtData.Name = "txtData";
            this.txtData.Size = new Size(60, 22);
            this.btnSend.Location = new Point(85, 40);
            this.btnSend.Name = "btnSend";
            this.btnSend.Size = new Size(60, 24);
            this.btnSend.Text = "Send";
            this.btnSend.Click += new EventHandler(this.btnSend_Click);
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.Controls.Add(this.lbLED);
            this.Controls.Add(this.rdoModule);
            this.Controls.Add(this.rdoHost);
            this.Controls.Add(this.txtData);
            this.Controls.Add(this.btnSend);
            this.Name = "LEDCtrl";
            this.Size = new Size(155, 66);
            this.ResumeLayout(false);
        }

        private short ReadConfig()
        {
            if (OffLineFlag)
                return 0;
            short mode = 0;
            CmdDebug cmd = new CmdDebug("GetLEDConfig");
            short ret = AIProtocol.GetLEDConfig(gIO, ref cmd, ref mode);
            if (ret == 0)
            {
                loading = true;
                rdoModule.Checked = mode == 0;
                rdoHost.Checked = mode != 0;
                loading = false;
                lbLED.Text = "LED Display";
            }
            else
                lbLED.Text = "LED Display: Error";
            return ret;
        }

        /// <summary>
        /// Writes the choice the user made and reads it back.
        /// </summary>
        private void rdo_CheckedChanged(object sender, EventArgs e)
        {
            // A click on one radio button raises CheckedChanged on both buttons. Only the button
            // that became checked goes on, so the setting is written once per click.
            if (OffLineFlag || loading || !((RadioButton)sender).Checked)
                return;
            CmdDebug cmd = new CmdDebug("SetLEDConfig");
            short ret = AIProtocol.SetLEDConfig(gIO, ref cmd, (short)(rdoHost.Checked ? 1 : 0));
            // The read-back sets the label from its own result, so the write's error has to be
            // applied after it; otherwise a successful read would hide a failed write.
            ReadConfig();
            if (ret != 0)
                lbLED.Text = "LED Display: Error";
        }

        private void btnSend_Click(object sender, EventArgs e)
        {
            if (OffLineFlag)
                return;
            CmdDebug cmd = new CmdDebug("SetLEDData");
            // The text box holds at most 5 characters, and the text is sent exactly as typed.
            lbLED.Text = AIProtocol.SetLEDData(gIO, ref cmd, txtData.Text) == 0 ? "LED Display" : "LED Display: Error";
        }
    }
}
