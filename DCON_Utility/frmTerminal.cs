/*
 * Provides a Windows CE terminal form that sends one typed or picked command over a serial port
 * and shows the reply. Load fills the setting lists from the Var tables and the OS platform. It
 * lists the ports, tags the backplane port, and then calls ChangePortOption to choose either a
 * slot layout or a plain address layout. Picking a series fills the module list, picking a module
 * loads its command names through CmdParser, and picking a name fills the command box. SendCmd
 * copies the current selections into the shared CIO object, opens the port, sends a DCON or Modbus
 * request through IOAPI, shows the reply and closes the port at the end. The activated flag keeps
 * EventCenter callbacks and port changes from acting until the form has been activated, and it is
 * cleared again on close.
 */
using System;
using System.Collections.Generic;
using LANNOTRA;
using System.Windows.Forms;
using System.Drawing;
using Microsoft.WindowsCE.Forms;

namespace DCON_Utility
{
    /// <summary>
    /// Terminal form whose selection handlers and SendCmd share one CIO object, so the module,
    /// protocol and address chosen in the lists are what later lookups and sends use.
    /// </summary>
    public class frmTerminal : System.Windows.Forms.Form
    {

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// The EventCenter subscriptions made here are undone in frmTerminal_Closing; the new
        /// delegates built there compare equal to these because they share the same target and
        /// method.
        /// </summary>
        public frmTerminal()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            // Events can arrive before the form is activated, so both handlers check activated and
            // drop them until then.
            EventCenter.doConfigEvent += new EventCenter.ConfigEventHandler(OnConfigEvent);
            EventCenter.ExceptionEvent += new EventCenter.ExceptionHandler(OnExceptionMessage);
        }

        private System.Windows.Forms.Label lbRec;
        private System.Windows.Forms.Label lbCmd;
        private System.Windows.Forms.TextBox txtRec;
        private System.Windows.Forms.Label lbSlot;
        private System.Windows.Forms.Button btnSendCmd;
        private System.Windows.Forms.ListBox lstCmd;
        private System.Windows.Forms.TextBox txtCmd;
        private System.Windows.Forms.Label lbTimeout;
        private System.Windows.Forms.Label lbParity;
        private System.Windows.Forms.Label lbChecksum;
        private System.Windows.Forms.Label lbBaudrate;
        private System.Windows.Forms.Label lbProtocol;
        private System.Windows.Forms.ComboBox cboChecksum;
        private System.Windows.Forms.ComboBox cboParity;
        private System.Windows.Forms.ComboBox cboProtocol;
        private System.Windows.Forms.ComboBox cboBaudrate;
        private System.Windows.Forms.Button btnSaveEvent;
        private System.Windows.Forms.ListBox lstEvent;
        private System.Windows.Forms.Button btnClrRec;
        private System.Windows.Forms.Label lbTimeUnit;
        private System.Windows.Forms.Label lbComport;
        private System.Windows.Forms.ComboBox cboComport;
        private System.Windows.Forms.ComboBox cboTimeout;
        private System.Windows.Forms.ComboBox cboSlot;
        /// <summary>
        /// One CmdDebug is reused for every send; the IOAPI calls receive it, and the Modbus reply
        /// text is read back from its rec field.
        /// </summary>
        private CmdDebug sentCmd = new CmdDebug("");
        /// <summary>
        /// Current communication settings and module choice, written by SendCmd and the selection
        /// handlers and read by IOAPI and CmdParser.
        /// </summary>
        private CIO io = new CIO();
        /// <summary>
        /// Receives the DCON reply text through the ref argument of doDCONCmd.
        /// </summary>
        private string recStr = String.Empty;
        private short maxAA = 255;
        /// <summary>
        /// COM port number used by uart_Open and uart_Close; Load sets it from the saved options
        /// and ChangePortOption sets it from the chosen port name.
        /// </summary>
        private short port = 1;
        private short useTimeout = 200;
        /// <summary>
        /// Name of the port that reaches the backplane slots; it is set per platform in Load and
        /// stays empty on an unknown platform.
        /// </summary>
        private string backplaneCOM = String.Empty;
        /// <summary>
        /// Added to a slot list index to form the slot number given to Platform.ChangeToSlot and
        /// shown in the slot labels.
        /// </summary>
        private byte slotOffset = 0;
        /// <summary>
        /// False until the form's Activated event and set false again in Closing.
        /// </summary>
        private bool activated = false;
        /// <summary>
        /// Passed by ref to doDCONCmd and doModbusCmd, which fill them.
        /// </summary>
        private short readCnt = 0;
        private short wT = 0;
        private short miniAA = 0;
        /// <summary>
        /// True only while ChangePortOption has the slot layout in place; it decides whether the
        /// slot box means a backplane slot or a net address.
        /// </summary>
        private bool needChangeToSlot = false;
        

        /// <summary>
        /// Sizes the form to the full screen width and to the screen height less 32 pixels, at the
        /// top-left corner. It puts height then width into the title, e.g. a 480 by 640 screen
        /// gives "480.640".
        /// </summary>
        private void Init() 
        {
            this.Text = Screen.PrimaryScreen.Bounds.Height.ToString() +"." + Screen.PrimaryScreen.Bounds.Width.ToString();
            this.Height = Screen.PrimaryScreen.Bounds.Height-32;
            this.Width = Screen.PrimaryScreen.Bounds.Width;            
            this.Location = new Point(0, 0);
        }
        /// <summary>
        /// MessageBox.Show takes text then caption, so the source is shown as the body and msg as
        /// the caption.
        /// </summary>
        private void OnExceptionMessage(string exceptionSource, string msg)
        {
            if (activated)
            {
                MessageBox.Show(exceptionSource, msg);
            }
        }
        /// <summary>
        /// Appends each config event to the event list as "title==&gt;message".
        /// </summary>
        private void OnConfigEvent(int grade, string title, string message)
        {
            if (activated)
            {
                lstEvent.Items.Add(title + "==>" + message);
                // Processes pending window messages so that the new entry is drawn while a send is
                // still busy on the UI thread.
                Application.DoEvents();
            }
            
        }

