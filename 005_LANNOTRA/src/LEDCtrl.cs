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
        private bool loading = false;
        private Label lbLED;
        private RadioButton rdoModule;
        private RadioButton rdoHost;
        private Label lbData;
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
            this.lbData = new Label();
            this.txtData = new TextBox();
            this.btnSend = new Button();
            this.SuspendLayout();
            this.lbLED.Font = new Font("Tahoma", 11F, FontStyle.Regular);
            this.lbLED.Location = new Point(20, 10);
            this.lbLED.Name = "lbLED";
            this.lbLED.Size = new Size(300, 20);
            this.lbLED.Text = "LED Display";
            this.rdoModule.Location = new Point(20, 40);
            this.rdoModule.Name = "rdoModule";
            this.rdoModule.Size = new Size(160, 22);
            this.rdoModule.Text = "Module shows AI";
            this.rdoModule.CheckedChanged += new EventHandler(this.rdo_CheckedChanged);
            this.rdoHost.Location = new Point(190, 40);
            this.rdoHost.Name = "rdoHost";
            this.rdoHost.Size = new Size(160, 22);
            this.rdoHost.Text = "Host data";
            this.rdoHost.CheckedChanged += new EventHandler(this.rdo_CheckedChanged);
            this.lbData.Location = new Point(20, 75);
            this.lbData.Name = "lbData";
            this.lbData.Size = new Size(80, 22);
            this.lbData.Text = "Host data";
            this.txtData.Location = new Point(100, 73);
            this.txtData.MaxLength = 5;
            this.txtData.Name = "txtData";
            this.txtData.Size = new Size(80, 22);
            this.btnSend.Location = new Point(190, 72);
            this.btnSend.Name = "btnSend";
            this.btnSend.Size = new Size(80, 24);
            this.btnSend.Text = "Send";
            this.btnSend.Click += new EventHandler(this.btnSend_Click);
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.Controls.Add(this.lbLED);
            this.Controls.Add(this.rdoModule);
            this.Controls.Add(this.rdoHost);
            this.Controls.Add(this.lbData);
            this.Controls.Add(this.txtData);
            this.Controls.Add(this.btnSend);
            this.Name = "LEDCtrl";
            this.Size = new Size(600, 110);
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
            if (OffLineFlag || loading || !((RadioButton)sender).Checked)
                return;
            CmdDebug cmd = new CmdDebug("SetLEDConfig");
            short ret = AIProtocol.SetLEDConfig(gIO, ref cmd, (short)(rdoHost.Checked ? 1 : 0));
            ReadConfig();
            if (ret != 0)
                lbLED.Text = "LED Display: Error";
        }

        private void btnSend_Click(object sender, EventArgs e)
        {
            if (OffLineFlag)
                return;
            CmdDebug cmd = new CmdDebug("SetLEDData");
            lbLED.Text = AIProtocol.SetLEDData(gIO, ref cmd, txtData.Text) == 0 ? "LED Display" : "LED Display: Error";
        }
    }
}
