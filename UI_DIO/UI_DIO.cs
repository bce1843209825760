/*
 * Builds and runs the configuration and monitoring dialog for one digital I/O module held in a CIO
 * object. The constructor reads the module's ID string and Firmware number to set the parity, DI
 * delay, host watchdog, DI active level and DIP switch flags. It then creates the configuration
 * panel and one child control per feature, and removes the tabs for features the module lacks. On
 * first activation, RunMonitor loops on the UI thread, calling each child's update method and
 * pumping messages, until runFlag is cleared by Exit, closing, a failed setting write or a
 * communication-config success event. EventCenter messages reach the event log, status bar or
 * message boxes only while the form is activated.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Reflection;


namespace LANNOTRA
{
	public class UI_DIO : System.Windows.Forms.Form
	{
		/// <summary>
		/// Shared I/O object passed in by the caller; every child control receives this same
		/// instance, and ID, DOCh, DICh and Firmware all read through it.
		/// </summary>
		private CIO gIO;
		private System.Windows.Forms.TabPage tbDI;
		private System.Windows.Forms.TabControl tabDIO;
		private System.Windows.Forms.TabPage tbConfiguration;
		private System.Windows.Forms.Button btnSetting;
		private System.Windows.Forms.TabPage tbDO;
		private System.Windows.Forms.TabPage tbWDT;
		private System.Windows.Forms.Button btnExit;
		private System.Windows.Forms.TabPage tbDILatch;
		private System.Windows.Forms.TabPage tbDICnt;
        private System.Windows.Forms.TabPage tbEvent;
        private System.Windows.Forms.ListBox lstEvent;
        private System.Windows.Forms.Button btnClear;
        private System.Windows.Forms.CheckBox ckLogOption;
        private System.Windows.Forms.Button btnSaveEvent;
        private System.Windows.Forms.StatusBar statusBar;
        private System.Windows.Forms.TabPage tbAbout;
        private System.Windows.Forms.ListBox lstAbout;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		private byte	useTT = 0;
		private byte	useFF = 0;

		/// <summary>
		/// Set only by InitDO and InitDI; RunMonitor checks them before calling the DO and DI
		/// update methods, so they must stay false unless the matching controls were built.
		/// </summary>
		private bool hasDO = false;
		private bool hasDI = false;
		private bool hasDILatch = false;
        private bool hasWDT = false;
		private bool hasCnt = false;

		private ConfigCtrl ioConfig;
		private DOCtrl doCtrl;
		private WDTCtrl wdt;
		private DICtrl di;
		private DILatchCtrl diLatch;
		private DICntCtrl diCnt;

        iniComment iniCtrl;

		/// <summary>
		/// activated becomes true on the first Activated event and false on closing. It stops
		/// frmDIO_Activated from starting a second monitor loop, and the EventCenter handlers
		/// ignore messages while it is false.
		/// </summary>
		private bool frmActivated = false;
		private bool activated = false;

        /// <summary>
        /// Loop condition of RunMonitor; clearing it from any handler ends the loop at its next
        /// check.
        /// </summary>
        private bool runFlag = false;
		/// <summary>
		/// Passed unchanged to every child control constructor.
		/// </summary>
		private bool OfflineFlag = false;

		/// <summary>
		/// Feature flags worked out in the constructor and handed to ConfigCtrl; nothing in this
		/// class sets the last two to true, so ConfigCtrl receives false for both.
		/// </summary>
		private bool supportParity = false;
		private bool supportDelay = false;
        private bool supportModbusEngineer = false;
        private bool supportModuleTypeCode = false;

        /// <summary>
        /// Filled from the executing assembly in the constructor and listed first in the About tab
        /// by LoadVer.
        /// </summary>
        public String assemName = String.Empty;
		public String assemVer = String.Empty;

        /// <summary>
        /// hasDipSW is true only for ZT modules that pass the firmware test. When it is true,
        /// dipArray is passed each monitor pass to dipSW.UpdateDipSwich and then to
        /// ioConfig.UpdateZTSoftwareConfig, so both calls work on the same 16-byte buffer.
        /// </summary>
        private bool hasDipSW = false;
        private dipSwCtrl dipSW;
        private byte[] dipArray = new byte[16];

        /// <summary>
        /// Passed by reference to dipSW.UpdateDipSwich on every monitor pass. preSoftwareFlag keeps
        /// the previous enableSoftwareConfig so that a change between passes can be detected.
        /// </summary>
        private int hardwareAddress = 0;
        private bool hardwareConfig = false;
        private int hardwareFormat = 0;
        private int hardwareTypeCode = 0;
        private bool enableSoftwareConfig = false;
        private bool preSoftwareFlag = false;

		/// <summary>
		/// ifOffline is stored in OfflineFlag and forwarded to every child control; io becomes gIO
		/// and must already carry a module, because the feature tests below read its ID, channel
		/// counts and firmware.
		/// </summary>
		public UI_DIO(CIO io,bool ifOffline)
		{
            Assembly myAssem = System.Reflection.Assembly.GetExecutingAssembly();
            AssemblyName myAssemblyName = myAssem.GetName();
            assemName = myAssemblyName.Name;
            assemVer = myAssemblyName.Version.ToString();

			// Must run before anything touches the tab pages or buttons, since they are created
			// here; the event subscriptions follow so that the handlers never see null controls.
			InitializeComponent();

            // These subscriptions are removed in frmDIO_Activated after RunMonitor returns; until
            // then the static EventCenter events keep a reference to this form.
            EventCenter.doConfigEvent += new LANNOTRA.EventCenter.ConfigEventHandler(this.OnConfigEvent);
            EventCenter.ExceptionEvent += new LANNOTRA.EventCenter.ExceptionHandler(this.OnExceptionMessage);
            EventCenter.ProtocolChangedEvent += new LANNOTRA.EventCenter.ProtocolChangedHandler(this.OnProtocolChanged);

			try
			{
                                gIO = io;
                                OfflineFlag = ifOffline;
                                // The module's dioConfig is replaced with a fresh 8-byte array
                                // each time a dialog is built for it.
                                gIO.module.dioConfig = new byte[8];
                                
				// The two branches use different firmware tables: useProtocol above 0 uses
				// thresholds such as 0x110, while the else branch picks a table from
				// supportedProtocol.
				if (gIO.useProtocol > 0) 
				{
                    hasWDT = false;
                    if (DICh > 0)
                    {
                        gIO.module.hasDIActive = true;
                    }

                    // A lower-case "t" in the ID sets delay support first, but when the ID has
                    // four or more characters the chain below assigns supportDelay in every
                    // branch, so that result replaces this one.
                    if (ID.IndexOf("t") >= 0)    //support delay counter on modules name with  "t"
                    {
                        supportDelay = true;
                    }
                    // The "ZB", "ZT" and "XV" test comes first, so such IDs get false even if they
                    // also begin with a listed prefix. A failed firmware test falls through to
                    // later branches. For example, a 7065 prefix with Firmware 0x210 (528) misses
                    // its own 0x220 test but passes the Firmware >= 512 test and gets true.
                    if (ID.Length >= 4)
                    {
                        if ((ID.IndexOf("ZB") >= 0) || (ID.IndexOf("ZT") >= 0) || (ID.IndexOf("XV") >= 0))       // not support DI delay counter
                        {
                            supportDelay = false;
                        }
                        else if ((ID.Substring(0, 4) == "7045") && (Firmware >= 0x110))
                        {
                            supportDelay = true;
                        }
                        else if ((ID.Substring(0, 4) == "7050") && (Firmware >= 0x150))
                        {
                            supportDelay = true;
                        }
                        else if ((ID.Substring(0, 4) == "7051") && (Firmware >= 0x111))
                        {
                            supportDelay = true;
                        }
                        else if ((ID.Substring(0, 4) == "7052") && (Firmware >= 0x150))
                        {
                            supportDelay = true;
                        }
                        else if ((ID.Substring(0, 4) == "7054") || (ID.Substring(0, 4) == "7046"))
                        {
                            supportDelay = true;
                        }
                        else if ((ID.Substring(0, 4) == "7065") && (Firmware >= 0x220))
                        {
                            supportDelay = true;
                        }
                        else if ((ID.Substring(0, 4) == "7058") && (Firmware >= 0x100))
                        {
                            supportDelay = true;
                        }
                        else if ((ID.Substring(0, 4) == "7060") && (Firmware >= 0x170))
                        {
                            supportDelay = true;
                        }
                        else if ((ID.Substring(0, 4) == "7067") && (Firmware >= 0x170))
                        {
                            supportDelay = true;
                        }
                        else if ((Firmware >= 512))   // newer 0x2XX firmware
                        {
                            supportDelay = true;
                        }
                        else
                        {
                            supportDelay = false;
                        }
                    }
                    // Same layout as the delay chain, but with no Firmware >= 512 fallback. A
                    // four-character ID that matches no listed prefix and firmware pair ends with
                    // supportParity false.
                    if (ID.IndexOf("t") >= 0)
                    {
                        supportParity = true;
                    }
                    if (ID.Length >= 4)
                    {
                        if ((ID.IndexOf("ZB") >= 0) || (ID.IndexOf("ZT") >= 0) || (ID.IndexOf("XV") >= 0))
                        {
                            supportParity = false;
                        }
                        else if ((ID.Substring(0, 4) == "7041") && (Firmware >= 0x113))
                        {
                            supportParity = true;
                        }
                        else if ((ID.Substring(0, 4) == "7045") && (Firmware >= 0x110))
                        {
                            supportParity = true;
                        }
                        else if ((ID.Substring(0, 4) == "7050") && (Firmware >= 0x170))
                        {
                            supportParity = true;
                        }
                        else if ((ID.Substring(0, 4) == "7051") && (Firmware >= 0x110))
                        {
                            supportParity = true;
                        }
                        else if ((ID.Substring(0, 4) == "7052") && (Firmware >= 0x170))
                        {
                            supportParity = true;
                        }
                        else if ((ID.Substring(0, 4) == "7054") || (ID.Substring(0, 4) == "7046"))
                        {
                            supportParity = true;
                        }
                        else if ((ID.Substring(0, 4) == "7055") && (Firmware >= 0x134))
                        {
                            supportParity = true;
                        }
                        else if ((ID.Substring(0, 4) == "7060") && (Firmware >= 0x170))
                        {
                            supportParity = true;
                        }
                        else if ((ID.Substring(0, 4) == "7065") && (Firmware >= 0x220))
                        {
                            supportParity = true;
                        }
                        else if ((ID.Substring(0, 4) == "7067") && (Firmware >= 0x170))
                        {
                            supportParity = true;
                        }
                        else
                        {
                            supportParity = false;
                        }
                    }
                    // Watchdog is first granted to ZB, ZT and "t" IDs that have DO channels. The
                    // chain below has no final else, so that result is kept unless an XV ID clears
                    // it. The Firmware >= 512 branch can only add the watchdog, and only when DOCh
                    // is above zero.
                    if ((ID.IndexOf("ZB") >= 0) || (ID.IndexOf("ZT") >= 0) || (ID.IndexOf("t") >= 0))
                    {
                        if (gIO.module.doCh > 0)
                        {
                            hasWDT = true;
                        }
                    }
                    if (ID.Length >= 4)
                    {
                        if ((ID.Substring(0, 4) == "7054") || (ID.Substring(0, 4) == "7046"))
                        {
                            hasWDT = true;
                        }
                        else if ((ID.IndexOf("7055") >= 0) && (Firmware >= 0x135))
                        {
                            hasWDT = true;
                        }
                        else if (ID.IndexOf("XV") >= 0)     //not support
                        {
                            hasWDT = false;
                        }
                        else if (Firmware >= 512)
                        {
                            if (DOCh > 0)   // newer 0x2XX firmware, check module dose have do or not
                            {
                                hasWDT = true;
                            }
                        }
                    }
                }
                else
				{
                    // Sets an initial value for short IDs; for IDs of four or more characters the
                    // chain below assigns supportDelay on every path and overrides it.
                    if (ID.IndexOf("t") >= 0)    //support delay counter on modules name with  "t"
                    {
                        supportDelay = true;
                    }
                    else if ((ID.Substring(0, 2) == "20") || (ID.IndexOf("ZT") >= 0))  // not support DI delay counter
                    {
                        supportDelay = false;
                    }
                    // A module is checked against exactly one of the two tables, chosen by
                    // supportedProtocol (-1 or 0 selects the ASCII table). A new model must
                    // therefore be added to the table that matches the protocol it reports.
                    if (ID.Length >= 4)
                    {
                        if ((gIO.supportedProtocol == -1) || (gIO.supportedProtocol == 0))  // ASCII format
                        {
                            if ((ID.Substring(0, 4) == "7041") && (Firmware >= 0xB200))
                            {
                                supportDelay = true;
                            }
                            else if ((ID.Substring(0, 4) == "7042") && (Firmware >= 0xB107))
                            {
                                supportDelay = true;
                            }
                            else if ((ID.Substring(0, 4) == "7043") && (Firmware >= 0xB107))
                            {
                                supportDelay = true;
                            }
                            else if ((ID.Substring(0, 4) == "7044") && (Firmware >= 0xB200))
                            {
                                supportDelay = true;
                            }
                            else if ((ID.Substring(0, 4) == "7045") && (Firmware >= 0xB107))
                            {
                                supportDelay = true;
                            }
                            else if ((ID.Substring(0, 4) == "7050") && (Firmware >= 0xB200))
                            {
                                supportDelay = true;
                            }
                            else if ((ID.Substring(0, 4) == "7051") && (Firmware >= 0xB200))
                            {
                                supportDelay = true;
                            }
                            else if ((ID.Substring(0, 4) == "7053") && (Firmware >= 0xB200))
                            {
                                supportDelay = true;
                            }
                            else if ((ID.Substring(0, 4) == "7054") || (ID.Substring(0, 4) == "7046"))
                            {
                                supportDelay = true;
                            }
                            else if ((ID.Substring(0, 4) == "7055") && (Firmware >= 0xB200))
                            {
                                supportDelay = true;
                            }
                            else if ((ID.Substring(0, 4) == "7058") && (Firmware >= 0xA103))
                            {
                                supportDelay = true;
                            }
                            else if ((ID.Substring(0, 4) == "7059") && (Firmware >= 0xA130))
                            {
                                supportDelay = true;
                            }
                            else if ((ID.Substring(0, 4) == "7060") && (Firmware >= 0xB200))
                            {
                                supportDelay = true;
                            }
                            else if ((ID.Substring(0, 4) == "7063") && (Firmware >= 0xB200))
                            {
                                supportDelay = true;
                            }
                            else if ((ID.Substring(0, 4) == "7065") && (Firmware >= 0xB200))
                            {
                                supportDelay = true;
                            }
                            else if ((ID.Substring(0, 4) == "7061") && (Firmware >= 0xB106))
                            {
                                supportDelay = true;
                            }
                            else if ((ID.Substring(0, 4) == "7066") && (Firmware >= 0xB200))
                            {
                                supportDelay = true;
                            }
                            else
                            {
                                supportDelay = false;
                            }
                        }
                        else    // base protocol will return 0x20xx firmware
                        {
                            // Trace: a 7050 prefix with Firmware 0x160 fails its 0x170 test,
                            // matches no later prefix, is below 512 and ends false; with 0x170 it
                            // is true.
                            if ((ID.Substring(0, 4) == "7041") && (Firmware >= 0x113))
                            {
                                supportDelay = true;
                            }
                            else if ((ID.Substring(0, 4) == "7045") && (Firmware >= 0x110))
                            {
                                supportDelay = true;
                            }
                            else if ((ID.Substring(0, 4) == "7050") && (Firmware >= 0x170))
                            {
                                supportDelay = true;
                            }
                            else if ((ID.Substring(0, 4) == "7051") && (Firmware >= 0x110))
                            {
                                supportDelay = true;
                            }
                            else if ((ID.Substring(0, 4) == "7052") && (Firmware >= 0x170))
                            {
                                supportDelay = true;
                            }
                            else if ((ID.Substring(0, 4) == "7055") && (Firmware >= 0x134))
                            {
                                supportDelay = true;
                            }
                            else if ((ID.Substring(0, 4) == "7060") && (Firmware >= 0x170))
                            {
                                supportDelay = true;
                            }
                            else if ((ID.Substring(0, 4) == "7065") && (Firmware >= 0x220))
                            {
                                supportDelay = true;
                            }
                            else if ((ID.Substring(0, 4) == "7067") && (Firmware >= 0x170))
                            {
                                supportDelay = true;
                            }
                            else if (Firmware >= 512)   // newer 0x2XX firmware
                            {
                                supportDelay = true;
                            }
                            else
                            {
                                supportDelay = false;
                            }
                        }
                    }


                    // Parity follows the same two-table layout as delay above. Unlike the
                    // useProtocol branch, this non-ASCII table does end with a Firmware >= 512
                    // fallback.
                    if (ID.IndexOf("t") >= 0)
                    {
                        supportParity = true;
                    }
                    else if ((ID.Substring(0, 2) == "20") || (ID.IndexOf("ZT") >= 0))
                    {
                        supportParity = false;
                    }
                    if (ID.Length >= 4)
                    {
                        if ((gIO.supportedProtocol == -1) || (gIO.supportedProtocol == 0))  // ASCII format
                        {
                            if ((ID.Substring(0, 4) == "7041") && (Firmware >= 0xB109))
                            {
                                supportParity = true;
                            }
                            else if ((ID.Substring(0, 4) == "7042") && (Firmware >= 0xB106))
                            {
                                supportParity = true;
                            }
                            else if ((ID.Substring(0, 4) == "7043") && (Firmware >= 0xB106))
                            {
                                supportParity = true;
                            }
                            else if ((ID.Substring(0, 4) == "7044") && (Firmware >= 0xB109))
                            {
                                supportParity = true;
                            }
                            else if ((ID.Substring(0, 4) == "7045") && (Firmware >= 0xB106))
                            {
                                supportParity = true;
                            }
                            else if ((ID.Substring(0, 4) == "7050") && (Firmware >= 0xB109))
                            {
                                supportParity = true;
                            }
                            else if ((ID.Substring(0, 4) == "7051") && (Firmware >= 0xB109))
                            {
                                supportParity = true;
                            }
                            else if ((ID.Substring(0, 4) == "7052") && (Firmware >= 0xB105))
                            {
                                supportParity = true;
                            }
                            else if ((ID.Substring(0, 4) == "7053") && (Firmware >= 0xB109))
                            {
                                supportParity = true;
                            }
                            else if ((ID.Substring(0, 4) == "7054") || (ID.Substring(0, 4) == "7046"))
                            {
                                supportParity = true;
                            }
                            else if ((ID.Substring(0, 4) == "7055") && (Firmware >= 0xB109))
                            {
                                supportParity = true;
                            }
                            else if ((ID.Substring(0, 4) == "7058") && (Firmware >= 0xA102))
                            {
                                supportParity = true;
                            }
                            else if ((ID.Substring(0, 4) == "7059") && (Firmware >= 0xA102))
                            {
                                supportParity = true;
                            }
                            else if ((ID.Substring(0, 4) == "7060") && (Firmware >= 0xB109))
                            {
                                supportParity = true;
                            }
                            else if ((ID.Substring(0, 4) == "7063") && (Firmware >= 0xB109))
                            {
                                supportParity = true;
                            }
                            else if ((ID.Substring(0, 4) == "7065") && (Firmware >= 0xB109))
                            {
                                supportParity = true;
                            }
                            else if ((ID.Substring(0, 4) == "7061") && (Firmware >= 0xB106))
                            {
                                supportParity = true;
                            }
                            else if ((ID.Substring(0, 4) == "7066") && (Firmware >= 0xB104))
                            {
                                supportParity = true;
                            }
                            else if ((ID.Substring(0, 4) == "7067") && (Firmware >= 0xB104))
                            {
                                supportParity = true;
                            }
                            else
                            {
                                supportParity = false;
                            }
                        }
                        else    // base protocol will return 0x20xx firmware
                        {

                            if ((ID.Substring(0, 4) == "7041") && (Firmware >= 0x113))
                            {
                                supportParity = true;
                            }
                            else if ((ID.Substring(0, 4) == "7045") && (Firmware >= 0x110))
                            {
                                supportParity = true;
                            }
                            else if ((ID.Substring(0, 4) == "7050") && (Firmware >= 0x170))
                            {
                                supportParity = true;
                            }
                            else if ((ID.Substring(0, 4) == "7051") && (Firmware >= 0x110))
                            {
                                supportParity = true;
                            }
                            else if ((ID.Substring(0, 4) == "7052") && (Firmware >= 0x170))
                            {
                                supportParity = true;
                            }
                            else if ((ID.Substring(0, 4) == "7055") && (Firmware >= 0x134))
                            {
                                supportParity = true;
                            }
                            else if ((ID.Substring(0, 4) == "7060") && (Firmware >= 0x170))
                            {
                                supportParity = true;
                            }
                            else if ((ID.Substring(0, 4) == "7065") && (Firmware >= 0x220))
                            {
                                supportParity = true;
                            }
                            else if ((ID.Substring(0, 4) == "7067") && (Firmware >= 0x170))
                            {
                                supportParity = true;
                            }
                            else if (Firmware >= 512)   // newer 0x2XX firmware
                            {
                                supportParity = true;
                            }
                            else
                            {
                                supportParity = false;
                            }
                        }
                    }

                    // Sets the DI active level for "t" IDs (default 1) and for IDs starting "Z" or
                    // "20" (default 0). This runs only when the module has DI channels, and the
                    // table below can still override it.
                    if (ID.IndexOf("t") >= 0)
                    {
                        if (DICh > 0)   // modules with supporting DI channel, newer firmware
                        {
                            gIO.module.hasDIActive = true;
                            gIO.module.defaultDIActive = 1;
                        }
                    }
                    else if ((ID.Substring(0, 1) == "Z") || (ID.Substring(0, 2) == "20"))   // newer 0x20XX  firmware too, for ZT
                    {
                        if (DICh > 0)   // modules with supporting DI channel, newer firmware
                        {
                            gIO.module.hasDIActive = true;
                            gIO.module.defaultDIActive = 0;
                        }
                    }

                    // In the ASCII table some terms compare the whole ID, so longer IDs skip them.
                    // Example: "7050" with Firmware 0xB107 takes the first branch (default 0).
                    // "7050A" fails every first-branch term but matches IndexOf("7050A") in the
                    // second (default 1). IDs matching no branch keep the values set above.
                    if (ID.Length >= 4)
                    {
                        if (DICh > 0)   // modules with supporting DI channel
                        {
                            if ((gIO.supportedProtocol == -1) || (gIO.supportedProtocol == 0))  // ASCII format
                            {
                                if (((ID.Substring(0, 4) == "7041") || (ID.Substring(0, 4) == "7044") || (ID == "7050") || (ID == "7053D") || (ID == "7054") || (ID.Substring(0, 4) == "7053") || (ID == "7060") || (ID.Substring(0, 4) == "7063") || (ID.Substring(0, 4) == "7065")) && (Firmware >= 0xB107))
                                {
                                    gIO.module.hasDIActive = true;
                                    gIO.module.defaultDIActive = 0;
                                }
                                else if (((ID.IndexOf("7050A") >= 0) || (ID.Substring(0, 4) == "7051") || (ID.Substring(0, 4) == "7055")) && (Firmware >= 0xB107))
                                {
                                    gIO.module.hasDIActive = true;
                                    gIO.module.defaultDIActive = 1;
                                }
                                else if ((ID.Substring(0, 4) == "7052") || (ID.Substring(0, 4) == "7058") || (ID.Substring(0, 4) == "7059")) // no support
                                {
                                    gIO.module.hasDIActive = false;
                                    gIO.module.defaultDIActive = 1;
                                }
                            }
                            else    // new format will return 0x20XX firmware
                            {
                                // The non-ASCII path turns the feature on without changing
                                // defaultDIActive.
                                gIO.module.hasDIActive = true;
                            }
                        }
                    }

                    // In this branch the watchdog depends only on the module having DO channels.
                    if (gIO.module.doCh > 0)    // support WDT
                    {
                        hasWDT = true;
                    }
				}

                // Only IDs containing "ZT" can get the DIP switch panel; ZT-2060 needs Firmware
                // 0x130 or later, any other ZT ID always gets it, and eight slots are used in both
                // cases.
                if (ID.IndexOf("ZT") >= 0)
                {
                    int slotNum = 8;
                    if (ID == "ZT-2060")
                    {
                        if (Firmware >= 0x130)
                        {
                            hasDipSW = true;
                        }
                        else
                        {
                            hasDipSW = false;
                        }
                        slotNum = 8;
                    }
                    else
                    {
                        hasDipSW = true;
                        slotNum = 8;
                    }

                    if (hasDipSW)
                    {
                        // The panel is sized to the configuration tab height and aligned to the
                        // tab's right edge so that it sits beside the ConfigCtrl added next.
                        dipSW = new dipSwCtrl(io, ifOffline,tbConfiguration.Height,slotNum,Color.Black);
                        tbConfiguration.Controls.Add(dipSW);
                        dipSW.Left = tbConfiguration.Width - dipSW.Width;
                    }
                }

				// Created after all the capability flags are final; the bools are passed by value,
				// so later changes to the fields would not reach ConfigCtrl.
				ioConfig = new ConfigCtrl(io,ifOffline,supportParity,supportDelay,supportModbusEngineer,supportModuleTypeCode);
				tbConfiguration.Controls.Add(ioConfig);

                // Remote or slot-mounted modules that are not ru87K get the INI comment panel
                // above the settings button. In that case the button writes the configuration to
                // the module. btnSetting_Click and LoadVer use iniCtrl when isRemote is true and
                // the unit is not ru87K.
                if ((gIO.isRemote || (gIO.slotLocate >= 0)) && !gIO.module.ru87K)
                {
                    iniCtrl = new iniComment(gIO);
                    tabDIO.TabPages[0].Controls.Add(iniCtrl);
                    iniCtrl.Location = new Point(btnSetting.Left, btnSetting.Top - btnSetting.Height - 10);
                    btnSetting.Width = iniCtrl.Width;
                    btnSetting.Text = "Write Configurations to I/O Module";
                }

				// Reset so that the first Activated event starts the monitor loop.
				activated = false;
				frmActivated = false;

				// A tab removed here leaves the tab control entirely. Its child control is also
				// not created when the channel count is zero, which is what RunMonitor and LoadVer
				// rely on.
				if (DOCh == 0)
				{
					tabDIO.Controls.Remove(tbDO);	//No DO
				}
				if (!hasWDT)
				{
					tabDIO.Controls.Remove(tbWDT);	//No WDT
				}

				if (DICh == 0) 
				{
					tabDIO.Controls.Remove(tbDI);	//No DI
					tabDIO.Controls.Remove(tbDILatch);	//No DI
					tabDIO.Controls.Remove(tbDICnt);	//No DI
				}

				// hasWDT must be final before InitDO runs, because InitDO creates wdt only when it
				// is true. RunMonitor and LoadVer then call wdt whenever hasWDT is set.
				if (DOCh > 0)
				{
                    if (gIO.useProtocol < 1 )
                    {
                        hasWDT = true;
                    }
					InitDO(DOCh);
				}

				if(DICh > 0)
					InitDI(DICh);
                
                // if IO debug
				if (gIO.ifDebug == 0)
				{
					int item = 0;
					foreach (TabPage tp in this.tabDIO.TabPages)
					{
						if( tp.Name == "tbEvent" )break;
						item++;
					}
					tabDIO.TabPages.RemoveAt(item);
				}

                // When the module is auto-configured and online, the write button is disabled so
                // the user cannot send settings.
                if( gIO.module.autoConfig && !gIO.isOffline )
                {
                    btnSetting.Enabled = false;
                }
			}
			catch(Exception ex) 
			{
                EventCenter.Raise(ex.Message, "Init UI failed ");
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only the designer components container is disposed here; the EventCenter
			// subscriptions are removed in frmDIO_Activated.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.tbDI = new System.Windows.Forms.TabPage();
			this.tabDIO = new System.Windows.Forms.TabControl();
			this.tbConfiguration = new System.Windows.Forms.TabPage();
			this.btnSetting = new System.Windows.Forms.Button();
			this.tbDO = new System.Windows.Forms.TabPage();
			this.tbWDT = new System.Windows.Forms.TabPage();
			this.tbDILatch = new System.Windows.Forms.TabPage();
			this.tbDICnt = new System.Windows.Forms.TabPage();
			this.tbEvent = new System.Windows.Forms.TabPage();
			this.ckLogOption = new System.Windows.Forms.CheckBox();
			this.lstEvent = new System.Windows.Forms.ListBox();
			this.btnSaveEvent = new System.Windows.Forms.Button();
			this.btnClear = new System.Windows.Forms.Button();
			this.tbAbout = new System.Windows.Forms.TabPage();
			this.lstAbout = new System.Windows.Forms.ListBox();
			this.btnExit = new System.Windows.Forms.Button();
			this.statusBar = new System.Windows.Forms.StatusBar();
			this.tabDIO.SuspendLayout();
			this.tbConfiguration.SuspendLayout();
			this.tbEvent.SuspendLayout();
			this.tbAbout.SuspendLayout();
			this.SuspendLayout();
			// 
			// tbDI
			// 
			this.tbDI.Location = new System.Drawing.Point(4, 25);
			this.tbDI.Name = "tbDI";
			this.tbDI.Size = new System.Drawing.Size(643, 287);
			this.tbDI.Text = "DI";
			// 
			// tabDIO
			// 
			this.tabDIO.Controls.Add(this.tbConfiguration);
			this.tabDIO.Controls.Add(this.tbDO);
			this.tabDIO.Controls.Add(this.tbWDT);
			this.tabDIO.Controls.Add(this.tbDI);
			this.tabDIO.Controls.Add(this.tbDILatch);
			this.tabDIO.Controls.Add(this.tbDICnt);
			this.tabDIO.Controls.Add(this.tbEvent);
			this.tabDIO.Controls.Add(this.tbAbout);
			this.tabDIO.Location = new System.Drawing.Point(3, 6);
			this.tabDIO.Name = "tabDIO";
			this.tabDIO.SelectedIndex = 0;
			this.tabDIO.Size = new System.Drawing.Size(651, 316);
			this.tabDIO.TabIndex = 48;
			// 
			// tbConfiguration
			// 
			this.tbConfiguration.Controls.Add(this.btnSetting);
			this.tbConfiguration.Location = new System.Drawing.Point(4, 25);
			this.tbConfiguration.Name = "tbConfiguration";
			this.tbConfiguration.Size = new System.Drawing.Size(643, 287);
			this.tbConfiguration.Text = "Configuration";
			// 
			// btnSetting
			// 
			this.btnSetting.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold);
			this.btnSetting.Location = new System.Drawing.Point(300, 231);
			this.btnSetting.Name = "btnSetting";
			this.btnSetting.Size = new System.Drawing.Size(228, 27);
			this.btnSetting.TabIndex = 60;
			this.btnSetting.Text = "Set Module Configurations";
			this.btnSetting.Click += new System.EventHandler(this.btnSetting_Click);
			// 
			// tbDO
			// 
			this.tbDO.Location = new System.Drawing.Point(4, 25);
			this.tbDO.Name = "tbDO";
			this.tbDO.Size = new System.Drawing.Size(643, 287);
			this.tbDO.Text = "DO";
			// 
			// tbWDT
			// 
			this.tbWDT.Location = new System.Drawing.Point(4, 25);
			this.tbWDT.Name = "tbWDT";
			this.tbWDT.Size = new System.Drawing.Size(643, 287);
			this.tbWDT.Text = "Host WDT";
			// 
			// tbDILatch
			// 
			this.tbDILatch.Location = new System.Drawing.Point(4, 25);
			this.tbDILatch.Name = "tbDILatch";
			this.tbDILatch.Size = new System.Drawing.Size(643, 287);
			this.tbDILatch.Text = "DI Latch";
			// 
			// tbDICnt
			// 
			this.tbDICnt.Location = new System.Drawing.Point(4, 25);
			this.tbDICnt.Name = "tbDICnt";
			this.tbDICnt.Size = new System.Drawing.Size(643, 287);
			this.tbDICnt.Text = "DI Counter";
			// 
			// tbEvent
			// 
			this.tbEvent.Controls.Add(this.ckLogOption);
			this.tbEvent.Controls.Add(this.lstEvent);
			this.tbEvent.Controls.Add(this.btnSaveEvent);
			this.tbEvent.Controls.Add(this.btnClear);
			this.tbEvent.Location = new System.Drawing.Point(4, 25);
			this.tbEvent.Name = "tbEvent";
			this.tbEvent.Size = new System.Drawing.Size(643, 287);
			this.tbEvent.Text = "Event Log";
			// 
			// ckLogOption
			// 
			this.ckLogOption.Location = new System.Drawing.Point(234, 251);
			this.ckLogOption.Name = "ckLogOption";
			this.ckLogOption.Size = new System.Drawing.Size(147, 15);
			this.ckLogOption.TabIndex = 112;
			this.ckLogOption.Text = "Log All Commands";
			// 
			// lstEvent
			// 
			this.lstEvent.Location = new System.Drawing.Point(3, 3);
			this.lstEvent.Name = "lstEvent";
			this.lstEvent.Size = new System.Drawing.Size(580, 242);
			this.lstEvent.TabIndex = 109;
			// 
			// btnSaveEvent
			// 
			this.btnSaveEvent.Location = new System.Drawing.Point(3, 251);
			this.btnSaveEvent.Name = "btnSaveEvent";
			this.btnSaveEvent.Size = new System.Drawing.Size(177, 23);
			this.btnSaveEvent.TabIndex = 111;
			this.btnSaveEvent.Text = "Save to path\\log_report\\";
			this.btnSaveEvent.Click += new System.EventHandler(this.btnSaveEvent_Click);
			// 
			// btnClear
			// 
			this.btnClear.Location = new System.Drawing.Point(413, 251);
			this.btnClear.Name = "btnClear";
			this.btnClear.Size = new System.Drawing.Size(102, 23);
			this.btnClear.TabIndex = 107;
			this.btnClear.Text = "Clear";
			this.btnClear.Click += new System.EventHandler(this.btnClear_Click);
			// 
			// tbAbout
			// 
			this.tbAbout.Controls.Add(this.lstAbout);
			this.tbAbout.Location = new System.Drawing.Point(4, 25);
			this.tbAbout.Name = "tbAbout";
			this.tbAbout.Size = new System.Drawing.Size(643, 287);
			this.tbAbout.Text = "About";
			// 
			// lstAbout
			// 
			this.lstAbout.Location = new System.Drawing.Point(15, 11);
			this.lstAbout.Name = "lstAbout";
			this.lstAbout.Size = new System.Drawing.Size(615, 242);
			this.lstAbout.TabIndex = 0;
			// 
			// btnExit
			// 
			this.btnExit.Location = new System.Drawing.Point(7, 328);
			this.btnExit.Name = "btnExit";
			this.btnExit.Size = new System.Drawing.Size(74, 24);
			this.btnExit.TabIndex = 47;
			this.btnExit.Text = "Exit";
			this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
			// 
			// statusBar
			// 
			this.statusBar.Location = new System.Drawing.Point(0, 358);
			this.statusBar.Name = "statusBar";
			this.statusBar.Size = new System.Drawing.Size(657, 24);
			// 
			// UI_DIO
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(657, 382);
			this.Controls.Add(this.statusBar);
			this.Controls.Add(this.tabDIO);
			this.Controls.Add(this.btnExit);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "UI_DIO";
			this.Text = "frmDIO";
			this.Load += new System.EventHandler(this.frmDIO_Load);
			this.Activated += new System.EventHandler(this.frmDIO_Activated);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.frmDIO_Closing);
			this.tabDIO.ResumeLayout(false);
			this.tbConfiguration.ResumeLayout(false);
			this.tbEvent.ResumeLayout(false);
			this.tbAbout.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

        private void OnProtocolChanged(int protocol)
        {
            if( gIO.isRemote )
            {
            }
        }


		/// <summary>
		/// Shown only while the form is activated. Because MessageBox.Show takes text then caption,
		/// exceptionSource is the message body and msg the title.
		/// </summary>
		private void OnExceptionMessage(string exceptionSource,string msg)
		{
			if (activated) 
			{
				MessageBox.Show(exceptionSource,msg);
			}
		}

		/// <summary>
		/// Builds the DI, DI latch and DI counter controls on their own tabs, all sharing gIO, and
		/// stretches each to its tab's width; diCh is not read.
		/// </summary>
		private void InitDI(int diCh) 
		{
			try 
			{
				// Set before the controls are built, since RunMonitor uses this one flag to call
				// all three update methods.
				hasDI = true;
				di = new DICtrl(gIO,OfflineFlag);
				tbDI.Controls.Add(di);
				di.Left = tbDI.Left;
				di.Width = tbDI.Width;

				diLatch = new DILatchCtrl(gIO,OfflineFlag);
				tbDILatch.Controls.Add(diLatch);
				diLatch.Left = tbDILatch.Left;
				diLatch.Width = tbDILatch.Width;

				diCnt = new DICntCtrl(gIO,OfflineFlag,false);
				tbDICnt.Controls.Add(diCnt);
				diCnt.Left = tbDICnt.Left;
				diCnt.Width = tbDICnt.Width;
			}
			catch(Exception ex) 
			{
                EventCenter.Raise(ex.Message, "InitDI failed ");
			}
		}

		/// <summary>
		/// Builds the DO control and, only if hasWDT is already true, the watchdog control; the
		/// constructor sets hasWDT before calling this.
		/// </summary>
		private void InitDO(int doCh) 
		{
			try 
			{
				hasDO = true;
				doCtrl = new DOCtrl(gIO,OfflineFlag);
				doCtrl.Width = tbDO.Width;
				tbDO.Controls.Add(doCtrl);

				if (hasWDT) 
				{
					wdt = new WDTCtrl(gIO,OfflineFlag);
					wdt.Width = tbWDT.Width;
					tbWDT.Controls.Add(wdt);
				}
			}
			catch(Exception ex) 
			{
                EventCenter.Raise(ex.Message, "InitDO failed ");
			}
		}

		/// <summary>
		/// Routes configuration results by grade, and only while activated. For example,
		/// normalConfigOK with "Log All Commands" unchecked only updates the status bar, while
		/// pollingError updates the status bar but is never logged, even with the option checked.
		/// </summary>
		private void OnConfigEvent(int grade,string title,string message)
		{
			if( activated )
			{
				switch(grade)
				{
					case (int)ConfigGrade.normalConfigOK:
					case (int)ConfigGrade.pollingError:
                        {
                            if (ckLogOption.Checked)
                            {
                                if (grade == (int)ConfigGrade.normalConfigOK)
                                    lstEvent.Items.Add(title + "==>" + message);
                            }
							statusBar.Text = title + "==>" + message;
						}
						break;
					case (int)ConfigGrade.normalConfigError:
					{
						MessageBox.Show(message,title);
						lstEvent.Items.Add(title + "==>" + message);
					}
						break;
					// A successful communication-config change ends the session. runFlag is
					// cleared before Close so the monitor loop stops on its next pass.
					case (int)ConfigGrade.communicationConfigOK:
					{						
                        if (ckLogOption.Checked)
                            lstEvent.Items.Add(title + "==>" + message);
						MessageBox.Show(Var.communicationConfigInfo,message);
						runFlag = false;
						Close();
					}
						break;
					case (int)ConfigGrade.communicationConfigError:
					{
                        lstEvent.Items.Add(title + "==>" + message);
						MessageBox.Show(Var.communicationConfigError,message);
					}
						break;
                    case (int)ConfigGrade.possibleInitConfig: //configEvent
                        {
                            MessageBox.Show(Var.possibleInitConfigInfo,title);
                            lstEvent.Items.Add(title + "==>" + message);
                        }
                        break;
                    case (int)ConfigGrade.zbConfig: //configEvent
                        {
                            MessageBox.Show(Var.ZTConfigInfo, title);
                            lstEvent.Items.Add(title + "==>" + message);
                        }
                        break;
				}
				// Lets the list, status bar and any message box repaint before control returns to
				// the caller, which may be the monitor loop itself.
				Application.DoEvents();
			}
		}

		/// <summary>
		/// Collects the name and text of top-level controls and of the controls one level inside
		/// each tab page, then saves them as the English language set for this module ID. ComboBox,
		/// TextBox and ListBox controls are skipped.
		/// </summary>
		private void SaveUILanguage()
		{
			string tName = String.Empty;
			string tContent = String.Empty;
			ArrayList arrayName = new ArrayList();
			ArrayList arrayContent = new ArrayList();
			string langType = String.Empty;
			try
			{
				foreach (Control thisControl in this.Controls)
				{
					if( thisControl is ComboBox )
					{
						continue;
					}
					if( thisControl is TextBox )
					{
						continue;
					}
					if (thisControl is TabControl) 
					{
						TabControl tabControl = (TabControl)thisControl;
						for (int i=0; i<tabControl.TabPages.Count; i++)
						{
							// Tab pages are recorded even when their text is empty; other controls
							// only when their text is non-empty.
							tName = tabControl.TabPages[i].Name;
							tContent = tabControl.TabPages[i].Text;
							arrayName.Add(tName);
							arrayContent.Add(tContent);
							foreach (Control thatControl in tabControl.TabPages[i].Controls)
							{
								if( thatControl is ComboBox )
								{
									continue;
								}
								if( thatControl is TextBox )
								{
									continue;
								}
								if( thatControl is ListBox )
								{
									continue;
								}
								tName = thatControl.Name.ToString();
								tContent=thatControl.Text;
								if (tContent!="" && tContent!=null) 
								{
									arrayName.Add(tName);
									arrayContent.Add(tContent);
								}
							}
						}
						continue;
					}
					if( thisControl is ListBox )
					{
						continue;
					}
					tName = thisControl.Name.ToString();
					tContent=thisControl.Text;
					if (tContent!="" && tContent!=null) 
					{
						arrayName.Add(tName);
						arrayContent.Add(tContent);
					}
				}
				langType = "English";
				Document.SaveUILanguage(ID,langType,arrayName,arrayContent,false);
			}
			catch(Exception ex) 
			{
                EventCenter.Raise(ex.Message, "Exception at SaveUILanguage");
			}
		}

		/// <summary>
		/// Reverse of SaveUILanguage: for each visited control, the first entry whose name matches
		/// replaces its text. Nothing changes if Document.LoadLanguage returns false. TextBox
		/// controls are not excluded on this side, so a TextBox whose name appears in the file gets
		/// its text replaced.
		/// </summary>
		private void LoadUILanguage()
		{
			ArrayList arrayName = new ArrayList();
			ArrayList arrayContent = new ArrayList();
			try
			{
				if( Document.LoadLanguage(ID,Utility.UseLanguage,ref arrayName,ref arrayContent) )
				{
					foreach (Control thisControl in this.Controls)
					{
						if( thisControl is ComboBox )
						{
							continue;
						}
						if (thisControl is TabControl) 
						{
							TabControl tabControl = (TabControl)thisControl;
							for (int i=0; i<tabControl.TabPages.Count; i++) 
							{
								for (int j=0; j<arrayName.Count;j++) 
								{
									if( tabControl.TabPages[i].Name == (string)arrayName[j] )
									{
										tabControl.TabPages[i].Text = (string)arrayContent[j];
										break;
									}
								}
								foreach (Control thatControl in tabControl.TabPages[i].Controls)
								{
									if( thatControl is ComboBox )
									{
										continue;
									}
									if( thatControl is ListBox )
									{
										continue;
									}
									for (int k=0; k<arrayName.Count; k++)
									{
										if( thatControl.Name == (string)arrayName[k])
										{
											thatControl.Text = (string)arrayContent[k];
											break;
										}
									}
								}
							}
							continue;
						}
						if( thisControl is ListBox )
						{
							continue;
						}
						for (int j=0; j<arrayName.Count; j++) 
						{
							if (thisControl.Name == (string)arrayName[j]) 
							{
								thisControl.Text = (string)arrayContent[j];
								break;
							}
						}
					}
				}
			}
			catch(Exception ex) 
			{
                EventCenter.Raise(ex.Message, "Exception at LoadUILanguage");
			}
		}

		/// <summary>
		/// LoadVer runs here rather than in the constructor because it lists the child controls,
		/// which exist by now. The title then shows the firmware as four hex digits, for example
		/// Firmware 0x110 gives "Firmware[0110]".
		/// </summary>
		private void frmDIO_Load(object sender, System.EventArgs e)
		{
			try 
			{
				LoadVer();
			}
			catch(Exception ex)
			{
                EventCenter.Raise(ex.Message, "Exception at Form Load");
			}
			// A remote module is tested first, so it shows the firmware and the offline tag; a
			// local offline module shows only the tag.
			if (gIO.isRemote)	this.Text = ID + " Firmware[" + string.Format("{0:X4}", Firmware) + "] [Offline Configuration]" ;
			else if (gIO.isOffline && !gIO.isRemote) this.Text = ID + " [Offline Configuration]" ;
			else this.Text = ID + " Firmware[" + string.Format("{0:X4}", Firmware) + "]" ;
			tabDIO.SelectedIndex = 0;

			// Reports this form's ID and window handle to EventCenter after the title is set.
			EventCenter.ActivatedEvent(ID,base.Handle);
		}

		/// <summary>
		/// Clearing runFlag first lets the monitor loop, which is running under this click's
		/// message pump, stop once Close returns.
		/// </summary>
		private void btnExit_Click(object sender, System.EventArgs e)
		{
			runFlag = false;
			Close();
		}

		/// <summary>
		/// Clearing both flags ends the monitor loop and makes the EventCenter handlers ignore late
		/// messages. With protocol logging on, the commands are saved as ID_FIRMWARE.csv, for
		/// example ID + "_0110.csv" for Firmware 0x110.
		/// </summary>
		private void frmDIO_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			runFlag = false;
			activated = false;

            if (Utility.LogProtocol)
            {
                gIO.SaveServiceCmd(Document.logPath,ID + "_" + Firmware.ToString("X4") + ".csv",ID);
                ModTable.UpdateModbusRegisterSupportModuleList();
            }
		}

		/// <summary>
		/// Polls every feature in a loop on the UI thread until runFlag is false.
		/// Application.DoEvents at the end of each pass keeps the form responsive and is the only
		/// way Exit or Closing can run to clear the flag.
		/// </summary>
		private void RunMonitor()
		{
			// tStep records the last stage reached so that the error caption names where an
			// exception happened; the loop keeps running after showing it.
			int tStep = 0;
			bool hardwareChange = false;
			while( runFlag )
			{
				try 
				{
                    if (hasDipSW)
                    {
                        tStep = 0;
                        #region DipSw
                        dipSW.UpdateDipSwich(
                            dipArray,
                            ref hardwareAddress,
                            ref hardwareConfig,
                            ref hardwareFormat,
                            ref hardwareTypeCode,
                            ref hardwareChange);

                        tStep = 1;

                        // For IDs starting "Z" or "20", ioConfig decides from dipArray whether
                        // software configuration is enabled. A change from the previous pass sets
                        // hardwareChange, and hardwareConfig is always the inverse of that flag.
                        if (ID.Substring(0, 1) == "Z" || ID.Substring(0, 2) == "20")
                        {
                            tStep = 4;
                            enableSoftwareConfig = ioConfig.UpdateZTSoftwareConfig(dipArray);
                            if (enableSoftwareConfig != preSoftwareFlag)
                            {
                                hardwareChange = true;
                                preSoftwareFlag = enableSoftwareConfig;
                            }
                            hardwareConfig = !enableSoftwareConfig;
                        }
                        tStep = 5;
                        #endregion
                    }

					if (hasDI) 
					{
						di.UpdateDI();
                        tStep = 6;
						// The short sleeps between calls spread the module requests out within
						// each pass.
						System.Threading.Thread.Sleep(2); 

						diLatch.UpdateDILatch();
						System.Threading.Thread.Sleep(2); 
                        tStep = 7;
						diCnt.UpdateCnt();
						System.Threading.Thread.Sleep(2); 
					}
					if (hasDO) 
					{
                        tStep = 8;
						doCtrl.UpdateDO();
					}
                    System.Threading.Thread.Sleep(2); 

					if (hasWDT) 
					{
                        tStep = 9;
						wdt.UpdateWDT();
					}
                    System.Threading.Thread.Sleep(2); 
					Application.DoEvents();                    
				}
				catch(Exception ex) 
				{
                    MessageBox.Show(ex.Message,"Exception happened at Step " + tStep.ToString());
				}
			}
		}

		/// <summary>
		/// Activated fires each time the form regains focus; activated makes only the first one
		/// start monitoring. The call to RunMonitor blocks here until runFlag is cleared.
		/// </summary>
		private void frmDIO_Activated(object sender, System.EventArgs e)
		{
			if (!activated) 
			{
				frmActivated = true;
				runFlag = true;
				activated = true;
				try 
				{
					RunMonitor();
                    // Runs only after the loop ends. Removing a newly built delegate works because
                    // delegate equality compares target and method, so the subscriptions made in
                    // the constructor are dropped.
                    EventCenter.doConfigEvent -= new LANNOTRA.EventCenter.ConfigEventHandler(this.OnConfigEvent);
                    EventCenter.ExceptionEvent -= new LANNOTRA.EventCenter.ExceptionHandler(this.OnExceptionMessage);
                    EventCenter.ProtocolChangedEvent -= new LANNOTRA.EventCenter.ProtocolChangedHandler(this.OnProtocolChanged);
				}
				catch(Exception) 
				{
					runFlag = false;
				}
			}
		}

		/// <summary>
		/// Writes the panel's settings with argument 0x40; any result other than NO_ERROR clears
		/// runFlag and closes the form. The remote push through iniCtrl still runs after that
		/// close.
		/// </summary>
		private void btnSetting_Click(object sender, System.EventArgs e)
		{
            if (ioConfig.UpdateModuleConfig(0x40) != (short)ErrorCode.NO_ERROR)
            {
                runFlag = false;
                Close();
            }
            if (gIO.isRemote && !gIO.module.ru87K) iniCtrl.ToRemote();
		}
		/// <summary>
		/// Every firmware comparison in the constructor and the hex value in the title use this
		/// converted value, not the raw gIO.module.Firmware.
		/// </summary>
		public int Firmware	
		{
			get 
			{
				return Utility.ToFirmware(gIO.module.Firmware); 
			}
		}

		/// <summary>
		/// Writes each event line through Document.TLog in list order; the list itself is kept, so
		/// a second save writes the same lines again.
		/// </summary>
		private void btnSaveEvent_Click(object sender, System.EventArgs e)
		{
			try 
			{
				
				for (int i = 0; i < lstEvent.Items.Count;  i++)
				{
                    Document.TLog(ID, lstEvent.Items[i].ToString());
				}
				statusBar.Text = "Save Event Log OK";
			}
			catch(Exception ex) 
			{
                EventCenter.Raise(ex.Message, "Exception at SaveEventMessage");
			}
		}

		/// <summary>
		/// Clears only the on-screen list; lines already saved by btnSaveEvent are not affected.
		/// </summary>
		private void btnClear_Click(object sender, System.EventArgs e)
		{
			lstEvent.Items.Clear();
		}

		/// <summary>
		/// Lists the version of this assembly and each child control. The channel tests match the
		/// ones that decided whether InitDO and InitDI ran, and wdt is listed only when hasWDT is
		/// set.
		/// </summary>
		private void LoadVer()
		{
			lstAbout.Items.Add(assemName + ".dll Version :" + assemVer);
			lstAbout.Items.Add(IOModule.assemName + ".dll Version :" + IOModule.assemVer);                        
            lstAbout.Items.Add(Utility.assemName + ".dll Version :" + Utility.assemVer);

			if (gIO.module.doCh > 0) 
			{
				lstAbout.Items.Add(doCtrl.assemName + ".dll Version :" + doCtrl.assemVer);
				if (hasWDT) lstAbout.Items.Add(wdt.assemName + ".dll Version :" + wdt.assemVer);
			}
			if (gIO.module.diCh > 0) 
			{
				lstAbout.Items.Add(di.assemName + ".dll Version :" + di.assemVer);
				lstAbout.Items.Add(diCnt.assemName + ".dll Version :" + diCnt.assemVer);
				lstAbout.Items.Add(diLatch.assemName + ".dll Version :" + diLatch.assemVer);
			}
            lstAbout.Items.Add(ioConfig.assemName + ".dll Version :" + ioConfig.assemVer);
            // The ZT DIP switch panel is listed only when it was created.
            if (hasDipSW) lstAbout.Items.Add(dipSW.assemName + ".dll Version :" + dipSW.assemVer);
            if (gIO.isRemote && !gIO.module.ru87K) lstAbout.Items.Add(iniCtrl.assemName + ".dll Version :" + iniCtrl.assemVer);
		}

		#region "Stock Properties"
		/// <summary>
		/// All capability tests read the ID through here; IndexOf and == are case-sensitive, so "t"
		/// and "T" are treated as different.
		/// </summary>
		public string ID 
		{
			get 
			{
				return gIO.module.ID; 
			}
		}
		/// <summary>
		/// Zero means no DO channels: the DO tab is removed and no DO control is created.
		/// </summary>
		public short DOCh 
		{
			get 
			{
				return gIO.module.doCh; 
			}
		}
        
		/// <summary>
		/// Zero means no DI channels: the DI, DI latch and DI counter tabs are removed and InitDI
		/// is not called.
		/// </summary>
		public short DICh 
		{
			get 
			{
				return gIO.module.diCh; 
			}
        }
        #endregion
	}
}
