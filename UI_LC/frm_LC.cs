/*
 * Shows one lighting or sensor module's switches and live I/O in a tabbed dialog and polls the
 * module until the dialog closes. The constructor subscribes to EventCenter and builds child
 * controls only for the channel types the module reports, removing the tabs that would be empty.
 * Load fills the About list and the title. The first Activated enters RunMonitor, a loop on the UI
 * thread that refreshes every present control and pumps messages with DoEvents. Exit, Closing, a
 * failed setting or a grade-2 event clears runFlag to end the loop. The event handlers act only
 * while activated is set.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;

namespace LANNOTRA
{
    /// <summary>
    /// Dialog of the lighting controllers (LC), sensor controllers (SC) and the PIR130 sensor.
    /// Tabs follow the catalogue: DI and DO for modules with them, AI (LC104, SC) and AO (LC221),
    /// the PIR tab for PIR130; the Configuration tab shows the rotary and DIP switches. The
    /// Activated handler polls the module on the UI thread until the form closes.
    /// </summary>
    public class frm_LC : System.Windows.Forms.Form
    {
        /// <summary>
        /// Filled from the executing assembly in the constructor and listed first on the About tab.
        /// </summary>
        public string assemName = String.Empty;
        public string assemVer = String.Empty;
        /// <summary>
        /// Module connection passed in by the caller and shared with every child control; ID and
        /// Firmware read through it.
        /// </summary>
        private CIO gIO;
        private System.Windows.Forms.TabControl tabLC;
        private System.Windows.Forms.TabPage tbConfiguration;
        private System.Windows.Forms.Button btnSetting;
        private System.Windows.Forms.TabPage tbDI;
        private System.Windows.Forms.TabPage tbDO;
        private System.Windows.Forms.TabPage tbAI;
        private System.Windows.Forms.TabPage tbAO;
        private System.Windows.Forms.TabPage tbPIR;
        private System.Windows.Forms.TabPage tbEvent;
        private System.Windows.Forms.ListBox lstEvent;
        private System.Windows.Forms.Button btnSaveEvent;
        private System.Windows.Forms.Button btnClear;
        private System.Windows.Forms.CheckBox ckLogOption;
        private System.Windows.Forms.TabPage tbAbout;
        private System.Windows.Forms.ListBox lstAbout;
        private System.Windows.Forms.Button btnExit;
        private System.Windows.Forms.StatusBar statusBar;

        private ConfigCtrl ioConfig;
        private dipSwCtrl dipSW;
        private DICtrl di;
        private DOCtrl doCtrl;
        private AICtrl ai;
        private AOCtrl ao;
        private pirCtrl pir;
        /// <summary>
        /// Sixteen-byte buffer that dipSW fills on each poll and then hands to ioConfig, so both
        /// controls work from the same switch reading.
        /// </summary>
        private byte[] dipArray = new byte[16];
        /// <summary>
        /// Set on the first Activated and cleared in Closing. It gates both event handlers and
        /// keeps RunMonitor from being entered twice.
        /// </summary>
        private bool activated = false;
        /// <summary>
        /// Loop condition of RunMonitor. A handler that clears it runs inside DoEvents, so the loop
        /// stops after its current pass.
        /// </summary>
        private bool runFlag = false;
        private bool OfflineFlag = false;

        public frm_LC(CIO io, bool ifOffline)
        {
            AssemblyName aName = Assembly.GetExecutingAssembly().GetName();
            assemName = aName.Name;
            assemVer = aName.Version.ToString();
            InitializeComponent();
            // Subscribed before ConfigID runs, but activated is still false until Activated fires,
            // so both handlers drop anything raised while the form is being built.
            EventCenter.doConfigEvent += new EventCenter.ConfigEventHandler(OnConfigEvent);
            EventCenter.ExceptionEvent += new EventCenter.ExceptionHandler(OnExceptionMessage);
            try
            {
                gIO = io;
                OfflineFlag = ifOffline;
                // If ConfigID throws, its message is raised through EventCenter and construction
                // still completes with whatever tabs were set up by then.
                ConfigID();
            }
            catch (Exception ex)
            {
                EventCenter.Raise(ex.Message, "Init UI failed ");
            }
        }

        /// <summary>
        /// Builds the child controls the module has and removes the tabs it has not.
        /// </summary>
        private void ConfigID()
        {
            // The switch control gets the Configuration page's height; the next lines right-align
            // it on that page.
            dipSW = new dipSwCtrl(gIO, OfflineFlag, tbConfiguration.Height, 4, Color.Black);
            tbConfiguration.Controls.Add(dipSW);
            dipSW.Left = tbConfiguration.Width - dipSW.Width;
            ioConfig = new ConfigCtrl(gIO, OfflineFlag, true, true, false, false);
            tbConfiguration.Controls.Add(ioConfig);

            // A PIR130 gets the PIR tab, and its DI, DO and AI tabs are removed even when the
            // module reports channels of those types.
            bool isPIR = ID == "PIR130";
            if (isPIR)
            {
                pir = new pirCtrl(gIO, OfflineFlag);
                tbPIR.Controls.Add(pir);
            }
            else
                tabLC.TabPages.Remove(tbPIR);
            if (gIO.module.diCh > 0 && !isPIR)
            {
                di = new DICtrl(gIO, OfflineFlag);
                di.Location = new Point(10, 10);
                tbDI.Controls.Add(di);
            }
            else
                tabLC.TabPages.Remove(tbDI);
            if (gIO.module.doCh > 0 && !isPIR)
            {
                doCtrl = new DOCtrl(gIO, OfflineFlag);
                doCtrl.Location = new Point(10, 10);
                tbDO.Controls.Add(doCtrl);
            }
            else
                tabLC.TabPages.Remove(tbDO);
            if (gIO.module.aiCh > 0 && !isPIR)
            {
                ai = new AICtrl(gIO, OfflineFlag, false, new byte[256], new byte[256]);
                tbAI.Controls.Add(ai);
            }
            else
                tabLC.TabPages.Remove(tbAI);
            // Unlike DI, DO and AI, the AO tab depends only on aoCh and has no PIR130 exception.
            if (gIO.module.aoCh > 0)
            {
                ao = new AOCtrl(gIO, OfflineFlag, false, new byte[256]);
                tbAO.Controls.Add(ao);
            }
            else
                tabLC.TabPages.Remove(tbAO);
            // The Event Log tab is shown only when gIO.ifDebug is nonzero; lstEvent still exists
            // without it, so the handler keeps adding entries.
            if (gIO.ifDebug == 0)
                tabLC.TabPages.Remove(tbEvent);
        }

        /// <summary>
        /// Grade 0 and 4 go to the status bar (0 also to the event list when Log All Commands is
        /// checked); 1, 3 and 5 show a message and log; 2 closes the form.
        /// </summary>
        private void OnConfigEvent(int grade, string title, string message)
        {
            // Events arriving before the first Activated or after Closing are ignored.
            if (!activated)
                return;
            switch (grade)
            {
                case 0:
                case 4:
                    // Grade 0 reaches the event list only when Log All Commands is checked; grade
                    // 4 never does.
                    if (ckLogOption.Checked && grade == 0)
                        lstEvent.Items.Add(title + "==>" + message);
                    statusBar.Text = title + "==>" + message;
                    break;
                case 1:
                    MessageBox.Show(message, title);
                    lstEvent.Items.Add(title + "==>" + message);
                    break;
                case 2:
                    if (ckLogOption.Checked)
                        lstEvent.Items.Add(title + "==>" + message);
                    // MessageBox.Show takes text then caption, so the configured info string is
                    // the text and the event message is the caption. runFlag is cleared before
                    // Close so RunMonitor ends once control returns to it.
                    MessageBox.Show(Var.communicationConfigInfo, message);
                    runFlag = false;
                    Close();
                    break;
                case 3:
                    lstEvent.Items.Add(title + "==>" + message);
                    MessageBox.Show(Var.communicationConfigError, message);
                    break;
                case 5:
                    MessageBox.Show(Var.possibleInitConfigInfo, title);
                    lstEvent.Items.Add(title + "==>" + message);
                    break;
            }
            // Pumps messages so the status bar and list repaint even when the event is raised from
            // inside a long call.
            Application.DoEvents();
        }

        private void OnExceptionMessage(string exceptionSource, string msg)
        {
            // exceptionSource is shown as the box text and msg as its caption.
            if (activated)
                MessageBox.Show(exceptionSource, msg);
        }

        private void frm_LC_Load(object sender, System.EventArgs e)
        {
            try
            {
                LoadVer();
            }
            catch (Exception ex)
            {
                EventCenter.Raise(ex.Message, "Exception at Form Load");
            }
            // Firmware is shown as four uppercase hex digits; a value of 0xB204 appears as "B204".
            this.Text = ID + " Firmware[" + Firmware.ToString("X4") + "]";
            tabLC.SelectedIndex = 0;
            EventCenter.ActivatedEvent(ID, this.Handle);
        }

        private void frm_LC_Activated(object sender, System.EventArgs e)
        {
            // Activated fires on every focus change. Later activations arrive while RunMonitor is
            // still on the stack through DoEvents and fall straight through here.
            if (!activated)
            {
                runFlag = true;
                activated = true;
                try
                {
                    RunMonitor();
                    // The handlers are removed only after RunMonitor returns. A fresh delegate
                    // removes the earlier one because delegate equality compares target and
                    // method.
                    EventCenter.doConfigEvent -= new EventCenter.ConfigEventHandler(OnConfigEvent);
                    EventCenter.ExceptionEvent -= new EventCenter.ExceptionHandler(OnExceptionMessage);
                }
                catch (Exception)
                {
                    runFlag = false;
                }
            }
        }

        /// <summary>
        /// Reads the switches and the module's inputs and outputs until runFlag clears.
        /// </summary>
        private void RunMonitor()
        {
            // These receive values by ref from UpdateDipSwich and persist across passes; only
            // dipArray is passed on.
            int address = 0, format = 0, typeCode = 0;
            bool hardwareConfig = false, changed = false;
            // Records the running stage for the error box: 1 switches, 2 DI/DO, 3 AI/AO, 4 PIR.
            int step = 0;
            while (runFlag)
            {
                try
                {
                    step = 1;
                    dipSW.UpdateDipSwich(dipArray, ref address, ref hardwareConfig, ref format, ref typeCode, ref changed);
                    ioConfig.UpdateZTSoftwareConfig(dipArray);
                    step = 2;
                    // Null checks are needed because ConfigID creates only the controls whose tabs
                    // it kept.
                    if (di != null)
                        di.UpdateDI();
                    if (doCtrl != null)
                        doCtrl.UpdateDO();
                    step = 3;
                    if (ai != null)
                        ai.UpdateAI();
                    if (ao != null)
                        ao.UpdateAO();
                    step = 4;
                    if (pir != null)
                        pir.UpdateIOStatus(gIO);
                    // The loop holds the UI thread, so DoEvents is the only place clicks, Closing
                    // and repaints are processed. The 2 ms sleep keeps the loop from spinning flat
                    // out.
                    System.Threading.Thread.Sleep(2);
                    Application.DoEvents();
                }
                catch (Exception ex)
                {
                    // The loop keeps running after an exception, so a fault that repeats shows a
                    // box on every pass until runFlag clears.
                    MessageBox.Show(ex.Message, "Exception happened at Step " + step.ToString());
                }
            }
        }

        private void btnSetting_Click(object sender, System.EventArgs e)
        {
            // Any result other than NO_ERROR stops polling and closes the dialog.
            if (ioConfig.UpdateModuleConfig(0) != (short)ErrorCode.NO_ERROR)
            {
                runFlag = false;
                Close();
            }
        }

        private void btnSaveEvent_Click(object sender, System.EventArgs e)
        {
            try
            {
                // Each entry is written through Document.TLog under the module ID. The list is
                // left as it is afterwards.
                for (int i = 0; i < lstEvent.Items.Count; i++)
                    Document.TLog(ID, lstEvent.Items[i].ToString());
                statusBar.Text = "Save Event Log OK";
            }
            catch (Exception ex)
            {
                EventCenter.Raise(ex.Message, "Exception at SaveEventMessage");
            }
        }

        private void btnClear_Click(object sender, System.EventArgs e)
        {
            lstEvent.Items.Clear();
        }

        private void btnExit_Click(object sender, System.EventArgs e)
        {
            runFlag = false;
            Close();
        }

        private void frm_LC_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Clearing both flags here also covers closing from the title bar, and it silences the
            // event handlers from this point on.
            runFlag = false;
            activated = false;
            if (Utility.LogProtocol)
            {
                // The service commands are saved as "<ID>_<four hex firmware digits>.csv" in
                // Document.logPath.
                gIO.SaveServiceCmd(Document.logPath, ID + "_" + Firmware.ToString("X4") + ".csv", ID);
                ModTable.UpdateModbusRegisterSupportModuleList();
            }
        }

        /// <summary>
        /// Reads ioConfig and dipSW, so it needs ConfigID to have created them; Load catches any
        /// exception it throws.
        /// </summary>
        private void LoadVer()
        {
            lstAbout.Items.Add(assemName + ".dll Version :" + assemVer);
            lstAbout.Items.Add(IOModule.assemName + ".dll Version :" + IOModule.assemVer);
            lstAbout.Items.Add(Utility.assemName + ".dll Version :" + Utility.assemVer);
            lstAbout.Items.Add(ioConfig.assemName + ".dll Version :" + ioConfig.assemVer);
            lstAbout.Items.Add(dipSW.assemName + ".dll Version :" + dipSW.assemVer);
        }

        public int Firmware
        {
            // Converted from the module's raw value by Utility.ToFirmware.
            get { return Utility.ToFirmware(gIO.module.Firmware); }
        }

        public string ID
        {
            get { return gIO.module.ID; }
        }

        /// <summary>
        /// Each page is appended as it is created, so the order of calls in InitializeComponent
        /// sets the tab order.
        /// </summary>
        private TabPage Page(string name, string text)
        {
            TabPage page = new TabPage();
            page.Name = name;
            page.Text = text;
            page.Size = new Size(652, 310);
            tabLC.TabPages.Add(page);
            return page;
        }

        /// <summary>
        /// Creates all eight pages; ConfigID later removes those the module does not use.
        /// </summary>
        private void InitializeComponent()
        {
            this.tabLC = new TabControl();
            this.tabLC.Location = new Point(3, 6);
            this.tabLC.Name = "tabLC";
            this.tabLC.Size = new Size(660, 340);
            this.tbConfiguration = Page("tbConfiguration", "Configuration");
            this.tbDI = Page("tbDI", "DI");
            this.tbDO = Page("tbDO", "DO");
            this.tbAI = Page("tbAI", "AI");
            this.tbAO = Page("tbAO", "AO");
            this.tbPIR = Page("tbPIR", "PIR");
            this.tbEvent = Page("tbEvent", "Event Log");
            this.tbAbout = Page("tbAbout", "About");

            this.btnSetting = new Button();
            this.btnSetting.Location = new Point(300, 260);
            this.btnSetting.Name = "btnSetting";
            this.btnSetting.Size = new Size(228, 27);
            this.btnSetting.Text = "Set Module Configurations";
            this.btnSetting.Click += new System.EventHandler(this.btnSetting_Click);
            this.tbConfiguration.Controls.Add(this.btnSetting);

            this.lstEvent = new ListBox();
            this.lstEvent.Location = new Point(3, 3);
            this.lstEvent.Name = "lstEvent";
            this.lstEvent.Size = new Size(640, 250);
            this.btnSaveEvent = new Button();
            this.btnSaveEvent.Location = new Point(3, 262);
            this.btnSaveEvent.Name = "btnSaveEvent";
            this.btnSaveEvent.Size = new Size(177, 23);
            this.btnSaveEvent.Text = "Save to path\\log_report\\";
            this.btnSaveEvent.Click += new System.EventHandler(this.btnSaveEvent_Click);
            this.ckLogOption = new CheckBox();
            this.ckLogOption.Location = new Point(234, 264);
            this.ckLogOption.Name = "ckLogOption";
            this.ckLogOption.Size = new Size(147, 18);
            this.ckLogOption.Text = "Log All Commands";
            this.btnClear = new Button();
            this.btnClear.Location = new Point(413, 262);
            this.btnClear.Name = "btnClear";
            this.btnClear.Size = new Size(102, 23);
            this.btnClear.Text = "Clear";
            this.btnClear.Click += new System.EventHandler(this.btnClear_Click);
            this.tbEvent.Controls.AddRange(new Control[] { this.lstEvent, this.btnSaveEvent, this.ckLogOption, this.btnClear });

            this.lstAbout = new ListBox();
            this.lstAbout.Location = new Point(15, 11);
            this.lstAbout.Name = "lstAbout";
            this.lstAbout.Size = new Size(615, 250);
            this.tbAbout.Controls.Add(this.lstAbout);

            this.btnExit = new Button();
            this.btnExit.Location = new Point(7, 352);
            this.btnExit.Name = "btnExit";
            this.btnExit.Size = new Size(74, 24);
            this.btnExit.Text = "Exit";
            this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
            this.statusBar = new StatusBar();
            this.statusBar.Name = "statusBar";

            this.ClientSize = new Size(666, 406);
            this.Controls.Add(this.tabLC);
            this.Controls.Add(this.btnExit);
            this.Controls.Add(this.statusBar);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frm_LC";
            this.Text = "frm_LC";
            this.Load += new System.EventHandler(this.frm_LC_Load);
            this.Activated += new System.EventHandler(this.frm_LC_Activated);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.frm_LC_Closing);
        }
    }
}
