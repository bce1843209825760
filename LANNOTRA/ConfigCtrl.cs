/*
 * Shows and changes one module's communication setup through a CIO: protocol, address, baud rate,
 * parity and checksum, plus response delay, RF power, DI reversal and the 32-bit DI counter. The
 * constructor reads the device with GetConfig, fills the choices with LoadUI and selects the
 * current values with ShowInitCommUI, which records the starting indices that UpdateModuleConfig
 * compares against. The FF byte lives in the bit array ffBit, entry i being bit i. DCON modules
 * are written with one combined config command, Modbus modules with separate commands. For remote
 * modules, the change handlers patch the offline MODULE_CONFIG command.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Runtime.InteropServices;
using LANNOTRA;
namespace LANNOTRA
{
    public class ConfigCtrl : UserControl
    {
        #region Global
        /// <summary>
        /// Frees the GDI handle in hBitmap, called from the public Dispose.
        /// </summary>
        [DllImport("gdi32.dll")]
        public static extern bool DeleteObject(IntPtr hObject);
        #endregion
        #region Var
        private IntPtr hBitmap;
        /// <summary>
        /// Holds the module's connection and cached settings (TT, FF, netAddress, protocol, baud,
        /// parity). GetConfig and UpdateModuleConfig both read and write it, so the refreshed
        /// values are kept there.
        /// </summary>
        private CIO gIO;
        private string pathString = null;
        private string keyPathString = "SOFTWARE\\Apps\\Dcon_Utility";
        private RegistryKey programName;
        private RegistryKey start;
        #endregion
        #region CommunicationVar
        /// <summary>
        /// These selections are captured by ShowInitCommUI. UpdateModuleConfig treats a differing
        /// current index as a change to send.
        /// </summary>
        private int parityIndex=0;
        private int protocolIndex=0;
        /// <summary>
        /// Taken from bit 6 of gIO.FF, not from cboChecksum, so a mismatch between the two already
        /// counts as a checksum change.
        /// </summary>
        private int checksumIndex=0;
        private int baudrateIndex=0;

        #endregion

        #region AutoConfigVar
        /// <summary>
        /// Address read from the device, either from chars 1–2 of the DCON reply or through
        /// GetModbusAddress. UpdateZTSoftwareConfig shows it while ZT software configuration is
        /// ticked.
        /// </summary>
        private byte eepAddress = 1;
        private byte eepChecksum= 0;
        private byte eepBaud = 0;
        /// <summary>
        /// Copied from io.netAddress in the constructor. UpdateZTSoftwareConfig puts it back in
        /// txtAddress when ZT hardware configuration is chosen.
        /// </summary>
        private byte useNetAddress = 1;
        /// <summary>
        /// The constructor passes useTypeCode and useFF to GetConfig by reference, so they hold the
        /// last values read rather than these starting values.
        /// </summary>
        private byte useTypeCode = 64;
        private byte useBaudrate = 10;
        private byte useChecksum = 0;
        private byte useFF = 0;
        /// <summary>
        /// Bit i of FF sits at index i; there are nine slots, but only 0–7 are used. From the code:
        /// bits 0–1 are data format, 2–5 slew rate on 7024 modules, 4 software WDT on 7017, 5 and 7
        /// filter settings, and 6 checksum.
        /// </summary>
        private Byte[] ffBit = new Byte[9];
        /// <summary>
        /// Copied from gIO.useProtocol at construction. It decides between the DCON and Modbus
        /// paths in GetConfig and UpdateModuleConfig and is not refreshed after a protocol change.
        /// </summary>
        private byte useProtocol = 0;
        private byte TypeCode = 0;
        /// <summary>
        /// Filled from the parity selection by UpdateModuleConfig and
        /// cboParity_SelectedIndexChanged before the parity code is derived.
        /// </summary>
        private byte useParity=0;
        private byte useDataBit=8;
        private byte useStopBit = 1;
        private byte supportedProtocol = 0;
        private float useDelayTime = 0;
        /// <summary>
        /// Set from the constructor's flags. Each one hides, disables or skips a feature the module
        /// lacks.
        /// </summary>
        private bool SupportDelayTime = false;
        private bool SupportParity = false;
        private bool SupportModbusEngineer = false;
        private bool SupportTypeCode = false;
        /// <summary>
        /// While false, ckDIReverse_CheckStateChanged sends nothing, so GetConfig can set the box
        /// from device data without writing it straight back.
        /// </summary>
        private bool activated = false;

        public string assemName = String.Empty;
        public string assemVer = String.Empty;
        public string protoVer = String.Empty;
        private bool OffLineFlag = false;
        private AutoConfigStruct offlineConfig = new AutoConfigStruct();
        #endregion
        #region ZTsoftwareConfig Var
        /// <summary>
        /// One-shot latches for UpdateZTSoftwareConfig. Each loads an address into txtAddress once
        /// when the mode switches, then lets the user edit it.
        /// </summary>
        private bool softConfigChanged=false;
        private bool hardConfigChanged=false;
        #endregion
        #region Add DI Reverse Variant
        private bool previousDIReverse = false;
        #endregion
        #region Add RF Power
        /// <summary>
        /// Set by the constructor for ZT modules whose firmware passes the check; it gates RF power
        /// reads and writes.
        /// </summary>
        private bool needRFPower = false;
        #endregion

        /// <summary>
        /// True while the DIP switches select hardware configuration. GetConfig then leaves gIO.FF
        /// unchanged for IDs starting with "Z".
        /// </summary>
        private bool isHardWareConfig = false;
        private static string configFile = string.Empty;

        #region Controls
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.NumericUpDown txtAddress;
        private System.Windows.Forms.Label lbHex;
        private System.Windows.Forms.Label lbDelayTime;
        private System.Windows.Forms.TextBox txtDelayTime;
        private System.Windows.Forms.Label lbParity;
        private System.Windows.Forms.Label lbChecksum;
        private System.Windows.Forms.Label lbBaudrate;
        private System.Windows.Forms.Label lbProtocol;
        private System.Windows.Forms.Label lbAddress;
        private System.Windows.Forms.ComboBox cboChecksum;
        private System.Windows.Forms.ComboBox cboParity;
        private System.Windows.Forms.ComboBox cboProtocol;
        private System.Windows.Forms.ComboBox cboBaudrate;
        private System.Windows.Forms.CheckBox ckZTSoftware;
        private System.Windows.Forms.Label lbRFPower;
        private System.Windows.Forms.NumericUpDown txtRFPower;
        private System.Windows.Forms.CheckBox ckDIReverse;
        private System.Windows.Forms.Label lbms;
        /// <summary>
        /// Index 0 is the 16-bit and index 1 the 32-bit counter; Enable32BitDICnt sends the index
        /// as it is.
        /// </summary>
        private System.Windows.Forms.ComboBox cboEnable32BitDICnt;
        #endregion

        #region Constructor
        /// <summary>
        /// Reads the module before building the UI. InitializeComponent must run first because
        /// every later step touches controls.
        /// </summary>
        public ConfigCtrl(CIO io, bool ifOffline, bool parityFlag, bool delayFlag, bool modFlag,bool hasTypeCode)
        {
            // Fills the public assemName, assemVer and protoVer fields from the running assembly
            // and Protocol.GetVersion.
            System.Reflection.Assembly asm = System.Reflection.Assembly.GetExecutingAssembly();
            System.Reflection.AssemblyName name = asm.GetName();
            assemName = name.Name;
            assemVer =name.Version.ToString();
            protoVer = Protocol.GetVersion();
            InitializeComponent();
            gIO = io;
            OffLineFlag = ifOffline;
            activated = false;            
            useProtocol = (byte)gIO.useProtocol;
            SupportParity = parityFlag;
            SupportDelayTime = delayFlag;
            SupportModbusEngineer = modFlag;
            SupportTypeCode = hasTypeCode;
            // A protocol below 1 is DCON, with addresses 0–255 and an editable checksum. Modbus
            // allows 1–247 and disables the checksum choice.
            if (gIO.useProtocol < 1)
            {
                this.txtAddress.Maximum = 255;
                this.txtAddress.Minimum = 0;
            }
            else
            {
                this.txtAddress.Maximum = 247;
                this.txtAddress.Minimum = 1;
                this.cboChecksum.Enabled = false;
            }
            useNetAddress = (byte)io.netAddress;

            // The DI reverse box only appears for modules reporting hasDIActive; GetConfig and
            // UpdateModuleConfig use the same test.
            if (gIO.module.hasDIActive == true) this.ckDIReverse.Visible = true;
            else this.ckDIReverse.Visible = false;

            #region Modify for DL/SC with ru87K
            if(gIO.module.ID.IndexOf("ZT")>=0){
                #region Modify for 7000 Series RF Power
                // Modules with analog channels need a higher firmware value than those without.
                // Both compare the result of Utility.ToFirmware.
                if ((gIO.module.aiCh > 0 || gIO.module.aoCh > 0) && Utility.ToFirmware(gIO.module.Firmware) >= 0xA200)
                {
                    needRFPower = true;
                    this.lbRFPower.Visible = true;
                    this.txtRFPower.Visible = true;
                }
                else if ((gIO.module.aiCh == 0 && gIO.module.aoCh == 0) && Utility.ToFirmware(gIO.module.Firmware) >= 0x200)
                {
                    needRFPower = true;
                    this.lbRFPower.Visible = true;
                    this.txtRFPower.Visible = true;
                }

                #endregion

            }
            #endregion

            // The order matters: GetConfig fills ffBit and gIO, LoadUI adds the combo items, and
            // ShowInitCommUI selects among them. Setting SelectedIndex on an empty combo throws.
            GetConfig(ref this.useTypeCode,ref this.useFF);
            LoadUI();
            ShowInitCommUI();
        }

        /// <summary>
        /// Shows the device's RF power. On any error code the box keeps its previous value.
        /// </summary>
        private void GetRFPower()
        {
            short rtnCode=0;
            short rfPower=0;
            CmdDebug Cmd = new CmdDebug("GetRF_Power");

            rtnCode = Protocol.GetRFPower(this.gIO, ref Cmd,ref rfPower);
            if (rtnCode == (short)ErrorCode.NO_ERROR)
            {
                // txtRFPower accepts 0–15. A reading outside that range makes the Value setter
                // throw, which GetConfig catches.
                this.txtRFPower.Value = rfPower;
            }
        }

        /// <summary>
        /// Sends txtRFPower's value and, on success, reads it back so the box shows what the device
        /// holds.
        /// </summary>
        private void SetRFPower()
        {
            short rtnCode = 0;
            short rfPower = 0;
            CmdDebug Cmd = new CmdDebug("SetRF_Power");
            rfPower = (Int16)this.txtRFPower.Value;
            rtnCode = Protocol.SetRFPower(this.gIO, ref Cmd, rfPower);
            if(rtnCode == (short)ErrorCode.NO_ERROR){
                GetRFPower();
            }
        }


        #endregion
        #region Communication Function

        /// <summary>
        /// Clears activated before disposing so no DI reverse change is sent while the control is
        /// torn down.
        /// </summary>
        public void Release()
        {
            activated = false;
            this.Dispose();
        }

        /// <summary>
        /// Reads the module's current settings into gIO, ffBit, eepAddress and the DI reverse box,
        /// and returns tt and ff through the references. Returns the code of the last command
        /// issued. Any exception is reported through EventCenter, and the code so far is returned.
        /// </summary>
        public short GetConfig(ref byte tt,ref byte ff)
        {
            #region Var
            short rtnCode = 0;
            short DIReverse = 0;
            byte useBuad = 0;
            short softWDT = 0;
            #endregion
            try
            {
                #region RF Power

                // The RF power box is filled first, independent of the protocol.
                if (needRFPower == true)
                {
                    GetRFPower();
                }

                #endregion

                #region DI inverse
                // Only IDs starting with a lowercase "t" and with high enough firmware get the
                // 32-bit counter option. This also sets gIO.module.support32BitDICounter, which
                // UpdateModuleConfig checks.
                if (gIO.module.ID.Substring(0, 1) == "t" && Utility.ToFirmware(gIO.module.Firmware) >= 0xA107)
                {
                    gIO.module.support32BitDICounter = true;
                    this.cboEnable32BitDICnt.Visible = true;
                    Get32BitConfig();                    
                }
                #endregion

                #region DCON
                if (this.useProtocol == (byte)Var.Protocol._DCON)
                {
                    CmdDebug Cmd = new CmdDebug("GetModuleConfig");
                    // One command returns the type code, the combined baud/parity byte and FF.
                    rtnCode = Protocol.GetModuleConfig(gIO, ref Cmd, ref tt, ref useBuad, ref ff);
                    if (rtnCode == (short)ErrorCode.NO_ERROR)
                    {
                        byte Parity = 0;
                        useTypeCode = tt;
                        // The low six bits carry the baud code and the top two the parity code, so
                        // 0x8A gives baud 10 and parity 2.
                        useBaudrate = (byte)(useBuad & 0x3F);
                        Parity = (byte)((useBuad & 0xC0) >> 6);
                        // Spreads ff over ffBit; the rest of the class rebuilds the byte as
                        // ffBit[i] << i.
                        Protocol.toBinary(ff, 8, ffBit);
                        useFF = ff;
                        // LC, DL and SC modules always get TT 24 here, whatever type code the
                        // device reported.
                        if (this.gIO.module.ID.IndexOf("LC") >= 0 || this.gIO.module.ID.IndexOf("DL") >= 0 ||this.gIO.module.ID.IndexOf("SC") >= 0)
                        {
                           
                            gIO.TT = 24;
                                
                        }
                        else
                        {
                            gIO.TT = tt;
                        }
                       

                        // A Z module in hardware configuration keeps its earlier gIO.FF.
                        if (this.gIO.module.ID.Substring(0, 1) == "Z" && this.isHardWareConfig==true)
                        {
                          
                        }
                        else
                        {
                            gIO.FF = ff;

                        }
                        // Only replies of 9 or 11 characters carry the address this way. Chars 1–2
                        // are hex, so "1F" gives 31; other lengths keep the previous eepAddress.
                        if (Cmd.rec.Length == 9 || Cmd.rec.Length == 11)
                        {
                            eepAddress =Convert.ToByte(Cmd.rec.Substring(1, 2), 16);
                        }
                    }
                    else
                    {
                    }
                }
                else//Modbus
                {
                    // Modbus path: FF is assembled here from separate reads into ffBit rather than
                    // read as one value.
                    CmdDebug Cmd = new CmdDebug("GetModbusAddress");
                    rtnCode = Protocol.GetModbusAddress(gIO, ref Cmd, ref eepAddress);
                    // Starts from all-zero bits, so any read that fails leaves its bits at 0.
                    for (int i = 0; i < 8; i++)
                    {
                        ffBit[i] = 0;
                    }
                    byte filterEn = 0;
                    byte filter200Hz = 0;
                    byte dataFormat = 0;
                    byte slewRateVal = 0;
                    // Filter bits are read only for analog-input modules whose IDs contain none of
                    // LC, DL or PIR.
                    if (this.gIO.module.aiCh > 0 && (this.gIO.module.ID.IndexOf("LC") < 0 && this.gIO.module.ID.IndexOf("DL") < 0) && this.gIO.module.ID.IndexOf("PIR") < 0)
                    {
                        Cmd = new CmdDebug("GetFilterFastMode");
                        rtnCode = Protocol.GetModuleFF(gIO, ref Cmd, ref filterEn, ref filter200Hz);
                        if (rtnCode == (short)ErrorCode.NO_ERROR)
                        {
                            ffBit[5] = filter200Hz;
                            ffBit[7] = filterEn;
                        }
                    }

                    if (SupportModbusEngineer == true)
                    {
                        // These families get data-format bits of 0 without asking the device;
                        // LC221 is the one LC ID that is asked.
                        if ((this.gIO.module.ID.IndexOf("LC") >= 0 && this.gIO.module.ID !="LC221") || this.gIO.module.ID.IndexOf("DL") >= 0 || (this.gIO.module.ID.IndexOf("SC") >= 0 && this.gIO.module.ID.IndexOf("PIR") < 0))
                        {
                            ffBit[0] = 0;
                            ffBit[1] = 0;
                        }
                        else
                        {
                            Cmd = new CmdDebug("GetModbusDataFormat");
                            rtnCode = Protocol.GetModbusDataFormat(gIO, ref Cmd, ref dataFormat);
                            if (rtnCode == (short)ErrorCode.NO_ERROR)
                            {
                                // A device value of 0 sets bit 1 and any other value clears it;
                                // bit 0 is always 0. UpdateModuleConfig reverses this mapping.
                                if (dataFormat == 0)
                                {
                                    ffBit[0] = 0;
                                    ffBit[1] = 1;
                                }
                                else
                                {
                                    ffBit[0] = 0;
                                    ffBit[1] = 0;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Without Modbus engineering support, bit 1 is set by default.
                        ffBit[0] = 0;
                        ffBit[1] = 1;
                    }

                    // Runs after the filter read, so on these IDs bits 2–5 hold the slew rate,
                    // including bit 5.
                    if (this.gIO.module.ID == "7024"||this.gIO.module.ID == "7024R")
                    {
                        slewRateVal = 0;
                        Cmd = new CmdDebug("GetModuleSlewRate");
                        rtnCode = Protocol.GetModuleSlewRate(gIO, ref Cmd, ref slewRateVal);
                        if (rtnCode== (short)ErrorCode.NO_ERROR)
                        {
                            byte[] bitArray = new byte[4];
                            // UpdateModuleConfig rebuilds the value as ffBit[i] << (i - 2), so
                            // ffBit[2] is its lowest bit.
                            Protocol.toBinary(slewRateVal, 4, bitArray);
                            for (int i = 2; i < 6; i++)
                            {
                                ffBit[i] = bitArray[i - 2];
                            }
                        }
                    }
                    #region WDT
                    // On 7017 modules with high enough firmware, bit 4 takes the software WDT
                    // value read here, cast to a byte.
                    if (this.gIO.module.ID == "7017" && Utility.ToFirmware(this.gIO.module.Firmware) >= 0xC104)
                    {
                        Cmd = new CmdDebug("GetSoftwareWDT");
                        rtnCode = AIProtocol.GetSoftWDT(gIO, ref Cmd, ref softWDT);
                        if (rtnCode == (short)ErrorCode.NO_ERROR)
                        {
                            ffBit[4] = (byte)softWDT;
                        }
                    }
                    #endregion

                    #region Compute FF
                    // For example, bits 1 and 7 set give 2 + 128 = 0x82, which also becomes
                    // gIO.FF.
                    ff=0;
                    for (int i = 0; i < 8; i++)
                    {
                        ff += (byte)(ffBit[i] << i);
                    }
                    gIO.FF = ff;
                    #endregion

                    // TT falls back to 0 unless a type code is read or the family rule below sets
                    // it to 24.
                    gIO.TT = 0;
                    if (SupportTypeCode == true)
                    {
                        Cmd = new CmdDebug("GetModuleTypeCode");
                        rtnCode = Protocol.GetModuleTypeCode(gIO, ref Cmd, ref tt);
                        if (rtnCode == (short)ErrorCode.NO_ERROR) gIO.TT = tt;
                    }
                    else
                    {
                        if (this.gIO.module.ID.IndexOf("LC") >= 0 || this.gIO.module.ID.IndexOf("DL") >= 0 || (this.gIO.module.ID.IndexOf("SC") >= 0 && this.gIO.module.ID.IndexOf("PIR") < 0))
                        {
                            gIO.TT = 24;
                        }
                    }
                }
                #endregion

                #region Response Dealy Time
                // Refreshes txtDelayTime from the device.
                if (SupportDelayTime == true)
                    GetDelayTime();
                #endregion

                #region DIReverse
                // activated is cleared around the update, so setting ckDIReverse.Checked here does
                // not fire a write. previousDIReverse keeps the value read.
                DIReverse = 0;
                if (gIO.module.hasDIActive == true)
                {
                    activated = false;
                    CmdDebug Cmd = new CmdDebug("GetDIReverseFlag");
                    rtnCode = DIOProtocol.GetDIReverseFlag(gIO, ref Cmd, ref DIReverse);
                    if (DIReverse == 0)
                    {
                        previousDIReverse = false;
                        ckDIReverse.Checked = false;
                    }
                    else
                    {
                        previousDIReverse = true;
                        ckDIReverse.Checked = true;
                    }
                    activated = true;
                }
                #endregion
            }
            catch (Exception e)
            {
                // Any exception stops reading, such as one from an ID too short for Substring or a
                // bad reply. The settings read so far stay applied.
                EventCenter.Raise(e.Message, "Exception at GetConfig");
            }
            return rtnCode;
        }
        /// <summary>
        /// Loade the configuration of module
        /// </summary>
        private void LoadUI()
        {
            // Builds the choice lists and decides which controls are visible and editable. Items
            // are appended, so calling this again would duplicate every list.
            try
            {
                short modSupProtocol = gIO.supportedProtocol;
                #region Protocol
                // The protocol list follows supportedProtocol: -1 or 0 gives only entry 0, 1 adds
                // entry 1, and 3 adds entries 1 and 3. Any other value leaves the list empty, and
                // ShowInitCommUI's selection then fails.
                if (modSupProtocol == -1 || modSupProtocol == 0)
                    cboProtocol.Items.Add(Var.protocolStr[0] );//only support ASCII
                else if (modSupProtocol == 1)
                {
                    cboProtocol.Items.Add(Var.protocolStr[0]);
                    cboProtocol.Items.Add(Var.protocolStr[1]);
                }
                else if (modSupProtocol == 3)
                {
                    cboProtocol.Items.Add(Var.protocolStr[0]);
                    cboProtocol.Items.Add(Var.protocolStr[1]);
                    // With three items, combo index 2 shows protocolStr[3]. ShowInitCommUI and
                    // UpdateModuleConfig translate ModbusASCII to and from index 2.
                    cboProtocol.Items.Add(Var.protocolStr[3]);
                }
                #endregion
                #region Delay Time
                if (SupportDelayTime == false)
                {
                    this.txtDelayTime.Visible = false;
                    this.lbDelayTime.Visible = false;
                    this.lbms.Visible = false;
                }
                #endregion
                #region Parity
                if (SupportParity == false)
                    this.cboParity.Enabled = false;
                #endregion
                #region Baud Rate
                // Codes are added from 10 down to 3, so combo index = 10 - baud code: index 0 is
                // code 10 and index 7 is code 3.
                for (int i = 10; i >= 3; i--)
                {
                    this.cboBaudrate.Items.Add(Var.BaudRateSelection[i].ToString());
                }
                #endregion
                
                #region Checksum
                // Indices 0 and 1 match the checksum bit value written to FF bit 6.
                this.cboChecksum.Items.Add(Var.checksumStr[0]);
                this.cboChecksum.Items.Add(Var.checksumStr[1]);
                #endregion
                #region Paraiit
                // Four entries whose order matches the switch in UpdateModuleConfig: 0 and 1
                // differ in stop bits, while 2 and 3 set parity values 2 and 1.
                for (int i = 0; i < 4; i++)
                    this.cboParity.Items.Add(Var.parityS[i] + "-" + Var.parityString[i]);
                #endregion
                #region Is remote or local module
                // Communication settings are locked in three cases: the module is local and sits
                // in a slot; its ID contains LC or SC or starts with "Z", "20" or "XV"; or it is
                // an ru87K module.
                if (((gIO.isRemote == false) && (gIO.slotLocate != -1)) || !(gIO.module.ID.IndexOf("LC") < 0 && gIO.module.ID.IndexOf("SC") < 0 && gIO.module.ID.Substring(0, 1) != "Z" && gIO.module.ID.Substring(0, 2) != "20" && gIO.module.ID.Substring(0, 2) != "XV") || gIO.module.ru87K)
                {
                    this.cboProtocol.Enabled = false;
                    this.cboBaudrate.Enabled = false;
                    this.cboParity.Enabled = false;
                    this.cboChecksum.Enabled = false;
                    // A module in a slot shows address 0; setting Value raises
                    // txtAddress_ValueChanged.
                    if (SlotLocate >= 0)
                        this.txtAddress.Value = 0;
                    this.txtAddress.Enabled = false;
                    if (gIO.module.ru87K == true)
                        this.txtDelayTime.Enabled = false;
                }
                else
                {
                    // Remote modules get every setting unlocked; local ones keep the designer
                    // state.
                    if (gIO.isRemote == true)
                    {
                        this.cboProtocol.Enabled = true;
                        this.cboBaudrate.Enabled = true;
                        this.cboParity.Enabled = true;
                        this.cboChecksum.Enabled = true;
                        this.txtAddress.Enabled = true;

                    }
                    else
                    {
                    }
                }
                #endregion

                #region ZT Software configuration
                // Only IDs starting with "Z" show the ZT software box, unticked;
                // UpdateZTSoftwareConfig drives it from there.
                if (gIO.module.ID.Substring(0, 1) == "Z")
                {
                    this.ckZTSoftware.Checked = false;
                    this.ckZTSoftware.Visible = true;
                }
                else
                    this.ckZTSoftware.Visible = false;
                #endregion
                #region 
                // Substring(0, 3) throws for IDs shorter than three characters, and the catch then
                // skips only this last step.
                string moduleName = gIO.module.ID.Substring(0, 3);
               
                // These prefixes hide the response delay and lock the address box.
                if ((moduleName == "841") || (moduleName == "881") || (moduleName == "8KE") || (moduleName == "843") || (moduleName == "883") || (moduleName == "iP-"))
                {
                    this.lbDelayTime.Visible = false;
                    this.txtDelayTime.Visible = false;
                    this.txtAddress.Enabled = false;
                }
                #endregion
            }
            catch (Exception e)
            {
                EventCenter.Raise(e.Message, "Load Communication UI failed ");
            }
        }
        /// <summary>
        /// Returns one FF bit as held locally; the index must be 0–8.
        /// </summary>
        public byte GetFFBit(int index)
        {
            return ffBit[index];
        }
        /// <summary>
        /// Initialize the configuration of module
        /// </summary>
        private void ShowInitCommUI()
        {
            // Selects each combo to match gIO and records the starting indices. LoadUI must have
            // filled the lists first.
            try
            {
                //set Address
                this.txtAddress.Value = gIO.netAddress;
                //是遠程或是LOCAL

                if ((gIO.isRemote == true))
                {
                    // Remote modules show remoteProtocol and local ones useProtocol. ModbusASCII
                    // maps to index 2; any other value is used as the index itself.
                    if (gIO.remoteProtocol == (short)Var.Protocol._ModbusASCII)
                        cboProtocol.SelectedIndex = 2;
                    else
                        cboProtocol.SelectedIndex = gIO.remoteProtocol;
                }
                else
                {
                    if (gIO.useProtocol == (short)Var.Protocol._ModbusASCII)
                        cboProtocol.SelectedIndex = 2;
                    else
                        cboProtocol.SelectedIndex = gIO.useProtocol;
                }
                protocolIndex = cboProtocol.SelectedIndex;
                if (gIO.useProtocol > 0)
                {
                    //modbus
                }
                else
                {
                    // DCON labels get "(INIT*)", and so does the DI reverse box, except on ZT and
                    // "20" modules.
                    this.lbProtocol.Text = this.lbProtocol.Text + "(INIT*)";
                    this.lbBaudrate.Text = this.lbBaudrate.Text + "(INIT*)";
                    this.lbChecksum.Text = this.lbChecksum.Text + "(INIT*)";
                    this.lbParity.Text = this.lbParity.Text + "(INIT*)";

                    if (gIO.module.ID.IndexOf("ZT")>=0 || gIO.module.ID.Substring(0,2) == "20")
                    {
                    }
                    else
                    {
                        this.ckDIReverse.Text = this.ckDIReverse.Text + "(INIT*)";
                    }
                }
                #region BaudRate
                // A gIO.useBaudrate of 6 selects index 4. A code outside 3–10 gives an index
                // outside the list and ends the method in the catch.
                cboBaudrate.SelectedIndex = 10 - gIO.useBaudrate;
                baudrateIndex = cboBaudrate.SelectedIndex;
                #endregion
                #region checksum
                cboChecksum.SelectedIndex = gIO.useChecksum;
                // checksumIndex comes from FF bit 6: FF 0x40 gives 1, so picking index 1 again is
                // not seen as a change.
                checksumIndex = (gIO.FF & 0x40) >> 6;
                #endregion
                #region Parity
                // Parity 0 with one stop bit gives index 0 and with two gives 1; parity 2 gives 2,
                // parity 1 gives 3, and anything else falls back to 0.
                if (gIO.useParity == 0)
                {
                    if (gIO.useStopBit == 1) cboParity.SelectedIndex = 0;
                    else cboParity.SelectedIndex = 1;
                }
                else if (gIO.useParity == 2)
                {
                    cboParity.SelectedIndex = 2;
                }
                else if (gIO.useParity == 1)
                {
                    cboParity.SelectedIndex = 3;
                }
                else
                {
                    cboParity.SelectedIndex = 0;
                }
                parityIndex = cboParity.SelectedIndex;
                #endregion
            }
            catch (Exception e)
            {
                EventCenter.Raise(e.Message, "ShowCommunicationUI failed ");
            }
        }
        /// <summary>
        /// Update the module configuration
        /// </summary>
        /// <returns>Return send command result</returns>
        public short UpdateModuleConfig(byte tt)
        {
            #region Var
            // Writes the edited settings to the module and refreshes local state; tt is the type
            // code to store. Returns NO_ERROR, or CmdError when the DCON config command fails.
            // Returns FunctionError when an exception occurs or mustClose ends the run.
            bool mustClose = false;
            bool UpdateValue = false;
            bool hardConfgFlag = false;
            bool baudFlag = false;
            bool checksumFlag = false;
            bool parityFlag = false;
            bool protocolFlag = false;
            CmdDebug Cmd = new CmdDebug("Update Module Config");
            byte Parity = 0;
            byte ff = 0;
            byte protocolChange = 0;
            short rtnCode = 0;
            short nameRtnCode = 0;
            // txtAddress is limited to 0–255 by the constructor, so the cast keeps the value.
            byte newAddress = (byte)this.txtAddress.Value;
            // Combo index 0 gives baud code 10 and index 7 gives 3.
            byte Baudrate = (byte)(10 - this.cboBaudrate.SelectedIndex);
            #endregion

            #region Update 32 Bit DI Counter Enable/Disable
            // The counter mode and RF power are written before anything else and regardless of the
            // later outcome.
            if (gIO.module.support32BitDICounter == true)
            {
                Enable32BitDICnt();
            }


            #endregion

            #region Update RF Power
            if(needRFPower==true){
                SetRFPower();
            }

            #endregion

            ff = 0;
            // Writes the checksum choice into bit 6 first. With ffBit[7] set and checksum 1, ff
            // comes to 0x80 + 0x40 = 0xC0. For remote modules this call also patches the offline
            // command.
            SetFFBit(6, (byte)cboChecksum.SelectedIndex);
            for (int i = 0; i < 8; i++)
            {
                ff += (byte)(ffBit[i] << i);
            }
            // Flags compare against the indices from ShowInitCommUI; the address and type code are
            // compared separately later.
            if (this.cboBaudrate.SelectedIndex != baudrateIndex)
                baudFlag = true;
            if (this.cboChecksum.SelectedIndex != checksumIndex)
                checksumFlag = true;
            if (this.cboParity.SelectedIndex != parityIndex)
                parityFlag = true;
            if (this.cboProtocol.SelectedIndex != protocolIndex)
                protocolFlag = true;

            #region Update Response Delay Time
            // The delay is sent on its own whenever the text parses as a 16-bit number, before the
            // other settings.
            if (SupportDelayTime == true)
            {
                short delayT;
                if (Int16.TryParse(txtDelayTime.Text, out delayT))
                    SetDelayTime(delayT);
            }
            #endregion

            #region compose Parity
            // There is no default case, so an index of -1 leaves useParity and useStopBit as they
            // were.
            switch (this.cboParity.SelectedIndex)
            {
                case 0:
                    useParity = 0;
                    useStopBit = 1;
                    break;
                case 1:
                    useParity = 0;
                    useStopBit = 2;
                    break;
                case 2:
                    useParity = 2;
                    useStopBit = 1;
                    break;
                case 3:
                    useParity = 1;
                    useStopBit = 1;
                    break;
            }
            // Two stop bits give code 1; otherwise parity 0 gives 0, 1 gives 3 and 2 gives 2. The
            // code is later shifted into the top two bits of the baud byte.
            if (useStopBit == 2)
                Parity = 0x01;
            else
            {
                if (useParity == 0)
                    Parity = 0x00;
                else if (useParity == 1)
                    Parity = 0x03;
                else if (useParity == 2)
                    Parity = 0x02;
            }
            #endregion

            #region Protocol
            if (protocolFlag == true)
            {
                // Index 2 is sent as ModbusASCII; other indices are the protocol value itself.
                // Both branches compute the same value.
                if (this.cboProtocol.SelectedIndex == 2)
                    protocolChange = (byte)Var.Protocol._ModbusASCII;
                else
                    protocolChange =(byte) this.cboProtocol.SelectedIndex;
            }
            else
                protocolChange = (byte)this.cboProtocol.SelectedIndex;
            #endregion

            try
            {
                // DCON path: one SetModuleConfig packs the address, type, baud/parity byte and FF.
                if (useProtocol == (byte)Var.Protocol._DCON)
                {
                    #region ASCII
                    // Remote modules are always resent and are marked isINIT.
                    if (this.gIO.isRemote == true)
                    {
                        UpdateValue = true;
                        hardConfgFlag = true;
                        gIO.isINIT = hardConfgFlag;
                    }
                    else
                    { }
                    #region DI
                    // DI reversal is sent first and read back into the box. Setting Checked here
                    // passes through ckDIReverse_CheckStateChanged, which sends only when
                    // activated and remote.
                    if (gIO.module.hasDIActive)
                    {
                        Cmd = new CmdDebug("SetDIReverseFlag");
                        Cmd.cmdType = CmdType.SET;
                        if (this.ckDIReverse.Checked == true)
                            rtnCode = DIOProtocol.SetDIReverseFlag(gIO, ref Cmd,1);
                        else
                            rtnCode = DIOProtocol.SetDIReverseFlag(gIO, ref Cmd, 0);
                        if (rtnCode == (short)ErrorCode.NO_ERROR)
                        {
                            short DIReverse=0;
                            Cmd = new CmdDebug("GetDIReverseFlag");
                            rtnCode = DIOProtocol.GetDIReverseFlag(gIO, ref Cmd, ref DIReverse);
                            if (DIReverse == 0)
                            {
                                ckDIReverse.Checked = false;
                            }
                            else
                            {
                                ckDIReverse.Checked = true;
                            }
                        }
                    }
                    #endregion
                    #region Module Config
                    Cmd = new CmdDebug("SetModuleConfig");
                    // Without a baud, parity or checksum change, the command is SAVE_INIT and is
                    // sent only when FF, TT or the address differ. Any of those three changes
                    // makes it a SET, which is always sent.
                    if (!(parityFlag || baudFlag || checksumFlag))
                    {
                        Cmd.cmdType = CmdType.SAVE_INIT;
                        //如果INIT值並不同
                        if ((gIO.FF != ff) || (gIO.TT != tt) || (gIO.netAddress != newAddress))
                            UpdateValue = true;
                    }
                    else
                    {
                        UpdateValue = true;
                        Cmd.cmdType = CmdType.SET;
                    }
                    if (UpdateValue == true)
                    {
                        // The third byte packs baud and parity: baud 10 with parity code 2 gives
                        // 10 + (2 << 6) = 138, 0x8A.
                        rtnCode = Protocol.SetModuleConfig(gIO, ref Cmd, newAddress, tt, (byte)(Baudrate + (Parity << 6)), ff);
                        // A failed command returns CmdError at once, before any protocol change.
                        if (rtnCode != (short)ErrorCode.NO_ERROR) return (short)ErrorCode.CmdError;
                        if (Cmd.cmdType == CmdType.SAVE_INIT)
                        {
                            // Reads the stored result back, then, if online, checks that the
                            // module still answers.
                            GetConfig(ref useTypeCode, ref useFF);
                            if (gIO.isOffline == false)
                            {
                                // Moving off address 0 counts as a close condition unless the
                                // checks below clear it.
                                if ((((gIO.netAddress == 0) && (newAddress != 0)) == true))
                                {
                                    mustClose = true;
                                }
                                if (gIO.module.ID.Substring(0, 1) == "Z")
                                {
                                    // With ZT software configuration ticked, the new address
                                    // becomes eepAddress and the event is logged as information
                                    // rather than closing.
                                    if (this.ckZTSoftware.Checked == true)
                                    {
                                        eepAddress = newAddress;
                                        EventCenter.ConfigEvent((int)DebugState.NORMAL, System.DateTime.Now.ToString() + " :: " + Cmd.cmdName + "Cmd=" + Cmd.cmd + "; Rec=" + Cmd.rec, "Error Code=" + rtnCode.ToString() + " (" + Var.ZTConfigInfo + ")");
                                        mustClose = false;
                                    }

                                }
                                String moduleName = String.Empty;
                                // A module that still answers with its name clears mustClose and
                                // refreshes gIO.module.ID; no answer sets it.
                                nameRtnCode = Protocol.GetModuleName(gIO, ref moduleName);
                                if (nameRtnCode == (short)ErrorCode.NO_ERROR)
                                {
                                    gIO.module.ID = moduleName;
                                    mustClose = false;
                                }
                                else
                                    mustClose = true;
                            }
                            // Caches the values just written, overwriting what the read-back put
                            // in gIO.
                            gIO.TT = tt;
                            gIO.FF = ff;
                        }
                        else
                        {
                            // After a SET, remote modules are reread into gIO. For local ones,
                            // mustClose ends the method with FunctionError below.
                            if (gIO.isRemote == true)
                            {
                                GetConfig(ref useTypeCode, ref useFF);
                                gIO.TT = useTypeCode;
                                gIO.FF = useFF;
                            }
                            else
                                mustClose = true;
                        }
                    }
                    #endregion
                    #region Protocol
                    if (protocolFlag == true)
                    {
                        if (gIO.isRemote == true)
                        {
                            // Remote modules only record the new protocol in gIO; local ones get
                            // SetModuleProtocol.
                            gIO.remoteProtocol = protocolChange;
                        }
                        else
                        {
                            Cmd = new CmdDebug("SetModuleProtocol");
                            Cmd.cmdType = CmdType.SET;
                            rtnCode = Protocol.SetModuleProtocol(gIO, ref Cmd,protocolChange);
                            if ((rtnCode != (short)ErrorCode.NO_ERROR))
                            {
                                mustClose = true;
                            }
                            else
                            {
                                // Reselects the combo from gIO.useProtocol after the command,
                                // which keeps ModbusASCII at index 2.
                                switch (gIO.useProtocol)
                                {
                                    case (short)Var.Protocol._DCON:
                                        cboProtocol.SelectedIndex = 0;
                                        break;
                                    case (short)Var.Protocol._ModbusRTU:
                                        cboProtocol.SelectedIndex = 1;
                                        break;
                                    case (short)Var.Protocol._ModbusASCII:
                                        cboProtocol.SelectedIndex = 2;		//dcon 2.0
                                        break;
                                }

                            }
                        }

                    }
                    #endregion
                    // Logs the last command with its error text before returning.
                    if (mustClose)
                    {
                        EventCenter.ConfigEvent((int)DebugState.ERROR, System.DateTime.Now.ToString() + " :: " + Cmd.cmdName + "Cmd=" + Cmd.cmd + "; Rec=" + Cmd.rec, "Error Code=" + rtnCode.ToString() + " (" + Var.ErrorCodeStr[rtnCode] + ")");
                        return (short)ErrorCode.FunctionError;
                    }
                    // Rereads the settings so ffBit, gIO and the boxes reflect the device.
                    GetConfig(ref tt, ref ff);
                    #endregion
                }
                else
                {
                    // Modbus path: each setting has its own command, and success on any one clears
                    // mustClose. Failures are not reported individually.
                    if (gIO.module.ID == "7017" && Utility.ToFirmware(gIO.module.Firmware) >= 0xC104)
                    {
                        Cmd = new CmdDebug("SetSoftwareWDT");
                        rtnCode = AIProtocol.SetSoftWDT(gIO, ref Cmd, ffBit[4]);
                        if (rtnCode == (short)ErrorCode.NO_ERROR)
                        {
                            mustClose = false;
                        }
                    }
                    if (SupportTypeCode == true)
                    {
                        // Sent only when the type code differs from gIO.TT.
                        if (tt != gIO.TT)
                        {
                            Cmd = new CmdDebug("SetModuleType");
                            rtnCode = Protocol.SetModuleTypeCode(gIO, ref Cmd, tt);
                            if (rtnCode == (short)ErrorCode.NO_ERROR)
                            {
                                gIO.TT = tt;
                                mustClose = false;
                            }
                        }
                    }

                    #region FF Configuration
                    if (gIO.module.aiCh > 0)
                    {
                        if ((gIO.module.ID.IndexOf("LC") < 0 && gIO.module.ID.IndexOf("DL") < 0 && gIO.module.ID.IndexOf("SC") < 0) && gIO.module.ID.IndexOf("PIR") < 0)
                        {
                            byte filterVal = 0;
                            // Rebuilds the filter byte from bits 7 and 5: both set give 0x80 +
                            // 0x20 = 0xA0.
                            filterVal = (byte)((ffBit[7] << 7) + (ffBit[5] << 5));
                            Cmd = new CmdDebug("SetFilterFastMode");
                            rtnCode = Protocol.SetModuleFF(gIO, ref Cmd, filterVal);
                            if (rtnCode == (short)ErrorCode.NO_ERROR)
                            {
                                mustClose = false;
                            }
                        }
                    }
                    if (this.gIO.module.ID == "7024" || this.gIO.module.ID == "7024R")
                    {
                        byte slewRateVal = 0;
                        for (int i = 2; i < 6; i++)
                        {
                            // ffBit[2] is the lowest slew bit, so bits 2 and 4 set give 1 + 4 = 5.
                            slewRateVal += (byte)(ffBit[i] << (i - 2));
                        }

                        Cmd = new CmdDebug("SetFilterFastMode");
                        rtnCode = Protocol.SetModuleSlewRate(gIO, ref Cmd, slewRateVal);
                        if (rtnCode == (short)ErrorCode.NO_ERROR)
                        {
                            mustClose = false;
                        }
                    }
                    #endregion
                    #region DIReverse
                    if (gIO.module.hasDIActive)
                    {
                        Cmd = new CmdDebug("SetDIReverseFlag");
                        Cmd.cmdType = CmdType.SET;
                        if (this.ckDIReverse.Checked == true)
                            rtnCode = DIOProtocol.SetDIReverseFlag(gIO, ref Cmd, 1);
                        else
                            rtnCode = DIOProtocol.SetDIReverseFlag(gIO, ref Cmd, 0);
                        if (rtnCode == (short)ErrorCode.NO_ERROR)
                        {
                            mustClose = false;
                        }
                    }
                    #endregion
                    #region Data Format
                    if (SupportModbusEngineer == true)
                    {
                        if ((this.gIO.module.ID.IndexOf("LC") < 0 || this.gIO.module.ID =="LC221")&&(this.gIO.module.ID.IndexOf("DL") < 0 && this.gIO.module.ID.IndexOf("SC") < 0) && this.gIO.module.ID.IndexOf("PIR") < 0)
                        {
                            Cmd = new CmdDebug("SetModbusDataFormat");
                            // Reverses GetConfig's read: bit 1 clear sends 1, and bit 1 set sends
                            // 0.
                            if (ffBit[1] == 0) rtnCode = Protocol.SetModbusDataFormat(gIO, ref Cmd, 1);
                            if (ffBit[1] == 1) rtnCode = Protocol.SetModbusDataFormat(gIO, ref Cmd, 0);
                            if (rtnCode == (short)ErrorCode.NO_ERROR)
                            {
                                mustClose = false;
                            }
                        }
                    }
                    #endregion
                    #region Update ModbusAddress
                    // Modules not starting with "Z" or "2" change their address before the
                    // communication parameters are sent.
                    if (this.gIO.module.ID.Substring(0, 1) != "Z" && this.gIO.module.ID.Substring(0, 1) != "2")
                    {
                        if (newAddress != gIO.netAddress)
                        {
                            Cmd = new CmdDebug("SetModbusAddress");
                            rtnCode = Protocol.SetModbusAddress(gIO, ref Cmd, newAddress);
                            if (rtnCode == (short)ErrorCode.NO_ERROR)
                            {
                                gIO.netAddress = newAddress;
                                mustClose = false;
                            }
                        }
                    }
                    #endregion
                    // UpdateValue is still false on entry here, so only a changed baud, parity,
                    // checksum or protocol sends SetCommunicationPara.
                    if (parityFlag || baudFlag || checksumFlag || protocolFlag) UpdateValue = true;
                    if (UpdateValue == true)
                    {
                        #region Update Baud/Parity/Checksum/Protocol
                        Cmd = new CmdDebug("SetCommunicationPara");
                        // Either result sets mustClose, so after sending communication parameters
                        // the method returns FunctionError. On failure, the address is first reset
                        // through EventCenter.UpdateAddress(0) and the error logged.
                        rtnCode = Protocol.SetCommunicationPara(gIO, ref Cmd, Baudrate, Parity, protocolChange);
                        if (rtnCode == (short)ErrorCode.NO_ERROR)
                        {
                            mustClose = true;
                        }
                        else
                        {
                            EventCenter.UpdateAddress(0);
                            EventCenter.ConfigEvent((int)DebugState.ERROR, System.DateTime.Now.ToString() + " :: " + Cmd.cmdName + "Cmd=" + Cmd.cmd + "; Rec=" + Cmd.rec, "Error Code=" + rtnCode.ToString() + " (" + Var.ErrorCodeStr[rtnCode] + ")");
                            mustClose = true;
                        }
                        #endregion
                    }
                    // "Z" and "2" modules change their address last, after the communication
                    // parameters.
                    if (this.gIO.module.ID.Substring(0, 1) == "Z" || this.gIO.module.ID.Substring(0, 1) == "2")
                    {
                        if (newAddress != gIO.netAddress)
                        {
                            Cmd = new CmdDebug("SetModbusAddress");
                            rtnCode = Protocol.SetModbusAddress(gIO, ref Cmd, newAddress);
                            if (rtnCode == (short)ErrorCode.NO_ERROR)
                            {
                                // Only with ZT software configuration ticked is the new address
                                // adopted, logged as information and closing requested.
                                if (this.ckZTSoftware.Checked == true)
                                {
                                    eepAddress = newAddress;
                                    gIO.netAddress = newAddress;

                                    EventCenter.ConfigEvent((int)DebugState.NORMAL, System.DateTime.Now.ToString() + " :: " + Cmd.cmdName + "Cmd=" + Cmd.cmd + "; Rec=" + Cmd.rec, "Error Code=" + rtnCode.ToString() + " (" + Var.ZTConfigInfo + ")");
                                    mustClose = true;
                                }

                            }

                        }
                    }
                }
                // With mustClose set, logs the last command and returns FunctionError; otherwise
                // the settings are reread and NO_ERROR is returned.
                if (mustClose)
                {
                    EventCenter.ConfigEvent((int)DebugState.ERROR, System.DateTime.Now.ToString() + " :: " + Cmd.cmdName + "Cmd=" + Cmd.cmd + "; Rec=" + Cmd.rec, "Error Code=" + rtnCode.ToString() + " (" + Var.ErrorCodeStr[rtnCode] + ")");
                    return (short)ErrorCode.FunctionError;
                }
                GetConfig(ref tt, ref ff);
                return (short)ErrorCode.NO_ERROR;
            }
            catch (Exception e)
            {
                EventCenter.Raise(e.Message, "Exception at UpdateModuleConfig");
            }
            // Reached only after an exception was reported.
            return (short)ErrorCode.FunctionError;
        }

        /// <summary>
        /// Reads the counter mode into gIO.module.dioConfig[2] and the combo; on error both keep
        /// their values. A mode other than 0 or 1 makes the SelectedIndex setter throw.
        /// </summary>
        private void Get32BitConfig()
        {
            short rtnCode = 0;
            short enable32BitVal = 0;
            CmdDebug Cmd = new CmdDebug("");
            rtnCode = DIOProtocol.Get32BitEnVal(this.gIO, ref Cmd, ref enable32BitVal);
            if (rtnCode == (short)ErrorCode.NO_ERROR)
            {
                gIO.module.dioConfig[2] = (byte)enable32BitVal;
                this.cboEnable32BitDICnt.SelectedIndex = enable32BitVal;
            }
        }
        /// <summary>
        /// Sends the combo index as the counter mode and rereads it on success.
        /// </summary>
        private void Enable32BitDICnt()
        {
            short rtnCode = 0;
            CmdDebug Cmd = new CmdDebug("");
            rtnCode = DIOProtocol.EnableDI32BitCnt(this.gIO, ref Cmd, (short)this.cboEnable32BitDICnt.SelectedIndex);
            if(rtnCode == (short)ErrorCode.NO_ERROR){
                Get32BitConfig();
            }
        }
        /// <summary>
        /// 當改變ZT設定選項時，開啟或鎖住Setting UI
        /// </summary>
        /// <param name="dipArray">DIP Switch array</param>
        /// <returns>if config or normal (true or fase)</returns>
        public bool UpdateZTSoftwareConfig(byte[] dipArray)
        {
            #region Var
            // Decides from the DIP switch states whether the address and communication settings
            // are editable, and returns whether ZT software configuration is ticked. LC104, SC4104
            // and SC6104 look at dipArray[1], PIR130 at dipArray[5], and all others at the first
            // five entries.
            int offSetSum = 0;
            #endregion
            if ((gIO.module.ID == "LC104") || (gIO.module.ID == "SC4104") || (gIO.module.ID == "SC6104"))
            {
                if (dipArray[1] == 1)
                {
                    // A switch value of 1 unlocks the settings; the checksum stays locked under
                    // Modbus.
                    this.cboBaudrate.Enabled = true;
                    this.cboParity.Enabled = true;
                    this.cboProtocol.Enabled = true;
                    this.txtAddress.Enabled = true;
                    if (gIO.useProtocol > 0)
                    {
                        this.cboChecksum.Enabled = false;
                    }
                    else
                    {
                        this.cboChecksum.Enabled = true;
                    }
                }
                else
                {
                    this.txtAddress.Enabled = false;
                    this.cboBaudrate.Enabled = false;
                    this.cboParity.Enabled = false;
                    this.cboProtocol.Enabled = false;
                    this.cboChecksum.Enabled = false;
                }
            }
            else if ((gIO.module.ID == "PIR130"))
            {
                for (int i = 0; i < 4; i++)
                {
                    if (dipArray[5] == 1)
                    {
                        this.cboBaudrate.Enabled = true;
                        this.cboParity.Enabled = true;
                        this.cboProtocol.Enabled = true;
                        this.txtAddress.Enabled = true;
                        if (gIO.useProtocol > 0)
                        {
                            this.cboChecksum.Enabled = false;
                        }
                        else
                        {
                            this.cboChecksum.Enabled = true;
                        }
                    }
                    else
                    {
                        this.txtAddress.Enabled = false;
                        this.cboBaudrate.Enabled = false;
                        this.cboParity.Enabled = false;
                        this.cboProtocol.Enabled = false;
                        this.cboChecksum.Enabled = false;
                    }
                }
            }
            else
            {
                // Weights switch i by 2 to the power i, so switches 0 and 2 on give 1 + 4 = 5.
                for (int i = 0; i < 5; i++)
                {
                    offSetSum += dipArray[i] << i;
                }
                // All switches off means software configuration: the ZT box is forced ticked and
                // locked.
                if (offSetSum == 0)
                {
                    this.txtAddress.Enabled = true;
                    this.ckZTSoftware.Checked = true;
                    this.ckZTSoftware.Enabled = false;
                    this.isHardWareConfig = false;
                    this.cboBaudrate.Enabled = true;
                    this.cboParity.Enabled = true;
                    this.cboProtocol.Enabled = true;
                    this.txtAddress.Enabled = true;
                    if (gIO.useProtocol > 0)
                    {
                        this.cboChecksum.Enabled = false;
                    }
                    else
                    {
                        this.cboChecksum.Enabled = true;
                    }
                }
                else
                {
                    // Any switch on means hardware configuration; the user may then tick the ZT
                    // box to edit the address.
                    this.isHardWareConfig = true;
                    this.ckZTSoftware.Enabled = true;
                    if (this.ckZTSoftware.Checked == true)
                    {
                        // Entering software mode loads eepAddress into the box once and clears the
                        // hardware latch, so the next switch back reloads useNetAddress.
                        hardConfigChanged = false;
                        if (this.softConfigChanged == false)
                        {
                            this.softConfigChanged = true;
                            txtAddress.Value = eepAddress;
                        }
                        this.txtAddress.Enabled = true;
                    }
                    else
                    {
                        this.softConfigChanged = false;
                        this.txtAddress.Enabled = false;
                        if (hardConfigChanged == false)
                        {
                            this.hardConfigChanged = true;
                            txtAddress.Value = useNetAddress;
                        }
                    }
                }
            }
            return this.ckZTSoftware.Checked;
        }
        /// <summary>
        /// Sends the delay, then rereads it into txtDelayTime. Returns the set command's code, or 0
        /// without delay support.
        /// </summary>
        public short SetDelayTime(Int16 delayT)
        {
            if (SupportDelayTime == false) return 0;
            short rtnCode = -1;
            CmdDebug Cmd = new CmdDebug("SetDelayTime");
            rtnCode = Protocol.SetResponseDelayTime(gIO, ref Cmd, delayT);
            GetDelayTime();
            return rtnCode;
        }
        /// <summary>
        /// Shows the delay the device reports; the box is updated whatever the return code.
        /// </summary>
        private short GetDelayTime()
        {
            short delayTime = 0;
            if (SupportDelayTime == false) return 0;
            short rtnCode = -1;
            CmdDebug Cmd = new CmdDebug("GetDelayTime");
            rtnCode = Protocol.GetResponseDelayTime(gIO, ref Cmd, ref delayTime);
            this.txtDelayTime.Text = delayTime.ToString();
            return rtnCode;
        }
        #endregion
        #region Get CommunicationInterface
        /// <summary>
        /// Pass-through to gIO.
        /// </summary>
        public Int16 CommunicationInterface
        {
            get { return gIO.useInterface; }
        }
        public Int16 Comport
        {
            get { return gIO.usePort; }
        }
        #endregion
        #region UILanguage
        //取得UI上各元件值與速寫檔中相對應UI值
        public void SaveUILanguage(Control.ControlCollection parentControls)
        {
            // Collects name/text pairs from the given controls, descending one level into
            // TabControl pages, and stores them under "English" for this module ID. At the top
            // level ComboBox, TextBox and ListBox are skipped; inside pages NumericUpDown is
            // skipped too. Pages are stored even with empty text, other controls only with text.
            string name = String.Empty;
            string text = String.Empty;
            ArrayList nameArray = new ArrayList();
            ArrayList textArray = new ArrayList();
            try
            {
                for (int i = 0; i < parentControls.Count; i++)
                {
                    if (parentControls[i] is System.Windows.Forms.ComboBox)
                    {
                        continue;
                    }
                    else if (parentControls[i] is System.Windows.Forms.TextBox)
                    {
                        continue;
                    }
                    else if (parentControls[i] is System.Windows.Forms.TabControl)
                    {
                        System.Windows.Forms.TabControl tb = (System.Windows.Forms.TabControl)parentControls[i];
                        for (int j = 0; j < tb.TabPages.Count; j++)
                        {
                            name = tb.TabPages[j].Name;
                            text = tb.TabPages[j].Text;
                            nameArray.Add(name);
                            textArray.Add(text);
                            foreach (Control item in tb.TabPages[j].Controls)
                            {
                                if (item is System.Windows.Forms.ComboBox)
                                {
                                    continue;
                                }
                                else if (item is System.Windows.Forms.TextBox)
                                {
                                    continue;
                                }
                                else if (item is System.Windows.Forms.NumericUpDown)
                                {
                                    continue;
                                }
                                else if (item is System.Windows.Forms.ListBox)
                                {
                                    continue;
                                }
                                name = item.Name.ToString();
                                text = item.Text;
                                if (text != "" && text != null)
                                {
                                    nameArray.Add(name);
                                    textArray.Add(text);
                                }
                            }
                        }

                    }
                    else if (parentControls[i] is System.Windows.Forms.ListBox)
                    {
                        continue;
                    }
                    else
                    {
                        name = parentControls[i].Name.ToString();
                        text = parentControls[i].Text;//取控制項的名稱或要顯示字串
                        if (text != "" && text != null)
                        {
                            nameArray.Add(name);
                            textArray.Add(text);
                        }

                    }
                }
                #region 存ini檔


                Document.SaveUILanguage(gIO.module.ID, "English", nameArray, textArray, false);

                #endregion
            }
            catch (Exception e)
            {
                EventCenter.Raise(e.Message, "Exception at SaveUILanguage");

            }
        }
        //將ini檔中的字串取出顯示在UI上
        public void LoadUILanguage(Control.ControlCollection parentControls)
        {
            // Applies stored texts for Utility.UseLanguage by matching control names, and the
            // first matching entry wins. At the top level only ComboBox and ListBox are skipped.
            // Nothing changes when LoadLanguage returns false.
            ArrayList nameArray = new ArrayList();
            ArrayList textArray = new ArrayList();
            try
            {
                #region
                if (Document.LoadLanguage(gIO.module.ID, Utility.UseLanguage, ref nameArray, ref textArray) == true)
                {
                    for (int i = 0; i < parentControls.Count; i++)
                    {
                        if (parentControls[i] is System.Windows.Forms.ComboBox)
                        {
                            continue;
                        }
                        else if (parentControls[i] is System.Windows.Forms.TabControl)
                        {
                            System.Windows.Forms.TabControl tb = (System.Windows.Forms.TabControl)parentControls[i];
                            //先針對TabPage名稱作找尋
                            for (int j = 0; j < tb.TabPages.Count; j++)
                            {
                                //如果控制項名稱符合Idx中的名稱
                                for (int k = 0; k < nameArray.Count; k++)
                                    if (tb.TabPages[j].Name == (string)nameArray[k])
                                    {
                                        tb.TabPages[j].Text = (string)textArray[k];
                                        break;
                                    }
                                foreach (Control item in tb.TabPages[j].Controls)
                                {
                                    if (item is System.Windows.Forms.ComboBox)
                                    {
                                        continue;
                                    }
                                    else if (item is System.Windows.Forms.TextBox)
                                    {
                                        continue;
                                    }
                                    else if (item is System.Windows.Forms.NumericUpDown)
                                    {
                                        continue;
                                    }
                                    else if (item is System.Windows.Forms.ListBox)
                                    {
                                        continue;
                                    }
                                    //再針對TabPage中的物件作尋找
                                    for (int k = 0; k < nameArray.Count; k++)

                                        //如果控制項名稱符合Idx中的名稱
                                        if (item.Name == (string)nameArray[k])
                                        {
                                            item.Text = (string)textArray[k];
                                            break;
                                        }
                                }
                            }
                        }
                        else if (parentControls[i] is System.Windows.Forms.ListBox)
                        {
                            continue;
                        }
                        else//不屬於TabControl則只找NAME欄
                        {

                            //如果控制項名稱符合Idx中的名稱
                            for (int k = 0; k < nameArray.Count; k++)

                                if (parentControls[i].Name == (string)nameArray[k])
                                {
                                    parentControls[i].Text = (string)textArray[k];
                                    break;
                                }
                        }
                    }

                }

                #endregion
            }
            catch (Exception e)
            {
                EventCenter.Raise(e.Message, "Exception at LoadUILanguage");

            }
        }
        public Int16 SlotLocate
        {
            get { return gIO.slotLocate; }
        }

        #endregion

        /// <summary>
        /// Keeps FF bit 6 in step with the checksum choice; for remote modules this also patches
        /// the offline command.
        /// </summary>
        private void cboChecksum_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetFFBit(6, (byte)cboChecksum.SelectedIndex);
        }

        /// <summary>
        /// Shows the address as two hex digits, so 10 gives "[0AH]". For remote modules it also
        /// replaces the first two hex characters of the offline MODULE_CONFIG data.
        /// </summary>
        private void txtAddress_ValueChanged(object sender, EventArgs e)
        {
            this.lbHex.Text = String.Format("[{0:X2}H]", Convert.ToInt16(txtAddress.Value.ToString()));
            String address = String.Format("{0:X2}", Convert.ToInt16(txtAddress.Value.ToString()));
            int index = -1;
            string offlineString = String.Empty;
            string ccmd = String.Empty;
            if (this.gIO.isRemote == true)
            {
                offlineString = OffLineIO.GetCmd(gIO.slotLocate, "MODULE_CONFIG", ref index);
                if (index != -1)
                {
                    // Takes the 8 hex characters after the first 2. The handlers edit characters
                    // 0–1 (address), 4–5 (baud/parity byte) and 6–7 (FF); characters 2–3 are kept
                    // as they are.
                    String tempStr = offlineString.Substring(2, 8);//後六位
                    tempStr = address + tempStr.Substring(2, 6);
                    ccmd = OffLineIO.SetCmd(gIO, gIO.netAddress, gIO.slotLocate, ref index, "25", "MODULE_CONFIG", tempStr);
                }
            }
        }
        /// <summary>
        /// Sets one FF bit, recomputes the byte and, for remote modules, writes it as the last two
        /// hex characters of the offline data. An index of 8 or more changes no bit but still
        /// rewrites.
        /// </summary>
        public void SetFFBit(int index, byte Val)
        {
            byte ffv = 0;
            #region Update FF
            if (index < 8)
                ffBit[index] = Val;
            ffv = 0;
            for (int i = 0; i < 8; i++)
            {
                ffv += (byte)(ffBit[i] << i);
            }
            index = -1;
            string sendcmd = String.Empty;
            string offlineString = String.Empty;
            if (this.gIO.isRemote == true)
            {
                offlineString = OffLineIO.GetCmd(gIO.slotLocate, "MODULE_CONFIG", ref index);
                if (index != -1)
                {
                    String tempStr = offlineString.Substring(2, 8);
                    tempStr = tempStr.Substring(0, 6) + ffv.ToString("X2");
                    sendcmd = OffLineIO.SetCmd(gIO, gIO.netAddress, gIO.slotLocate, ref index, "25", "MODULE_CONFIG", tempStr);
                }
            }
            #endregion
        }

        /// <summary>
        /// Remote modules only: announces the new index through EventCenter.OnProtocolChanged.
        /// </summary>
        private void cboProtocol_SelectedIndexChanged(object sender, EventArgs e)
        {
            if(gIO.isRemote==true)EventCenter.OnProtocolChanged(cboProtocol.SelectedIndex);
        }

        /// <summary>
        /// Remote modules only: writes the baud code as hex into characters 4–5 of the offline
        /// data, so index 0 gives "0A".
        /// </summary>
        private void cboBaudrate_SelectedIndexChanged(object sender, EventArgs e)
        {
            int index = -1;
            string offlineString = String.Empty;
            string sendcmd = String.Empty;
            if (this.gIO.isRemote == true)
            {
                int Baudrate = 10 - this.cboBaudrate.SelectedIndex;
                offlineString = OffLineIO.GetCmd(gIO.slotLocate, "MODULE_CONFIG", ref index);
                if (index != -1)
                {
                    String tempStr = offlineString.Substring(2, 8);//後六位
                    tempStr = tempStr.Substring(0, 4) + Baudrate.ToString("X2") + tempStr.Substring(6, 2);
                    sendcmd = OffLineIO.SetCmd(gIO, gIO.netAddress, gIO.slotLocate, ref index, "25", "MODULE_CONFIG", tempStr);
                }
            }
        }

        /// <summary>
        /// Uses the same parity mapping as UpdateModuleConfig and writes baud plus the parity code
        /// shifted by 6 into characters 4–5, so index 2 with baud index 0 gives "8A".
        /// </summary>
        private void cboParity_SelectedIndexChanged(object sender, EventArgs e)
        {
            byte Parity = 0;
            byte baudParity = 0;
            int index = -1;
            string offlineString = String.Empty;
            string sendcmd = String.Empty;
            if (this.gIO.isRemote == true)
            {
                switch (this.cboParity.SelectedIndex)
                {
                    case 0:
                        useParity = 0;
                        useStopBit = 1;
                        break;
                    case 1:
                        useParity = 0;
                        useStopBit = 2;
                        break;
                    case 2:
                        useParity = 2;
                        useStopBit = 1;
                        break;
                    case 3:
                        useParity = 1;
                        useStopBit = 1;
                        break;
                }
               
                if (useStopBit == 2)Parity = 0x01;
                else
                {
                    if (useParity == 0)
                        Parity = 0x00;
                    else if (useParity == 1)
                        Parity = 0x03;
                    else if (useParity == 2)
                        Parity = 0x02;
                }

                int Baudrate = 10 - this.cboBaudrate.SelectedIndex;
                baudParity =(byte) (Baudrate +(Parity << 6));
                offlineString = OffLineIO.GetCmd(gIO.slotLocate, "MODULE_CONFIG", ref index);
                if (index != -1)
                {
                    String tempStr = offlineString.Substring(2, 8);//後六位
                    tempStr = tempStr.Substring(0, 4) + baudParity.ToString("X2") + tempStr.Substring(6, 2);
                    sendcmd = OffLineIO.SetCmd(gIO, gIO.netAddress, gIO.slotLocate, ref index, "25", "MODULE_CONFIG", tempStr);
                }
            }
        }

        /// <summary>
        /// Remote modules send the delay on every edit that parses as a 16-bit number.
        /// </summary>
        private void txtDelayTime_TextChanged(object sender, EventArgs e)
        {
            if (gIO.isRemote == true)
            {
                if (SupportDelayTime == true)
                {
                    short delayT;
                    if (Int16.TryParse(txtDelayTime.Text, out delayT))
                        SetDelayTime(delayT);
                }
            }
        }

        /// <summary>
        /// Sends the new DI reverse state at once, but only after activated is set and only for
        /// remote modules. Local modules wait for UpdateModuleConfig.
        /// </summary>
        private void ckDIReverse_CheckStateChanged(object sender, EventArgs e)
        {
            if (this.activated == true)
            {
                if (gIO.isRemote == true)
                {
                    short rtnCode;
                    CmdDebug Cmd = new CmdDebug("");
                    if (gIO.module.hasDIActive == true)
                    {
                        Cmd = new CmdDebug("SetDIReverseFlag");
                        if (this.ckDIReverse.Checked == true)
                            rtnCode = DIOProtocol.SetDIReverseFlag(gIO, ref Cmd, 1);
                        else
                            rtnCode = DIOProtocol.SetDIReverseFlag(gIO, ref Cmd, 0);
                    }
                }
            }
        }

        private void cboEnable32BitDICnt_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

        #region Dispose
        /// <summary>
        /// Hides the base Dispose() so hBitmap is freed first.
        /// </summary>
        public new void Dispose()
        {
            DeleteObject(hBitmap);
            base.Dispose();
        }

        /// <summary>
        /// Releases the designer's components container.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Component Designer generated code
        /// <summary>
        /// Designer layout. Starting values such as the address maximum and ckDIReverse's checked
        /// state are replaced by the constructor and, for DI modules, by GetConfig.
        /// </summary>
        private void InitializeComponent()
        {
            this.txtAddress = new System.Windows.Forms.NumericUpDown();
            this.lbHex = new System.Windows.Forms.Label();
            this.lbDelayTime = new System.Windows.Forms.Label();
            this.txtDelayTime = new System.Windows.Forms.TextBox();
            this.lbParity = new System.Windows.Forms.Label();
            this.lbChecksum = new System.Windows.Forms.Label();
            this.lbBaudrate = new System.Windows.Forms.Label();
            this.lbProtocol = new System.Windows.Forms.Label();
            this.lbAddress = new System.Windows.Forms.Label();
            this.cboChecksum = new System.Windows.Forms.ComboBox();
            this.cboParity = new System.Windows.Forms.ComboBox();
            this.cboProtocol = new System.Windows.Forms.ComboBox();
            this.cboBaudrate = new System.Windows.Forms.ComboBox();
            this.ckZTSoftware = new System.Windows.Forms.CheckBox();
            this.lbRFPower = new System.Windows.Forms.Label();
            this.txtRFPower = new System.Windows.Forms.NumericUpDown();
            this.ckDIReverse = new System.Windows.Forms.CheckBox();
            this.lbms = new System.Windows.Forms.Label();
            this.cboEnable32BitDICnt = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // txtAddress
            // 
            this.txtAddress.Location = new System.Drawing.Point(128, 38);
            this.txtAddress.Maximum = new decimal(new int[] { 255, 0, 0, 0 });
            this.txtAddress.Name = "txtAddress";
            this.txtAddress.Size = new System.Drawing.Size(79, 24);
            this.txtAddress.TabIndex = 102;
            this.txtAddress.Value = new decimal(new int[] { 1, 0, 0, 0 });
            this.txtAddress.ValueChanged += new System.EventHandler(this.txtAddress_ValueChanged);
            // 
            // lbHex
            // 
            this.lbHex.Location = new System.Drawing.Point(213, 40);
            this.lbHex.Name = "lbHex";
            this.lbHex.Size = new System.Drawing.Size(50, 17);
            this.lbHex.Text = "01H";
            this.lbHex.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // lbDelayTime
            // 
            this.lbDelayTime.Location = new System.Drawing.Point(5, 243);
            this.lbDelayTime.Name = "lbDelayTime";
            this.lbDelayTime.Size = new System.Drawing.Size(102, 20);
            this.lbDelayTime.Text = "Response Delay";
            // 
            // txtDelayTime
            // 
            this.txtDelayTime.Location = new System.Drawing.Point(135, 240);
            this.txtDelayTime.Name = "txtDelayTime";
            this.txtDelayTime.Size = new System.Drawing.Size(57, 23);
            this.txtDelayTime.TabIndex = 100;
            this.txtDelayTime.Text = "0";
            this.txtDelayTime.TextChanged += new System.EventHandler(this.txtDelayTime_TextChanged);
            // 
            // lbParity
            // 
            this.lbParity.Location = new System.Drawing.Point(7, 93);
            this.lbParity.Name = "lbParity";
            this.lbParity.Size = new System.Drawing.Size(102, 19);
            this.lbParity.Text = "Parity";
            // 
            // lbChecksum
            // 
            this.lbChecksum.Location = new System.Drawing.Point(5, 119);
            this.lbChecksum.Name = "lbChecksum";
            this.lbChecksum.Size = new System.Drawing.Size(112, 16);
            this.lbChecksum.Text = "Checksum";
            // 
            // lbBaudrate
            // 
            this.lbBaudrate.Location = new System.Drawing.Point(7, 67);
            this.lbBaudrate.Name = "lbBaudrate";
            this.lbBaudrate.Size = new System.Drawing.Size(118, 21);
            this.lbBaudrate.Text = "Baud Rate";
            // 
            // lbProtocol
            // 
            this.lbProtocol.Location = new System.Drawing.Point(7, 12);
            this.lbProtocol.Name = "lbProtocol";
            this.lbProtocol.Size = new System.Drawing.Size(118, 22);
            this.lbProtocol.Text = "Protocol";
            // 
            // lbAddress
            // 
            this.lbAddress.Location = new System.Drawing.Point(6, 39);
            this.lbAddress.Name = "lbAddress";
            this.lbAddress.Size = new System.Drawing.Size(65, 17);
            this.lbAddress.Text = "Address";
            // 
            // cboChecksum
            // 
            this.cboChecksum.Location = new System.Drawing.Point(128, 114);
            this.cboChecksum.Name = "cboChecksum";
            this.cboChecksum.Size = new System.Drawing.Size(124, 23);
            this.cboChecksum.TabIndex = 99;
            this.cboChecksum.SelectedIndexChanged += new System.EventHandler(this.cboChecksum_SelectedIndexChanged);
            // 
            // cboParity
            // 
            this.cboParity.Location = new System.Drawing.Point(128, 89);
            this.cboParity.Name = "cboParity";
            this.cboParity.Size = new System.Drawing.Size(124, 23);
            this.cboParity.TabIndex = 98;
            this.cboParity.SelectedIndexChanged += new System.EventHandler(this.cboParity_SelectedIndexChanged);
            // 
            // cboProtocol
            // 
            this.cboProtocol.Location = new System.Drawing.Point(128, 11);
            this.cboProtocol.Name = "cboProtocol";
            this.cboProtocol.Size = new System.Drawing.Size(124, 23);
            this.cboProtocol.TabIndex = 97;
            this.cboProtocol.SelectedIndexChanged += new System.EventHandler(this.cboProtocol_SelectedIndexChanged);
            // 
            // cboBaudrate
            // 
            this.cboBaudrate.Location = new System.Drawing.Point(128, 63);
            this.cboBaudrate.Name = "cboBaudrate";
            this.cboBaudrate.Size = new System.Drawing.Size(124, 23);
            this.cboBaudrate.TabIndex = 96;
            this.cboBaudrate.SelectedIndexChanged += new System.EventHandler(this.cboBaudrate_SelectedIndexChanged);
            // 
            // ckZTSoftware
            // 
            this.ckZTSoftware.Location = new System.Drawing.Point(3, 289);
            this.ckZTSoftware.Name = "ckZTSoftware";
            this.ckZTSoftware.Size = new System.Drawing.Size(244, 22);
            this.ckZTSoftware.TabIndex = 110;
            this.ckZTSoftware.Text = "Enable ZT Software Configuration";
            this.ckZTSoftware.Visible = false;
            // 
            // lbRFPower
            // 
            this.lbRFPower.Location = new System.Drawing.Point(5, 218);
            this.lbRFPower.Name = "lbRFPower";
            this.lbRFPower.Size = new System.Drawing.Size(112, 16);
            this.lbRFPower.Text = "RF Power";
            this.lbRFPower.Visible = false;
            // 
            // txtRFPower
            // 
            this.txtRFPower.Location = new System.Drawing.Point(73, 216);
            this.txtRFPower.Maximum = new decimal(new int[] { 15, 0, 0, 0 });
            this.txtRFPower.Name = "txtRFPower";
            this.txtRFPower.Size = new System.Drawing.Size(84, 24);
            this.txtRFPower.TabIndex = 135;
            this.txtRFPower.Value = new decimal(new int[] { 7, 0, 0, 0 });
            this.txtRFPower.Visible = false;
            // 
            // ckDIReverse
            // 
            this.ckDIReverse.Checked = true;
            this.ckDIReverse.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckDIReverse.Location = new System.Drawing.Point(3, 267);
            this.ckDIReverse.Name = "ckDIReverse";
            this.ckDIReverse.Size = new System.Drawing.Size(146, 19);
            this.ckDIReverse.TabIndex = 118;
            this.ckDIReverse.Text = "Reverse DI State ";
            this.ckDIReverse.Visible = false;
            this.ckDIReverse.CheckStateChanged += new System.EventHandler(this.ckDIReverse_CheckStateChanged);
            // 
            // lbms
            // 
            this.lbms.Location = new System.Drawing.Point(191, 243);
            this.lbms.Name = "lbms";
            this.lbms.Size = new System.Drawing.Size(23, 20);
            this.lbms.Text = "ms";
            // 
            // cboEnable32BitDICnt
            // 
            this.cboEnable32BitDICnt.Items.AddRange(new object[] {
            "16-bit DI Counter",
            "32-bit DI Counter"});
            this.cboEnable32BitDICnt.Location = new System.Drawing.Point(134, 267);
            this.cboEnable32BitDICnt.Name = "cboEnable32BitDICnt";
            this.cboEnable32BitDICnt.Size = new System.Drawing.Size(121, 23);
            this.cboEnable32BitDICnt.TabIndex = 146;
            this.cboEnable32BitDICnt.Visible = false;
            // 
            // ConfigCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.cboEnable32BitDICnt);
            this.Controls.Add(this.lbms);
            this.Controls.Add(this.txtRFPower);
            this.Controls.Add(this.lbRFPower);
            this.Controls.Add(this.ckDIReverse);
            this.Controls.Add(this.ckZTSoftware);
            this.Controls.Add(this.txtAddress);
            this.Controls.Add(this.lbHex);
            this.Controls.Add(this.lbDelayTime);
            this.Controls.Add(this.txtDelayTime);
            this.Controls.Add(this.lbParity);
            this.Controls.Add(this.lbChecksum);
            this.Controls.Add(this.lbBaudrate);
            this.Controls.Add(this.lbProtocol);
            this.Controls.Add(this.lbAddress);
            this.Controls.Add(this.cboChecksum);
            this.Controls.Add(this.cboParity);
            this.Controls.Add(this.cboProtocol);
            this.Controls.Add(this.cboBaudrate);
            this.Name = "ConfigCtrl";
            this.Size = new System.Drawing.Size(321, 330);
            this.ResumeLayout(false);
        }
        #endregion

    }
}
