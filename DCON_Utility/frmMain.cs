/*
 * Lists the I/O modules that a search finds over a serial port or a backplane, and opens each
 * module's configuration UI from a DLL. Every toolbar click goes through searchBar_ButtonClick,
 * which first stops any running search. StartSearch then saves the address range and starts a
 * LANNOTRA.Utility search. That search reports progress and found modules back as
 * LANNOTRA.EventCenter events, which are handled only while searchFlag is true. Each found module
 * becomes a list row and a CIO in IOList at the same index, so a selected row finds its CIO. The
 * activated flag decides whether exceptions are shown, and it is cleared while child UIs run.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Resources;
using System.Reflection;
using System.Runtime.InteropServices;

using Microsoft.WindowsCE.Forms;


namespace DCON_Utility
{
	/// <summary>
	/// Holds the search state in fields shared by the toolbar handler, the EventCenter callbacks
	/// and the list selection handlers: port, searchFlag, activated, IOList and configIndex.
	/// </summary>
	public class frmMain : System.Windows.Forms.Form
	{
        /// <summary>
        /// Row last picked in lstV_SelectedIndexChanged. OnUpdateAddress rewrites that row's
        /// address cell, so this must be set before an address-change event arrives. Being static,
        /// it is shared by every frmMain instance.
        /// </summary>
        private static int configIndex = 0;

        private System.ComponentModel.IContainer components;
    private System.Windows.Forms.ImageList imgList;
    /// <summary>
    /// Its rows are added only by OnSearchEvent and cleared only together with IOList, which keeps
    /// row i paired with IOList[i].
    /// </summary>
    private System.Windows.Forms.ListView lstV;
    private System.Windows.Forms.ColumnHeader clmModule;
    private System.Windows.Forms.ColumnHeader clmAddress;
    private System.Windows.Forms.ColumnHeader clmBaudrate;
    private System.Windows.Forms.ColumnHeader clmChecksum;
    private System.Windows.Forms.ColumnHeader clmFormat;
    private System.Windows.Forms.ColumnHeader clmStatus;
    private System.Windows.Forms.ColumnHeader clmDescr;
    private System.Windows.Forms.ToolBar searchBar;
    private System.Windows.Forms.ToolBarButton tlStartSearch;
    private System.Windows.Forms.ToolBarButton tlStopSearch;
    private System.Windows.Forms.ProgressBar pBar;
    private System.Windows.Forms.TextBox txtEnd;
    private System.Windows.Forms.Label lbEnd;
    private System.Windows.Forms.TextBox txtStart;
    private System.Windows.Forms.Label lbStart;
    private System.Windows.Forms.Timer timer1;
    private System.Windows.Forms.StatusBar statusBar;
    private System.Windows.Forms.ToolBarButton tlComport;
    private System.Windows.Forms.ToolBarButton tlTool;	
    private System.Windows.Forms.ToolBarButton tlLogger;
    private System.Windows.Forms.ToolBarButton tlAbout;
    private System.Windows.Forms.ToolBarButton tlBackplaneConfig;
    private System.Windows.Forms.ToolBarButton tlRemoteConfig;
    private System.Windows.Forms.ToolBarButton tlRUOffline;


        /// <summary>
        /// The serial port most recently opened by StartSearch or read by ShowSearchOption.
        /// StopSearch and the selection handlers close this port, so it has to match the port that
        /// was opened.
        /// </summary>
        private short port;
        public string assemName = string.Empty;
        public string assemVer = string.Empty;
        /// <summary>
        /// Holds LANNOTRA.CIO objects in the same order as the rows of lstV. The selection handlers
        /// cast entries back by the selected row index.
        /// </summary>
        private System.Collections.ArrayList IOList = new System.Collections.ArrayList();

        /// <summary>
        /// While false, OnExceptionMessage drops messages. It is cleared around child forms and DLL
        /// UIs, and set again by OnFormActivated and frmMain_Activated.
        /// </summary>
        private bool activated = false;
        /// <summary>
        /// Set by StartSearch and cleared by StopSearch. The search callbacks ignore every event
        /// while it is false, so late events after a stop add no rows.
        /// </summary>
        private bool searchFlag = false;
        /// <summary>
        /// Cursor captured when the form is built. It is put back after a module UI loads or fails,
        /// replacing the wait cursor.
        /// </summary>
        private Cursor current = Cursor.Current;
        private static string VerStr = string.Empty;

        #region Constructure

        /// <summary>
        /// Reads the assembly name and version before InitializeComponent. LANNOTRA.Utility.Init
        /// runs before the handlers are attached, so the shared options such as sOption are set up
        /// before any search or activation event can reach this form.
        /// </summary>
        public frmMain()
        {
            //
            // Required for Windows Form Designer support
            //

            AssemblyName _assemName = Assembly.GetExecutingAssembly().GetName();
            // Stored in a public field so other code can read the running assembly's name.
            assemName = _assemName.Name;
            assemVer = _assemName.Version.ToString();

            InitializeComponent();

    

            LANNOTRA.Utility.Init();
            VerStr = "DCON Utility Pro CE V "+ this.assemVer;
            // Five static EventCenter events are wired here: search progress, found module,
            // address change, exceptions and child-form activation. They carry the search results
            // and UI state back into this form.
            LANNOTRA.EventCenter.SearchingEvent += new LANNOTRA.EventCenter.SearchingProgressHandler(OnSearchChangeEvent);
            LANNOTRA.EventCenter.FindIOEvent += new LANNOTRA.EventCenter.IOFoundEventHandler(OnSearchEvent);
            LANNOTRA.EventCenter.updateAddressEvent +=new LANNOTRA.EventCenter.ChangeAddressHandler(OnUpdateAddress);
            LANNOTRA.EventCenter.ExceptionEvent += new LANNOTRA.EventCenter.ExceptionHandler(OnExceptionMessage);
            LANNOTRA.EventCenter.FormActivatedEvent += new LANNOTRA.EventCenter.FormActivatedHandler(OnFormActivated);
        }

        #endregion Constructure

        /// <summary>
        /// Disposes the designer container, then lets the base Form release the controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if ( disposing && components != null )
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// The nine icons are added in the same order as the toolbar ImageIndex values 0 to 8, so
        /// inserting an icon shifts every button's picture. Each button's Tag string is the key
        /// searchBar_ButtonClick switches on. The defaults set here are replaced when the form
        /// runs: the progress bar's maximum of 255 and value of 50, and the address texts "0" and
        /// "255". ShowSearchOption and the search handlers overwrite them.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmMain));
            this.imgList = new System.Windows.Forms.ImageList();
            this.lstV = new System.Windows.Forms.ListView();
            this.clmModule = new System.Windows.Forms.ColumnHeader();
            this.clmAddress = new System.Windows.Forms.ColumnHeader();
            this.clmBaudrate = new System.Windows.Forms.ColumnHeader();
            this.clmChecksum = new System.Windows.Forms.ColumnHeader();
            this.clmFormat = new System.Windows.Forms.ColumnHeader();
            this.clmStatus = new System.Windows.Forms.ColumnHeader();
            this.clmDescr = new System.Windows.Forms.ColumnHeader();
            this.searchBar = new System.Windows.Forms.ToolBar();
            this.tlComport = new System.Windows.Forms.ToolBarButton();
            this.tlStartSearch = new System.Windows.Forms.ToolBarButton();
            this.tlStopSearch = new System.Windows.Forms.ToolBarButton();
            this.tlTool = new System.Windows.Forms.ToolBarButton();
            this.tlRemoteConfig = new System.Windows.Forms.ToolBarButton();
            this.tlBackplaneConfig = new System.Windows.Forms.ToolBarButton();
            this.tlRUOffline = new System.Windows.Forms.ToolBarButton();
            this.tlLogger = new System.Windows.Forms.ToolBarButton();
            this.tlAbout = new System.Windows.Forms.ToolBarButton();
            this.pBar = new System.Windows.Forms.ProgressBar();
            this.txtEnd = new System.Windows.Forms.TextBox();
            this.lbEnd = new System.Windows.Forms.Label();
            this.txtStart = new System.Windows.Forms.TextBox();
            this.lbStart = new System.Windows.Forms.Label();
            this.timer1 = new System.Windows.Forms.Timer();
            this.statusBar = new System.Windows.Forms.StatusBar();
            this.SuspendLayout();
            // 
            // imgList
            // 
            this.imgList.ImageSize = new System.Drawing.Size(48, 48);
            this.imgList.Images.Clear();
            this.imgList.Images.Add(((System.Drawing.Icon)(resources.GetObject("resource"))));
            this.imgList.Images.Add(((System.Drawing.Icon)(resources.GetObject("resource1"))));
            this.imgList.Images.Add(((System.Drawing.Icon)(resources.GetObject("resource2"))));
            this.imgList.Images.Add(((System.Drawing.Icon)(resources.GetObject("resource3"))));
            this.imgList.Images.Add(((System.Drawing.Icon)(resources.GetObject("resource4"))));
            this.imgList.Images.Add(((System.Drawing.Icon)(resources.GetObject("resource5"))));
            this.imgList.Images.Add(((System.Drawing.Icon)(resources.GetObject("resource6"))));
            this.imgList.Images.Add(((System.Drawing.Icon)(resources.GetObject("resource7"))));
            this.imgList.Images.Add(((System.Drawing.Icon)(resources.GetObject("resource8"))));
            // 
            // lstV
            // 
            this.lstV.Columns.Add(this.clmModule);
            this.lstV.Columns.Add(this.clmAddress);
            this.lstV.Columns.Add(this.clmBaudrate);
            this.lstV.Columns.Add(this.clmChecksum);
            this.lstV.Columns.Add(this.clmFormat);
            this.lstV.Columns.Add(this.clmStatus);
            this.lstV.Columns.Add(this.clmDescr);
            this.lstV.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.lstV.Location = new System.Drawing.Point(3, 88);
            this.lstV.Name = "lstV";
            this.lstV.Size = new System.Drawing.Size(622, 282);
            this.lstV.TabIndex = 23;
            this.lstV.View = System.Windows.Forms.View.Details;
            this.lstV.ItemActivate += new System.EventHandler(this.lstV_ItemActivate);
            this.lstV.SelectedIndexChanged += new System.EventHandler(this.lstV_SelectedIndexChanged);
            // 
            // clmModule
            // 
            this.clmModule.Text = "ID";
            this.clmModule.Width = 62;
            // 
            // clmAddress
            // 
            this.clmAddress.Text = "Address";
            this.clmAddress.Width = 65;
            // 
            // clmBaudrate
            // 
            this.clmBaudrate.Text = "Baud Rate";
            this.clmBaudrate.Width = 85;
            // 
            // clmChecksum
            // 
            this.clmChecksum.Text = "Checksum";
            this.clmChecksum.Width = 83;
            // 
            // clmFormat
            // 
            this.clmFormat.Text = "Format";
            this.clmFormat.Width = 62;
            // 
            // clmStatus
            // 
            this.clmStatus.Text = "Status";
            this.clmStatus.Width = 60;
            // 
            // clmDescr
            // 
            this.clmDescr.Text = "Description";
            this.clmDescr.Width = 230;
            // 
            // searchBar
            // 
            this.searchBar.Buttons.Add(this.tlComport);
            this.searchBar.Buttons.Add(this.tlStartSearch);
            this.searchBar.Buttons.Add(this.tlStopSearch);
            this.searchBar.Buttons.Add(this.tlTool);
            this.searchBar.Buttons.Add(this.tlRemoteConfig);
            this.searchBar.Buttons.Add(this.tlBackplaneConfig);
            this.searchBar.Buttons.Add(this.tlRUOffline);
            this.searchBar.Buttons.Add(this.tlLogger);
            this.searchBar.Buttons.Add(this.tlAbout);
            this.searchBar.ImageList = this.imgList;
            this.searchBar.Name = "searchBar";
            this.searchBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.searchBar_ButtonClick);
            // 
            // tlComport
            // 
            this.tlComport.ImageIndex = 0;
            this.tlComport.Tag = "comport";
            this.tlComport.ToolTipText = "COM Port";
            // 
            // tlStartSearch
            // 
            this.tlStartSearch.ImageIndex = 1;
            this.tlStartSearch.Tag = "startsearch";
            this.tlStartSearch.ToolTipText = "Start Search";
            // 
            // tlStopSearch
            // 
            this.tlStopSearch.ImageIndex = 2;
            this.tlStopSearch.Tag = "stopsearch";
            this.tlStopSearch.ToolTipText = "Stop Search";
            // 
            // tlTool
            // 
            this.tlTool.ImageIndex = 3;
            this.tlTool.Tag = "terminal";
            this.tlTool.ToolTipText = "Command Line";
            // 
            // tlRemoteConfig
            // 
            this.tlRemoteConfig.ImageIndex = 4;
            this.tlRemoteConfig.Tag = "remoteconfig";
            this.tlRemoteConfig.ToolTipText = "Remote I/O quick contiguration";
            // 
            // tlBackplaneConfig
            // 
            this.tlBackplaneConfig.ImageIndex = 5;
            this.tlBackplaneConfig.Tag = "backplaneconfig";
            this.tlBackplaneConfig.ToolTipText = "CE/WES Backup/Restore backplane 87K I/O configurations";
            // 
            // tlRUOffline
            // 
            this.tlRUOffline.ImageIndex = 6;
            this.tlRUOffline.Tag = "ru_offline";
            this.tlRUOffline.ToolTipText = "Offline Configuration for 87PN";
            // 
            // tlLogger
            // 
            this.tlLogger.ImageIndex = 7;
            this.tlLogger.Tag = "logger";
            this.tlLogger.ToolTipText = "Data Logger";
            // 
            // tlAbout
            // 
            this.tlAbout.ImageIndex = 8;
            this.tlAbout.Tag = "about";
            this.tlAbout.ToolTipText = "About";
            // 
            // pBar
            // 
            this.pBar.Location = new System.Drawing.Point(1, 376);
            this.pBar.Maximum = 255;
            this.pBar.Name = "pBar";
            this.pBar.Size = new System.Drawing.Size(624, 13);
            this.pBar.Value = 50;
            // 
            // txtEnd
            // 
            this.txtEnd.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.txtEnd.Location = new System.Drawing.Point(302, 60);
            this.txtEnd.Name = "txtEnd";
            this.txtEnd.Size = new System.Drawing.Size(56, 26);
            this.txtEnd.TabIndex = 62;
            this.txtEnd.Text = "255";
            // 
            // lbEnd
            // 
            this.lbEnd.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.lbEnd.Location = new System.Drawing.Point(186, 63);
            this.lbEnd.Name = "lbEnd";
            this.lbEnd.Size = new System.Drawing.Size(100, 16);
            this.lbEnd.Text = "End Address";
            // 
            // txtStart
            // 
            this.txtStart.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.txtStart.Location = new System.Drawing.Point(133, 59);
            this.txtStart.Name = "txtStart";
            this.txtStart.Size = new System.Drawing.Size(47, 26);
            this.txtStart.TabIndex = 61;
            this.txtStart.Text = "0";
            // 
            // lbStart
            // 
            this.lbStart.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.lbStart.Location = new System.Drawing.Point(3, 62);
            this.lbStart.Name = "lbStart";
            this.lbStart.Size = new System.Drawing.Size(109, 16);
            this.lbStart.Text = "Start Address";
            // 
            // statusBar
            // 
            this.statusBar.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.statusBar.Location = new System.Drawing.Point(0, 392);
            this.statusBar.Name = "statusBar";
            this.statusBar.Size = new System.Drawing.Size(628, 27);
            // 
            // frmMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(628, 419);
            this.Controls.Add(this.statusBar);
            this.Controls.Add(this.txtEnd);
            this.Controls.Add(this.lbEnd);
            this.Controls.Add(this.txtStart);
            this.Controls.Add(this.lbStart);
            this.Controls.Add(this.pBar);
            this.Controls.Add(this.searchBar);
            this.Controls.Add(this.lstV);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmMain";
            this.Text = "Form1";
            this.Load += new System.EventHandler(this.frmMain_Load);
            this.Activated += new System.EventHandler(this.frmMain_Activated);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.frmMain_Closing);
            this.ResumeLayout(false);

        }

        #endregion

        #region Event

        /// <summary>
        /// Target of EventCenter.Raise calls in this form. The first argument is shown as the
        /// message body and the second as the caption.
        /// </summary>
        private void OnExceptionMessage(string exceptionSource, string msg)
        {
            // Suppressed while activated is false, which is while a child form or DLL UI has
            // control.
            if ( activated )
            {
                System.Windows.Forms.MessageBox.Show(exceptionSource, msg);
            }
        }

        /// <summary>
        /// Raised through EventCenter with a window handle that is handed to Platform.MiniMize. It
        /// marks this form active again, reloads the address range, restores the saved cursor and
        /// clears the "Wait for loading" status.
        /// </summary>
        private void OnFormActivated(string id, IntPtr handle)
        {                     
            activated = true;    
            ShowSearchOption();            
            Cursor.Current = current;            
            statusBar.Text = "";
            LANNOTRA.Platform.MiniMize(handle);
            // Pumps pending messages so the restored title, text boxes and status bar repaint
            // straight away.
            System.Windows.Forms.Application.DoEvents();
        }

        /// <summary>
        /// Shows the new address both in decimal and as two hex digits. For example, aa = 10 gives
        /// "10[0Ah]". SubItems[1] is the Address column, and the row used is the one stored in
        /// configIndex.
        /// </summary>
        private void OnUpdateAddress(byte aa)
        {
            lstV.Items[configIndex].SubItems[1].Text = aa.ToString() + String.Format("[{0:X2}h]", aa);
        }

        

        /// <summary>
        /// Status and progress for each probe during a search. Slot probes use a scale of 8 and
        /// address probes a scale of 256. The value is position + 1, so slot 3 shows 4 of 8.
        /// </summary>
        private void OnSearchChangeEvent(LANNOTRA.CIO io)
        {
            // The parity label follows the first sOption flag found true, checked in the order
            // N81, N82, Even, Odd. It indexes parityS as 0, 1, 2 and 3. If no flag is set, it
            // stays at index 0.
            if ( searchFlag )
            {
                int Parity = 0;
                if ( LANNOTRA.Utility.sOption.useN81 )
                {
                    Parity = 0;//N81
                }
                else if ( LANNOTRA.Utility.sOption.useN82 )
                {
                    Parity = 1;//N82
                }
                else if ( LANNOTRA.Utility.sOption.useEven )
                {
                    Parity = 2;//E81
                }
                else if ( LANNOTRA.Utility.sOption.useOdd )
                {
                    Parity = 3;//O81
                }

                string str = "COM:"+LANNOTRA.Utility.sOption.portNumber.ToString() + "[" + LANNOTRA.Var.parityS[Parity] + "]";

                // A slotLocate of 0 or more means a backplane slot probe. A negative value means a
                // serial address probe, which uses netAddress instead.
                if ( io.slotLocate >= 0 )
                {
                    // Maximum is set before Value so the new value never exceeds the bar's range.
                    // For example, address 255 gives 256, which fits the maximum of 256.
                    pBar.Maximum = 8;
                    str += " || Slot:" + io.slotLocate.ToString() + String.Format("[{0:X2}h]", io.slotLocate);
                    pBar.Value = io.slotLocate + 1;
                }
                else
                {
                    pBar.Maximum = 256;
                    pBar.Value = io.netAddress + 1;
                    str += " || Address:" + io.netAddress.ToString() + String.Format("[{0:X2}h]", io.netAddress);
                }
                // useBaudrate and useChecksum are indexes into the LANNOTRA.Var lookup tables, not
                // the raw settings.
                str += " || Baud Rate:" + LANNOTRA.Var.BaudRateSelection[io.useBaudrate].ToString();
                str += " || Checksum:" + LANNOTRA.Var.checksumStr[io.useChecksum];

                statusBar.Text = str;
                // Lets the status bar repaint, and lets queued clicks such as Stop Search run,
                // before control goes back to the code that raised the event.
                System.Windows.Forms.Application.DoEvents();
            }
        }

        /// <summary>
        /// Adds one row for a found module and appends its CIO to IOList last, so the row and the
        /// list entry share index idx. The sub-items must be added in column order: Address, Baud
        /// Rate, Checksum, Format, Status, Description.
        /// </summary>
        private void OnSearchEvent(LANNOTRA.CIO io)
        {
            if ( searchFlag )
            {
                // The count taken before the Add is the index the new row will have.
                int idx = lstV.Items.Count;

                System.Windows.Forms.ListViewItem _lstVItem = new System.Windows.Forms.ListViewItem();
                _lstVItem.Text = io.module.ID;
                lstV.Items.Add(_lstVItem);

                System.Windows.Forms.ListViewItem.ListViewSubItem _subItem0 = new System.Windows.Forms.ListViewItem.ListViewSubItem();
                // Backplane modules show "Slot" plus the number. Serial modules show the address
                // in decimal and hex, for example 32 as "32[20h]".
                if ( io.slotLocate != -1 )
                {
                    _subItem0.Text = string.Format("Slot{0}", io.slotLocate);
                }
                else
                {
                    _subItem0.Text = string.Format("{0}[{1:X}h]", io.netAddress, io.netAddress);
                }
                lstV.Items[idx].SubItems.Add(_subItem0);

                //Setting of communication.
                if ( io.module.moduleType == LANNOTRA.MODULE_TYPE.BASIC_IO )
                {
                    // Basic I/O rows show "-" in the Baud Rate, Checksum and Format columns,
                    // because no serial settings are used for them.
                    System.Windows.Forms.ListViewItem.ListViewSubItem _subItem1 = new System.Windows.Forms.ListViewItem.ListViewSubItem();
                    _subItem1.Text = "-";
                    lstV.Items[idx].SubItems.Add(_subItem1);

                    System.Windows.Forms.ListViewItem.ListViewSubItem _subItem2 = new System.Windows.Forms.ListViewItem.ListViewSubItem();
                    _subItem1.Text = _subItem2.Text = "-";
                    lstV.Items[idx].SubItems.Add(_subItem2);

                    System.Windows.Forms.ListViewItem.ListViewSubItem _subItem3 = new System.Windows.Forms.ListViewItem.ListViewSubItem();
                    _subItem1.Text = _subItem3.Text = "-";
                    lstV.Items[idx].SubItems.Add(_subItem3);
                }
                else
                {
                    System.Windows.Forms.ListViewItem.ListViewSubItem _subItem1 = new System.Windows.Forms.ListViewItem.ListViewSubItem();
                    _subItem1.Text = LANNOTRA.Var.BaudRateSelection[io.useBaudrate].ToString();
                    lstV.Items[idx].SubItems.Add(_subItem1);

                    System.Windows.Forms.ListViewItem.ListViewSubItem _subItem2 = new System.Windows.Forms.ListViewItem.ListViewSubItem();
                    _subItem2.Text = LANNOTRA.Var.checksumStr[io.useChecksum];

                    lstV.Items[idx].SubItems.Add(_subItem2);

                    System.Windows.Forms.ListViewItem.ListViewSubItem _subItem3 = new System.Windows.Forms.ListViewItem.ListViewSubItem();
                    // io.useParity does not map to the parityS index one to one. Parity 0 gives
                    // index 0 with one stop bit, or index 1 with any other stop bit count. Parity
                    // 1 gives index 3 and parity 2 gives index 2. For example, useParity 1 shows
                    // the O81 entry.
                    if ( io.useParity == 0 )
                    {
                        if ( io.useStopBit == 1 )
                        {
                            _subItem3.Text = LANNOTRA.Var.parityS[0]; //N81
                            lstV.Items[idx].SubItems.Add(_subItem3);
                        }
                        else
                        {
                            _subItem3.Text = LANNOTRA.Var.parityS[1]; //N82
                            lstV.Items[idx].SubItems.Add(_subItem3);
                        }
                    }
                    else if ( io.useParity == 1 )
                    {
                        _subItem3.Text = LANNOTRA.Var.parityS[3]; //O81	
                        lstV.Items[idx].SubItems.Add(_subItem3);
                    }
                    else if ( io.useParity == 2 )
                    {
                        _subItem3.Text = LANNOTRA.Var.parityS[2]; //E81	
                        lstV.Items[idx].SubItems.Add(_subItem3);
                    }

                }

                // The Status column is always left blank when the row is added.
                System.Windows.Forms.ListViewItem.ListViewSubItem _subItem4 = new System.Windows.Forms.ListViewItem.ListViewSubItem();
                _subItem4.Text = "";
                lstV.Items[idx].SubItems.Add(_subItem4);

                System.Windows.Forms.ListViewItem.ListViewSubItem _subItem5 = new System.Windows.Forms.ListViewItem.ListViewSubItem();
                // IDs starting with "80" or "81" get a fixed "[8KIO]" prefix. Other IDs get their
                // protocol name from protocolStr, indexed by useProtocol. The ID needs at least
                // two characters for Substring(0, 2).
                if ( io.module.ID.Substring(0, 2) == "80" || io.module.ID.Substring(0, 2) == "81" ) //8K I/O
                {
                    _subItem5.Text = "[8KIO]" + io.module.ioDescr;
                }
                else
                {
                    _subItem5.Text = "[" + LANNOTRA.Var.protocolStr[(int)io.useProtocol] + "]" + io.module.ioDescr;
                }
                lstV.Items[idx].SubItems.Add(_subItem5);

                // Appended after the row so the two lists stay the same length and line up by
                // index.
                IOList.Add(io);

                System.Windows.Forms.Application.DoEvents();
            }
        }



        #endregion Event

        #region Main Functions

        /// <summary>
        /// Loads the Logger type from UI_Logger.dll under the application's system\ioLib folder.
        /// activated is false during the load, so exceptions raised inside that UI show no message
        /// box here.
        /// </summary>
        private void showLogger()
        {
            activated = false;

            try
            {
                LANNOTRA.Utility.LoadDLL(LANNOTRA.Platform.GetAppPath() + @"\system\ioLib\UI_Logger.dll", "LANNOTRA", "Logger");
            }
            catch ( System.Exception ex )
            {
                // Control is back here, so the failure is shown.
                activated = true;
                LANNOTRA.EventCenter.Raise(ex.Message, "Can not load Logger.dll");
            }

            activated = true;
        }

        /// <summary>
        /// The dialog is modal and disposed once it closes. activated is not cleared, so exceptions
        /// raised while it is open are still shown. frmMain_Activated reloads the address boxes
        /// from sOption when this form becomes active again.
        /// </summary>
        private void showCOMOption()
        {
            try
            {
                ComportOption _comOption = new ComportOption();
                _comOption.ShowDialog();
                _comOption.Dispose();
            }
            catch ( System.Exception ex )
            {
                LANNOTRA.EventCenter.Raise(ex.Message, "Open Comport search option form exception");
            }
        }

        /// <summary>
        /// The terminal form is modal, so activated stays false until it closes and is disposed.
        /// </summary>
        private void showTool()
        {
            activated = false;
            frmTerminal _frmTerm = new frmTerminal();
            _frmTerm.ShowDialog();
            _frmTerm.Dispose();
            activated = true;
        }


        /// <summary>
        /// Builds four lines of tab-separated text from the GetVersion methods of Platform,
        /// IOModule, IOAPI and Utility, and shows them in one message box.
        /// </summary>
        private void showAbout()
        {
            string sMsg = string.Empty;
            sMsg += "PlatForm.dll Version :\t" + LANNOTRA.Platform.GetVersion() + "\n";
            sMsg += "IOModule.dll Version :\t" + LANNOTRA.IOModule.GetVersion() + "\n";
            sMsg += "CommIO.dll Version :\t" + LANNOTRA.IOAPI.GetVersion() + "\n";
            sMsg += "Utility.dll Version :\t" + LANNOTRA.Utility.GetVersion();

            System.Windows.Forms.MessageBox.Show(sMsg, "Related DLL Version");
        }

        /// <summary>
        /// Same pattern as showLogger, using the Auto_Config type in UI_AutoConfig.dll.
        /// </summary>
        private void ShowAutoConfig()
        {
            activated = false;
            try
            {
                LANNOTRA.Utility.LoadDLL(LANNOTRA.Platform.GetAppPath() + @"\system\ioLib\UI_AutoConfig.dll", "LANNOTRA", "Auto_Config");
            }
            catch ( System.Exception ex )
            {
                // Control is back here, so the failure is shown.
                activated = true;
                LANNOTRA.EventCenter.Raise(ex.Message, "Can not load UI_AutoConfig.dll");
            }
            activated = true;
        }

        #endregion Main Functions

        /// <summary>
        /// StopSearch runs for every button, Start Search included. So any toolbar action first
        /// closes the search port and ends any running search before doing its own work.
        /// </summary>
        private void searchBar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
        {
            StopSearch();

            // Tags are the strings set in InitializeComponent. A Tag that no case matches does
            // nothing beyond the StopSearch above.
            switch ( e.Button.Tag.ToString() )
            {
                case "comport":
                    showCOMOption();
                    break;

                case "startsearch":
                    try
                    {
                        StartSearch();
                    }
                    catch ( System.FormatException ex )
                    {
                        // An address box that is empty or not a number stops the search before it
                        // starts.
                        LANNOTRA.EventCenter.Raise(ex.Message, "Address Format Error");
                    }
                    break;
                case "stopsearch":
                    StopSearch();
                    break;
                case "terminal":
                    showTool();
                    break;
                case "remoteconfig":
                    ShowRemoteConfig();
                    break;
                case "backplaneconfig":
                    ShowAutoConfig();
                    break;
                case "ru_offline":
                    ShowOffline();
                    break;                  
                case "logger":
                    showLogger();
                    break;
                case "about":
                    showAbout();
                    break;
            }
        }

        /// <summary>
        /// Shows the LANNOTRA.frm87Pn dialog modally, with exception boxes suppressed until it
        /// closes.
        /// </summary>
        void ShowOffline()
        {
            //R_U offline configuration for 87PN
            activated = false;
            LANNOTRA.frm87Pn _frmOffline = new LANNOTRA.frm87Pn();
            _frmOffline.ShowDialog();
            _frmOffline.Dispose();
            activated = true;
        }

        #region Searching

        /// <summary>
        /// Clearing searchFlag makes the search callbacks ignore any later events. The port closed
        /// is the last one stored in the port field.
        /// </summary>
        private void StopSearch()
        {
            pBar.Value = 0;
            searchFlag = false;
            LANNOTRA.Utility.CloseCom(port);
        }

        /// <summary>
        /// Chooses a backplane or serial search from OSPlatform and sOption.portNumber. The
        /// backplane port number is 0 on platforms 1 and 5, and 1 on platforms 2 to 4. Any other
        /// platform always searches by serial port.
        /// </summary>
        void StartSearch()
        {
            #region Platform Checking

            // Set before the search calls so the progress and found-module events they raise are
            // accepted.
            searchFlag = true;

            if ( LANNOTRA.Utility.OSPlatform == 1 ) //8000E
            {
                // A backplane search uses no address range and opens no port. It clears both lists
                // before SearchBackPlane so new rows start at index 0.
                if ( LANNOTRA.Utility.sOption.portNumber == 0 ) //Backplane
                {
                    IOList.Clear();
                    ClearLstV();
                    LANNOTRA.Utility.SearchBackPlane();
                }
                else
                {
                    // The addresses are parsed before anything is cleared. If a box holds text
                    // that is not a number, FormatException leaves the current results and saved
                    // options unchanged.
                    LANNOTRA.Utility.sOption.startAddress = System.Convert.ToInt16(txtStart.Text);
                    LANNOTRA.Utility.sOption.endAddress = System.Convert.ToInt16(txtEnd.Text);

                    LANNOTRA.Document.SaveSearchOption();

                    // Stored so StopSearch and the list handlers later close this same port.
                    port = LANNOTRA.Utility.sOption.portNumber;

                    IOList.Clear();
                    ClearLstV();

                    // OpenCom must come before SearchComport, because the search talks over the
                    // opened port.
                    LANNOTRA.Utility.OpenCom(port);
                    LANNOTRA.Utility.SearchComport();
                }
            }
            else if ( LANNOTRA.Utility.OSPlatform == 2 ) //7188XA
            {
                if ( LANNOTRA.Utility.sOption.portNumber == 1 ) //Backplane
                {
                    IOList.Clear();
                    ClearLstV();
                    LANNOTRA.Utility.SearchBackPlane();
                }
                else
                {
                    LANNOTRA.Utility.sOption.startAddress = System.Convert.ToInt16(txtStart.Text);
                    LANNOTRA.Utility.sOption.endAddress = System.Convert.ToInt16(txtEnd.Text);

                    LANNOTRA.Document.SaveSearchOption();

                    port = LANNOTRA.Utility.sOption.portNumber;

                    IOList.Clear();
                    ClearLstV();

                    LANNOTRA.Utility.OpenCom(port);
                    LANNOTRA.Utility.SearchComport();
                }
            }
            else if ( LANNOTRA.Utility.OSPlatform == 3 ) //7188XW
            {
                if ( LANNOTRA.Utility.sOption.portNumber == 1 ) //Backplane
                {
                    IOList.Clear();
                    ClearLstV();
                    LANNOTRA.Utility.SearchBackPlane();
                }
                else
                {
                    LANNOTRA.Utility.sOption.startAddress = System.Convert.ToInt16(txtStart.Text);
                    LANNOTRA.Utility.sOption.endAddress = System.Convert.ToInt16(txtEnd.Text);

                    LANNOTRA.Document.SaveSearchOption();

                    port = LANNOTRA.Utility.sOption.portNumber;

                    IOList.Clear();
                    ClearLstV();

                    LANNOTRA.Utility.OpenCom(port);
                    LANNOTRA.Utility.SearchComport();
                }
            }
            else if ( LANNOTRA.Utility.OSPlatform == 4 ) //Linux 8000
            {
                if ( LANNOTRA.Utility.sOption.portNumber == 1 ) //Backplane
                {
                    IOList.Clear();
                    ClearLstV();
                    LANNOTRA.Utility.SearchBackPlane();
                }
                else
                {
                    LANNOTRA.Utility.sOption.startAddress = System.Convert.ToInt16(txtStart.Text);
                    LANNOTRA.Utility.sOption.endAddress = System.Convert.ToInt16(txtEnd.Text);

                    LANNOTRA.Document.SaveSearchOption();

                    port = LANNOTRA.Utility.sOption.portNumber;

                    IOList.Clear();
                    ClearLstV();

                    LANNOTRA.Utility.OpenCom(port);
                    LANNOTRA.Utility.SearchComport();
                }
            }
            else if ( LANNOTRA.Utility.OSPlatform == 5 ) //WinCE x86
            {
                if ( LANNOTRA.Utility.sOption.portNumber == 0 ) //Pac VxComm Backplane
                {
                    IOList.Clear();
                    ClearLstV();

                    // PacName picks the search routine. If it contains neither marker, the lists
                    // are cleared and no search starts.
                    if ( LANNOTRA.Utility.PacName.IndexOf("WP5231") >= 0 ) //XV Board
                    {
                        LANNOTRA.Utility.SearchXVBoard();
                    }
                    else if ( LANNOTRA.Utility.PacName.IndexOf("WP9000") >= 0 ) //Other Pac VxComm backplane
                    {
                        LANNOTRA.Utility.SearchBackPlane();
                    }
                    
                }
                else
                {
                    LANNOTRA.Utility.sOption.startAddress = System.Convert.ToInt16(txtStart.Text);
                    LANNOTRA.Utility.sOption.endAddress = System.Convert.ToInt16(txtEnd.Text);

                    LANNOTRA.Document.SaveSearchOption();

                    port = LANNOTRA.Utility.sOption.portNumber;

                    IOList.Clear();
                    ClearLstV();

                    LANNOTRA.Utility.OpenCom(port);
                    LANNOTRA.Utility.SearchComport();
                }
            }
            else
            {
                LANNOTRA.Utility.sOption.startAddress = System.Convert.ToInt16(txtStart.Text);
                LANNOTRA.Utility.sOption.endAddress = System.Convert.ToInt16(txtEnd.Text);

                LANNOTRA.Document.SaveSearchOption();

                port = LANNOTRA.Utility.sOption.portNumber;

                IOList.Clear();
                ClearLstV();

                LANNOTRA.Utility.OpenCom(port);
                LANNOTRA.Utility.SearchComport();
            }

            // Runs once the search call returns, resetting the bar whether or not modules were
            // found.
            pBar.Value = 0;

            #endregion Platform Checking

        }

        private void ClearLstV()
        {
            lstV.Items.Clear();
        }

        #endregion Searching

        /// <summary>
        /// Opens the configuration UI of the selected row's module. The search port is closed first
        /// so the module can be reached on its own port. Modules other than basic I/O get their own
        /// UART opened with the CIO's baud, data bit, parity and stop bit settings, and it is
        /// closed again after LoadIO returns. Basic I/O modules load their DLL without opening a
        /// UART. The DLL path is the application path plus \system\ioLib\, the moduleDLL name and
        /// ".dll". For example, moduleDLL "X" loads system\ioLib\X.dll.
        /// </summary>
        private void lstV_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            ListView lv = (ListView)sender;

            ListView.SelectedIndexCollection sIndex = lv.SelectedIndices;

            if ( sIndex.Count != 0 )
            {
                pBar.Value = 0;

                LANNOTRA.Utility.CloseCom(port);//close com port

                int index = sIndex[0];
                // Recorded before any check so OnUpdateAddress updates this row if the loaded UI
                // changes the module's address.
                configIndex = index;

                // The bounds check guards against a row with no matching IOList entry.
                if ( index >= 0 && index < IOList.Count )
                {

                    LANNOTRA.CIO io = (LANNOTRA.CIO)IOList[index];

                    // Module IDs containing "87P" open only when their autoConfig is true.
                    // Otherwise the user gets a notice and nothing is loaded.
                    if ( io.module.ID.IndexOf("87P") >= 0 )
                    {
                        if ( io.module.autoConfig == false )
                        {
                            System.Windows.Forms.MessageBox.Show(io.module.ID + " is Auto Config. Disable !Please Enable Auto Config. first.", "Notication");
                            return;
                        }
                    }

                    statusBar.Text = "Wait for loading " + io.module.ID + " ....";
                    Cursor.Current = Cursors.WaitCursor;
                    // The wait cursor and status text stay up until the catch below, or
                    // OnFormActivated, restores the saved cursor.
                    System.Windows.Forms.Cursor.Show();
                    System.Windows.Forms.Application.DoEvents();

                    try
                    {
                        if ( io.module.moduleType != LANNOTRA.MODULE_TYPE.BASIC_IO )
                        {
                            LANNOTRA.IOAPI.uart_Open(io.usePort, LANNOTRA.Var.BaudRateSelection[io.useBaudrate], (byte)io.useDataBit, (byte)io.useParity, (byte)io.useStopBit);
                        }
                        else
                        {
                            //basic I/O

                            if ( io.module.moduleDLL == "0" || io.module.moduleDLL == "" || io.module.moduleDLL == null )
                            {
                                System.Windows.Forms.MessageBox.Show("Does not support " + io.module.ID + " Configuration function", "Notication");
                            }
                            else
                            {
                                LANNOTRA.Utility.LoadIO(LANNOTRA.Platform.GetAppPath() + @"\system\ioLib\" + io.module.moduleDLL + ".dll", io, false);
                            }

                            return;
                        }

                        // Switches to the slot only for modules found on a local slot. Modules
                        // flagged remote8K or ru87K skip this even when slotLocate is 0 or more.
                        if ( io.slotLocate >= 0 && !io.module.remote8K && !io.module.ru87K ) //87k module
                        {
                            LANNOTRA.Platform.ChangeToSlot((byte)io.slotLocate);
                        }

                        // A moduleDLL of "0", empty or null means the module has no configuration
                        // UI. The UART opened above is closed before returning.
                        if ( io.module.moduleDLL == "0" || io.module.moduleDLL == "" || io.module.moduleDLL == null )
                        {
                            System.Windows.Forms.MessageBox.Show("Does not support " + io.module.ID + " Configuration function", "Notication");
                            LANNOTRA.IOAPI.uart_Close(io.usePort);
                            return;
                        }

                        LANNOTRA.Utility.LoadIO(LANNOTRA.Platform.GetAppPath() + @"\system\ioLib\" + io.module.moduleDLL + ".dll", io, false);

                        LANNOTRA.IOAPI.uart_Close(io.usePort);

                    }
                    catch ( System.Exception ex )
                    {
                        // On failure the saved cursor is restored and the search port closed. The
                        // message then goes through EventCenter, so it shows only if activated is
                        // true.
                        Cursor.Current = current;
                        LANNOTRA.Utility.CloseCom(port);
                        LANNOTRA.EventCenter.Raise(ex.Message, "Load " + io.module.ID + " UI Failed ");
                    }

                }
            }
        }


        /// <summary>
        /// Does the same work as lstV_SelectedIndexChanged, except that it does not update
        /// configIndex. Address-change events after an activation therefore update the row recorded
        /// at the last selection change.
        /// </summary>
        private void lstV_ItemActivate(object sender, System.EventArgs e)
        {
            ListView lv = (ListView)sender;

            ListView.SelectedIndexCollection sIndex = lv.SelectedIndices;

            if ( sIndex.Count != 0 )
            {
                LANNOTRA.Utility.CloseCom(port);//close com port
                pBar.Value = 0;

                int index = sIndex[0];

                if ( index >= 0 && index < IOList.Count )
                {

                    LANNOTRA.CIO io = (LANNOTRA.CIO)IOList[index];

                    if ( io.module.ID.IndexOf("87P") >= 0 )
                    {
                        if ( io.module.autoConfig == false )
                        {
                            System.Windows.Forms.MessageBox.Show(io.module.ID + " is Auto Config. Disable !Please Enable Auto Config. first.", "Notication");
                            return;
                        }
                    }


                    statusBar.Text = "Wait for loading " + io.module.ID + " ....";
                    Cursor.Current = Cursors.WaitCursor;
                    System.Windows.Forms.Cursor.Show();
                    System.Windows.Forms.Application.DoEvents();

                    try
                    {
                        if ( io.module.moduleType != LANNOTRA.MODULE_TYPE.BASIC_IO )
                        {
                            LANNOTRA.IOAPI.uart_Open(io.usePort, LANNOTRA.Var.BaudRateSelection[io.useBaudrate], (byte)io.useDataBit, (byte)io.useParity, (byte)io.useStopBit);
                        }
                        else
                        {
                            //basic I/O

                            if ( io.module.moduleDLL == "0" || io.module.moduleDLL == "" || io.module.moduleDLL == null )
                            {
                                System.Windows.Forms.MessageBox.Show("Does not support " + io.module.ID + " Configuration function", "Notication");
                            }
                            else
                            {
                                LANNOTRA.Utility.LoadIO(LANNOTRA.Platform.GetAppPath() + @"\system\ioLib\" + io.module.moduleDLL + ".dll", io, false);
                            }

                            return;
                        }

                        if ( io.slotLocate >= 0 && !io.module.remote8K && !io.module.ru87K ) //87k module
                        {
                            LANNOTRA.Platform.ChangeToSlot((byte)io.slotLocate);
                        }

                        if ( io.module.moduleDLL == "0" || io.module.moduleDLL == "" || io.module.moduleDLL == null )
                        {
                            System.Windows.Forms.MessageBox.Show("Does not support " + io.module.ID + " Configuration function", "Notication");
                            LANNOTRA.IOAPI.uart_Close(io.usePort);
                            return;
                        }

                        LANNOTRA.Utility.LoadIO(LANNOTRA.Platform.GetAppPath() + @"\system\ioLib\" + io.module.moduleDLL + ".dll", io, false);

                        LANNOTRA.IOAPI.uart_Close(io.usePort);

                    }
                    catch ( System.Exception ex )
                    {
                        Cursor.Current = current;
                        LANNOTRA.Utility.CloseCom(port);
                        LANNOTRA.EventCenter.Raise(ex.Message, "Load " + io.module.ID + " UI Failed ");
                    }

                }
            }

        }
        
        /// <summary>
        /// All three platform branches give the same title, so the result does not depend on
        /// GetPlatForm. Errors go through EventCenter.Raise, which shows them only once activated
        /// is true.
        /// </summary>
        private void frmMain_Load(object sender, System.EventArgs e)
        {
            try
            {
                this.Text = VerStr;

                // Fills the address boxes from sOption before the form first shows, and also sets
                // port for serial searches.
                ShowSearchOption();
                pBar.Value = 0;

                if ( LANNOTRA.Platform.GetPlatForm() == (int)LANNOTRA.RUN_FROM.RUN_FROM_WINCE ) //wince emulator
                {
                    this.Text = VerStr;
                }
                else if ( (LANNOTRA.Platform.GetPlatForm() == (int)LANNOTRA.RUN_FROM.RUN_FROM_DOS)
                        || (LANNOTRA.Platform.GetPlatForm() == (int)LANNOTRA.RUN_FROM.RUN_FROM_XP)
                        || (LANNOTRA.Platform.GetPlatForm() == (int)LANNOTRA.RUN_FROM.RUN_FROM_LINUX)
                        || (LANNOTRA.Platform.GetPlatForm() == (int)LANNOTRA.RUN_FROM.RUN_FROM_WINCE_IP5231) ) //8000E
                {
                    this.Text = VerStr;
                }
                else //7188XA,7188XW
                {
                    this.Text = VerStr;
                }

            }
            catch ( System.Exception ex )
            {
                LANNOTRA.EventCenter.Raise(ex.Message, "Utility load search options");
            }
        }

        /// <summary>
        /// Fits the form to the primary screen. Height is the screen height minus the status bar
        /// height minus 10. The list's height is that value minus its top and minus 60, and the
        /// progress bar sits just above the status bar. For example, a 480-pixel screen, a 27-pixel
        /// status bar and a list top of 88 give a form height of 443 and a list height of 295.
        /// </summary>
        private void Init()
        {

            this.Height = Screen.PrimaryScreen.Bounds.Height - statusBar.Height - 10;
            this.Width = Screen.PrimaryScreen.Bounds.Width;
            this.Location = new Point(0, 0);

            lstV.Width = this.Width - 10;
            lstV.Height = this.Height - lstV.Top - 60;

            pBar.Width = lstV.Width;
            pBar.Top = statusBar.Top - pBar.Height;

        }

        /// <summary>
        /// Same pattern as showLogger, using the RemoteConfig type in UI_Remote.dll.
        /// </summary>
        private void ShowRemoteConfig()
        {
            activated = false;
            try
            {
                LANNOTRA.Utility.LoadDLL(LANNOTRA.Platform.GetAppPath() + @"\system\ioLib\UI_Remote.dll", "LANNOTRA", "RemoteConfig");
            }
            catch ( System.Exception ex )
            {
                // Control is back here, so the failure is shown.
                activated = true;
                LANNOTRA.EventCenter.Raise(ex.Message, "Can not load UI_Remote.dll");
            }
            activated = true;
        }

        /// <summary>
        /// Refills the address boxes from the shared options. For a backplane port it shows a slot
        /// range: 0 to GetSlotCount() on platforms 1 and 5, or 1 to GetSlotCount()+1 on platforms 2
        /// to 4. For example, 8 slots show "0" to "8" or "1" to "9". For a serial port it shows the
        /// saved start and end addresses and updates the port field. The backplane case leaves port
        /// unchanged.
        /// </summary>
        private void ShowSearchOption()
        {
            if ( LANNOTRA.Utility.OSPlatform == 1 ) //8000E
            {
                if ( LANNOTRA.Utility.sOption.portNumber == 0 ) //Backplane
                {
                    this.txtStart.Text = "0";
                    this.txtEnd.Text = LANNOTRA.Platform.GetSlotCount().ToString();
                }
                else
                {
                    this.txtStart.Text = LANNOTRA.Utility.sOption.startAddress.ToString();
                    this.txtEnd.Text = LANNOTRA.Utility.sOption.endAddress.ToString();
                    port = LANNOTRA.Utility.sOption.portNumber;
                }
            }
            else if ( LANNOTRA.Utility.OSPlatform == 2 ) //7188XA
            {
                if ( LANNOTRA.Utility.sOption.portNumber == 1 ) //Backplane
                {
                    this.txtStart.Text = "1";
                    this.txtEnd.Text = (LANNOTRA.Platform.GetSlotCount() + 1).ToString();
                }
                else
                {
                    this.txtStart.Text = LANNOTRA.Utility.sOption.startAddress.ToString();
                    this.txtEnd.Text = LANNOTRA.Utility.sOption.endAddress.ToString();
                    port = LANNOTRA.Utility.sOption.portNumber;
                }
            }
            else if ( LANNOTRA.Utility.OSPlatform == 3 ) //7188XW
            {
                if ( LANNOTRA.Utility.sOption.portNumber == 1 ) //Backplane
                {
                    this.txtStart.Text = "1";
                    this.txtEnd.Text = (LANNOTRA.Platform.GetSlotCount() + 1).ToString();
                }
                else
                {
                    this.txtStart.Text = LANNOTRA.Utility.sOption.startAddress.ToString();
                    this.txtEnd.Text = LANNOTRA.Utility.sOption.endAddress.ToString();
                    port = LANNOTRA.Utility.sOption.portNumber;
                }
            }
            else if ( LANNOTRA.Utility.OSPlatform == 4 ) //Linux 8000
            {
                if ( LANNOTRA.Utility.sOption.portNumber == 1 ) //Backplane
                {
                    this.txtStart.Text = "1";
                    this.txtEnd.Text = (LANNOTRA.Platform.GetSlotCount() + 1).ToString();
                }
                else
                {
                    this.txtStart.Text = LANNOTRA.Utility.sOption.startAddress.ToString();
                    this.txtEnd.Text = LANNOTRA.Utility.sOption.endAddress.ToString();
                    port = LANNOTRA.Utility.sOption.portNumber;
                }
            }
            else if ( LANNOTRA.Utility.OSPlatform == 5 ) //WinCE x86 XV Board
            {
                if ( LANNOTRA.Utility.sOption.portNumber == 0 )
                {
                    this.txtStart.Text = "0";
                    this.txtEnd.Text = LANNOTRA.Platform.GetSlotCount().ToString();
                }
                else
                {
                    this.txtStart.Text = LANNOTRA.Utility.sOption.startAddress.ToString();
                    this.txtEnd.Text = LANNOTRA.Utility.sOption.endAddress.ToString();
                    port = LANNOTRA.Utility.sOption.portNumber;
                }
            }
            else //7188
            {
                this.txtStart.Text = LANNOTRA.Utility.sOption.startAddress.ToString();
                this.txtEnd.Text = LANNOTRA.Utility.sOption.endAddress.ToString();
                port = LANNOTRA.Utility.sOption.portNumber;
            }
        }

        /// <summary>
        /// Runs each time the form becomes active, such as after a modal dialog closes. This picks
        /// up port or range changes made there, then allows exception boxes again.
        /// </summary>
        private void frmMain_Activated(object sender, System.EventArgs e)
        {
            ShowSearchOption();
                
            activated = true;
        }

        private void menuAbout_Click(object sender, System.EventArgs e)
        {

        }

        /// <summary>
        /// Closes the search port and ends any running search before the form closes.
        /// </summary>
        private void frmMain_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            StopSearch();
        }

    }
}