        /// <summary>
        /// Hides the soft input panel before sending; txtCmd_GotFocus shows it again.
        /// </summary>
        private void btnSendCmd_Click(object sender, System.EventArgs e)
        {
            inputPanel.Enabled = false;
            if (txtCmd.Text == String.Empty)
            {
                return;
            }
            SendCmd();
        }
        /// <summary>
        /// Reads every setting from the combo boxes at send time, so changes made in the lists take
        /// effect on the next send without other steps.
        /// </summary>
        private void SendCmd()
        {
            if (txtCmd.Text == String.Empty)
            {
                return;
            }
            short ret = -1;
            io.useInterface = (BUS.Serial);     // Interface use Serial
            // The timeout text is taken as milliseconds, e.g. the "200" entry gives 200.
            io.useTimeout = Convert.ToInt16(cboTimeout.Text);
            // Protocol combo indexes 0, 1 and 2 map to DCON, Modbus RTU and Modbus ASCII, matching
            // the three entries added in Load.
            io.useProtocol = COMM_PROTOCOL.Traditional_DCON;
            if (cboProtocol.SelectedIndex == 0)
            {
                io.useProtocol = COMM_PROTOCOL.Traditional_DCON;
            }
            else if (cboProtocol.SelectedIndex == 1)
            {
                io.useProtocol = COMM_PROTOCOL.Modbus_RTU;
            }
            else
                io.useProtocol = COMM_PROTOCOL.Modbus_ASCII;
            // Checksum indexes 0 and 1 are stored as they are, matching the two checksum strings
            // added in Load.
            io.useChecksum = Convert.ToInt16(cboChecksum.SelectedIndex);
            // The baud list shows BaudRateSelection entries 10 down to 3, so list index k maps
            // back to table index 10 - k; e.g. index 0 is entry 10 and index 7 is entry 3. The
            // same reversed index is what io.useBaudrate stores.
            int baud = Var.BaudRateSelection[10 - cboBaudrate.SelectedIndex];
            io.useBaudrate = 10 - cboBaudrate.SelectedIndex;
            // Framing index 0 gives 8 data bits, parity code 0 and 1 stop bit, index 1 gives 2
            // stop bits, and indexes 2 and 3 give parity codes 2 and 1. With no selection, io
            // keeps its previous framing.
            if (cboParity.SelectedIndex == 0)
            {
                io.useDataBit = 8;
                io.useParity = 0;
                io.useStopBit = 1;
            }
            else if (cboParity.SelectedIndex == 1)
            {
                io.useDataBit = 8;
                io.useParity = 0;
                io.useStopBit = 2;
            }
            else if (cboParity.SelectedIndex == 2)
            {
                io.useDataBit = 8;
                io.useParity = 2;
                io.useStopBit = 1;
            }
            else if (cboParity.SelectedIndex == 3)
            {
                io.useDataBit = 8;
                io.useParity = 1;
                io.useStopBit = 1;
            }

            // When uart_Open does not return OK, nothing is sent and the code goes on to the close
            // call at the end.
            io.usePort = port;

            //
            // Init COM port
            //

            if (IOAPI.uart_Open(port, baud, Convert.ToByte(io.useDataBit), Convert.ToByte(io.useParity), Convert.ToByte(io.useStopBit)) == (short)Var.ErrorCode.OK)
            {
                string commport = "port={0},baud={1},data={2},parity={3},stop={4},timeout ={5},checksum={6}";
                string.Format(commport, port, baud,
                                        Convert.ToByte(io.useDataBit),
                                        Convert.ToByte(io.useParity),
                                        Convert.ToByte(io.useStopBit),
                                        io.useTimeout, io.useChecksum);
                // The DCON path is chosen from the protocol combo index rather than
                // io.useProtocol, though both come from the same selection.
                if (cboProtocol.SelectedIndex == 0)
                {
                    try
                    {
                        // Prepare Send string
                        if (needChangeToSlot)
                        {
                            // A slot address goes through the backplane slot switch, so the module
                            // net address is sent as 0 and the slot index is offset by slotOffset
                            // (0 or 1 per OS platform).
                            io.netAddress = 0;      // Using Slot then Net Address must = 0x00;
                            io.slotLocate = Convert.ToByte(cboSlot.SelectedIndex + slotOffset);
                        }
                        else
                        {
                            io.slotLocate = -1;     // without slot
                            // For a plain serial port the address is the two hex characters after
                            // the leading command character, e.g. "$01M" gives 0x01. A command
                            // shorter than three characters or with non-hex digits throws here,
                            // and the port opened above is then closed before returning.
                            io.netAddress = Convert.ToByte(txtCmd.Text.Substring(1, 2), 16);
                        }
                    }
                    catch (Exception e)
                    {
                        EventCenter.Raise("Command String Format Error", e.Message);
                        IOAPI.uart_Close(port);
                        return;
                    }
                    // Slot switching is skipped for remote8K and ru87K modules even when a slot is
                    // set.
                    if (io.slotLocate >= 0 && (!io.module.remote8K && !io.module.ru87K))
                    {
                        // The backplane is switched to the chosen slot before the command is sent,
                        // so the command reaches that slot's module.
                        Platform.ChangeToSlot(Convert.ToByte(io.slotLocate));
                    }
                    // Sends the command text as typed and returns the reply in recStr.
                    ret = IOAPI.doDCONCmd(io, sentCmd, ref readCnt, txtCmd.Text, ref recStr, ref wT);
                    // A response length error is treated like success here and the reply text is still
                    // shown; any other code is shown through Var.ErrorCodeStr, so it must be a
                    // valid index into that table.
                    if (ret == (short)Var.ErrorCode.OK || ret == (short)Var.ErrorCode.ERR_CommResponseLengthError)
                    {
                        txtRec.Text = recStr;
                    }
                    else
                    {
                        txtRec.Text = Var.ErrorCodeStr[ret];
                    }
                }
                else
                {
                    //
                    // Generate send string by using based on ModbusRtu, modbusAscii not modbusTcp
                    //
                    string modbusStr, hexText;
                    byte[] modbusCmd;

                    try
                    {
                        modbusStr = String.Empty;
                        if (io.useProtocol == COMM_PROTOCOL.Modbus_RTU)
                        {
                            // Modbus RTU text is passed on as it stands, in space-separated hex
                            // pairs such as the "01 46 00" default set for WP5231.
                            modbusStr = txtCmd.Text;
                        }
                        else if (io.useProtocol == COMM_PROTOCOL.Modbus_ASCII)
                        {
                            // Modbus ASCII input drops its first character and splits the rest
                            // into space-separated byte pairs, e.g. ":010300" becomes "01 03 00 ".
                            // An odd trailing character is dropped.
                            hexText = txtCmd.Text.Substring(1);

                            //
                            // Transfer to DCON Style
                            //

                            for (int i = 0; i < hexText.Length / 2; i++)
                            {
                                modbusStr = modbusStr + hexText.Substring(i * 2, 2) + " ";
                            }
                        }
                        // Parses the spaced hex text into frame bytes; a parse error is caught
                        // below and closes the port.
                        modbusCmd = Modbus.ModbusStrToByte(modbusStr);
                        sentCmd.cmd = txtCmd.Text;
                    }
                    catch (Exception e)
                    {
                        EventCenter.Raise("Command String Format Error", e.Message);
                        IOAPI.uart_Close(port);
                        return;
                    }
                    // Receive buffer of 1024 bytes given to doModbusCmd.
                    byte[] m_ReadBuf = new byte[1024];
                    // The first byte of the Modbus frame is taken as the net address, so an empty
                    // parsed command would fail here outside the try block.
                    io.netAddress = modbusCmd[0];
                    // Sends the frame bytes with their count, e.g. "01 46 00" gives 3 bytes with
                    // address 0x01.
                    ret = IOAPI.doModbusCmd(io, sentCmd, (short)modbusCmd.Length, modbusCmd, ref readCnt, m_ReadBuf, ref wT);
                    // For Modbus, ERR_CallToInvalidIOchannel is also shown as a reply, and the text comes from
                    // sentCmd.rec rather than the read buffer.
                    if (ret == (short)Var.ErrorCode.OK || ret == (short)Var.ErrorCode.ERR_CallToInvalidIOchannel)
                    {
                        txtRec.Text = sentCmd.rec;
                    }
                    else
                    {
                        txtRec.Text = Var.ErrorCodeStr[ret];
                    }
                }
            }
            //
            // Close COM port.
            //
            IOAPI.uart_Close(port);
        }

