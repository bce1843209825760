/*
 * Provides a Windows Forms window that configures an I/O module and works a DALI lighting bus
 * through it. Every bus request goes through DALIProtocol, using the connection held in the static
 * gIO. Slow bus operations (DTR send, bus search, address change and allocation) are started by a
 * button handler, which sets the static waitOption and waitStatus. RunMonitor then polls them; it
 * is a message-pumping loop that the first Activated event starts on the UI thread and that runs
 * until the window closes. A finished allocation or address change starts a search, and a finished
 * search rebuilds the address list, the address tree and the group tree. The lamp tab reads and
 * writes levels, fade settings and scenes with blocking calls, and EventCenter messages are routed
 * to message boxes, the event log and the status bar.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection;

namespace LANNOTRA
{
    /// <summary>
    /// DALI configuration window.
    /// </summary>
    public class frmDALI : System.Windows.Forms.Form
    {
        /// <summary>
        /// Set in the constructor from the executing assembly's name and version, and shown on the
        /// About tab by LoadVer together with the versions of the other assemblies.
        /// </summary>
        public string assemName = String.Empty;
        public string assemVer = String.Empty;
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Top-level tabs in designer order: Configuration, DALI, Event Log, About. ConfigID puts
        /// the ConfigCtrl on index 0 and may remove the Event Log tab, so indexes after it can
        /// shift at run time.
        /// </summary>
        private System.Windows.Forms.TabControl tabDALI;
        private System.Windows.Forms.TabPage tbConfiguration;
        private System.Windows.Forms.Button btnSetting;
        private System.Windows.Forms.TabPage tbDALIBus;
        private System.Windows.Forms.TabPage tbEvent;
        /// <summary>
        /// When checked, OnConfigEvent also writes grade 0 and grade 2 messages to the event log;
        /// the other logged grades are written whatever its state.
        /// </summary>
        private System.Windows.Forms.CheckBox ckLogOption;
        /// <summary>
        /// Event log lines in the form "title==&gt;message", added by OnConfigEvent, written out by
        /// btnSaveEvent_Click and emptied by btnClear_Click.
        /// </summary>
        private System.Windows.Forms.ListBox lstEvent;
        private System.Windows.Forms.Button btnSaveEvent;
        private System.Windows.Forms.Button btnClear;
        private System.Windows.Forms.TabPage tbAbout;
        private System.Windows.Forms.ListBox lstAbout;
        private System.Windows.Forms.StatusBar statusBar;
        private System.Windows.Forms.Button btnExit;
        private System.Windows.Forms.Button btnAllocate;
        /// <summary>
        /// Address tree with one top-level node "DALI n" per short address found by the last
        /// search, each holding "Group n" children. Its node order must match cboOldAddr, because
        /// tView_AfterSelect and UpdateGroupView use the same index for both.
        /// </summary>
        private System.Windows.Forms.TreeView tView;
        /// <summary>
        /// New-address choices 0..63, added in order by frmDALI_Load, so the item index is the
        /// address. btnChangeAddr_Click also accepts index 64, which it sends as 255.
        /// </summary>
        private System.Windows.Forms.ComboBox cboDALIAddr;
        private System.Windows.Forms.Label lbDALIAddr;
        private System.Windows.Forms.Button btnChangeAddr;
        private System.Windows.Forms.Button btnAllocateNoAddress;
        private System.Windows.Forms.TabControl tbDali;
        private System.Windows.Forms.TabPage tabDali_Addr;
        private System.Windows.Forms.TabPage tab_Dali_Cmd;
        private System.Windows.Forms.Label lbOldAddr;
        private System.Windows.Forms.Button btnAllocateNew;
        private System.Windows.Forms.Button btnSendDaliCmd;
        private System.Windows.Forms.Label lbDALICmdList;
        private System.Windows.Forms.ComboBox cboDALICmdList;
        /// <summary>
        /// Activity bar stepped once by every successful poll and set back to 0 when the polled
        /// operation ends.
        /// </summary>
        private System.Windows.Forms.ProgressBar pBar;
        /// <summary>
        /// Shared selector on the command tab. It lists groups 0..15 in group mode, the found short
        /// addresses in address mode, and groups or scenes 0..15 when a command list entry above
        /// index 40 is chosen.
        /// </summary>
        private System.Windows.Forms.ComboBox cboGroup;
        private System.Windows.Forms.Label lbGroup;
        private System.Windows.Forms.ComboBox cboDALICmdOption;
        private System.Windows.Forms.Label lbDALICmdOption;
        private System.Windows.Forms.TabPage tabDali_Lamp;
        private System.Windows.Forms.ComboBox cboLampOption;
        private System.Windows.Forms.Label lbLampOption;
        /// <summary>
        /// Lamp-tab counterpart of cboGroup: in group mode its index is the group, in address mode
        /// its text is a found short address, and every lamp handler builds its selector from it.
        /// </summary>
        private System.Windows.Forms.ComboBox cboLampGroup;
        private System.Windows.Forms.Label lbLampGroup;
        private System.Windows.Forms.Label lbDALIStatus;
        private System.Windows.Forms.Label lbLampStatus;
        private System.Windows.Forms.Label lbUpdateAddr;
        private System.Windows.Forms.Label lbDTR;
        private System.Windows.Forms.Button btnDTR;
        private System.Windows.Forms.TextBox txtDTR;
        private System.Windows.Forms.Button btnRemoveAddr;
        /// <summary>
        /// Short addresses found by the last search, as decimal text in ascending order, rebuilt by
        /// GetDALIMap. The address buttons act on its selection, and UpdateGroupView walks all its
        /// items.
        /// </summary>
        private System.Windows.Forms.ComboBox cboOldAddr;
        private System.Windows.Forms.TabControl tabTreeView;
        private System.Windows.Forms.TabPage tabAddressView;
        private System.Windows.Forms.TabPage tabGroupView;
        /// <summary>
        /// Group tree with the 16 fixed nodes "Group 0".."Group 15" created on load.
        /// UpdateGroupView rebuilds their "Address n" children.
        /// </summary>
        private System.Windows.Forms.TreeView tvGroup;
        private System.Windows.Forms.Button btnRemoveFromGroup;
        private System.Windows.Forms.ComboBox cboAddInGroup;
        private System.Windows.Forms.Label lbAddInGroup;
        private System.Windows.Forms.Button btnAddtoGroup;
        /// <summary>
        /// Command number box. cboDALICmdList_SelectedIndexChanged fills it, the user may edit it,
        /// and btnSendDaliCmd_Click parses it as the command byte.
        /// </summary>
        private System.Windows.Forms.TextBox txtDALICmd;
        private System.Windows.Forms.Label lbDALICmd;
        private TextBox txtFadeRate;
        private Label lbFadeRate;
        private TextBox txtFadeTime;
        private Label lbFadeTime;
        private TextBox txtFailureLevel;
        private Label lbFailureLevel;
        private TextBox txtPowerONLevel;
        private Label lbPowerONLevel;
        private TextBox txtMinLevel;
        private Label lbMinLevel;
        private TextBox txtMaxLevel;
        private Label lbMaxLevel;
        /// <summary>
        /// Holds the last level read from the lamp target. btnSaveSecene_Click stores exactly this
        /// value into a scene, so it should be refreshed before saving.
        /// </summary>
        private TextBox txtCurrentLevel;
        private Label lbCurrentLevel;
        private Button btnUpdateLampConfig;
        private ComboBox cboLampOperation;
        private Label lbLampOperation;
        private Button btnLampControl;
        private TextBox txtLampOutput;
        private Label lbLampOutput;
        private Button btnLampOutput;
        private Label lbGoToScene;
        private Button btnSaveSecene;
        /// <summary>
        /// Scene lines rebuilt by UpdateScene; choosing a line recalls that scene on the current
        /// lamp target.
        /// </summary>
        private ListBox lstScene;
        private Button btnRemoveScene;
        private ComboBox cboScene;
        private Label lbScene;
        /// <summary>
        /// freq, startT, DALIAddList, currentIndex, gIO, waitStatus and waitOption are static.
        /// Every frmDALI instance shares them, so two open windows share one polling state.
        /// </summary>
        private static long freq = 1000;
        /// <summary>
        /// Counter reading taken by btnDTR_Click just before it sends, so the time
        /// UpdateResponseStatus reports covers the send and every poll after it.
        /// </summary>
        private static long startT = 0;
        /// <summary>
        /// Short addresses from the last finished search, replaced by a new list in GetDALIMap. The
        /// address-mode branches of both option handlers copy it into their selector, so it is
        /// empty until the first search completes.
        /// </summary>
        private static List<Int16> DALIAddList = new List< Int16 >();
        /// <summary>
        /// Command names for the command list. InitCmdArray fills entries 0..46, and frmDALI_Load
        /// lists exactly those 47.
        /// </summary>
        private string[] DALICommandString = new string[128];
        private DALIStruct[] DALIAddMap = new DALIStruct[64];
        /// <summary>
        /// Index of the last address node picked in tView, kept equal to the cboOldAddr selection
        /// it sets; -1 until a node is picked.
        /// </summary>
        private static Int16 currentIndex = -1;
        #region Setting Value
        #region Windows Setting Value
        /// <summary>
        /// Connection used by every DALIProtocol call and by the Firmware and ID properties. The
        /// constructor sets it, and LoadConfig sets it again with the same object from this form.
        /// </summary>
        private static CIO gIO;
        /// <summary>
        /// Configuration control hosted on the first tab. ConfigID creates it, btnSetting_Click
        /// writes the module configuration through it, and LoadVer reads its version, so ConfigID
        /// must have run first.
        /// </summary>
        private ConfigCtrl ioConfig;
        /// <summary>
        /// Set by the first Activated event and cleared on closing. It lets OnConfigEvent act, and
        /// it stops a second RunMonitor loop from starting.
        /// </summary>
        private bool frmActivated = false;
        /// <summary>
        /// Lets OnExceptionMessage show message boxes. frmDALI_Load clears it while loading,
        /// frmDALI_Activated sets it, and closing clears it again.
        /// </summary>
        private bool activated = false;
        /// <summary>
        /// Keeps RunMonitor looping. Exit, Closing, a grade 2 config event, a refused configuration
        /// write and an exception caught in frmDALI_Activated clear it.
        /// </summary>
        private bool runFlag = false;
        /// <summary>
        /// Given to the constructor and passed on unchanged to ConfigCtrl.
        /// </summary>
        private bool OfflineFlag = false;
        /// <summary>
        /// ConfigID sets parity and delay support to true; the Modbus and module type flags keep
        /// their default false. All four are passed to ConfigCtrl.
        /// </summary>
        private bool supportParity;
        private bool supportDelay;
        private bool supportModbusEngineer;
        private bool supportModuleTypeCode;
        
        /// <summary>
        /// waitStatus true means the operation chosen by waitOption is still being polled. With
        /// waitOption -1 nothing is polled.
        /// </summary>
        private static bool waitStatus = true;
        private static Int16 waitOption = -1;


        #endregion

        #endregion
       
        /// <summary>
        /// Disposes the designer container when it exists, then lets the base Form dispose the
        /// child controls it owns.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Records the assembly name and version, stores the shared connection, builds the command
        /// names and controls, subscribes to EventCenter and sets up the tabs. An exception from
        /// ConfigID or the counter query is reported through EventCenter and does not stop
        /// construction.
        /// </summary>
        public frmDALI(CIO io, bool ifOffline)
        {
            Assembly oAssem = Assembly.GetExecutingAssembly();
            AssemblyName aName = oAssem.GetName();
            assemName = aName.Name;
            assemVer = aName.Version.ToString();

            // gIO is static, so constructing a second window replaces the connection that any open
            // window uses for its next bus call.
            gIO = io;
            activated = false;
            frmActivated = false;
            // InitCmdArray must run before frmDALI_Load fills cboDALICmdList from
            // DALICommandString. InitializeComponent must run before ConfigID uses tabDALI.
            InitCmdArray();
            InitializeComponent();
            // These handlers are removed only in frmDALI_Activated, after RunMonitor returns.
            EventCenter.doConfigEvent += new EventCenter.ConfigEventHandler(OnConfigEvent);
            EventCenter.ExceptionEvent += new EventCenter.ExceptionHandler(OnExceptionMessage);
            EventCenter.ProtocolChangedEvent += new EventCenter.ProtocolChangedHandler(OnProtocolChanged);
            try
            {

                OfflineFlag=ifOffline;
                ConfigID();
                // Runs after ConfigID, so when ConfigID throws, freq keeps its initial value of
                // 1000.
                Platform.QueryPerformanceFrequency(ref freq);
                
            }
            catch (Exception ex)
            {
                EventCenter.Raise(ex.Message,"Init UI failed ");
               
            }
            
        }
        /// <summary>
        /// Handles EventCenter.ProtocolChangedEvent. Only the remote protocol of a remote module is
        /// updated; for a local connection the event changes nothing.
        /// </summary>
        private void OnProtocolChanged(int protocol)
        {
            if (gIO.isRemote)
            {
                // For a remote module, protocol 2 is stored as 3 and other values are kept as
                // given.
                if (protocol == 2)
                {
                    gIO.remoteProtocol = 3;
                }
                else
                {
                    // Convert.ToInt16 throws OverflowException for a value outside the Int16
                    // range.
                    gIO.remoteProtocol = Convert.ToInt16(protocol);
                }
            }
        }
        /// <summary>
        /// Configuration ID
        /// </summary>
        private void ConfigID()
        {
            // Both flags are fixed to true here; they are read only when the ConfigCtrl below is
            // built.
            supportDelay = true;
            supportParity = true;


           
            // This must come after InitializeComponent, since it adds the control to tabDALI's
            // first (Configuration) tab.
            ioConfig = new ConfigCtrl(gIO, OfflineFlag, supportParity, supportDelay, supportModbusEngineer, supportModuleTypeCode);
            tabDALI.TabPages[0].Controls.Add(ioConfig);
            // Replaces the designer label of the write button at run time.
            btnSetting.Text = "Write Configurations to I/O Module";
            // Outside debug mode the Event Log tab is removed. If no tab were named tbEvent, eventTab
            // would equal the tab count, RemoveAt would throw, and the constructor's catch would
            // report it.
            if (gIO.ifDebug == 0)
            {
                Int16 eventTab = 0;

                // Counts the tabs before the first one named tbEvent. With the four designer tabs
                // it stops at 2, so index 2 is removed and About moves to index 2.
                foreach (TabPage tb in tabDALI.TabPages)
                {
                    if (tb.Name == "tbEvent")
                    {
                        break;
                    }

                    eventTab++;
                }

                tabDALI.TabPages.RemoveAt(eventTab);
            }
        }
        /// <summary>
        /// Response exception events
        /// </summary>
        /// <param name="exceptionSource">exception class name</param>
        /// <param name="msg"></param>
        private void OnExceptionMessage(String exceptionSource, String msg)
        {
            // Exceptions raised while loading or after closing are dropped without any display.
            if (activated)
            {
                // The exception source is the message body and msg is the caption, the reverse of
                // how the other handlers here pass text and title.
                MessageBox.Show(exceptionSource, msg);
            }
        }
        /// <summary>
        /// Display pop-up window
        /// </summary>
        /// <param name="grade">pop-up window style</param>
        /// <param name="title">title</param>
        /// <param name="message"></param>
        private void OnConfigEvent(Int32 grade, String title, String message)
        {

            // Messages are dropped until the form has been activated once. Grade 1 shows and logs.
            // Grade 2 closes the window. Grades 0 and 4 go to the status bar, and 0 is also logged
            // when Log All Commands is checked. Grade 3 logs and shows an error. Grade 5 shows and
            // logs.
            if (frmActivated)
            {
                switch (grade)
                {
                    case (1):
                        {
                            // Grade 1 shows the message with its title as caption, then logs it
                            // whatever ckLogOption says.
                            MessageBox.Show(message, title);
                            lstEvent.Items.Add(title + "==>" + message);
                            break;
                        }

                    case (2):
                        {
                            if (ckLogOption.Checked)
                            {
                                lstEvent.Items.Add(title + "==>" + message);
                            }
                            // Grade 2 ends the session: runFlag stops RunMonitor and the window
                            // closes.
                            MessageBox.Show(Var.communicationConfigInfo, message);
                            runFlag = false;
                            this.Close();
                            break;
                        }
                    case (0):
                    case (4):
                        {
                            if (ckLogOption.Checked && grade == 0)
                            {
                                lstEvent.Items.Add(title + "==>" + message);
                            }
                            // The status bar shows only the latest grade 0 or 4 message; each one
                            // overwrites the previous text.
                            statusBar.Text = title + "==>" + message;
                            break;
                        }

                    case (3):
                        {
                            lstEvent.Items.Add(title + "==>" + message);
                            // The body is fixed text from Var and the event message becomes the
                            // caption; the event log keeps the full title and message.
                            MessageBox.Show(Var.communicationConfigError, message);
                            break;
                        }
                    case (5):
                        {
                            // The fixed Var text is shown with the event title as caption; the
                            // event message itself appears only in the log line.
                            MessageBox.Show(Var.possibleInitConfigInfo, title);
                            lstEvent.Items.Add(title + "==>" + message);
                            break;
                        }
                }
                // Lets the event list and status bar repaint before control returns to the caller.
                Application.DoEvents();
            }
           
        }

        /// <summary>
        /// Writes the module configuration through ConfigCtrl with a value of 0, then runs
        /// LoadConfig if the write succeeds.
        /// </summary>
        private void btnSetting_Click(object sender, System.EventArgs e)
        {
            byte value = 0;
            Int16 ret = 0;
            ret = ioConfig.UpdateModuleConfig(value);
            // A nonzero result from writing the module configuration closes the window without
            // reloading.
            if (ret != 0)
            {
                runFlag = false;
                this.Close();
                return;
            }
            LoadConfig(gIO);
        }


        /// <summary>
        /// Load Configuration, read configuration via serial port, or read configuration via Ethernet port
        /// </summary>
        /// <param name="io">communication information</param>
        private void LoadConfig(CIO io)
        {
            // gIO is static, so this assignment also applies to every other open frmDALI.
            gIO = io;
            if (gIO.isRemote)
            {
                switch (gIO.remoteProtocol)
                {
                    case (1): { break; }
                    case (2): { break; }
                    case (3): { break; }
                }
            }
            else
            {
                switch (gIO.useProtocol)
                {
                    case (1): { break; }
                    case (2): { break; }
                    case (3): { break; }
                }
            }
        }
        #region Windows Form
        /// <summary>
        /// Creates, places and wires every control. Handlers later rely on the item lists set here:
        /// 16 groups in cboAddInGroup, 16 scenes in cboScene, 9 lamp operations in cboLampOperation
        /// and three address modes in each option combo.
        /// </summary>
        private void InitializeComponent()
        {
            this.tabDALI = new System.Windows.Forms.TabControl();
            this.tbConfiguration = new System.Windows.Forms.TabPage();
            this.btnSetting = new System.Windows.Forms.Button();
            this.tbDALIBus = new System.Windows.Forms.TabPage();
            this.tabTreeView = new System.Windows.Forms.TabControl();
            this.tabAddressView = new System.Windows.Forms.TabPage();
            this.tView = new System.Windows.Forms.TreeView();
            this.btnAllocate = new System.Windows.Forms.Button();
            this.btnAllocateNoAddress = new System.Windows.Forms.Button();
            this.tabGroupView = new System.Windows.Forms.TabPage();
            this.tvGroup = new System.Windows.Forms.TreeView();
            this.tbDali = new System.Windows.Forms.TabControl();
            this.tabDali_Addr = new System.Windows.Forms.TabPage();
            this.btnRemoveFromGroup = new System.Windows.Forms.Button();
            this.cboAddInGroup = new System.Windows.Forms.ComboBox();
            this.lbAddInGroup = new System.Windows.Forms.Label();
            this.btnAddtoGroup = new System.Windows.Forms.Button();
            this.cboOldAddr = new System.Windows.Forms.ComboBox();
            this.btnRemoveAddr = new System.Windows.Forms.Button();
            this.lbUpdateAddr = new System.Windows.Forms.Label();
            this.btnAllocateNew = new System.Windows.Forms.Button();
            this.lbOldAddr = new System.Windows.Forms.Label();
            this.lbDALIAddr = new System.Windows.Forms.Label();
            this.cboDALIAddr = new System.Windows.Forms.ComboBox();
            this.btnChangeAddr = new System.Windows.Forms.Button();
            this.tabDali_Lamp = new System.Windows.Forms.TabPage();
            this.cboScene = new System.Windows.Forms.ComboBox();
            this.lbScene = new System.Windows.Forms.Label();
            this.btnRemoveScene = new System.Windows.Forms.Button();
            this.lstScene = new System.Windows.Forms.ListBox();
            this.btnSaveSecene = new System.Windows.Forms.Button();
            this.lbGoToScene = new System.Windows.Forms.Label();
            this.btnLampOutput = new System.Windows.Forms.Button();
            this.txtLampOutput = new System.Windows.Forms.TextBox();
            this.lbLampOutput = new System.Windows.Forms.Label();
            this.btnLampControl = new System.Windows.Forms.Button();
            this.cboLampOperation = new System.Windows.Forms.ComboBox();
            this.lbLampOperation = new System.Windows.Forms.Label();
            this.btnUpdateLampConfig = new System.Windows.Forms.Button();
            this.txtFadeRate = new System.Windows.Forms.TextBox();
            this.lbFadeRate = new System.Windows.Forms.Label();
            this.txtFadeTime = new System.Windows.Forms.TextBox();
            this.lbFadeTime = new System.Windows.Forms.Label();
            this.lbLampStatus = new System.Windows.Forms.Label();
            this.txtFailureLevel = new System.Windows.Forms.TextBox();
            this.lbFailureLevel = new System.Windows.Forms.Label();
            this.txtPowerONLevel = new System.Windows.Forms.TextBox();
            this.lbPowerONLevel = new System.Windows.Forms.Label();
            this.txtMinLevel = new System.Windows.Forms.TextBox();
            this.lbMinLevel = new System.Windows.Forms.Label();
            this.txtMaxLevel = new System.Windows.Forms.TextBox();
            this.lbMaxLevel = new System.Windows.Forms.Label();
            this.txtCurrentLevel = new System.Windows.Forms.TextBox();
            this.lbCurrentLevel = new System.Windows.Forms.Label();
            this.cboLampOption = new System.Windows.Forms.ComboBox();
            this.lbLampOption = new System.Windows.Forms.Label();
            this.cboLampGroup = new System.Windows.Forms.ComboBox();
            this.lbLampGroup = new System.Windows.Forms.Label();
            this.tab_Dali_Cmd = new System.Windows.Forms.TabPage();
            this.txtDALICmd = new System.Windows.Forms.TextBox();
            this.lbDALICmd = new System.Windows.Forms.Label();
            this.txtDTR = new System.Windows.Forms.TextBox();
            this.lbDTR = new System.Windows.Forms.Label();
            this.btnDTR = new System.Windows.Forms.Button();
            this.lbDALIStatus = new System.Windows.Forms.Label();
            this.cboDALICmdOption = new System.Windows.Forms.ComboBox();
            this.lbDALICmdOption = new System.Windows.Forms.Label();
            this.cboGroup = new System.Windows.Forms.ComboBox();
            this.lbGroup = new System.Windows.Forms.Label();
            this.btnSendDaliCmd = new System.Windows.Forms.Button();
            this.lbDALICmdList = new System.Windows.Forms.Label();
            this.cboDALICmdList = new System.Windows.Forms.ComboBox();
            this.tbEvent = new System.Windows.Forms.TabPage();
            this.ckLogOption = new System.Windows.Forms.CheckBox();
            this.lstEvent = new System.Windows.Forms.ListBox();
            this.btnSaveEvent = new System.Windows.Forms.Button();
            this.btnClear = new System.Windows.Forms.Button();
            this.tbAbout = new System.Windows.Forms.TabPage();
            this.lstAbout = new System.Windows.Forms.ListBox();
            this.statusBar = new System.Windows.Forms.StatusBar();
            this.btnExit = new System.Windows.Forms.Button();
            this.pBar = new System.Windows.Forms.ProgressBar();
            this.tabDALI.SuspendLayout();
            this.tbConfiguration.SuspendLayout();
            this.tbDALIBus.SuspendLayout();
            this.tabTreeView.SuspendLayout();
            this.tabAddressView.SuspendLayout();
            this.tabGroupView.SuspendLayout();
            this.tbDali.SuspendLayout();
            this.tabDali_Addr.SuspendLayout();
            this.tabDali_Lamp.SuspendLayout();
            this.tab_Dali_Cmd.SuspendLayout();
            this.tbEvent.SuspendLayout();
            this.tbAbout.SuspendLayout();
            this.SuspendLayout();

            this.tabDALI.Controls.Add(this.tbConfiguration);
            this.tabDALI.Controls.Add(this.tbDALIBus);
            this.tabDALI.Controls.Add(this.tbEvent);
            this.tabDALI.Controls.Add(this.tbAbout);
            this.tabDALI.Location = new System.Drawing.Point(3, 3);
            this.tabDALI.Name = "tabDALI";
            this.tabDALI.SelectedIndex = 0;
            this.tabDALI.Size = new System.Drawing.Size(964, 382);
            this.tabDALI.TabIndex = 60;

            this.tbConfiguration.Controls.Add(this.btnSetting);
            this.tbConfiguration.Location = new System.Drawing.Point(4, 25);
            this.tbConfiguration.Name = "tbConfiguration";
            this.tbConfiguration.Size = new System.Drawing.Size(956, 353);
            this.tbConfiguration.Text = "Configuration";

            this.btnSetting.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold);
            this.btnSetting.Location = new System.Drawing.Point(305, 283);
            this.btnSetting.Name = "btnSetting";
            this.btnSetting.Size = new System.Drawing.Size(234, 27);
            this.btnSetting.TabIndex = 106;
            this.btnSetting.Text = "Set Module Configurations";
            this.btnSetting.Click += new System.EventHandler(this.btnSetting_Click);

            this.tbDALIBus.Controls.Add(this.tabTreeView);
            this.tbDALIBus.Controls.Add(this.tbDali);
            this.tbDALIBus.Location = new System.Drawing.Point(4, 25);
            this.tbDALIBus.Name = "tbDALIBus";
            this.tbDALIBus.Size = new System.Drawing.Size(956, 353);
            this.tbDALIBus.Text = "DALI";

            this.tabTreeView.Controls.Add(this.tabAddressView);
            this.tabTreeView.Controls.Add(this.tabGroupView);
            this.tabTreeView.Location = new System.Drawing.Point(3, 3);
            this.tabTreeView.Name = "tabTreeView";
            this.tabTreeView.SelectedIndex = 0;
            this.tabTreeView.Size = new System.Drawing.Size(185, 346);
            this.tabTreeView.TabIndex = 10;

            this.tabAddressView.Controls.Add(this.tView);
            this.tabAddressView.Controls.Add(this.btnAllocate);
            this.tabAddressView.Controls.Add(this.btnAllocateNoAddress);
            this.tabAddressView.Location = new System.Drawing.Point(4, 25);
            this.tabAddressView.Name = "tabAddressView";
            this.tabAddressView.Size = new System.Drawing.Size(177, 317);
            this.tabAddressView.Text = "Address View";

            this.tView.Location = new System.Drawing.Point(3, 3);
            this.tView.Name = "tView";
            this.tView.Size = new System.Drawing.Size(178, 251);
            this.tView.TabIndex = 2;
            this.tView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tView_AfterSelect);

            this.btnAllocate.Location = new System.Drawing.Point(3, 260);
            this.btnAllocate.Name = "btnAllocate";
            this.btnAllocate.Size = new System.Drawing.Size(178, 23);
            this.btnAllocate.TabIndex = 0;
            this.btnAllocate.Text = "Allocate All Gears";
            this.btnAllocate.Click += new System.EventHandler(this.btnAllocate_Click);

            this.btnAllocateNoAddress.Location = new System.Drawing.Point(3, 289);
            this.btnAllocateNoAddress.Name = "btnAllocateNoAddress";
            this.btnAllocateNoAddress.Size = new System.Drawing.Size(178, 23);
            this.btnAllocateNoAddress.TabIndex = 7;
            this.btnAllocateNoAddress.Text = "Allocate unknown gears";
            this.btnAllocateNoAddress.Click += new System.EventHandler(this.btnAllocateNoAddress_Click);

            this.tabGroupView.Controls.Add(this.tvGroup);
            this.tabGroupView.Location = new System.Drawing.Point(4, 25);
            this.tabGroupView.Name = "tabGroupView";
            this.tabGroupView.Size = new System.Drawing.Size(177, 317);
            this.tabGroupView.Text = "Group View";

            this.tvGroup.Location = new System.Drawing.Point(3, 3);
            this.tvGroup.Name = "tvGroup";
            this.tvGroup.Size = new System.Drawing.Size(170, 311);
            this.tvGroup.TabIndex = 3;

            this.tbDali.Controls.Add(this.tabDali_Addr);
            this.tbDali.Controls.Add(this.tabDali_Lamp);
            this.tbDali.Controls.Add(this.tab_Dali_Cmd);
            this.tbDali.Location = new System.Drawing.Point(194, 6);
            this.tbDali.Name = "tbDali";
            this.tbDali.SelectedIndex = 0;
            this.tbDali.Size = new System.Drawing.Size(759, 347);
            this.tbDali.TabIndex = 9;

            this.tabDali_Addr.Controls.Add(this.btnRemoveFromGroup);
            this.tabDali_Addr.Controls.Add(this.cboAddInGroup);
            this.tabDali_Addr.Controls.Add(this.lbAddInGroup);
            this.tabDali_Addr.Controls.Add(this.btnAddtoGroup);
            this.tabDali_Addr.Controls.Add(this.cboOldAddr);
            this.tabDali_Addr.Controls.Add(this.btnRemoveAddr);
            this.tabDali_Addr.Controls.Add(this.lbUpdateAddr);
            this.tabDali_Addr.Controls.Add(this.btnAllocateNew);
            this.tabDali_Addr.Controls.Add(this.lbOldAddr);
            this.tabDali_Addr.Controls.Add(this.lbDALIAddr);
            this.tabDali_Addr.Controls.Add(this.cboDALIAddr);
            this.tabDali_Addr.Controls.Add(this.btnChangeAddr);
            this.tabDali_Addr.Location = new System.Drawing.Point(4, 25);
            this.tabDali_Addr.Name = "tabDali_Addr";
            this.tabDali_Addr.Size = new System.Drawing.Size(751, 318);
            this.tabDali_Addr.Text = "Address Setting";

            this.btnRemoveFromGroup.Location = new System.Drawing.Point(346, 38);
            this.btnRemoveFromGroup.Name = "btnRemoveFromGroup";
            this.btnRemoveFromGroup.Size = new System.Drawing.Size(124, 23);
            this.btnRemoveFromGroup.TabIndex = 30;
            this.btnRemoveFromGroup.Text = "Remove Group";
            this.btnRemoveFromGroup.Click += new System.EventHandler(this.btnRemoveFromGroup_Click);

            this.cboAddInGroup.Items.AddRange(new object[] {
            "0",
            "1",
            "2",
            "3",
            "4",
            "5",
            "6",
            "7",
            "8",
            "9",
            "10",
            "11",
            "12",
            "13",
            "14",
            "15"});
            this.cboAddInGroup.Location = new System.Drawing.Point(121, 37);
            this.cboAddInGroup.Name = "cboAddInGroup";
            this.cboAddInGroup.Size = new System.Drawing.Size(78, 23);
            this.cboAddInGroup.TabIndex = 27;

            this.lbAddInGroup.Location = new System.Drawing.Point(10, 39);
            this.lbAddInGroup.Name = "lbAddInGroup";
            this.lbAddInGroup.Size = new System.Drawing.Size(98, 21);
            this.lbAddInGroup.Text = "Select Group";

            this.btnAddtoGroup.Location = new System.Drawing.Point(216, 38);
            this.btnAddtoGroup.Name = "btnAddtoGroup";
            this.btnAddtoGroup.Size = new System.Drawing.Size(124, 23);
            this.btnAddtoGroup.TabIndex = 25;
            this.btnAddtoGroup.Text = "Add Into Group";
            this.btnAddtoGroup.Click += new System.EventHandler(this.btnAddtoGroup_Click);

            this.cboOldAddr.Location = new System.Drawing.Point(121, 13);
            this.cboOldAddr.Name = "cboOldAddr";
            this.cboOldAddr.Size = new System.Drawing.Size(78, 23);
            this.cboOldAddr.TabIndex = 21;

            this.btnRemoveAddr.Location = new System.Drawing.Point(346, 13);
            this.btnRemoveAddr.Name = "btnRemoveAddr";
            this.btnRemoveAddr.Size = new System.Drawing.Size(124, 23);
            this.btnRemoveAddr.TabIndex = 16;
            this.btnRemoveAddr.Text = "Remove Address";
            this.btnRemoveAddr.Click += new System.EventHandler(this.btnRemoveAddr_Click);

            this.lbUpdateAddr.BackColor = System.Drawing.Color.White;
            this.lbUpdateAddr.Location = new System.Drawing.Point(17, 284);
            this.lbUpdateAddr.Name = "lbUpdateAddr";
            this.lbUpdateAddr.Size = new System.Drawing.Size(386, 25);

            this.btnAllocateNew.Location = new System.Drawing.Point(216, 13);
            this.btnAllocateNew.Name = "btnAllocateNew";
            this.btnAllocateNew.Size = new System.Drawing.Size(124, 23);
            this.btnAllocateNew.TabIndex = 11;
            this.btnAllocateNew.Text = "Reallocate Address";
            this.btnAllocateNew.Click += new System.EventHandler(this.btnAllocateNew_Click);

            this.lbOldAddr.Location = new System.Drawing.Point(10, 13);
            this.lbOldAddr.Name = "lbOldAddr";
            this.lbOldAddr.Size = new System.Drawing.Size(118, 18);
            this.lbOldAddr.Text = "Selected Address";

            this.lbDALIAddr.Location = new System.Drawing.Point(10, 68);
            this.lbDALIAddr.Name = "lbDALIAddr";
            this.lbDALIAddr.Size = new System.Drawing.Size(85, 18);
            this.lbDALIAddr.Text = "New Address";

            this.cboDALIAddr.Location = new System.Drawing.Point(121, 63);
            this.cboDALIAddr.Name = "cboDALIAddr";
            this.cboDALIAddr.Size = new System.Drawing.Size(78, 23);
            this.cboDALIAddr.TabIndex = 4;

            this.btnChangeAddr.Location = new System.Drawing.Point(216, 65);
            this.btnChangeAddr.Name = "btnChangeAddr";
            this.btnChangeAddr.Size = new System.Drawing.Size(124, 23);
            this.btnChangeAddr.TabIndex = 6;
            this.btnChangeAddr.Text = "Change Address";
            this.btnChangeAddr.Click += new System.EventHandler(this.btnChangeAddr_Click);

            this.tabDali_Lamp.Controls.Add(this.cboScene);
            this.tabDali_Lamp.Controls.Add(this.lbScene);
            this.tabDali_Lamp.Controls.Add(this.btnRemoveScene);
            this.tabDali_Lamp.Controls.Add(this.lstScene);
            this.tabDali_Lamp.Controls.Add(this.btnSaveSecene);
            this.tabDali_Lamp.Controls.Add(this.lbGoToScene);
            this.tabDali_Lamp.Controls.Add(this.btnLampOutput);
            this.tabDali_Lamp.Controls.Add(this.txtLampOutput);
            this.tabDali_Lamp.Controls.Add(this.lbLampOutput);
            this.tabDali_Lamp.Controls.Add(this.btnLampControl);
            this.tabDali_Lamp.Controls.Add(this.cboLampOperation);
            this.tabDali_Lamp.Controls.Add(this.lbLampOperation);
            this.tabDali_Lamp.Controls.Add(this.btnUpdateLampConfig);
            this.tabDali_Lamp.Controls.Add(this.txtFadeRate);
            this.tabDali_Lamp.Controls.Add(this.lbFadeRate);
            this.tabDali_Lamp.Controls.Add(this.txtFadeTime);
            this.tabDali_Lamp.Controls.Add(this.lbFadeTime);
            this.tabDali_Lamp.Controls.Add(this.lbLampStatus);
            this.tabDali_Lamp.Controls.Add(this.txtFailureLevel);
            this.tabDali_Lamp.Controls.Add(this.lbFailureLevel);
            this.tabDali_Lamp.Controls.Add(this.txtPowerONLevel);
            this.tabDali_Lamp.Controls.Add(this.lbPowerONLevel);
            this.tabDali_Lamp.Controls.Add(this.txtMinLevel);
            this.tabDali_Lamp.Controls.Add(this.lbMinLevel);
            this.tabDali_Lamp.Controls.Add(this.txtMaxLevel);
            this.tabDali_Lamp.Controls.Add(this.lbMaxLevel);
            this.tabDali_Lamp.Controls.Add(this.txtCurrentLevel);
            this.tabDali_Lamp.Controls.Add(this.lbCurrentLevel);
            this.tabDali_Lamp.Controls.Add(this.cboLampOption);
            this.tabDali_Lamp.Controls.Add(this.lbLampOption);
            this.tabDali_Lamp.Controls.Add(this.cboLampGroup);
            this.tabDali_Lamp.Controls.Add(this.lbLampGroup);
            this.tabDali_Lamp.Location = new System.Drawing.Point(4, 25);
            this.tabDali_Lamp.Name = "tabDali_Lamp";
            this.tabDali_Lamp.Size = new System.Drawing.Size(751, 318);
            this.tabDali_Lamp.Text = "Direct Lamp Control";

            this.cboScene.Items.AddRange(new object[] {
            "0",
            "1",
            "2",
            "3",
            "4",
            "5",
            "6",
            "7",
            "8",
            "9",
            "10",
            "11",
            "12",
            "13",
            "14",
            "15"});
            this.cboScene.Location = new System.Drawing.Point(380, 101);
            this.cboScene.Name = "cboScene";
            this.cboScene.Size = new System.Drawing.Size(141, 23);
            this.cboScene.TabIndex = 173;
            this.cboScene.SelectedIndexChanged += new System.EventHandler(this.cboScene_SelectedIndexChanged);

            this.lbScene.Location = new System.Drawing.Point(248, 101);
            this.lbScene.Name = "lbScene";
            this.lbScene.Size = new System.Drawing.Size(110, 21);
            this.lbScene.Text = "Select Scene";

            this.btnRemoveScene.Location = new System.Drawing.Point(247, 161);
            this.btnRemoveScene.Name = "btnRemoveScene";
            this.btnRemoveScene.Size = new System.Drawing.Size(198, 28);
            this.btnRemoveScene.TabIndex = 171;
            this.btnRemoveScene.Text = "Remove Selected Scene ";
            this.btnRemoveScene.Click += new System.EventHandler(this.btnRemoveScene_Click);

            this.lstScene.Location = new System.Drawing.Point(605, 28);
            this.lstScene.Name = "lstScene";
            this.lstScene.Size = new System.Drawing.Size(143, 242);
            this.lstScene.TabIndex = 155;
            this.lstScene.SelectedIndexChanged += new System.EventHandler(this.lstScene_SelectedIndexChanged);

            this.btnSaveSecene.Location = new System.Drawing.Point(246, 129);
            this.btnSaveSecene.Name = "btnSaveSecene";
            this.btnSaveSecene.Size = new System.Drawing.Size(199, 28);
            this.btnSaveSecene.TabIndex = 138;
            this.btnSaveSecene.Text = "Save Current Level To Scene ";
            this.btnSaveSecene.Click += new System.EventHandler(this.btnSaveSecene_Click);

            this.lbGoToScene.Location = new System.Drawing.Point(605, 4);
            this.lbGoToScene.Name = "lbGoToScene";
            this.lbGoToScene.Size = new System.Drawing.Size(110, 21);
            this.lbGoToScene.Text = "Go To Scene";

            this.btnLampOutput.Location = new System.Drawing.Point(526, 73);
            this.btnLampOutput.Name = "btnLampOutput";
            this.btnLampOutput.Size = new System.Drawing.Size(69, 26);
            this.btnLampOutput.TabIndex = 118;
            this.btnLampOutput.Text = "Output";
            this.btnLampOutput.Click += new System.EventHandler(this.btnLampOutput_Click);

            this.txtLampOutput.Location = new System.Drawing.Point(379, 73);
            this.txtLampOutput.Name = "txtLampOutput";
            this.txtLampOutput.Size = new System.Drawing.Size(141, 23);
            this.txtLampOutput.TabIndex = 104;

            this.lbLampOutput.Location = new System.Drawing.Point(247, 73);
            this.lbLampOutput.Name = "lbLampOutput";
            this.lbLampOutput.Size = new System.Drawing.Size(135, 21);
            this.lbLampOutput.Text = "Lamp Level (0~254)";

            this.btnLampControl.Location = new System.Drawing.Point(526, 44);
            this.btnLampControl.Name = "btnLampControl";
            this.btnLampControl.Size = new System.Drawing.Size(69, 26);
            this.btnLampControl.TabIndex = 88;
            this.btnLampControl.Text = "Send";
            this.btnLampControl.Click += new System.EventHandler(this.btnLampControl_Click);

            this.cboLampOperation.Items.AddRange(new object[] {
            " Off                  ",
            " Up                   ",
            " Down                 ",
            " Step Up              ",
            " Step Down            ",
            " Recall max level     ",
            " Recall min level     ",
            " Step down and off    ",
            " On and step up       "});
            this.cboLampOperation.Location = new System.Drawing.Point(379, 44);
            this.cboLampOperation.Name = "cboLampOperation";
            this.cboLampOperation.Size = new System.Drawing.Size(141, 23);
            this.cboLampOperation.TabIndex = 87;

            this.lbLampOperation.Location = new System.Drawing.Point(247, 44);
            this.lbLampOperation.Name = "lbLampOperation";
            this.lbLampOperation.Size = new System.Drawing.Size(110, 21);
            this.lbLampOperation.Text = "Lamp Operations";

            this.btnUpdateLampConfig.Location = new System.Drawing.Point(13, 188);
            this.btnUpdateLampConfig.Name = "btnUpdateLampConfig";
            this.btnUpdateLampConfig.Size = new System.Drawing.Size(214, 28);
            this.btnUpdateLampConfig.TabIndex = 73;
            this.btnUpdateLampConfig.Text = "Set Configurations";
            this.btnUpdateLampConfig.Click += new System.EventHandler(this.btnUpdateLampConfig_Click);

            this.txtFadeRate.Location = new System.Drawing.Point(135, 159);
            this.txtFadeRate.Name = "txtFadeRate";
            this.txtFadeRate.Size = new System.Drawing.Size(92, 23);
            this.txtFadeRate.TabIndex = 65;

            this.lbFadeRate.Location = new System.Drawing.Point(7, 161);
            this.lbFadeRate.Name = "lbFadeRate";
            this.lbFadeRate.Size = new System.Drawing.Size(83, 21);
            this.lbFadeRate.Text = "Fade Rate";

            this.txtFadeTime.Location = new System.Drawing.Point(135, 135);
            this.txtFadeTime.Name = "txtFadeTime";
            this.txtFadeTime.Size = new System.Drawing.Size(92, 23);
            this.txtFadeTime.TabIndex = 64;

            this.lbFadeTime.Location = new System.Drawing.Point(7, 138);
            this.lbFadeTime.Name = "lbFadeTime";
            this.lbFadeTime.Size = new System.Drawing.Size(95, 21);
            this.lbFadeTime.Text = "Fade Time";

            this.lbLampStatus.BackColor = System.Drawing.Color.White;
            this.lbLampStatus.Location = new System.Drawing.Point(7, 286);
            this.lbLampStatus.Name = "lbLampStatus";
            this.lbLampStatus.Size = new System.Drawing.Size(741, 25);

            this.txtFailureLevel.Location = new System.Drawing.Point(135, 111);
            this.txtFailureLevel.Name = "txtFailureLevel";
            this.txtFailureLevel.Size = new System.Drawing.Size(92, 23);
            this.txtFailureLevel.TabIndex = 63;

            this.lbFailureLevel.Location = new System.Drawing.Point(7, 111);
            this.lbFailureLevel.Name = "lbFailureLevel";
            this.lbFailureLevel.Size = new System.Drawing.Size(95, 21);
            this.lbFailureLevel.Text = "Failure Level";

            this.txtPowerONLevel.Location = new System.Drawing.Point(135, 87);
            this.txtPowerONLevel.Name = "txtPowerONLevel";
            this.txtPowerONLevel.Size = new System.Drawing.Size(92, 23);
            this.txtPowerONLevel.TabIndex = 62;

            this.lbPowerONLevel.Location = new System.Drawing.Point(7, 87);
            this.lbPowerONLevel.Name = "lbPowerONLevel";
            this.lbPowerONLevel.Size = new System.Drawing.Size(112, 21);
            this.lbPowerONLevel.Text = "Power ON Level";

            this.txtMinLevel.Location = new System.Drawing.Point(135, 63);
            this.txtMinLevel.Name = "txtMinLevel";
            this.txtMinLevel.Size = new System.Drawing.Size(92, 23);
            this.txtMinLevel.TabIndex = 61;

            this.lbMinLevel.Location = new System.Drawing.Point(7, 65);
            this.lbMinLevel.Name = "lbMinLevel";
            this.lbMinLevel.Size = new System.Drawing.Size(112, 21);
            this.lbMinLevel.Text = "Minimum Level";

            this.txtMaxLevel.Location = new System.Drawing.Point(135, 39);
            this.txtMaxLevel.Name = "txtMaxLevel";
            this.txtMaxLevel.Size = new System.Drawing.Size(92, 23);
            this.txtMaxLevel.TabIndex = 60;

            this.lbMaxLevel.Location = new System.Drawing.Point(7, 41);
            this.lbMaxLevel.Name = "lbMaxLevel";
            this.lbMaxLevel.Size = new System.Drawing.Size(112, 21);
            this.lbMaxLevel.Text = "Maximum Level";

            this.txtCurrentLevel.Location = new System.Drawing.Point(480, 11);
            this.txtCurrentLevel.Name = "txtCurrentLevel";
            this.txtCurrentLevel.Size = new System.Drawing.Size(115, 23);
            this.txtCurrentLevel.TabIndex = 59;

            this.lbCurrentLevel.Location = new System.Drawing.Point(380, 11);
            this.lbCurrentLevel.Name = "lbCurrentLevel";
            this.lbCurrentLevel.Size = new System.Drawing.Size(94, 21);
            this.lbCurrentLevel.Text = "Current Level";

            this.cboLampOption.Items.AddRange(new object[] {
            "Broacast ",
            "Group",
            "Address"});
            this.cboLampOption.Location = new System.Drawing.Point(135, 11);
            this.cboLampOption.Name = "cboLampOption";
            this.cboLampOption.Size = new System.Drawing.Size(101, 23);
            this.cboLampOption.TabIndex = 21;
            this.cboLampOption.SelectedIndexChanged += new System.EventHandler(this.cboLampOption_SelectedIndexChanged);

            this.lbLampOption.Location = new System.Drawing.Point(4, 9);
            this.lbLampOption.Name = "lbLampOption";
            this.lbLampOption.Size = new System.Drawing.Size(97, 21);
            this.lbLampOption.Text = "Address Option";

            this.cboLampGroup.Location = new System.Drawing.Point(288, 14);
            this.cboLampGroup.Name = "cboLampGroup";
            this.cboLampGroup.Size = new System.Drawing.Size(68, 23);
            this.cboLampGroup.TabIndex = 20;
            this.cboLampGroup.SelectedIndexChanged += new System.EventHandler(this.cboLampGroup_SelectedIndexChanged);

            this.lbLampGroup.Location = new System.Drawing.Point(247, 13);
            this.lbLampGroup.Name = "lbLampGroup";
            this.lbLampGroup.Size = new System.Drawing.Size(48, 21);
            this.lbLampGroup.Text = "Group";

            this.tab_Dali_Cmd.Controls.Add(this.txtDALICmd);
            this.tab_Dali_Cmd.Controls.Add(this.lbDALICmd);
            this.tab_Dali_Cmd.Controls.Add(this.txtDTR);
            this.tab_Dali_Cmd.Controls.Add(this.lbDTR);
            this.tab_Dali_Cmd.Controls.Add(this.btnDTR);
            this.tab_Dali_Cmd.Controls.Add(this.lbDALIStatus);
            this.tab_Dali_Cmd.Controls.Add(this.cboDALICmdOption);
            this.tab_Dali_Cmd.Controls.Add(this.lbDALICmdOption);
            this.tab_Dali_Cmd.Controls.Add(this.cboGroup);
            this.tab_Dali_Cmd.Controls.Add(this.lbGroup);
            this.tab_Dali_Cmd.Controls.Add(this.btnSendDaliCmd);
            this.tab_Dali_Cmd.Controls.Add(this.lbDALICmdList);
            this.tab_Dali_Cmd.Controls.Add(this.cboDALICmdList);
            this.tab_Dali_Cmd.Location = new System.Drawing.Point(4, 25);
            this.tab_Dali_Cmd.Name = "tab_Dali_Cmd";
            this.tab_Dali_Cmd.Size = new System.Drawing.Size(751, 318);
            this.tab_Dali_Cmd.Text = "DALI Command";

            this.txtDALICmd.Location = new System.Drawing.Point(189, 85);
            this.txtDALICmd.Name = "txtDALICmd";
            this.txtDALICmd.Size = new System.Drawing.Size(92, 23);
            this.txtDALICmd.TabIndex = 30;

            this.lbDALICmd.Location = new System.Drawing.Point(17, 87);
            this.lbDALICmd.Name = "lbDALICmd";
            this.lbDALICmd.Size = new System.Drawing.Size(166, 21);
            this.lbDALICmd.Text = "DALI Command (0~255)";

            this.txtDTR.Location = new System.Drawing.Point(189, 126);
            this.txtDTR.Name = "txtDTR";
            this.txtDTR.Size = new System.Drawing.Size(92, 23);
            this.txtDTR.TabIndex = 23;

            this.lbDTR.Location = new System.Drawing.Point(17, 128);
            this.lbDTR.Name = "lbDTR";
            this.lbDTR.Size = new System.Drawing.Size(112, 21);
            this.lbDTR.Text = "DTR (0 ~  255)";

            this.btnDTR.Location = new System.Drawing.Point(287, 122);
            this.btnDTR.Name = "btnDTR";
            this.btnDTR.Size = new System.Drawing.Size(128, 27);
            this.btnDTR.TabIndex = 20;
            this.btnDTR.Text = "Send DTR";
            this.btnDTR.Click += new System.EventHandler(this.btnDTR_Click);

            this.lbDALIStatus.BackColor = System.Drawing.Color.White;
            this.lbDALIStatus.Location = new System.Drawing.Point(15, 162);
            this.lbDALIStatus.Name = "lbDALIStatus";
            this.lbDALIStatus.Size = new System.Drawing.Size(400, 25);

            this.cboDALICmdOption.Items.AddRange(new object[] {
            "Broacast ",
            "Group",
            "Address"});
            this.cboDALICmdOption.Location = new System.Drawing.Point(186, 18);
            this.cboDALICmdOption.Name = "cboDALICmdOption";
            this.cboDALICmdOption.Size = new System.Drawing.Size(101, 23);
            this.cboDALICmdOption.TabIndex = 16;
            this.cboDALICmdOption.SelectedIndexChanged += new System.EventHandler(this.cboDALICmdOption_SelectedIndexChanged);

            this.lbDALICmdOption.Location = new System.Drawing.Point(14, 20);
            this.lbDALICmdOption.Name = "lbDALICmdOption";
            this.lbDALICmdOption.Size = new System.Drawing.Size(114, 21);
            this.lbDALICmdOption.Text = "Address Option";

            this.cboGroup.Location = new System.Drawing.Point(347, 20);
            this.cboGroup.Name = "cboGroup";
            this.cboGroup.Size = new System.Drawing.Size(68, 23);
            this.cboGroup.TabIndex = 14;

            this.lbGroup.Location = new System.Drawing.Point(293, 20);
            this.lbGroup.Name = "lbGroup";
            this.lbGroup.Size = new System.Drawing.Size(48, 21);
            this.lbGroup.Text = "Group";

            this.btnSendDaliCmd.Location = new System.Drawing.Point(301, 81);
            this.btnSendDaliCmd.Name = "btnSendDaliCmd";
            this.btnSendDaliCmd.Size = new System.Drawing.Size(115, 27);
            this.btnSendDaliCmd.TabIndex = 9;
            this.btnSendDaliCmd.Text = "Send Command";
            this.btnSendDaliCmd.Click += new System.EventHandler(this.btnSendDaliCmd_Click);

            this.lbDALICmdList.Location = new System.Drawing.Point(15, 52);
            this.lbDALICmdList.Name = "lbDALICmdList";
            this.lbDALICmdList.Size = new System.Drawing.Size(127, 22);
            this.lbDALICmdList.Text = "Command Options";

            this.cboDALICmdList.Location = new System.Drawing.Point(187, 52);
            this.cboDALICmdList.Name = "cboDALICmdList";
            this.cboDALICmdList.Size = new System.Drawing.Size(229, 23);
            this.cboDALICmdList.TabIndex = 0;
            this.cboDALICmdList.SelectedIndexChanged += new System.EventHandler(this.cboDALICmdList_SelectedIndexChanged);

            this.tbEvent.Controls.Add(this.ckLogOption);
            this.tbEvent.Controls.Add(this.lstEvent);
            this.tbEvent.Controls.Add(this.btnSaveEvent);
            this.tbEvent.Controls.Add(this.btnClear);
            this.tbEvent.Location = new System.Drawing.Point(4, 25);
            this.tbEvent.Name = "tbEvent";
            this.tbEvent.Size = new System.Drawing.Size(956, 353);
            this.tbEvent.Text = "Event Log";

            this.ckLogOption.Location = new System.Drawing.Point(315, 332);
            this.ckLogOption.Name = "ckLogOption";
            this.ckLogOption.Size = new System.Drawing.Size(147, 15);
            this.ckLogOption.TabIndex = 110;
            this.ckLogOption.Text = "Log All Commands";

            this.lstEvent.Location = new System.Drawing.Point(3, 3);
            this.lstEvent.Name = "lstEvent";
            this.lstEvent.Size = new System.Drawing.Size(950, 322);
            this.lstEvent.TabIndex = 109;

            this.btnSaveEvent.Location = new System.Drawing.Point(3, 330);
            this.btnSaveEvent.Name = "btnSaveEvent";
            this.btnSaveEvent.Size = new System.Drawing.Size(177, 23);
            this.btnSaveEvent.TabIndex = 108;
            this.btnSaveEvent.Text = "Save to path\\log_report\\";
            this.btnSaveEvent.Click += new System.EventHandler(this.btnSaveEvent_Click);

            this.btnClear.Location = new System.Drawing.Point(198, 329);
            this.btnClear.Name = "btnClear";
            this.btnClear.Size = new System.Drawing.Size(102, 23);
            this.btnClear.TabIndex = 107;
            this.btnClear.Text = "Clear";
            this.btnClear.Click += new System.EventHandler(this.btnClear_Click);

            this.tbAbout.Controls.Add(this.lstAbout);
            this.tbAbout.Location = new System.Drawing.Point(4, 25);
            this.tbAbout.Name = "tbAbout";
            this.tbAbout.Size = new System.Drawing.Size(956, 353);
            this.tbAbout.Text = "About";

            this.lstAbout.Location = new System.Drawing.Point(8, 8);
            this.lstAbout.Name = "lstAbout";
            this.lstAbout.Size = new System.Drawing.Size(945, 338);
            this.lstAbout.TabIndex = 0;

            this.statusBar.Location = new System.Drawing.Point(0, 439);
            this.statusBar.Name = "statusBar";
            this.statusBar.Size = new System.Drawing.Size(970, 24);

            this.btnExit.Location = new System.Drawing.Point(3, 407);
            this.btnExit.Name = "btnExit";
            this.btnExit.Size = new System.Drawing.Size(74, 24);
            this.btnExit.TabIndex = 59;
            this.btnExit.Text = "Exit";
            this.btnExit.Click += new System.EventHandler(this.btnExit_Click);

            this.pBar.Location = new System.Drawing.Point(3, 392);
            this.pBar.Name = "pBar";
            this.pBar.Size = new System.Drawing.Size(960, 10);

            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(970, 463);
            this.Controls.Add(this.pBar);
            this.Controls.Add(this.tabDALI);
            this.Controls.Add(this.statusBar);
            this.Controls.Add(this.btnExit);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmDALI";
            this.Text = "frmDALI";
            this.Load += new System.EventHandler(this.frmDALI_Load);
            this.Activated += new System.EventHandler(this.frmDALI_Activated);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.frmDALI_Closing);
            this.tabDALI.ResumeLayout(false);
            this.tbConfiguration.ResumeLayout(false);
            this.tbDALIBus.ResumeLayout(false);
            this.tabTreeView.ResumeLayout(false);
            this.tabAddressView.ResumeLayout(false);
            this.tabGroupView.ResumeLayout(false);
            this.tbDali.ResumeLayout(false);
            this.tabDali_Addr.ResumeLayout(false);
            this.tabDali_Lamp.ResumeLayout(false);
            this.tab_Dali_Cmd.ResumeLayout(false);
            this.tbEvent.ResumeLayout(false);
            this.tbAbout.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion

        #region Response to Win Event
        /// <summary>
        /// Close window
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnExit_Click(object sender, System.EventArgs e)
        {
            // Clearing runFlag before Close lets RunMonitor leave its loop on the next check even
            // before Closing runs.
            runFlag = false;
            this.Close();
        }
        /// <summary>
        /// Writes every event log line, in order, to Document.TLog under the module ID. If a write
        /// throws, the exception goes to EventCenter and the success text is not shown.
        /// </summary>
        private void btnSaveEvent_Click(object sender, System.EventArgs e)
        {
            try
            {
                for (int i = 0; i < lstEvent.Items.Count; i++)
                {
                    Document.TLog(ID, lstEvent.Items[i].ToString());
                }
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
        /// <summary>
        /// Polls the module once for the status and response of the last bus command (waitOption
        /// 1). When the status shows the command has finished, it prints the elapsed time and the
        /// result on the command tab.
        /// </summary>
        private void UpdateResponseStatus()
        {
            // Indexed by the status code the module returns, 0..7.
            string[] statusText = new string[8];
            statusText[0] = "no command";
            statusText[1] = "command to be executed";
            statusText[2] = "executing command";
            statusText[3] = "command finished and answer not available";
            statusText[4] = "command finished and no answer received";
            statusText[5] = "command finished and answer got data";
            statusText[6] = "command finished and invalid data in answer";
            statusText[7] = "command finished and answer too early";
            Int16 ret = -1;
            Int16 status = -1;
            Int16 response = -1;
            if (waitStatus)
            {
                CmdDebug cmd = new CmdDebug("Get DALI Command Response Status");
                ret = DALIProtocol.GetDaliRespAndStatus(gIO, ref cmd, 0, ref response, ref status);
                // A nonzero ret changes nothing, so waitStatus stays set and RunMonitor polls
                // again on the next pass.
                if (ret == 0)
                {
                    // The bar steps through 0..99 and wraps, staying within the default Maximum of
                    // 100, as an activity sign while polling.
                    pBar.Value = (pBar.Value + 1) % 100;
                    // Statuses 3 and above mean the command has finished. Only 5 and above carry a
                    // response byte, which is shown as two hex digits, so 26 shows as "1Ah".
                    if (status >=3)
                    {
                        // This is the elapsed time in ms from performance counter ticks. With freq
                        // 10,000,000 and 2,500,000 ticks elapsed it gives 250. Multiplying before
                        // dividing keeps the sub-second part. freq starts at 1000, so ticks count
                        // as ms if QueryPerformanceFrequency was never reached.
                        Int64 wT = (getticks() - startT) * 1000 / freq;
                        if (status >= 5)
                        {
                            lbDALIStatus.Text = "wT= " + wT.ToString() + "ms " + statusText[status] + " reponse data " + String.Format("{0:X2}h", response);
                        }
                        else
                        {
                            lbDALIStatus.Text = "wT= " + wT.ToString() + "ms " + statusText[status];
                        }
                        waitStatus = false;
                        pBar.Value = 0;
                    }
                    else
                    {
                        waitStatus = true;
                    }
                }
            }
        }
        /// <summary>
        /// Builds the command-form selector for the lamp tab's target, as 255, 128 + 2·G + 1 or 2·A
        /// + 1, and reads its level.
        /// </summary>
        private void UpdateLampStatus()
        {
           
            // Stays 0 when cboLampOption has no selection, since no case matches.
            Int16 daliaddr = 0;
            switch (cboLampOption.SelectedIndex)
            {
                case (0):
                    {
                        daliaddr = 255;
                        break;
                    }
                case (1):
                    {

                        // In group mode the item index is the group number, so group 2 gives 128 +
                        // 4 + 1 = 133.
                        daliaddr = Convert.ToInt16(128 + (cboLampGroup.SelectedIndex) * 2 + 1);
                        break;
                    }
                case (2):
                    {
                        // In address mode the combo text is a found short address, so address 5
                        // gives 11.
                        daliaddr = Convert.ToInt16(Convert.ToInt16(cboLampGroup.Text) * 2 + 1);
                        break;
                    }
            }
            UpdateCurrentLevel(daliaddr);
        }
          #endregion Response to Win Event

        /// <summary>
        /// DALI address assignment command 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAllocate_Click(object sender, EventArgs e)
        {
            Int16 ret = -1;
            CmdDebug cmd = new CmdDebug("Allocated all DALI address");
            
            // The request only starts the allocation; UpdateAllocated, run by RunMonitor, reports
            // how it ended.
            ret = DALIProtocol.AllocateDaliAddr(gIO, ref cmd,0);
            if (ret == 0)
            {
                // Only an accepted request clears the status bar and switches RunMonitor to
                // allocation polling; a refused request changes nothing.
                statusBar.Text = "";
                waitOption = 5;
                waitStatus = true;
            }
        }

        /// <summary>
        /// DALI address assignment command , it will not select the matched address and allocated a new address.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAllocateNoAddress_Click(object sender, EventArgs e)
        {
            Int16 ret = -1;
            statusBar.Text = "";
            CmdDebug cmd = new CmdDebug("Allocated DALI without address");
            // 255 allocates only gears without a short address, while btnAllocate_Click passes 0
            // to allocate every gear. Completion is polled through waitOption 5.
            ret = DALIProtocol.AllocateDaliAddr(gIO, ref cmd, 255);
            if (ret == 0)
            {
                waitOption = 5;
                waitStatus = true;
            }

        }
        /// <summary>
        /// Polls the allocation status once. Status 2 keeps polling, status 1 reports the count and
        /// starts a search, and any other status ends polling with its message.
        /// </summary>
        private void UpdateAllocated()
        {
            string[] statusText = new string[6];
            statusText[0] = "no allocation command";
            statusText[1] = "finished";
            statusText[2] = "allocating";
            statusText[3] = "old address not available";
            statusText[4] = "invalid address data";
            statusText[5] = "too many addresses to be allocated";

            Int16 ret = -1;
            Int16 status = -1;
            Int16 AllocateCounter = -1;
            if (waitStatus)
            {
                CmdDebug cmd = new CmdDebug("Get Changed DALI Address Status");
                ret = DALIProtocol.GetAllocateAddrStatus(gIO, ref cmd, ref AllocateCounter, ref status);
                if (ret == 0)
                {
                    pBar.Value = (pBar.Value + 1) % 100;
                    if (status == 1)
                    {
                        // With four gears the text reads "finished 4gears been allocated".
                        statusBar.Text = statusText[status] + " " + AllocateCounter.ToString() + "gears been allocated";
                        waitStatus = false;
                        // A finished allocation chains into a bus search (waitOption 3), and the
                        // search in turn reloads the address map. The allocation counter is only
                        // reported here.
                        SearchDALI();
                        pBar.Value = 0;
                    }
                    else if (status == 2)
                    {
                        waitStatus = true;
                    }
                    else
                    {
                        // Any other status ends polling and shows its text. A status outside 0..5
                        // indexes past statusText, and RunMonitor's handler shows the exception.
                        statusBar.Text = statusText[status];
                        waitStatus = false;
                    }
                }
            }

        }

        /// <summary>
        /// Form Activate Event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void frmDALI_Activated(object sender, EventArgs e)
        {
            // Activated fires every time the window regains focus, including during the DoEvents
            // calls inside RunMonitor. This flag keeps a second monitor loop from nesting inside
            // the first.
            if (!frmActivated)
            {
                frmActivated = true;
                runFlag = true;
                activated = true;
                try
                {
                    // RunMonitor does not return until the window closes, so the unsubscriptions
                    // below run only then. Removing with new delegate instances works because
                    // delegate equality compares target and method.
                    RunMonitor();
                    EventCenter.doConfigEvent -= new EventCenter.ConfigEventHandler(OnConfigEvent);
                    EventCenter.ExceptionEvent -= new EventCenter.ExceptionHandler(OnExceptionMessage);
                    EventCenter.ProtocolChangedEvent -= new EventCenter.ProtocolChangedHandler(OnProtocolChanged);
                }
                catch (Exception)
                {
                    runFlag = false;
                }
            }
        }
        /// <summary>
        /// Runs until runFlag is cleared and pumps Windows messages on every pass, so the window
        /// stays responsive only while no single poll or handler blocks.
        /// </summary>
        private void RunMonitor()
        {
            Int16 ret = 0;
            // This loop runs on the UI thread and pumps messages with Application.DoEvents, so
            // every button handler executes inside it. waitOption picks the pending operation to
            // poll: 1 command response, 3 bus search, 4 address change, 5 allocation. Each poll
            // clears waitStatus when its operation ends. After that the loop only pumps messages
            // until a handler sets waitStatus again. The loop ends only when runFlag is cleared on
            // closing.
            while (runFlag)
            {
                try
                {
                    switch (waitOption)
                    {
                        case (1):
                            {
                                UpdateResponseStatus();
                                break;
                            }
                        case (3):
                            {
                                UpdateDALIBus();
                                break;
                            }
                        case (4):
                            {
                                UpdateChangedAddress();
                                break;
                            }
                        case (5):
                            {
                                UpdateAllocated();
                                break;
                            }
                   
                    }
                    Application.DoEvents();
                }
                catch (Exception ex)
                {
                    // After the message the loop carries on. waitStatus and waitOption keep their
                    // values, so the same poll runs again on the next pass.
                    MessageBox.Show(ex.Message, "RunMonitor Exception happened at Step " + ret.ToString());
                }
            }
        }
        #region Handle DALI Command Events

        /// <summary>
        /// Reads the 64-byte address map after a finished search and rebuilds the address tree, the
        /// address combos and DALIAddList from it. If the read fails, everything keeps its previous
        /// contents.
        /// </summary>
        private void GetDALIMap()
        {
            
            byte[] AddMap = new byte[64];
            CmdDebug cmd = new CmdDebug("Get DALI Gear Map");
            Int16 ret = DALIProtocol.GetAllDaliMap(gIO, ref cmd, AddMap);
            if (ret == 0)
            {
                tView.Nodes.Clear();
                cboOldAddr.Items.Clear();
                // The address-mode combos are later filled from this list by
                // cboDALICmdOption_SelectedIndexChanged and cboLampOption_SelectedIndexChanged.
                DALIAddList = new List<Int16>();
                // The address-mode combos are rebuilt with the map. In group or broadcast mode
                // they keep their group numbers.
                if (cboDALICmdOption.SelectedIndex == 2)
                {
                    cboGroup.Items.Clear();
                }
                if (cboLampOption.SelectedIndex == 2)
                {
                    cboLampGroup.Items.Clear();
                }
                // Addresses are visited in ascending order, so cboOldAddr, tView and DALIAddList
                // stay sorted and aligned. With three found addresses the nested UpdateGroupView
                // calls make 1 + 2 + 3 = 6 group reads.
                for (Int16 I = 0; I < 64; I++)
                {
                    // Each of the 64 bytes is 1 when that short address was found by the search.
                    if (AddMap[I] == 1)
                    {
                        cboOldAddr.Items.Add(I.ToString());
                        tView.Nodes.Add("DALI " + I.ToString());
                        // UpdateGroupView walks cboOldAddr and indexes tView.Nodes at the same
                        // position, so the address must be added to both before this call. Each
                        // call re-reads the groups of every address found so far, and after the
                        // last address all nodes are current.
                        UpdateGroupView(I);
                        DALIAddList.Add(I);
                        if (cboDALICmdOption.SelectedIndex == 2)
                        {
                            cboGroup.Items.Add(I.ToString());
                        }
                        if (cboLampOption.SelectedIndex == 2)
                        {
                            cboLampGroup.Items.Add(I.ToString());
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Needs both an old and a new address. It sends the change request and, if the module
        /// accepts it, polls the result through waitOption 4.
        /// </summary>
        private void btnChangeAddr_Click(object sender, EventArgs e)
        {
            Int16 ret = -1;
            lbUpdateAddr.Text = "";
            if ((cboDALIAddr.SelectedIndex == -1) || (cboOldAddr.SelectedIndex == -1))
            {
                MessageBox.Show("Please select an address and new address", "Wrong operation");
                return;
            }
            // The list index is the address because frmDALI_Load adds 0..63 in order. Index 64
            // maps to 255, the same new address btnRemoveAddr_Click sends to delete a short
            // address.
            Int16 newAddress = (Int16)cboDALIAddr.SelectedIndex;
            if (newAddress == 64)
            {
                newAddress = 255;
            }

            CmdDebug cmd = new CmdDebug("Change DALI Address");
            // cboOldAddr items are decimal text written by GetDALIMap, so the parse yields the
            // plain short address 0..63.
            Int16 oldAddress = Convert.ToInt16(cboOldAddr.Text);
            ret = DALIProtocol.ChangedDaliAddr(gIO, ref cmd, oldAddress, newAddress);
            if (ret == 0)
            {
                waitOption = 4;
                waitStatus = true;
            }

        }

        /// <summary>
        /// Deletes the short address of the selected gear through the same change request and the
        /// same polling as btnChangeAddr_Click.
        /// </summary>
        private void btnRemoveAddr_Click(object sender, EventArgs e)
        {
            Int16 ret = -1;
            lbUpdateAddr.Text = "";
            if ((cboOldAddr.SelectedIndex == -1))
            {
                MessageBox.Show("Please select an address first", "Wrong operation");
                return;
            }
            // A new address of 255 removes the short address from the gear.
            Int16 newAddress = 255;
            CmdDebug cmd = new CmdDebug("Remove DALI Address");
            // The old address is sent as a plain short address here, not in the 2·A + 1 command
            // form used for group and lamp requests.
            Int16 oldAddress = Convert.ToInt16(cboOldAddr.Text);
            ret = DALIProtocol.ChangedDaliAddr(gIO, ref cmd, oldAddress, newAddress);
            if (ret == 0)
            {
                waitOption = 4;
                waitStatus = true;
                // Clearing the selection keeps the removed address from being chosen again before
                // the search refreshes the list.
                cboOldAddr.SelectedIndex = -1;
            }
        }

        /// <summary>
        /// Starts an allocation aimed at the one selected gear, passing its command-form address,
        /// and on acceptance polls it through waitOption 5.
        /// </summary>
        private void btnAllocateNew_Click(object sender, EventArgs e)
        {
            Int16 ret = -1;
            lbUpdateAddr.Text = "";
            if ((cboOldAddr.SelectedIndex == -1))
            {
                MessageBox.Show("Please select an address first", "Wrong operation");
                return;
            }
            // The short address is sent in command form, (A << 1) + 1. Address 7 gives 15, and
            // addresses 0..63 give at most 127, which fits the byte cast.
            Int16 newAddress = Convert.ToInt16((Convert.ToInt16(cboOldAddr.Text) << 1) + 1);

            CmdDebug cmd = new CmdDebug("Allocated new DALI address");
            ret = DALIProtocol.AllocateDaliAddr(gIO, ref cmd, (byte)(newAddress));
            if (ret == 0)
            {
                waitOption = 5;
                waitStatus = true;
            }
            // Both selections are cleared whether or not the module accepted the request.
            cboOldAddr.SelectedIndex = -1;
            cboDALIAddr.SelectedIndex = -1;
        }

        #endregion
        
        #region DALI Bus Searching
        /// <summary>
        /// Polls the address change once. Status 1 reports success and starts a search, 0 and 2
        /// keep polling, and 3 or 4 end polling with their message.
        /// </summary>
        private void UpdateChangedAddress()
        {

            string[] statusText = new string[5];
            statusText[0] = "no changing of DALI address";
            statusText[1] = "changing DALI address OK";
            statusText[2] = "in changing DALI address";
            statusText[3] = "invalid old address";
            statusText[4] = "invalid new address";


            Int16 ret = -1;
            Int16 status = -1;
           
            if (waitStatus)
            {
                CmdDebug cmd = new CmdDebug("Get Changed DALI Address Status");
                ret = DALIProtocol.GetChangedDaliStatus(gIO, ref cmd, ref status);
                if (ret == 0)
                {
                    pBar.Value = (pBar.Value + 1) % 100;
                    if (status == 1)
                    {
                        lbUpdateAddr.Text = statusText[status];
                        cboOldAddr.SelectedIndex = -1;
                        waitStatus = false;
                        pBar.Value = 0;
                        // A successful change starts a bus search, so the address list and trees
                        // are rebuilt from the module.
                        SearchDALI();
                    }
                    else if (status == 0 || status == 2)
                    {
                        // Status 0 is treated like 2 and keeps polling, so a request the module
                        // has not picked up yet is not reported as finished.
                        waitStatus = true;
                    }
                    else
                    {
                        lbUpdateAddr.Text = statusText[status];
                        waitStatus = false;
                        pBar.Value = 0;
                    }
                }
            }
        }
        /// <summary>
        /// Starts a bus search and switches RunMonitor to search polling. Polling begins whatever
        /// StartDaliSearching returns.
        /// </summary>
        private void SearchDALI()
        {
            CmdDebug cmd = new CmdDebug("Search DALI Bus");
            DALIProtocol.StartDaliSearching(gIO, ref cmd);
            // Overwriting waitOption here is how a finished allocation or address change hands
            // over to the search, because their pollers call this method.
            waitOption = 3;
            waitStatus = true;
        }
        /// <summary>
        /// Polls the search once. Status 0 means finished and triggers GetDALIMap; any other status
        /// keeps polling.
        /// </summary>
        private void UpdateDALIBus()
        {

            Int16 ret = -1;
            Int16 Status = -1;

            if (waitStatus)
            {
                CmdDebug cmd = new CmdDebug("Get Searching Status");
                ret = DALIProtocol.GetDaliSearchingStatus(gIO, ref cmd, ref Status);
                if (ret == 0)
                {
                    pBar.Value = (pBar.Value + 1) % 100;
                    if (Status == 0)
                    {
                        GetDALIMap();
                        waitStatus = false;
                        pBar.Value = 0;
                    }
                    else
                    {
                        waitStatus = true;
                    }
                }
            }
        }
        #endregion


        private void tView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // Only top-level nodes read "DALI n". Group child nodes read "Group n" and are skipped
            // here.
            if (e.Node.Text.IndexOf("DALI") >= 0)
            {
                // Top-level node order matches cboOldAddr item order because GetDALIMap fills both
                // in the same loop. The node index therefore selects the same address in the
                // combo.
                currentIndex = (Int16)e.Node.Index;
                if (currentIndex >= 0)
                {
                    // Selecting the same index in cboOldAddr makes the address tab's buttons act
                    // on the clicked address.
                    cboOldAddr.SelectedIndex = currentIndex;

                    if (tView.Nodes[currentIndex].Nodes.Count > 0)
                    {
                        string str = tView.Nodes[currentIndex].Nodes[0].Text;
                        // Child text is "Group n", so Substring(6) leaves n: "Group 12" gives 12,
                        // which is also the item index in cboAddInGroup. Only the first group of
                        // the address is selected.
                        cboAddInGroup.SelectedIndex = Convert.ToInt32(str.Substring(6));
                    }
                    else
                    {
                        cboAddInGroup.SelectedIndex = -1;
                    }

                }
            }

        }

        private void frmDALI_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Clearing runFlag ends RunMonitor's loop, so the Activated handler can return and
            // unsubscribe the events.
            runFlag = false;
            activated = false;
            frmActivated = false;
          
        }
        /// <summary>
        /// Fills the address, group and command lists, starts the first bus search and selects
        /// broadcast on both tabs. It then loads the About list, sets the window title and tells
        /// EventCenter the form is active. The search result arrives only once RunMonitor runs.
        /// </summary>
        private void frmDALI_Load(object sender, System.EventArgs e)
        {
            for (int I = 0; I < 64; I++)
            {
                // The item index equals the address shown, and btnChangeAddr_Click takes
                // SelectedIndex as the new address.
                cboDALIAddr.Items.Add(I.ToString());
            }
            for (int I = 0; I < 16; I++)
            {
                // The 16 group nodes must exist before SearchDALI leads to UpdateGroupView, which
                // indexes tvGroup.Nodes[0..15].
                tvGroup.Nodes.Add("Group " + I.ToString());
            }
            // This only starts the search. The polling that reads its result runs once
            // frmDALI_Activated starts RunMonitor.
            SearchDALI();
            try
            {
                // Keeps OnExceptionMessage from showing message boxes while the form loads.
                activated = false;
                // Selecting broadcast raises cboDALICmdOption_SelectedIndexChanged, which hides
                // the group selector on the command tab.
                cboDALICmdOption.SelectedIndex = 0;
                // Selecting broadcast raises cboLampOption_SelectedIndexChanged. That handler
                // reads the broadcast configuration and all 16 scene levels from the bus during
                // load.
                cboLampOption.SelectedIndex = 0;
                //Fill in commmand
                for (int I = 0; I < 16; I++)
                {
                    // These 16 entries remain until a mode change or a command above index 40
                    // rebuilds the list.
                    cboGroup.Items.Add(I.ToString());
                }
                // The count of 47 matches DALICommandString[0..46] filled by InitCmdArray; the
                // rest of the 128-entry array stays null. cboDALICmdList_SelectedIndexChanged
                // turns the list index into a command number.
                for (int I = 0; I < 47; I++)
                {
                    cboDALICmdList.Items.Add(DALICommandString[I]);
                }
                
                LoadConfig(gIO);
                LoadVer();
                System.Threading.Thread.Sleep(100);

            }
            catch (System.Exception excpt)
            {
                EventCenter.Raise(excpt.Message, "Exception at Form Load");
            }
            // Firmware is shown as four hex digits, so 258 gives "0102".
            this.Text = ID + " Firmware[" + Firmware.ToString("X4") + "]";

            tabDALI.SelectedIndex = 0;
            // Passes the module ID and this window's handle to EventCenter after the rest of
            // loading has run.
            EventCenter.ActivatedEvent(ID,this.Handle);
        }

        #region All tab button click Event
         /// <summary>
         /// Send DALI Command to I/O module 
         /// </summary>
         /// <param name="sender"></param>
         /// <param name="e"></param>
        private void btnSendDaliCmd_Click(object sender, EventArgs e)
        {
            Int16 command = 0;
            Int16 daliaddr = 0;
            // Builds the target selector from the address mode and cboGroup. With no mode selected
            // it stays 0.
            switch (cboDALICmdOption.SelectedIndex)
            {
                case (0):
                    {
                        daliaddr = 255;
                        break;
                    }
                case (1):
                    {

                        // Group selectors are 128 + 2·G + 1, with the low bit set for command
                        // frames, so group 3 gives 135. Address mode gives 2·A + 1, so short
                        // address 5 gives 11. Broadcast is 255.
                        daliaddr = Convert.ToInt16(128 + (cboGroup.SelectedIndex) * 2 + 1);
                        break;
                    }
                case (2):
                    {
                        daliaddr = Convert.ToInt16(Convert.ToInt16(cboGroup.Text) * 2 + 1);
                        break;
                    }
            }
            Int16 ret = -1;
            lbDALIStatus.Text = "";
            // Only non-empty text that passes Var.IsNumeric is sent; otherwise the status label
            // stays blank and nothing goes out.
            if (!(txtDALICmd.Text == "") && Var.IsNumeric(txtDALICmd.Text))
            {
                // The label allows 0..255, which Int16 holds, but the range is not checked here.
                command = Convert.ToInt16(txtDALICmd.Text);
                CmdDebug cmd = new CmdDebug("Send DALI DALI Command");
                Int16 response = 0;
                Int64 wT = 0;
                Int16 status = -1;
                String Desc = String.Empty;
                // The module's answer, wait time and status description come back through the ref
                // parameters, so this send starts no polling through waitOption.
                ret = DALIProtocol.DALI_SendRec(gIO, ref cmd, daliaddr, command, ref response,ref status, ref wT,ref Desc);
               
                    
                if (ret == 0)
                {
                    // The response is shown in decimal and as two hex digits, so 26 appears as
                    // [26,1A].
                    lbDALIStatus.Text = "wT= " + wT.ToString() + "ms " 
                        + Desc + " reponse data [" + response.ToString() + "," + response.ToString("X2") + "]" ;

                }

            }

        }
        private void btnDTR_Click(object sender, System.EventArgs e)
        {
            Int16 ret = -1;
            lbDALIStatus.Text = "";
            CmdDebug cmd = new CmdDebug("Send DALI DTR");
            // Only the low byte is kept, so 300 becomes 44. Empty or non-numeric text makes
            // Convert throw FormatException here.
            Int16 dtr = Convert.ToInt16(Convert.ToInt16(txtDTR.Text) & 0xFF);
            // 0xA3 is the DALI special command that loads the data transfer register (DTR). The
            // "Store DTR as ..." commands then use that value. The result is polled through
            // waitOption 1.
            startT = getticks();
            ret = DALIProtocol.SendDaliCmd(gIO,ref cmd, 0xA3, dtr, 0);
            if (ret == 0)
            {
                waitOption = 1;
                waitStatus = true;
            }

        }

        /// <summary>
        /// Turns the chosen command name into its command number in txtDALICmd, where
        /// btnSendDaliCmd_Click reads it. The number can still be edited before sending.
        /// </summary>
        private void cboDALICmdList_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Commands 41 and up take their group or scene number from cboGroup, which then lists
            // 0..15; a number already chosen there stays chosen.
            if (cboDALICmdList.SelectedIndex > 40)
            {
                Int32 chosen = cboGroup.SelectedIndex;
                lbGroup.Visible = true;
                cboGroup.Visible = true;
                cboGroup.Items.Clear();

                for (Int32 I = 0; I < 16; I++)
                {
                    cboGroup.Items.Add(I.ToString());
                }
                // chosen is -1 when nothing was selected; that also passes this test and leaves
                // the refilled list without a selection.
                if (chosen < 16)
                    cboGroup.SelectedIndex = chosen;
            }
            Int16 cmdNumber = 0;
            // Indexes 0..8 give their own number, 9..40 give fixed numbers, and 41..46 add the
            // chosen group or scene to a base. An index of -1 matches no case and writes 0.
            switch (cboDALICmdList.SelectedIndex)
            {
                case (0):
                    {
                        cmdNumber = 0;
                        break;
                    }
                case (1):
                    {
                        cmdNumber = 1;
                        break;
                    }
                case (2):
                    {
                        cmdNumber = 2;
                        break;
                    }
                case (3):
                    {
                        cmdNumber = 3;
                        break;
                    }
                case (4):
                    {
                        cmdNumber = 4;
                        break;
                    }
                case (5):
                    {
                        cmdNumber = 5;
                        break;
                    }
                case (6):
                    {
                        cmdNumber = 6;
                        break;
                    }
                case (7):
                    {
                        cmdNumber = 7;
                        break;
                    }
                case (8):
                    {
                        cmdNumber = 8;
                        break;
                    }
                case (9):
                    {
                        // From index 9 onward, the list index maps to the command number of the
                        // matching DALICommandString entry, so index 9 (Reset) gives 32.
                        cmdNumber = 32;
                        break;
                    }
                case (10):
                    {
                        cmdNumber = 33;
                        break;
                    }
                case (11):
                    {
                        cmdNumber = 42;
                        break;
                    }
                case (12):
                    {
                        cmdNumber = 43;
                        break;
                    }
                case (13):
                    {
                        cmdNumber = 44;
                        break;
                    }
                case (14):
                    {
                        cmdNumber = 45;
                        break;
                    }
                case (15):
                    {
                        cmdNumber = 46;
                        break;
                    }
                case (16):
                    {
                        cmdNumber = 47;
                        break;
                    }
                case (17):
                    {
                        // Index 17, "Store DTR as short address", gives 128.
                        cmdNumber = 128;
                        break;
                    }
                case (18):
                    {
                        // Index 18, "Query status", gives 144, and the query entries count up from
                        // there to 155 at index 29.
                        cmdNumber = 144;
                        break;
                    }
                case (19):
                    {
                        cmdNumber = 145;
                        break;
                    }
                case (20):
                    {
                        cmdNumber = 146;
                        break;
                    }
                case (21):
                    {
                        cmdNumber = 147;
                        break;
                    }
                case (22):
                    {
                        cmdNumber = 148;
                        break;
                    }
                case (23):
                    {
                        cmdNumber = 149;
                        break;
                    }
                case (24):
                    {
                        cmdNumber = 150;
                        break;
                    }
                case (25):
                    {
                        cmdNumber = 151;
                        break;
                    }
                case (26):
                    {
                        cmdNumber = 152;
                        break;
                    }
                case (27):
                    {
                        cmdNumber = 153;
                        break;
                    }
                case (28):
                    {
                        cmdNumber = 154;
                        break;
                    }
                case (29):
                    {
                        cmdNumber = 155;
                        break;
                    }
                case (30):
                    {
                        // Index 30, "Query actual level", gives 160; indexes 30..35 give 160..165.
                        cmdNumber = 160;
                        break;
                    }
                case (31):
                    {
                        cmdNumber = 161;
                        break;
                    }
                case (32):
                    {
                        cmdNumber = 162;
                        break;
                    }
                case (33):
                    {
                        cmdNumber = 163;
                        break;
                    }
                case (34):
                    {
                        cmdNumber = 164;
                        break;
                    }
                case (35):
                    {
                        cmdNumber = 165;
                        break;
                    }
                case (36):
                    {
                        // Index 36, "Query groups 0 - 7", gives 192; indexes 36..40 give 192..196.
                        cmdNumber = 192;
                        break;
                    }
                case (37):
                    {
                        cmdNumber = 193;
                        break;
                    }
                case (38):
                    {
                        cmdNumber = 194;
                        break;
                    }
                case (39):
                    {
                        cmdNumber = 195;
                        break;
                    }
                case (40):
                    {
                        cmdNumber = 196;
                        break;
                    }
                case (41):
                    {
                        // Indexes 41..46 add the chosen cboGroup entry to a base command number:
                        // add to group 3 gives 99, and go to scene 5 gives 21. With nothing
                        // selected, SelectedIndex is -1 and the result is one below the base.
                        cmdNumber = Convert.ToInt16(96 + cboGroup.SelectedIndex);
                        break;
                    }
                case (42):
                    {
                        // "Remove from group" uses base 112, so group 3 gives 115.
                        cmdNumber = Convert.ToInt16(112 + cboGroup.SelectedIndex);
                        break;
                    }
                case (43):
                    {
                        cmdNumber = Convert.ToInt16(16 + cboGroup.SelectedIndex);
                        break;
                    }
                case (44):
                    {
                        // "Store DTR as scene" uses base 64, so scene 2 gives 66.
                        cmdNumber = Convert.ToInt16(64 + cboGroup.SelectedIndex);
                        break;
                    }
                case (45):
                    {
                        // "Remove from scene" uses base 80, so scene 4 gives 84.
                        cmdNumber = Convert.ToInt16(80 + cboGroup.SelectedIndex);
                        break;
                    }
                case (46):
                    {
                        // "Query scene level" uses base 176, so scene 0 gives 176 and scene 15
                        // gives 191.
                        cmdNumber = Convert.ToInt16(176 + cboGroup.SelectedIndex);
                        break;
                    }

            }
            // Written as decimal text, which btnSendDaliCmd_Click parses back with
            // Convert.ToInt16.
            txtDALICmd.Text = cmdNumber.ToString();
        }

        /// <summary>
        /// Shows, hides and refills the command tab's group/address selector to match the chosen
        /// mode; refilling drops any earlier selection.
        /// </summary>
        private void cboDALICmdOption_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            Int32 I;

            switch (cboDALICmdOption.SelectedIndex)
            {
                case (0):
                    {
                        lbGroup.Visible = false;
                        cboGroup.Visible = false;
                        break;
                    }
                case (1):
                    {
                        lbGroup.Visible = true;
                        lbGroup.Text = "Group";
                        cboGroup.Visible = true;
                        cboGroup.Items.Clear();
                        for (I = 0; I < 16; I++)
                        {
                            cboGroup.Items.Add(I.ToString());
                        }
                        break;
                    }
                case (2):
                    {
                        lbGroup.Visible = true;
                        lbGroup.Text = "Address";
                        cboGroup.Visible = true;
                        cboGroup.Items.Clear();
                        // Before the first search finishes, DALIAddList is empty and the address
                        // list stays empty.
                        foreach (Int16 add in DALIAddList)
                        {
                            cboGroup.Items.Add(add.ToString());
                        }
                        break;
                    }
            }

        }
        /// <summary>
        /// Fills the 47 command names in list order. cboDALICmdList_SelectedIndexChanged pairs each
        /// index with a command number, so adding or moving a name needs a matching case there and
        /// a new count in frmDALI_Load.
        /// </summary>
        private void InitCmdArray()
        {

            DALICommandString[0] = "Off";
            DALICommandString[1] = "Up";
            DALICommandString[2] = "Down";
            DALICommandString[3] = "Step Up";
            DALICommandString[4] = "Step Down";
            DALICommandString[5] = "Recall max level";
            DALICommandString[6] = "Recall min level";
            DALICommandString[7] = "Step down and off";
            DALICommandString[8] = "On and step up";
            DALICommandString[9] = "Reset";
            DALICommandString[10] = "Store actual level in DTR";
            DALICommandString[11] = "Store DTR as max level";
            DALICommandString[12] = "Store DTR as min level";
            DALICommandString[13] = "Store DTR as system failure level";
            DALICommandString[14] = "Store DTR as power on level";
            DALICommandString[15] = "Store DTR as fade time";
            DALICommandString[16] = "Store DTR as fade rate";
            DALICommandString[17] = "Store DTR as short address";
            DALICommandString[18] = "Query status";
            DALICommandString[19] = "Query control gear";
            DALICommandString[20] = "Query lamp failure";
            DALICommandString[21] = "Query lamp power on";
            DALICommandString[22] = "Query limit error";
            DALICommandString[23] = "Query reset state";
            DALICommandString[24] = "Query missing short address";
            DALICommandString[25] = "Query version number";
            DALICommandString[26] = "Query content DTR";
            DALICommandString[27] = "Query device type";
            DALICommandString[28] = "Query physical min level";
            DALICommandString[29] = "Query power failure";
            DALICommandString[30] = "Query actual level";
            DALICommandString[31] = "Query max level";
            DALICommandString[32] = "Query min level";
            DALICommandString[33] = "Query power on level";
            DALICommandString[34] = "Query system failure level";
            DALICommandString[35] = "Query fade time/fade rate";
            DALICommandString[36] = "Query groups 0 - 7";
            DALICommandString[37] = "Query groups 8 - 15";
            DALICommandString[38] = "Query random address high";
            DALICommandString[39] = "Query random address medium";
            DALICommandString[40] = "Query random address low";
            DALICommandString[41] = "Add to group";
            DALICommandString[42] = "Remove from group";
            DALICommandString[43] = "Go to scene";
            DALICommandString[44] = "Store DTR as scene";
            DALICommandString[45] = "Remove from scene";
            DALICommandString[46] = "Query scene level";

        }
        /// <summary>
        /// Firmware Version of Current I/O Module
        /// </summary>
        public Int32 Firmware
        {
            // Converts the module's raw firmware field with Utility.ToFirmware; frmDALI_Load
            // prints the result as four hex digits in the title.
            get { return Utility.ToFirmware(gIO.module.Firmware); }
        }
        /// <summary>
        /// Model Name of Current I/O Module
        /// </summary>
        public string ID
        {
            // Module name used in the window title, in event log saves and in the EventCenter
            // activation call.
            get { return gIO.module.ID; }
        }
        /// <summary>
        /// Adds one version line per assembly to the About list. It reads ioConfig, so ConfigID
        /// must have created it first.
        /// </summary>
        private void LoadVer()
        {
            lstAbout.Items.Add(this.assemName + ".dll Version :" + this.assemVer);
            lstAbout.Items.Add(IOModule.assemName + ".dll Version :" + IOModule.assemVer);
            lstAbout.Items.Add(Utility.assemName + ".dll Version :" + Utility.assemVer);
            lstAbout.Items.Add(Protocol.assemName + ".dll Version :" + Protocol.assemVer);
            lstAbout.Items.Add(ioConfig.assemName + ".dll Version :" + ioConfig.assemVer);

        }
        /// <summary>
        /// Returns raw performance counter ticks; dividing by freq gives seconds.
        /// </summary>
        private Int64 getticks()
        {
            long time = 0;
            Platform.QueryPerformanceCounter(ref time);
            return time;
        }

        /// <summary>
        /// Adds the selected address to the selected group; if the module accepts, both trees are
        /// rebuilt.
        /// </summary>
        private void btnAddtoGroup_Click(object sender, EventArgs e)
        {// Add into group
            CmdDebug cmd = new CmdDebug("AddToGroup");
            // Both a listed address and a group must be chosen; otherwise a message is shown and
            // nothing is sent.
            if (cboOldAddr.SelectedIndex == -1 || cboAddInGroup.SelectedIndex == -1)
            {
                MessageBox.Show("Please select an address and added group", "Wrong operation");
                return;

            }
            // Items hold decimal text, so address 5 parses to 5 and is sent as 11.
            Int16 daliAddr = Convert.ToInt16(cboOldAddr.Items[cboOldAddr.SelectedIndex]);
            // The gear is addressed in command form, 2·A + 1, and the group number is the
            // cboAddInGroup index 0..15. On success the whole group view is read again.
            Int16 ret = DALIProtocol.DALI_AddToGroup(gIO, ref cmd, (Int16)(daliAddr*2+1), (Int16)cboAddInGroup.SelectedIndex);
            if (ret == 0)
            {
                UpdateGroupView(cboAddInGroup.SelectedIndex);
            }

        }
        /// <summary>
        /// Rebuilds the group children of both trees by reading the group membership of every
        /// address in cboOldAddr. Each call costs one bus read per listed address.
        /// </summary>
        private void UpdateGroupView(int groupIndex)
        {
            for (int I = 0; I < 16; I++)
            {
                // Group children are rebuilt from scratch on every call, so an address removed
                // from a group disappears from this tree.
                tvGroup.Nodes[I].Nodes.Clear();
            }
            // This requires tView to hold one top-level node per cboOldAddr item, in the same
            // order, and tvGroup to hold the 16 group nodes created in frmDALI_Load.
            for (Int16 add = 0; add < cboOldAddr.Items.Count; add++)
            {
                byte[] AddMap = new byte[16];

                Int16 daliAddr = Convert.ToInt16(cboOldAddr.Items[add]);

                CmdDebug cmd = new CmdDebug("GetGroupsInAddress");
                DALIProtocol.DALI_ShowAddressInGroups(gIO, ref cmd, (Int16)(daliAddr * 2 + 1),AddMap);
                // Clears this address node's old group children before adding the ones just read.
                tView.Nodes[add].Nodes.Clear();
                for (int I = 0; I < 16; I++)
                {
                    // A byte of 1 marks membership of group I. The address is then listed under
                    // that group, and the group under that address.
                    if (AddMap[I] == 1)
                    {
                        tView.Nodes[add].Nodes.Add("Group " + I.ToString());
                        tvGroup.Nodes[I].Nodes.Add("Address " + daliAddr.ToString());
                    }
                }
            }

        }
        /// <summary>
        /// Counterpart of btnAddtoGroup_Click: removes the selected address from the selected group
        /// and rebuilds both trees on success.
        /// </summary>
        private void btnRemoveFromGroup_Click(object sender, EventArgs e)
        { //Remove group mapping from dali address

            CmdDebug cmd = new CmdDebug("RemoveFromGroup");
            if (cboOldAddr.SelectedIndex == -1 || cboAddInGroup.SelectedIndex == -1)
            {
                MessageBox.Show("Please select an address and removed group", "Wrong operation");
                return;

            }
            Int16 daliAddr = Convert.ToInt16(cboOldAddr.Items[cboOldAddr.SelectedIndex]);
            Int16 ret = DALIProtocol.DALI_RemoveFromGroup(gIO, ref cmd, (Int16)(daliAddr * 2 + 1), (Int16)cboAddInGroup.SelectedIndex);
            if (ret == 0)
            {
                UpdateGroupView(cboAddInGroup.SelectedIndex);
            }

        }

        /// <summary>
        /// Shows, hides and refills cboLampGroup for the chosen lamp addressing mode. Broadcast
        /// reads the settings and scenes at once with selector 255, the same broadcast value
        /// btnSendDaliCmd_Click uses.
        /// </summary>
        private void cboLampOption_SelectedIndexChanged(object sender, EventArgs e)
        {
            Int16 daliaddr = 0;
            switch (cboLampOption.SelectedIndex)
            {
                // Broadcast reads configuration and scenes at once. Group and address modes wait
                // for a selection in cboLampGroup.
                case (0):
                    {
                        lbLampGroup.Visible = false;
                        cboLampGroup.Visible = false;
                        daliaddr = 255;
                        LoadDALIConfig(daliaddr);
                        UpdateScene(daliaddr);
                        break;
                    }
                case (1):
                    {
                        lbLampGroup.Visible = true;
                        lbLampGroup.Text = "Group";
                        cboLampGroup.Visible = true;
                        // Clearing the list also clears the selection, so no group is read until
                        // one is picked.
                        cboLampGroup.Items.Clear();
                        for (Int16 I = 0; I < 16; I++)
                        {
                            cboLampGroup.Items.Add(I.ToString());
                        }
                        
                        break;
                    }
                case (2):
                    {
                        lbLampGroup.Visible = true;
                        lbLampGroup.Text = "Address";
                        cboLampGroup.Visible = true;
                        cboLampGroup.Items.Clear();
                        foreach (Int16 add in DALIAddList)
                        {
                            cboLampGroup.Items.Add(add.ToString());
                        }
                        break;
                    }
            }

        }

        /// <summary>
        /// Reads the full configuration of the chosen group or address into the text boxes, then
        /// the current level three times, then the 16 scene levels. Every read blocks the UI
        /// thread.
        /// </summary>
        private void cboLampGroup_SelectedIndexChanged(object sender, EventArgs e)
        {
            Int16 daliaddr = 0;
            switch (cboLampOption.SelectedIndex)
            {
                case (0):
                    {
                        daliaddr = 255;
                        break;
                    }
                case (1):
                    {

                        daliaddr = Convert.ToInt16(128 + (cboLampGroup.SelectedIndex) * 2 + 1);
                        break;
                    }
                case (2):
                    {
                        daliaddr = Convert.ToInt16(Convert.ToInt16(cboLampGroup.Text) * 2 + 1);
                        break;
                    }
            }

            CmdDebug cmd = new CmdDebug("Get DALI Configurations");
            Int16 data = 0;
            Int16 fadetime = 0;
            Int16 faderate = 0;
            // data is reused by each of the reads below.
            DALIProtocol.DALI_GetLampLevel(gIO, ref cmd, daliaddr, ref data);
            txtLampOutput.Text = data.ToString();
            txtCurrentLevel.Text = data.ToString();

            DALIProtocol.DALI_GetMaxLevel(gIO, ref cmd, daliaddr, ref data);
            txtMaxLevel.Text = data.ToString();
            DALIProtocol.DALI_GetMinLevel(gIO, ref cmd, daliaddr, ref data);
            txtMinLevel.Text = data.ToString();
            DALIProtocol.DALI_GetPowerONLevel(gIO, ref cmd, daliaddr, ref data);
            txtPowerONLevel.Text = data.ToString();
            DALIProtocol.DALI_GetSystemFailureLevel(gIO, ref cmd, daliaddr, ref data);
            txtFailureLevel.Text = data.ToString();
            DALIProtocol.DALI_GetFadeParameter(gIO, ref cmd, daliaddr, ref fadetime, ref faderate);
            txtFadeTime.Text = fadetime.ToString();
            txtFadeRate.Text = faderate.ToString();

    

            // UpdateCurrentLevel rewrites the two level boxes set above and adds about 3 s before
            // the scenes are read.
            UpdateCurrentLevel(daliaddr);
            UpdateScene(daliaddr);
        }

        /// <summary>
        /// Writes max, min, power-on and failure level, then fade time and fade rate, from the text
        /// boxes to the current lamp target, and reads them back.
        /// </summary>
        private void btnUpdateLampConfig_Click(object sender, EventArgs e)
        {
            Int16 daliaddr = 0;
            switch (cboLampOption.SelectedIndex)
            {
                case (0):
                    {
                        daliaddr = 255;
                        break;
                    }
                case (1):
                    {

                        daliaddr = Convert.ToInt16(128 + (cboLampGroup.SelectedIndex) * 2 + 1);
                        break;
                    }
                case (2):
                    {
                        daliaddr = Convert.ToInt16(Convert.ToInt16(cboLampGroup.Text) * 2 + 1);
                        break;
                    }
            }
            CmdDebug cmd = new CmdDebug("DALI_MAX_LEVEL");
            // Each value is parsed just before its write, so a bad field throws after the earlier
            // fields were already sent. LoadDALIConfig then reads every value back, so the boxes
            // show what the gear holds.
            DALIProtocol.DALI_SetMaxLevel(gIO, ref cmd, daliaddr, Convert.ToInt16(txtMaxLevel.Text));

            cmd = new CmdDebug("DALI_MIN_LEVEL");
            DALIProtocol.DALI_SetMinLevel(gIO, ref cmd, daliaddr, Convert.ToInt16(txtMinLevel.Text));
            cmd = new CmdDebug("DALI_POWERON_LEVEL");
            DALIProtocol.DALI_SetPowerONLevel(gIO, ref cmd, daliaddr, Convert.ToInt16(txtPowerONLevel.Text));
            cmd = new CmdDebug("DALI_FAILURE_LEVEL");
            DALIProtocol.DALI_SetSystemFailureLevel(gIO, ref cmd, daliaddr, Convert.ToInt16(txtFailureLevel.Text));
            cmd = new CmdDebug("DALI_FADE_TIME");
            DALIProtocol.DALI_SetFadeTime(gIO, ref cmd, daliaddr, Convert.ToInt16(txtFadeTime.Text));
            cmd = new CmdDebug("DALI_FADE_RATE");
            DALIProtocol.DALI_SetFadeRate(gIO, ref cmd, daliaddr, Convert.ToInt16(txtFadeRate.Text));
            LoadDALIConfig(daliaddr);

        }
        /// <summary>
        /// Reads the target's level into the status label and both level boxes. The last of the
        /// three readings is what stays shown.
        /// </summary>
        private void UpdateCurrentLevel(Int16 daliaddr)
        {
            // This makes three reads one second apart on the UI thread, so a fading level can be
            // watched. The window does not respond for about 3 s per call.
            for (Int16 loop = 0; loop < 3; loop++)
            {
                Int16 data = 0;
                CmdDebug cmd = new CmdDebug("UpdateCurrentLevel");
                DALIProtocol.DALI_GetLampLevel(gIO, ref cmd, daliaddr, ref data);
                // Address and level are each printed twice in the same decimal form.
                lbLampStatus.Text = String.Format("address {0}[{1}], current level {2}[{3}] ", daliaddr, daliaddr, data, data);
                txtLampOutput.Text = data.ToString();
                txtCurrentLevel.Text = data.ToString();
                System.Threading.Thread.Sleep(1000);
            }
        }
        /// <summary>
        /// Reads the level limits and fade settings of one selector into the lamp tab boxes, in the
        /// same order btnUpdateLampConfig_Click writes them. The current level boxes are not
        /// touched.
        /// </summary>
        private void LoadDALIConfig(Int16 daliaddr)
        {
            CmdDebug cmd;
            Int16 data = 0;
            cmd = new CmdDebug("UpdateMaxLevel");
            DALIProtocol.DALI_GetMaxLevel(gIO, ref cmd, daliaddr, ref data);
            txtMaxLevel.Text = data.ToString(); 
            cmd = new CmdDebug("UpdateMinLevel");
            DALIProtocol.DALI_GetMinLevel(gIO, ref cmd, daliaddr, ref data);
            txtMinLevel.Text = data.ToString();
            cmd = new CmdDebug("UpdatePowerONLevel");
            DALIProtocol.DALI_GetPowerONLevel(gIO, ref cmd, daliaddr, ref data);
            txtPowerONLevel.Text = data.ToString();
            cmd = new CmdDebug("UpdateFailureLevel");
            DALIProtocol.DALI_GetSystemFailureLevel(gIO, ref cmd, daliaddr, ref data);
            txtFailureLevel.Text = data.ToString();

            Int16 fadetime = 0;
            Int16 faderate = 0;
            cmd = new CmdDebug("UpdateFadeParameter");
            DALIProtocol.DALI_GetFadeParameter(gIO, ref cmd, daliaddr, ref fadetime, ref faderate);
            txtFadeTime.Text = fadetime.ToString();
            txtFadeRate.Text = faderate.ToString();
        }
        /// <summary>
        /// Rebuilds lstScene with one line for each scene 0..15 of the given selector whose level
        /// could be read.
        /// </summary>
        private void UpdateScene(Int16 daliaddr)
        {
            Int16 ret = -1;
            Int16 data = 0;
            lstScene.Items.Clear();
            // A failed read skips its scene, so the list position equals the scene number only
            // when all 16 reads succeed. lstScene_SelectedIndexChanged and
            // cboScene_SelectedIndexChanged treat the two as equal.
            for (Int16 I = 0; I < 16; I++)
            {
                CmdDebug cmd = new CmdDebug("Get Scene Level "+I.ToString());
                ret = DALIProtocol.DALI_GetSceneLevel(gIO, ref cmd, daliaddr, I, ref data);
                if (ret == 0)
                {
                    // A scene level of 255 means the gear has no level stored for that scene.
                    if (data == 255)
                    {
                        lstScene.Items.Add("Scene " + I.ToString() + ", " + data.ToString() + " [Not Defined]");    
                    }
                    else
                    {
                        // A stored level of 200 for scene 3 shows as "Scene 3, 200".
                        lstScene.Items.Add("Scene " + I.ToString() + ", " + data.ToString());    
                    }
                    
                }
            }
        }

        /// <summary>
        /// Sends the chosen lamp operation to the current target and, if it is accepted, watches
        /// the level for about 3 s.
        /// </summary>
        private void btnLampControl_Click(object sender, EventArgs e)
        {
            // Nothing is sent until an operation is chosen.
            if (cboLampOperation.SelectedIndex != -1)
            {
                Int16 daliaddr = 0;
                switch (cboLampOption.SelectedIndex)
                {
                    case (0):
                        {
                            daliaddr = 255;
                            break;
                        }
                    case (1):
                        {

                            daliaddr = Convert.ToInt16(128 + (cboLampGroup.SelectedIndex) * 2 + 1);
                            break;
                        }
                    case (2):
                        {
                            daliaddr = Convert.ToInt16(Convert.ToInt16(cboLampGroup.Text) * 2 + 1);
                            break;
                        }
                }
                // The combo index is sent as the command number. Entries 0..8 match commands 0..8
                // in InitCmdArray.
                Int16 command = (Int16)cboLampOperation.SelectedIndex;
                CmdDebug cmd = new CmdDebug("Lamp Operation");
                Int16 ret = DALIProtocol.DALI_PowerControl(gIO, ref cmd, daliaddr, command);
                if (ret == 0)
                {
                    UpdateCurrentLevel(daliaddr);
                }
            }
        }

        private void btnLampOutput_Click(object sender, EventArgs e)
        {
            // The level is parsed before anything else, so empty or non-numeric text throws
            // FormatException and nothing is sent.
            Int16 daliarc = Convert.ToInt16(txtLampOutput.Text);
            Int16 daliaddr = 0;
            switch (cboLampOption.SelectedIndex)
            {
                case (0):
                    {
                        daliaddr = 254;
                        break;
                    }
                case (1):
                    {

                        // Direct level frames use the even form of the selector, with the low bit
                        // clear: broadcast is 254, group 3 gives 134 and short address 5 gives 10.
                        // The other lamp handlers use the odd command form.
                        daliaddr = Convert.ToInt16(128 + (cboLampGroup.SelectedIndex) * 2);
                        break;
                    }
                case (2):
                    {
                        daliaddr = Convert.ToInt16(Convert.ToInt16(cboLampGroup.Text) * 2);
                        break;
                    }
            }
          
            Int16 ret = -1;
            lbLampStatus.Text = "";
            CmdDebug cmd = new CmdDebug("Direct Lamp Control");
            Int16 response = 0;
            Int16 status = -1;
            Int64 wT = 0;
            String Desc = String.Empty;
            ret = DALIProtocol.DALI_LampSendRec(gIO, ref cmd, daliaddr, daliarc, ref response,ref status, ref wT, ref Desc);
            if (ret == 0)
            {
                // Selector, level and response are each printed twice in decimal, so a level of
                // 128 sent to address 5 reads "address 10[10], cmd 128[128]".
                Desc = String.Format("address {0}[{1}], cmd {2}[{3}] response {4}[{5}]", daliaddr, daliaddr, daliarc, daliarc, response, response);
                lbLampStatus.Text = "wT= " + wT.ToString() + "ms "+ Desc ;
                System.Threading.Thread.Sleep(3000);
                // Adding 1 turns the even direct-level selector back into the command form that
                // UpdateCurrentLevel queries with, so 134 becomes 135 and 254 becomes 255. The 3 s
                // wait lets the gear reach the new level before it is read.
                UpdateCurrentLevel((Int16)(daliaddr + 1));

            }
        }


        private void cboSecene_SelectedIndexChanged(object sender, EventArgs e)
        {
            
        }

        /// <summary>
        /// Stores the Current Level box value as the chosen scene level of the current target, then
        /// reads the scene list back.
        /// </summary>
        private void btnSaveSecene_Click(object sender, EventArgs e)
        {
            Int16 daliaddr = 0;
            switch (cboLampOption.SelectedIndex)
            {
                case (0):
                    {
                        daliaddr = 255;
                        break;
                    }
                case (1):
                    {

                        daliaddr = Convert.ToInt16(128 + (cboLampGroup.SelectedIndex) * 2 + 1);
                        break;
                    }
                case (2):
                    {
                        daliaddr = Convert.ToInt16(Convert.ToInt16(cboLampGroup.Text)*2 +1);
                        break;
                    }
            }
            // cboScene lists scenes 0..15 in order, so its index is the scene number.
            Int16 daliscene = (Int16)cboScene.SelectedIndex;
            // With no scene selected, nothing is sent.
            if(daliscene ==-1){
                return;
            }
            CmdDebug cmd = new CmdDebug("Save Level To Secene "+daliscene);
            // This stores the value in the Current Level box, not a fresh read from the gear.
            // Empty text throws FormatException.
            Int16 level = Convert.ToInt16(txtCurrentLevel.Text);
            DALIProtocol.DALI_StoreSeceneLevel(gIO, ref cmd, daliaddr, daliscene, level);
            // The list is read again whatever the store returns, so it shows what the gear now
            // holds.
            UpdateScene(daliaddr);
        }

        /// <summary>
        /// Choosing a scene line selects the same index in cboScene and recalls that scene on the
        /// current target.
        /// </summary>
        private void lstScene_SelectedIndexChanged(object sender, EventArgs e)
        {
           
            Int16 sceneIndex = (Int16)lstScene.SelectedIndex;
            if (sceneIndex != -1)
            {
                // Keeps cboScene in step with the list, so the save and remove buttons act on the
                // scene just recalled.
                cboScene.SelectedIndex = sceneIndex;
                gotoScene(sceneIndex);
            }
        }
        /// <summary>
        /// Recalls one scene on the current lamp target, then watches the resulting level for about
        /// 3 s.
        /// </summary>
        private void gotoScene(Int16 sceneIndex)
        {

            Int16 daliaddr = 0;
            switch (cboLampOption.SelectedIndex)
            {
                case (0):
                    {
                        daliaddr = 255;
                        break;
                    }
                case (1):
                    {

                        daliaddr = Convert.ToInt16(128 + (cboLampGroup.SelectedIndex) * 2 + 1);
                        break;
                    }
                case (2):
                    {
                        daliaddr = Convert.ToInt16(Convert.ToInt16(cboLampGroup.Text) * 2+1);
                        break;
                    }
            }
            
            CmdDebug cmd = new CmdDebug("Go To Secene "+sceneIndex);
            DALIProtocol.DALI_GoToSecene(gIO, ref cmd, daliaddr, sceneIndex);
            UpdateCurrentLevel(daliaddr);

        }

        /// <summary>
        /// Clears the scene chosen in cboScene on the current target, then reads its configuration
        /// and scene list back. With no scene chosen, nothing happens.
        /// </summary>
        private void btnRemoveScene_Click(object sender, EventArgs e)
        {

            Int16 daliaddr = 0;
            switch (cboLampOption.SelectedIndex)
            {
                case (0):
                    {
                        daliaddr = 255;
                        break;
                    }
                case (1):
                    {

                        daliaddr = Convert.ToInt16(128 + (cboLampGroup.SelectedIndex) * 2 + 1);
                        break;
                    }
                case (2):
                    {
                        daliaddr = Convert.ToInt16(Convert.ToInt16(cboLampGroup.Text)*2+1);
                        break;
                    }
            }
            Int16 sceneIndex = (Int16)cboScene.SelectedIndex;
            if (sceneIndex != -1)
            {
                CmdDebug cmd = new CmdDebug("Go To Secene " + sceneIndex);
                DALIProtocol.DALI_ClearSecene(gIO, ref cmd, daliaddr, sceneIndex);
                // Waits one second after the clear before reading the configuration and the
                // scene list back.
                System.Threading.Thread.Sleep(1000);
                LoadDALIConfig(daliaddr);
                UpdateScene(daliaddr);
            }
        }

        private void cboScene_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Only a real selection is forwarded; clearing cboScene leaves the list as it is.
            if (cboScene.SelectedIndex != -1)
            {
                // Selecting the list row raises lstScene_SelectedIndexChanged, which recalls that
                // scene on the bus. Picking a scene here therefore also applies it.
                lstScene.SelectedIndex = cboScene.SelectedIndex;
            }
        }
        #endregion

    }//Class
}//Namespace