        /// <summary>
        /// Clears only the event list; the response box keeps its text.
        /// </summary>
        private void btnClrRec_Click(object sender, System.EventArgs e)
        {
            lstEvent.Items.Clear();

        }

        /// <summary>
        /// Writes each event line in list order under the "Command_Line_Result" name. An exception
        /// ends the loop and is reported through EventCenter.
        /// </summary>
        private void btnSaveEvent_Click(object sender, System.EventArgs e)
        {
            try
            {
                for (int i = 0; i < lstEvent.Items.Count; i++)
                {
                    Document.TLog("Command_Line_Result",lstEvent.Items[i].ToString());
                }
            }
            catch (Exception ex)
            {
                EventCenter.Raise(ex.Message, "Exception at Command Line Result");
            }
        }

        private void inputPanel_EnabledChanged(object sender, System.EventArgs e)
        {

        }

        /// <summary>
        /// Fills the command box from the chosen command name under the protocol currently picked.
        /// With no selection the empty CmdDebug leaves its default cmd in the box.
        /// </summary>
        private void lstCmd_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // A fresh CmdDebug is used per selection, so a lookup never sees a command from an
            // earlier pick.
            CmdDebug cmdDebug = new CmdDebug("");

            if (lstCmd.SelectedIndex != -1)
            {
                // The protocol is copied into io before the lookup so that GetCmdByName works from
                // the protocol shown in the combo.
                if (cboProtocol.SelectedIndex == 0)
                {
                    io.useProtocol = COMM_PROTOCOL.Traditional_DCON;
                }
                else if (cboProtocol.SelectedIndex == 1)
                {
                    io.useProtocol = COMM_PROTOCOL.Modbus_RTU;
                }
                else
                    io.useProtocol = COMM_PROTOCOL.Modbus_ASCII;
                string cmdName = lstCmd.Items[lstCmd.SelectedIndex].ToString();
                cmdDebug.cmdName = cmdName;
                // The result depends on io.module.ID, set when a module is picked in cboIOList.
                CmdParser.GetCmdByName(io, ref cmdDebug);

            }
            txtCmd.Text = cmdDebug.cmd;

        }

        /// <summary>
        /// Turns on the EventCenter handlers and the port-change handling.
        /// </summary>
        private void frmTerminal_Activated(object sender, System.EventArgs e)
        {
            activated = true;
        }

        private void frmTerminal_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Clearing activated first stops config and exception events from touching this form
            // while it closes.
            activated = false;
            EventCenter.doConfigEvent -= new EventCenter.ConfigEventHandler(OnConfigEvent);
            EventCenter.ExceptionEvent -= new EventCenter.ExceptionHandler(OnExceptionMessage);
            // The port is closed on exit as well as after each send.
            IOAPI.uart_Close(port);        
        }

        private void cboSlot_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (needChangeToSlot)
            {
                // On backplane ports the slot switch is applied at once; otherwise the list index
                // is used directly as the net address, so item i stands for address i.
                io.netAddress = 0;     // Use slot or Note book need not to change.
                Platform.ChangeToSlot(Convert.ToByte(cboSlot.SelectedIndex + slotOffset));
            }
            else
                io.netAddress = Convert.ToInt16(cboSlot.SelectedIndex);
        }

        /// <summary>
        /// Runs for user changes once activated; the selection made during Load is handled by the
        /// direct ChangePortOption call there.
        /// </summary>
        private void cboComport_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // The slot box stays disabled unless ChangePortOption enables it for a slotted
            // backplane.
            cboSlot.Enabled = false;
            if (activated)
            {
                string comport = (string)cboComport.Items[cboComport.SelectedIndex];
                // Backplane entries carry a "[Backplane]" suffix, which is cut off so the bare
                // name can be compared with backplaneCOM.
                string[] parts = comport.Split('[');
                if (parts.Length > 1)
                {
                    ChangePortOption(parts[0]);
                }
                else
                    ChangePortOption(comport);

            }
        }

        /// <summary>
        /// Checksum applies only to DCON, so the box is disabled for both Modbus choices.
        /// </summary>
        private void cboProtocol_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (cboProtocol.SelectedIndex == 0)
            {
                cboChecksum.Enabled = true;
            }
            else
                cboChecksum.Enabled = false;
        }
        /// <summary>
        /// Sets port and rebuilds the model, slot and setting controls, either for a backplane port
        /// on a known platform or for a plain port.
        /// </summary>
        private void ChangePortOption(string comport)
        {
            int i = 0;
            // Commands go to the port chosen here, e.g. "COM2" gives port 2.
            port = Convert.ToInt16(comport.Substring(3));
            // Only a known OS platform (above 0) whose backplane port is chosen gets the slot
            // layout; every other port gets the plain address layout.
            if ((Utility.OSPlatform > 0) && (comport == backplaneCOM))
            {
                cboModel.Items.Clear();

                // On the backplane the net address is 0 and the slot chosen selects the module.
                io.netAddress = 0;
                if (Utility.PacName.IndexOf("WP5231") >= 0)
                {
                    // On WP5231 Modbus RTU is forced and there is a single address entry; the
                    // protocol box is then locked.
                    cboProtocol.SelectedIndex = 1;
                    lbSlot.Text = "Address";
                }
                else
                    lbSlot.Text = "Slot";
                // Line settings are locked on the backplane port so only the defaults chosen in
                // Load are used.
                cboParity.Enabled = false;
                cboBaudrate.Enabled = false;
                cboChecksum.Enabled = false;
                cboProtocol.Enabled = false;
                cboSlot.Items.Clear();
                if (Utility.PacName.IndexOf("WP5231") >= 0)
                {
                    cboModel.Items.Add("XV Series");
                    cboSlot.Items.Add("1");
                    cboSlot.SelectedIndex = 0;
                    needChangeToSlot = false;
                    txtCmd.Text = "01 46 00";
                    // Selecting the only series fires cboModel_SelectedIndexChanged, which loads
                    // the XV module list.
                    cboModel.SelectedIndex = 0;
                }
                else
                {
                    cboModel.Items.Add("87K Series");
                    // Slot labels are shifted by slotOffset so they show the numbering the
                    // platform uses, e.g. with offset 1 the first entry reads "Slot 1".
                    for (i = 0; i < Platform.GetSlotCount(); i++)
                    {
                        cboSlot.Items.Add("Slot " + (i+slotOffset).ToString());
                    }
                    // needChangeToSlot is set only after this selection, so this selection's
                    // change event runs with the value left by the previous layout.
                    cboSlot.SelectedIndex = 0;
                    cboSlot.Enabled = true;
                    needChangeToSlot = true;
                    txtCmd.Text = "$00M";
                }
            }
            else
            {
                // A plain port offers all four series, with none selected.
                cboModel.Items.Clear();
                cboModel.Items.Add("87K Series");
                cboModel.Items.Add("7K Series");
                cboModel.Items.Add("tM Series");
                cboModel.Items.Add("Others");
                io.netAddress = 1;
                // Cleared before the slot box changes, so its change events take the list index
                // as an address and switch no slot.
                needChangeToSlot = false;
                lbSlot.Text = "Address";
                cboSlot.Items.Clear();
                // Addresses 0 to 255 are listed so that list index equals address.
                for (i = 0; i < 256; i++)
                {
                    cboSlot.Items.Add(i.ToString());
                }
                // Selecting index 1 fires cboSlot_SelectedIndexChanged, which sets the net address
                // to 1 before the box is cleared to no selection.
                cboSlot.SelectedIndex = 1;
                cboParity.Enabled = true;
                cboBaudrate.Enabled = true;
                cboChecksum.Enabled = true;
                cboProtocol.Enabled = true;
                // Clearing the selection leaves io.netAddress as set by the last change event; the
                // sent address is read from the command text instead.
                cboSlot.SelectedIndex = -1;
                cboSlot.Enabled = false;
                txtCmd.Text = "$01M";
            }
        }
        /// <summary>
        /// Fills every list before any selection is made, then selects defaults, then applies the
        /// port layout.
        /// </summary>
        private void frmTerminal_Load(object sender, System.EventArgs e)
        {
            // Saved search options give the starting port number and timeout.
            SearchComportOption option = Utility.sOption;
            port = option.portNumber;
            useTimeout = option.useTimeout;
            // Index 0 is the "100" ms entry from the designer list.
            cboTimeout.SelectedIndex = 0;

            // Only protocol strings 0, 1 and 3 are offered, so combo indexes 0, 1 and 2 stand for
            // DCON, Modbus RTU and Modbus ASCII as mapped in SendCmd.
            cboProtocol.Items.Add(Var.protocolStr[0]);
            cboProtocol.Items.Add(Var.protocolStr[1]);
            cboProtocol.Items.Add(Var.protocolStr[3]);

            io.netAddress = 1;
            int comportCount = 0;
            int savedPortIndex = -1;
            // e.g. portNumber 3 gives "COM3", compared against each listed port name below.
            string savedPortName = "COM" + option.portNumber.ToString();
            // Baud entries are added from table index 10 down to 3, which the reversed lookup in
            // SendCmd relies on.
            for (int  i = 10; i >= 3; i--)
            {
                cboBaudrate.Items.Add(Var.BaudRateSelection[i].ToString());
            }
            cboChecksum.Items.Add(Var.checksumStr[0]);
            cboChecksum.Items.Add(Var.checksumStr[1]);
            // The four framing entries must stay in the order SendCmd maps: 8N1, 8N2, then the two
            // parity choices.
            for (int i = 0; i < 4; i++)
            {
                cboParity.Items.Add(Var.parityS[i] + "-" + Var.parityString[i]);
            }
            // Selecting protocol index 0 fires cboProtocol_SelectedIndexChanged, which enables the
            // checksum box.
            cboProtocol.SelectedIndex = 0;
            // Index 0 is table entry 10, the first entry added in the reversed loop.
            cboBaudrate.SelectedIndex = 0;          // First Item
            cboChecksum.SelectedIndex = 0;
            cboParity.SelectedIndex = 0;            // First Item 8,N,1
            
            //
            // Check OS kind
            //
            
            if (Utility.OSPlatform == 1)           // WinCe 5.0
            {
                slotOffset = 0;
                backplaneCOM = "COM0";
            }
            else if (Utility.OSPlatform == 2)      // WinCE 6.0
            {
                slotOffset = 1;
                backplaneCOM = "COM1";
            }
            else if (Utility.OSPlatform == 3)   // XP
            {
                slotOffset = 1;
                backplaneCOM = "COM1";
            }
            else if (Utility.OSPlatform == 4)   // 7
            {
                slotOffset = 1;
                backplaneCOM = "COM1";
            }
            else if (Utility.OSPlatform == 5 && Utility.PacName.IndexOf("WP5231") >= 0)   // WP5231
            {
                slotOffset = 0;
                backplaneCOM = "COM0";
            }
            else if (Utility.OSPlatform == 5 && Utility.PacName.IndexOf("WP9000") >= 0)   // WP9000
            {
                slotOffset = 0;
                backplaneCOM = "COM0";
            }

            List<string> ports = IOAPI.GetPortList();

            foreach (string portName in ports)
            {
                // An empty backplaneCOM (unknown platform) never tags a port as backplane.
                if ((portName != String.Empty) && (portName == backplaneCOM))
                {
                    cboComport.Items.Add(portName + "[Backplane]");
                }
                else
                    cboComport.Items.Add(portName);
                // Each port adds exactly one combo item, so comportCount is also that item's combo
                // index.
                if (portName == savedPortName)
                {
                    savedPortIndex = comportCount;
                }
                comportCount++;
            }
            
            // If the saved port is not in the list, the first port is selected instead.
            if (savedPortIndex == -1)
            {
                cboComport.SelectedIndex = 0;
            }
            else
                cboComport.SelectedIndex = savedPortIndex;

            // Called directly because selection changes during Load occur while activated is still
            // false, and cboComport_SelectedIndexChanged only applies options once activated. It
            // uses the saved port name even when another port was selected above.
            ChangePortOption(savedPortName);
            this.Text = "Terminal Command Line Tool";
            EventCenter.ActivatedEvent("Terminal", this.Handle);
        }
        #region Windows Form Designer generated code
        private ComboBox cboModel;
        private Label lbSelIO;
        private ComboBox cboIOList;
        /// <summary>
        /// Disposes the designer components container when disposing is true and then the base
        /// form.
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
        /// Soft input panel, shown when txtCmd gains focus and hidden when the Send button is
        /// clicked.
        /// </summary>
        private InputPanel inputPanel;
        /// <summary>
        /// Designer layout and event wiring; the items put in cboSlot and cboModel here are
        /// replaced at run time by ChangePortOption.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmTerminal));
            this.lbRec = new System.Windows.Forms.Label();
            this.lbCmd = new System.Windows.Forms.Label();
            this.txtRec = new System.Windows.Forms.TextBox();
            this.lbSlot = new System.Windows.Forms.Label();
            this.btnSendCmd = new System.Windows.Forms.Button();
            this.lstCmd = new System.Windows.Forms.ListBox();
            this.txtCmd = new System.Windows.Forms.TextBox();
            this.lbTimeout = new System.Windows.Forms.Label();
            this.lbParity = new System.Windows.Forms.Label();
            this.lbChecksum = new System.Windows.Forms.Label();
            this.lbBaudrate = new System.Windows.Forms.Label();
            this.lbProtocol = new System.Windows.Forms.Label();
            this.cboChecksum = new System.Windows.Forms.ComboBox();
            this.cboParity = new System.Windows.Forms.ComboBox();
            this.cboProtocol = new System.Windows.Forms.ComboBox();
            this.cboBaudrate = new System.Windows.Forms.ComboBox();
            this.btnSaveEvent = new System.Windows.Forms.Button();
            this.lstEvent = new System.Windows.Forms.ListBox();
            this.btnClrRec = new System.Windows.Forms.Button();
            this.lbTimeUnit = new System.Windows.Forms.Label();
            this.lbComport = new System.Windows.Forms.Label();
            this.cboComport = new System.Windows.Forms.ComboBox();
            this.cboTimeout = new System.Windows.Forms.ComboBox();
            this.cboSlot = new System.Windows.Forms.ComboBox();
            this.inputPanel = new Microsoft.WindowsCE.Forms.InputPanel();
            this.cboModel = new System.Windows.Forms.ComboBox();
            this.lbSelIO = new System.Windows.Forms.Label();
            this.cboIOList = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // lbRec
            // 
            this.lbRec.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular);
            this.lbRec.Location = new System.Drawing.Point(5, 143);
            this.lbRec.Name = "lbRec";
            this.lbRec.Size = new System.Drawing.Size(91, 18);
            this.lbRec.Text = "Response";
            // 
            // lbCmd
            // 
            this.lbCmd.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular);
            this.lbCmd.Location = new System.Drawing.Point(5, 117);
            this.lbCmd.Name = "lbCmd";
            this.lbCmd.Size = new System.Drawing.Size(91, 18);
            this.lbCmd.Text = "Command";
            // 
            // txtRec
            // 
            this.txtRec.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular);
            this.txtRec.Location = new System.Drawing.Point(102, 143);
            this.txtRec.Name = "txtRec";
            this.txtRec.Size = new System.Drawing.Size(511, 24);
            this.txtRec.TabIndex = 165;
            // 
            // lbSlot
            // 
            this.lbSlot.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.lbSlot.Location = new System.Drawing.Point(258, 67);
            this.lbSlot.Name = "lbSlot";
            this.lbSlot.Size = new System.Drawing.Size(75, 17);
            this.lbSlot.Text = "Slot";
            // 
            // btnSendCmd
            // 
            this.btnSendCmd.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Bold);
            this.btnSendCmd.Location = new System.Drawing.Point(533, 8);
            this.btnSendCmd.Name = "btnSendCmd";
            this.btnSendCmd.Size = new System.Drawing.Size(80, 97);
            this.btnSendCmd.TabIndex = 162;
            this.btnSendCmd.Text = "Send";
            this.btnSendCmd.Click += new System.EventHandler(this.btnSendCmd_Click);
            // 
            // lstCmd
            // 
            this.lstCmd.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular);
            this.lstCmd.Location = new System.Drawing.Point(3, 168);
            this.lstCmd.Name = "lstCmd";
            this.lstCmd.Size = new System.Drawing.Size(157, 254);
            this.lstCmd.TabIndex = 161;
            this.lstCmd.SelectedIndexChanged += new System.EventHandler(this.lstCmd_SelectedIndexChanged);
            // 
            // txtCmd
            // 
            this.txtCmd.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular);
            this.txtCmd.Location = new System.Drawing.Point(102, 117);
            this.txtCmd.Name = "txtCmd";
            this.txtCmd.Size = new System.Drawing.Size(511, 24);
            this.txtCmd.TabIndex = 160;
            this.txtCmd.TextChanged += new System.EventHandler(this.txtCmd_TextChanged);
            this.txtCmd.GotFocus += new System.EventHandler(this.txtCmd_GotFocus);
            this.txtCmd.KeyPress +=new System.Windows.Forms.KeyPressEventHandler(this.txtCmd_KeyPress);
            // 
            // lbTimeout
            // 
            this.lbTimeout.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.lbTimeout.Location = new System.Drawing.Point(5, 87);
            this.lbTimeout.Name = "lbTimeout";
            this.lbTimeout.Size = new System.Drawing.Size(96, 18);
            this.lbTimeout.Text = "Timeout";
            // 
            // lbParity
            // 
            this.lbParity.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.lbParity.Location = new System.Drawing.Point(258, 34);
            this.lbParity.Name = "lbParity";
            this.lbParity.Size = new System.Drawing.Size(66, 19);
            this.lbParity.Text = "Format";
            // 
            // lbChecksum
            // 
            this.lbChecksum.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.lbChecksum.Location = new System.Drawing.Point(5, 60);
            this.lbChecksum.Name = "lbChecksum";
            this.lbChecksum.Size = new System.Drawing.Size(91, 23);
            this.lbChecksum.Text = "Checksum";
            // 
            // lbBaudrate
            // 
            this.lbBaudrate.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.lbBaudrate.Location = new System.Drawing.Point(5, 32);
            this.lbBaudrate.Name = "lbBaudrate";
            this.lbBaudrate.Size = new System.Drawing.Size(91, 21);
            this.lbBaudrate.Text = "Baud Rate";
            // 
            // lbProtocol
            // 
            this.lbProtocol.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.lbProtocol.Location = new System.Drawing.Point(258, 4);
            this.lbProtocol.Name = "lbProtocol";
            this.lbProtocol.Size = new System.Drawing.Size(75, 25);
            this.lbProtocol.Text = "Protocol";
            // 
            // cboChecksum
            // 
            this.cboChecksum.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.cboChecksum.Location = new System.Drawing.Point(102, 58);
            this.cboChecksum.Name = "cboChecksum";
            this.cboChecksum.Size = new System.Drawing.Size(150, 26);
            this.cboChecksum.TabIndex = 158;
            // 
            // cboParity
            // 
            this.cboParity.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.cboParity.Location = new System.Drawing.Point(350, 32);
            this.cboParity.Name = "cboParity";
            this.cboParity.Size = new System.Drawing.Size(175, 26);
            this.cboParity.TabIndex = 157;
            // 
            // cboProtocol
            // 
            this.cboProtocol.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.cboProtocol.Location = new System.Drawing.Point(350, 3);
            this.cboProtocol.Name = "cboProtocol";
            this.cboProtocol.Size = new System.Drawing.Size(175, 26);
            this.cboProtocol.TabIndex = 156;
            this.cboProtocol.SelectedIndexChanged += new System.EventHandler(this.cboProtocol_SelectedIndexChanged);
            // 
            // cboBaudrate
            // 
            this.cboBaudrate.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.cboBaudrate.Location = new System.Drawing.Point(102, 30);
            this.cboBaudrate.Name = "cboBaudrate";
            this.cboBaudrate.Size = new System.Drawing.Size(150, 26);
            this.cboBaudrate.TabIndex = 155;
            // 
            // btnSaveEvent
            // 
            this.btnSaveEvent.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.btnSaveEvent.Location = new System.Drawing.Point(312, 408);
            this.btnSaveEvent.Name = "btnSaveEvent";
            this.btnSaveEvent.Size = new System.Drawing.Size(263, 26);
            this.btnSaveEvent.TabIndex = 154;
            this.btnSaveEvent.Text = "Save to \\logger_report\\";
            this.btnSaveEvent.Click += new System.EventHandler(this.btnSaveEvent_Click);
            // 
            // lstEvent
            // 
            this.lstEvent.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular);
            this.lstEvent.Location = new System.Drawing.Point(166, 170);
            this.lstEvent.Name = "lstEvent";
            this.lstEvent.Size = new System.Drawing.Size(447, 236);
            this.lstEvent.TabIndex = 153;
            // 
            // btnClrRec
            // 
            this.btnClrRec.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.btnClrRec.Location = new System.Drawing.Point(180, 408);
            this.btnClrRec.Name = "btnClrRec";
            this.btnClrRec.Size = new System.Drawing.Size(126, 26);
            this.btnClrRec.TabIndex = 152;
            this.btnClrRec.Text = "Clear ";
            this.btnClrRec.Click += new System.EventHandler(this.btnClrRec_Click);
            // 
            // lbTimeUnit
            // 
            this.lbTimeUnit.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.lbTimeUnit.Location = new System.Drawing.Point(223, 93);
            this.lbTimeUnit.Name = "lbTimeUnit";
            this.lbTimeUnit.Size = new System.Drawing.Size(29, 17);
            this.lbTimeUnit.Text = "ms";
            // 
            // lbComport
            // 
            this.lbComport.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.lbComport.Location = new System.Drawing.Point(5, 8);
            this.lbComport.Name = "lbComport";
            this.lbComport.Size = new System.Drawing.Size(91, 21);
            this.lbComport.Text = "COM Port";
            // 
            // cboComport
            // 
            this.cboComport.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.cboComport.Location = new System.Drawing.Point(102, 2);
            this.cboComport.Name = "cboComport";
            this.cboComport.Size = new System.Drawing.Size(150, 26);
            this.cboComport.TabIndex = 178;
            this.cboComport.SelectedIndexChanged += new System.EventHandler(this.cboComport_SelectedIndexChanged);
            // 
            // cboTimeout
            // 
            this.cboTimeout.Items.Add("100");
            this.cboTimeout.Items.Add("200");
            this.cboTimeout.Items.Add("300");
            this.cboTimeout.Items.Add("500");
            this.cboTimeout.Items.Add("1000");
            this.cboTimeout.Items.Add("1500");
            this.cboTimeout.Items.Add("2000");
            this.cboTimeout.Items.Add("5000");
            this.cboTimeout.Location = new System.Drawing.Point(102, 87);
            this.cboTimeout.Name = "cboTimeout";
            this.cboTimeout.Size = new System.Drawing.Size(109, 23);
            this.cboTimeout.TabIndex = 190;
            // 
            // cboSlot
            // 
            this.cboSlot.Items.Add("100");
            this.cboSlot.Items.Add("200");
            this.cboSlot.Items.Add("300");
            this.cboSlot.Items.Add("500");
            this.cboSlot.Items.Add("1000");
            this.cboSlot.Items.Add("1500");
            this.cboSlot.Items.Add("2000");
            this.cboSlot.Items.Add("5000");
            this.cboSlot.Location = new System.Drawing.Point(350, 61);
            this.cboSlot.Name = "cboSlot";
            this.cboSlot.Size = new System.Drawing.Size(61, 23);
            this.cboSlot.TabIndex = 191;
            this.cboSlot.SelectedIndexChanged += new System.EventHandler(this.cboSlot_SelectedIndexChanged);
            // 
            // inputPanel
            // 
            this.inputPanel.Enabled = true;
            this.inputPanel.EnabledChanged += new System.EventHandler(this.inputPanel_EnabledChanged);
            // 
            // cboModel
            // 
            this.cboModel.Font = new System.Drawing.Font("PMingLiU", 12F, System.Drawing.FontStyle.Regular);
            this.cboModel.Items.Add("87K Series");
            this.cboModel.Items.Add("7K Series");
            this.cboModel.Items.Add("tM Series");
            this.cboModel.Items.Add("Others");
            this.cboModel.Location = new System.Drawing.Point(417, 60);
            this.cboModel.Name = "cboModel";
            this.cboModel.Size = new System.Drawing.Size(108, 26);
            this.cboModel.TabIndex = 237;
            this.cboModel.SelectedIndexChanged += new System.EventHandler(this.cboModel_SelectedIndexChanged);
            // 
            // lbSelIO
            // 
            this.lbSelIO.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.lbSelIO.Location = new System.Drawing.Point(258, 89);
            this.lbSelIO.Name = "lbSelIO";
            this.lbSelIO.Size = new System.Drawing.Size(79, 19);
            this.lbSelIO.Text = "Select ID";
            // 
            // cboIOList
            // 
            this.cboIOList.Font = new System.Drawing.Font("PMingLiU", 12F, System.Drawing.FontStyle.Bold);
            this.cboIOList.Items.Add("7084");
            this.cboIOList.Items.Add("7018Z");
            this.cboIOList.Location = new System.Drawing.Point(350, 87);
            this.cboIOList.Name = "cboIOList";
            this.cboIOList.Size = new System.Drawing.Size(175, 26);
            this.cboIOList.TabIndex = 236;
            this.cboIOList.SelectedIndexChanged += new System.EventHandler(this.cboIOList_SelectedIndexChanged);
            // 
            // frmTerminal
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(616, 438);
            this.Controls.Add(this.cboModel);
            this.Controls.Add(this.lbSelIO);
            this.Controls.Add(this.cboIOList);
            this.Controls.Add(this.cboSlot);
            this.Controls.Add(this.cboTimeout);
            this.Controls.Add(this.lbComport);
            this.Controls.Add(this.cboComport);
            this.Controls.Add(this.lbTimeUnit);
            this.Controls.Add(this.lbRec);
            this.Controls.Add(this.lbCmd);
            this.Controls.Add(this.txtRec);
            this.Controls.Add(this.lbSlot);
            this.Controls.Add(this.btnSendCmd);
            this.Controls.Add(this.lstCmd);
            this.Controls.Add(this.txtCmd);
            this.Controls.Add(this.lbTimeout);
            this.Controls.Add(this.lbParity);
            this.Controls.Add(this.lbChecksum);
            this.Controls.Add(this.lbBaudrate);
            this.Controls.Add(this.lbProtocol);
            this.Controls.Add(this.cboChecksum);
            this.Controls.Add(this.cboParity);
            this.Controls.Add(this.cboProtocol);
            this.Controls.Add(this.cboBaudrate);
            this.Controls.Add(this.btnSaveEvent);
            this.Controls.Add(this.lstEvent);
            this.Controls.Add(this.btnClrRec);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmTerminal";
            this.Text = "frmTerminal";
            this.Load += new System.EventHandler(this.frmTerminal_Load);
            this.Activated += new System.EventHandler(this.frmTerminal_Activated);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.frmTerminal_Closing);
            this.ResumeLayout(false);

        }
        /// <summary>
        /// Shows the soft input panel whenever the command box gains focus.
        /// </summary>
        private void txtCmd_GotFocus(object sender, System.EventArgs e)
        {
            inputPanel.Enabled = true;
            
        }
        #endregion

        private void txtCmd_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            // Enter (code 13) sends the command, the same as the Send button.
            if (Convert.ToInt16(e.KeyChar) == 13)
            {
                // SendCmd returns at once on empty text; unlike the button, this path leaves the
                // input panel shown.
                SendCmd();
            }
        }

        private void txtCmd_TextChanged(object sender, EventArgs e)
        {
            // Setting Text here raises TextChanged again; the second pass finds the text already
            // upper case. The caret is put back where the user was typing.
            int caret = txtCmd.SelectionStart;
            txtCmd.Text = txtCmd.Text.ToUpper();
            txtCmd.SelectionStart = caret;
        }

        /// <summary>
        /// Reloads the module list for the chosen series, using the XV list for series 0 on WP5231.
        /// Any other index, such as -1, leaves the list empty.
        /// </summary>
        private void cboModel_SelectedIndexChanged(object sender, EventArgs e)
        {
            cboIOList.Items.Clear();
            List<string> moduleIds = new List<string>();
            if (cboModel.SelectedIndex == 0)
            {
                if (Utility.PacName.IndexOf("WP5231") >= 0)
                {
                    moduleIds = IOList.LoadXV();
                }
                else
                    moduleIds = IOList.Load87KList();
            }
            else if (cboModel.SelectedIndex == 1)
            {
                moduleIds = IOList.Load7KList();
            }
            else if (cboModel.SelectedIndex == 2)
            {
                moduleIds = IOList.LoadtMList();
            }
            else if (cboModel.SelectedIndex == 3)
            {
                moduleIds = IOList.LoadOthers();
            }
            foreach (string moduleId in moduleIds)
            {
                // These modules are listed once per channel mode, so the chosen ID carries a
                // "/10Ch", "/20Ch", "/8Ch" or "/16Ch" suffix.
                if (moduleId == "7017Z" || moduleId == "87017Z")
                {
                    cboIOList.Items.Add(moduleId + "/10Ch");
                    cboIOList.Items.Add(moduleId + "/20Ch");
                }
                else if (moduleId == "87017D")
                {
                    cboIOList.Items.Add(moduleId + "/8Ch");
                    cboIOList.Items.Add(moduleId + "/16Ch");
                }
                else
                    cboIOList.Items.Add(moduleId);
            }
        }

        /// <summary>
        /// Stores the chosen module ID in io and reloads the command names for it. With no
        /// selection, the names are loaded for the ID already in io.
        /// </summary>
        private void cboIOList_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cboIOList.SelectedIndex != -1)
            {
                io.module.ID = cboIOList.Text;
            }
            lstCmd.Items.Clear();
            List<string> cmdNames = new List<string>();
            // The command list stays empty when no command names load for the chosen module.
            if (CmdParser.LoadSupportCmdName(io, cmdNames))
            {
                // The list is cleared again before the loaded names are added, so it holds only
                // the names from this load.
                lstCmd.Items.Clear();
                foreach (string cmdName in cmdNames)
                {
                    lstCmd.Items.Add(cmdName);
                }   
            }        
        }

    }
}
