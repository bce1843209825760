/*
 * Opens, configures and registers serial ports, then sends DCON text commands and Modbus RTU or
 * ASCII frames over them and reads the replies back, or listens passively to DCON traffic on a
 * line. Each port lives as a ClientInterface entry in the static InterfaceContainer list. The
 * uart_* and addComInterface methods create or change these entries, and GetClient finds them
 * again by interface type and port number. doDCONCmd and doModbusCmd build a frame with its
 * checksum, CRC or LRC, write it, and poll for the reply with ReadResp, ReadModbus or ReadASCII
 * against a HiResTimer; they then check the reply, log it through EventCenter and Document, and
 * resend while the retry count lasts. A port must be registered and open before a command: a
 * missing entry returns ERR_CommPortConflict and a closed one Comport_Not_Open.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Text;
using System.IO;
using System.Reflection;
using System.IO.Ports;
using System.Net.Sockets;
//---------------------------------------------------------
namespace LANNOTRA
{       
    /// <summary>
    /// IOAPI holds no instance state. What it knows about ports lives in the static
    /// InterfaceContainer list and in the CIO and ClientInterface objects passed in, so every
    /// method works on the same registry and the same SerialPort objects.
    /// </summary>
    public static class IOAPI
	{
        #region GetPortList()
        /// <summary>
        /// Returns the system COM port names. A name containing backslashes is reduced to its last
        /// segment. Where paths use '/' (Mono on Linux), "COM" + n opens the file of that name in
        /// the working folder, so the ports are the COMn entries there.
        /// </summary>
        public static List<string> GetPortList()
        {
            // Where the separator is '\\', this system list becomes the result after the backslash
            // trimming below. Where it is '/', the list is thrown away and rebuilt from the
            // working folder.
            string[] ports = SerialPort.GetPortNames();
            // The folder scan replaces the system list rather than adding to it, so a port that
            // GetPortNames reports but that has no matching COMn file is left out.
            if (Path.DirectorySeparatorChar == '/')
            {
                List<string> names = new List<string>();
                // Directory.GetFiles returns paths that include the folder, such as "./COM3", so
                // only the file-name part is tested below.
                foreach (string f in Directory.GetFiles(".", "COM*"))
                {
                    int n;
                    string name = Path.GetFileName(f);
                    // The name must parse and then format back to itself. "COM3" parses to 3, and
                    // "COM" + 3 equals "COM3", so it is kept. "COM03" also parses to 3 but formats
                    // as "COM3", so it is dropped. "COMX" does not parse at all.
                    if (int.TryParse(name.Substring(3), out n) && name == "COM" + n.ToString())
                        names.Add(name);
                }
                // Sorting compares the port numbers, not the text. Text order would put "COM10"
                // before "COM2", while numeric order gives COM2 and then COM10. These int.Parse
                // calls cannot fail, because every entry already passed TryParse above.
                names.Sort(delegate (string a, string b) { return int.Parse(a.Substring(3)).CompareTo(int.Parse(b.Substring(3))); });
                ports = names.ToArray();
            }
            // A new list is built on each call, and it is empty when no port is found.
            List<string> portNames = new List<string>();

            for (int i = 0; i < ports.Length; i++)
            {

                // An entry "A\\B\\COM4" splits into three segments, so "COM4" is added. An entry
                // "COM4" has one segment and is added unchanged.
                string[] segments = ports[i].Split('\\');
                if (segments.Length > 1)
                    portNames.Add(segments[segments.Length - 1]);
                else
                    portNames.Add(ports[i]);
            }

            return portNames;
        }
        #endregion

        #region GetVersion
        /// <summary>
        /// Returns the version of the assembly that holds this code, not of the calling program, as
        /// Version.ToString formats it with dots between the numbers. The static field assemVer
        /// holds the same text, computed once when the class is first used.
        /// </summary>
        public static string GetVersion()
        {
            Assembly execAssembly = Assembly.GetExecutingAssembly();
            AssemblyName assemblyName = execAssembly.GetName();
            return assemblyName.Version.ToString();
        }
        #endregion

        #region uart_Open
        /// <summary>
        /// Finds the registered COM interface for the port and applies the given format; if none
        /// exists, creates and registers a new one. Out-of-range stop-bit and parity codes fall
        /// back to one stop bit and no parity on the existing-port path only.
        /// </summary>
        public static short uart_Open(short port, int baudrate, byte databit, byte parity, byte stopbit)
		{
            // Property setters and Open can throw IOException or UnauthorizedAccessException; the
            // outer handlers raise an event for either and return Comport_Open_Failed. Other
            // exception types, such as the ArgumentOutOfRangeException SerialPort throws for a bad
            // baud rate or data-bit count, are not caught and reach the caller.
            try
            {
                bool found = false;
                // The loop has no break. If more than one registered COM entry carries this port
                // number, each one is reconfigured and opened in turn.
                for (int i = 0; i < InterfaceContainer.Count; i++)
                {
                    ClientInterface nCi = InterfaceContainer[i];
                    // Null entries in the shared list are skipped. Only COM entries with this port
                    // index are touched.
                    if (nCi != null && nCi.interfaceType == (short)Var.Interface.COMPORT && nCi.portIndex == port)
                    {
                        found = true;

                        // SerialPort accepts setting changes while it is open, so an already-open
                        // port switches to the new baud rate and format at once, without being
                        // reopened.
                        nCi._IOPort.BaudRate = baudrate;
                        nCi._IOPort.DataBits = databit;
                        // Stop-bit code 2 gives StopBits.Two, while 0, 3 or any other code gives
                        // StopBits.One. This path therefore never sets StopBits.None.
                        if (stopbit == 1)
                            nCi._IOPort.StopBits = StopBits.One;
                        else if (stopbit == 2)
                            nCi._IOPort.StopBits = StopBits.Two;
                        else
                            nCi._IOPort.StopBits = StopBits.One;

                        // Parity code 1 gives Odd and 2 gives Even. Codes 3 and 4 give None here,
                        // whereas the new-port path below casts them straight to Parity.Mark and
                        // Parity.Space.
                        if (parity == 0)
                            nCi._IOPort.Parity = Parity.None;
                        else if (parity == 1)
                            nCi._IOPort.Parity = Parity.Odd;
                        else if (parity == 2)
                            nCi._IOPort.Parity = Parity.Even;
                        else
                            nCi._IOPort.Parity = Parity.None;                            

                        // An open port stays open and keeps its handle. Only a closed entry is
                        // opened here, with the settings just applied; that includes an entry
                        // registered by uart_Create or closed by uart_Close.
                        if (!nCi._IOPort.IsOpen)
                        {
                            try
                            {
                                nCi._IOPort.Open();                                
                            }
                            catch (System.IO.IOException e)
                            {
                                // Returning here ends the loop. Any later matching entry is
                                // neither reconfigured nor opened, and this entry stays registered
                                // in its closed state.
                                EventCenter.Raise("Open COM Port " + port.ToString() + " Error", e.Message);
                                return (short)Var.ErrorCode.Comport_Open_Failed;
                            }          
                        }

                        // Both buffers are cleared after a (re)configure, so bytes framed at the
                        // old settings are not read as a reply.
                        nCi._IOPort.DiscardInBuffer();
                        nCi._IOPort.DiscardOutBuffer();                        
                    }
                }

                // Reached only when no COM entry matched. The new port is registered only if it
                // opens.
                if (!found)
                {                    
                    SerialPort txPort = new SerialPort();
                    // The port number maps directly to the device name, so 3 becomes "COM3", the
                    // same form that GetPortList returns.
                    txPort.PortName = "COM" + port.ToString();
                    if (txPort.IsOpen)
                        txPort.Close();
                    // On this path the baud rate and data bits are applied before the port is
                    // open, so a value the setters reject throws before any device is touched.
                    txPort.BaudRate = baudrate;
                    txPort.DataBits = databit;
                    // On a new port the codes are cast straight to the enum. The numbers match for
                    // 0 to 2 parity and 1 to 2 stop bits, and StopBits 0 (None) throws.
                    txPort.StopBits = (StopBits)stopbit;
                    txPort.Parity = (Parity)parity;
                    try
                    {
                        txPort.Open();
                        // A short settle time after opening, before the buffers are flushed.
                        Thread.Sleep(20);
                    }
                    catch (System.IO.IOException e)
                    {
                        // The new SerialPort is not added to InterfaceContainer on this path. The
                        // failed open therefore leaves no registration, and a later call starts
                        // over.
                        EventCenter.Raise("Open COM Port " + txPort.PortName + " Error", e.Message);
                        return (short)Var.ErrorCode.Comport_Open_Failed;
                    }     
                    
                    // Flushing after the settle delay also drops whatever arrived during those 20
                    // ms.
                    txPort.DiscardInBuffer();
                    txPort.DiscardOutBuffer();

                    // The entry is created only after Open has succeeded. From here on, GetClient
                    // finds it by interface type COMPORT and this port number.
                    ClientInterface pCi = new ClientInterface((short)Var.Interface.COMPORT, port, null, txPort);
                    InterfaceContainer.Add(pCi);                
                }
            }
            catch (System.IO.IOException e)
            {
                // The message lists the request as port(baud,databit,parity,stopbit), for example
                // "Exception to open Comport 3(9600,8,0,1) Error" followed by the exception text.
                EventCenter.Raise("Exception to open Comport " + port.ToString() + "(" + baudrate.ToString() + "," + databit.ToString() + "," + parity.ToString() + "," + stopbit.ToString() + ") Error\n" + "  " + e.Message, "Open Comport Failed ");
                return (short)Var.ErrorCode.Comport_Open_Failed;
            }
            catch (UnauthorizedAccessException e)
            {
                // A port held by another program is refused with this exception.
                EventCenter.Raise("Open COM Port " + port.ToString() + " Error", e.Message);
                return (short)Var.ErrorCode.Comport_Open_Failed;
            }
            
            // OK means the port was either found and opened or created and opened. Every failure
            // above returns early.
            return (short)Var.ErrorCode.OK;
		}
        #endregion


        #region uart_Open
        /// <summary>
        /// Opens the port with 115200 8N1 when it is not yet registered. An I/O failure opening a
        /// new port is only raised as an event, and OK is still returned; a port held by another
        /// program returns Comport_Open_Failed.
        /// </summary>
        public static short uart_Open(short port)
        {
            // Failures are handled as in the full overload: IOException and
            // UnauthorizedAccessException become Comport_Open_Failed at the outer handlers, and
            // other exceptions reach the caller.
            try
            {
                bool found = false;
                // Unlike the full overload, the search stops at the first matching entry and
                // applies no new settings. An existing entry opens with whatever baud rate and
                // format it already carries.
                for (int i = 0; i < InterfaceContainer.Count; i++)
                {
                    ClientInterface nCi = InterfaceContainer[i];
                    if (nCi.interfaceType == (short)Var.Interface.COMPORT && nCi.portIndex == port)
                    {
                        if (!nCi._IOPort.IsOpen)
                        {
                            // An IOException from reopening an existing entry is not caught
                            // locally. It reaches the outer handler, which reports it under the
                            // "get client interface" message.
                            nCi._IOPort.Open();
                        }
                        found = true;
                        break;
                    }
                }

                if (!found)
                {                    
                    SerialPort txPort = new SerialPort();
                    txPort.PortName = "COM" + port.ToString();
                    if(txPort.IsOpen)
                        txPort.Close();
                    // A port opened without a format gets 115200 baud, 8 data bits, one stop bit
                    // and no parity.
                    txPort.BaudRate = 115200;
                    txPort.DataBits = 8;
                    txPort.StopBits = StopBits.One;
                    txPort.Parity = Parity.None;
                    try
                    {
                        // Unlike the full overload, there is no settle delay between Open and the
                        // buffer discards.
                        txPort.Open();

                        txPort.DiscardInBuffer();
                        txPort.DiscardOutBuffer();

                        // Registration happens inside the try and only after a successful open, so
                        // a port that fails to open is never added.
                        ClientInterface pCi = new ClientInterface((short)Var.Interface.COMPORT, port, null, txPort);
                        InterfaceContainer.Add(pCi);                
                    }
                    catch (System.IO.IOException e)
                    {
                        EventCenter.Raise("Exception to open Comport " + port.ToString() + "  " + e.Message, "Open Comport Failed ");
                    }                    
                    
                }
            }
            catch (System.IO.IOException e)
            {
                EventCenter.Raise("Exception to get client interface" + e.Message, "Get Client Interface failed");
                return (short)Var.ErrorCode.Comport_Open_Failed;                
            }
            catch (UnauthorizedAccessException e)
            {
                EventCenter.Raise("Exception to open Comport " + port.ToString() + "  " + e.Message, "Open Comport Failed ");
                return (short)Var.ErrorCode.Comport_Open_Failed;
            }
            return (short)Var.ErrorCode.OK;
        }
        #endregion

        #region uart_Create
        /// <summary>
        /// Registers a COM interface without opening it. Returns false when the port is already
        /// registered.
        /// </summary>
        public static bool uart_Create(short port, int baudrate, byte databit, byte parity, byte stopbit)
        {
            bool found = false;
            
            // Any COM entry with the same port index, open or closed, makes the method return
            // false without touching that entry's settings.
            for (int i = 0; i < InterfaceContainer.Count; i++)
            {
                ClientInterface nCi = InterfaceContainer[i];
                if (nCi.interfaceType == (short)Var.Interface.COMPORT && nCi.portIndex == port)
                {
                    return false;
                }
            }

            if (!found)
            {
                // The SerialPort is configured here but never opened. uart_Open(port) later opens
                // it with these stored settings, while the five-argument uart_Open overwrites them
                // first.
                SerialPort txPort = new SerialPort();
                txPort.PortName = "COM" + port.ToString();
                txPort.BaudRate = baudrate;
                txPort.DataBits = databit;
                // The codes go straight into the enums with no fallback. If a setter rejects a
                // value, the exception escapes before Add, so the port stays unregistered.
                txPort.StopBits = (StopBits)stopbit;
                txPort.Parity = (Parity)parity;

                ClientInterface pCi = new ClientInterface((short)Var.Interface.COMPORT, port, null, txPort);
                InterfaceContainer.Add(pCi);

                return true;
            }

            return true;
        }
        #endregion

        #region uart_ChangeBaudrate
        /// <summary>
        /// Changes only the baud rate of a registered COM entry found with GetClient, and leaves
        /// the port open or closed as it was. A port that is not registered is ignored, and OK is
        /// still returned.
        /// </summary>
        public static short uart_ChangeBaudrate(short port, int baudrate)
        {
            try
            {
                ClientInterface nCi = GetClient((short)Var.Interface.COMPORT, port);
                if (nCi != null)
                {
                    nCi._IOPort.BaudRate = baudrate;
                    // A 2 ms pause follows the change, before the caller sends anything at the new
                    // rate.
                    System.Threading.Thread.Sleep(2);
                }
            }
            catch (System.IO.IOException e)
            {
                EventCenter.Raise("Exception to change Comport " + port.ToString() + "Baud Rate " + baudrate.ToString() + " " + e.Message, "Change baud rate failed");
                // Only IOException is mapped to Comport_Open_Failed. An
                // ArgumentOutOfRangeException from a zero or negative rate is not caught here.
                return (short)Var.ErrorCode.Comport_Open_Failed;
            }
            return (short)Var.ErrorCode.OK;
        }
        #endregion

        #region uart_ChangeFormat
        /// <summary>
        /// Applies data bits, parity and stop bits to a registered COM entry, with the same code
        /// fallbacks as the five-argument uart_Open; the baud rate is left alone. An unregistered
        /// port is ignored, and OK is returned.
        /// </summary>
        public static short uart_ChangeFormat(short port, byte databit, byte parity, byte stopbit)
        {
            try
            {                
                ClientInterface nCi = GetClient((short)Var.Interface.COMPORT, port);
                if (nCi != null)
                {                    
                    // The parity-error replacement byte is set to 70 along with the new format.
                    nCi._IOPort.ParityReplace = 70;
                    // SerialPort accepts 5 to 8 data bits. Any other value throws
                    // ArgumentOutOfRangeException, which this method does not catch, and the
                    // stop-bit and parity settings after this line are then not applied.
                    nCi._IOPort.DataBits = databit;
                    if (stopbit == 1)
                        nCi._IOPort.StopBits = StopBits.One;
                    else if (stopbit == 2)
                        nCi._IOPort.StopBits = StopBits.Two;
                    else
                        nCi._IOPort.StopBits = StopBits.One;

                    if (parity == 0)
                        nCi._IOPort.Parity = Parity.None;
                    else if (parity == 1)
                        nCi._IOPort.Parity = Parity.Odd;
                    else if (parity == 2)
                        nCi._IOPort.Parity = Parity.Even;
                    else
                        nCi._IOPort.Parity = Parity.None;

                    // A 10 ms pause follows, after the new framing is set and before the next
                    // exchange.
                    System.Threading.Thread.Sleep(10);
                }
            }
            catch (System.IO.IOException e)
            {
                EventCenter.Raise("Change Data Format of COM" + port.ToString() + "(," + databit.ToString() + "," + parity.ToString() + "," + stopbit.ToString() + ") Error " + e.Message, "Change communication dataformat failed");
                return (short)Var.ErrorCode.Comport_Open_Failed;
            }
            return (short)Var.ErrorCode.OK;
        }
        #endregion

        #region removeComInterface
        /// <summary>
        /// Removes every entry whose port number matches, whatever its interface type, and closes
        /// it. The interface type and port index are cleared first, so other holders of the object
        /// no longer match lookups.
        /// </summary>
        public static bool removeComInterface(int portNo)
        {
            // Stays false when the list is empty or no entry carries this port number.
            bool isSucc = false;
            if (InterfaceContainer.Count > 0)
            {
                for (int i = 0; i < InterfaceContainer.Count; i++)
                {
                    ClientInterface nCi = InterfaceContainer[i];
                    // The short portIndex is compared with the int argument, so any entry with the
                    // same number matches, COM or not.
                    if (nCi.portIndex == portNo)
                    {
                        isSucc = true;
                        nCi.interfaceType = -1;
                        nCi.portIndex = -1;
                        nCi._IOPort.Close();

                        // Removing at i shifts the next entry into i, and the loop then skips it.
                        InterfaceContainer.RemoveAt(i);
                    }
                }
            }
            // True means that at least one matching entry was closed and taken out of the list.
            return isSucc;
        }
        #endregion

        #region addComInterface
        /// <summary>
        /// Returns the registered interface with the new settings, or creates and registers an
        /// unopened one. The interfaceType argument is not used, and COM is always assumed.
        /// </summary>
        public static ClientInterface addComInterface(int interfaceType, short portNo, int baudrate, byte databit, byte parity, byte stopbit)
        {            
            // The interfaceType argument plays no part. The lookup and any new entry always use
            // COMPORT.
            ClientInterface nCi = GetClient((short)Var.Interface.COMPORT,portNo);
            if(nCi != null)
            {
                // loading current setting
                nCi._IOPort.BaudRate = baudrate;
                nCi._IOPort.DataBits = databit;
                // The settings go straight onto the port, open or not, as plain casts. The code
                // fallbacks of uart_Open and uart_ChangeFormat are not applied here.
                nCi._IOPort.Parity = (Parity)parity;
                nCi._IOPort.StopBits = (StopBits)stopbit;

                return nCi;                
            }
            else
            {
                // The new port is registered without being opened. A later uart_Open finds this
                // entry and opens it.
                SerialPort txPort = new SerialPort();
                txPort.PortName = "COM" + portNo.ToString();
                if (txPort.IsOpen)
                    txPort.Close();
                txPort.BaudRate = baudrate;
                txPort.DataBits = databit;
                txPort.StopBits = (StopBits)stopbit;
                txPort.Parity = (Parity)parity;

                nCi = new ClientInterface((short)Var.Interface.COMPORT, portNo, null, txPort);
                InterfaceContainer.Add(nCi);
                // The returned object is the one stored in InterfaceContainer, so changes made
                // through it also show in later lookups.
                return nCi;
            }
        }
        #endregion

        #region uart_Close
        /// <summary>
        /// Closes every open COM interface, not only the given port. Returns true when at
        /// least one was closed.
        /// </summary>
        public static bool uart_Close(short port)
		{
			// Becomes true as soon as any open COM entry is closed.
			bool status = false;
            if (InterfaceContainer.Count > 0)
            {
                for (int i = 0; i < InterfaceContainer.Count; i++)
                {
                    ClientInterface nCi = InterfaceContainer[i];
                    // Closed entries stay in InterfaceContainer with their settings, so a later
                    // uart_Open finds and reopens them instead of creating new ones.
                    if (nCi.interfaceType == (short)Var.Interface.COMPORT && nCi._IOPort.IsOpen)
                    {
                        nCi._IOPort.Close();
                        status = true;
                    }
                }
            }
            return status;
		}
        #endregion      

        #region tcp_Open
        /// <summary>
        /// Accepts any address and port and returns OK without connecting.
        /// </summary>
        public static short tcp_Open(string ipAddress, short serverPort)
        {
            return (short)Var.ErrorCode.OK;
        }
        #endregion        

        #region doDCONCmd
        /// <summary>
        /// Sends one DCON text command to the module behind io and waits for its CR-terminated
        /// reply. The command is framed, with an optional checksum, and written over the interface
        /// registered for io. ReadResp reads the reply, which is then checked for its checksum and
        /// length. rec receives the reply text, readCnt the byte count and wT the wait time. p gets
        /// its log name and raw reply. The result is an ErrorCode value.
        /// </summary>
        public static short doDCONCmd(CIO io, CmdDebug p, ref short readCnt, string cmd, ref string rec, ref short wT)
        {
            // Holds the latest attempt's result. It is what the method returns once the retry loop
            // runs out.
            short errorCode = 0;
            byte cksumLow = 0;
            byte cksum = 0;            
            byte c = 0;
            int i;            
            // The retry count is copied before the module-ID block below may set io.retry to 3.
            // That change therefore only takes effect from the next call.
            int retry = io.retry;

            // The frame holds the command plus up to four trailing bytes: two checksum digits, the
            // CR and a zero. It therefore fits a command of at most 124 characters.
            byte[] frame = new byte[128];
            byte[] _cmdBufTemp = new byte[128];
            // ReadResp checks its writes against this buffer's length, so a reply of 1024 bytes or
            // more without a CR ends as a length error.
            byte[] _recBuf = new byte[1024];
            
            // The lookup runs before the null check below, so p.logName is still updated when no
            // interface is found.
            ClientInterface nCi = GetClient(io);

            // First to remove invalid charactors
            string tmpCmd = cmd;
            // DCON commands carry numbers with '.' as the decimal mark. A ',' from a
            // culture-formatted number is swapped before the checksum is computed over the text.
            if (tmpCmd.IndexOf(",") >= 0)
                cmd = tmpCmd.Replace(',', '.');

            #region switch ...
            // Types that are not listed, such as _CR_RESET_ and _SR_STATUS_, leave p.logName as it
            // was from an earlier use of the same CmdDebug object.
            switch (p.cmdType)
            {
                case (short)Var.CmdType._SR_INPUT_:
                    p.logName = "READ_" + p.cmdName;
                    break;
                case (short)Var.CmdType._SR_GET_:
                case (short)Var.CmdType._START_STATE_:
                    p.logName = "GET_" + p.cmdName;
                    break;
                case (short)Var.CmdType._SR_SET_:
                case (short)Var.CmdType._SR_QUERY_:
                    p.logName = "SET_" + p.cmdName;
                    break;
                case (short)Var.CmdType._CR_OUT_:
                    p.logName = "OUTPUT_" + p.cmdName;
                    break;                
                case (short)Var.CmdType._CR_CLEAR_:
                    p.logName = "CLEAR_" + p.cmdName;
                    break;                
            }
            #endregion

            // No registered entry matches both io.useInterface and io.usePort.
            if (nCi == null)
            {
                return (short)Var.ErrorCode.ERR_CommPortConflict;
            }
            else if (nCi._IOPort.IsOpen)
            {
                // rec is emptied before anything is sent, so a call that receives nothing returns
                // an empty rec.
                rec = string.Empty;                

                #region get module type before write command to get device
                // Some module IDs need a longer timeout, an extra pre-send delay and a fixed retry
                // count. Those values are written into io, so they also apply to later commands on
                // the same CIO.
                if (io.module.ID != null)
                {
                    if (io.module.ID.Length > 0)
                    {                        
                        // Substring(0, 2) throws when the ID is a single character, because only
                        // Length > 0 is checked above.
                        if (io.module.ID.Substring(0, 2) == "20" || io.module.ID.Substring(0, 1) == "Z") //7060, 7069, I-7090 R2.01
                        {
                            io.useTimeout = 250;
                            if (io.module.ID.Substring(0, 1) == "Z")
                                io.delayTime = 50;
                            else    
                                io.delayTime = 150;
                            io.retry = 3;
                        }
                    }
                }
                #endregion

                #region DCON Protocol
                // Only the DCON protocol is handled in this method. Modbus settings fall through
                // to the mismatch return further down.
                if (io.useProtocol == (short)Var.Protocol._DCON)
                {

                    if (nCi != null)
                    {
                        // At least one send is always made, even when the configured retry count
                        // is zero or negative.
                        if (retry <= 0)
                            retry = 1;

                        // retry loop
                        do
                        {
                            // The command is re-encoded on every retry. The frame buffer is
                            // overwritten from position 0, so stale bytes from a previous pass are
                            // never counted in i.
                            _cmdBufTemp = Str2AscArr(cmd);
                            // Str2AscArr gives one byte per character, so the string length is
                            // also the number of command bytes to frame.
                            i = cmd.Length;
                            // to determine if to use checksum
                            if (io.useChecksum == (byte)Var.CheckSum.enabled)
                            {
                                // The sum restarts on every pass, because the frame is rebuilt
                                // from scratch on each retry.
                                cksum = 0;
                                // The checksum is the low byte of the sum of every command
                                // character. It is appended as two uppercase hex digits and then a
                                // CR, so the frame grows by three bytes.
                                for (c = 0; c < i; c++)
                                {
                                    // The byte counter wraps on overflow. That wrap is what keeps
                                    // only the low 8 bits of the sum.
                                    cksum += _cmdBufTemp[c];
                                    // Copying and summing share one loop, so the frame holds
                                    // exactly the bytes the checksum was taken over.
                                    frame[c] = _cmdBufTemp[c];
                                }
                                // The value is already a byte, so this mask changes nothing. It is
                                // kept to mirror the "low 8 bits" rule.
                                cksum &= 0xFF;
                                // The low nibble is set aside before the shift below moves the
                                // high nibble down into its place.
                                cksumLow = (byte)(cksum & 0x0F);
                                cksum >>= 4;
                                // Example for the command "$01M": the byte sum is
                                // 0x24+0x30+0x31+0x4D = 0xD2, so the high nibble 0xD becomes 'D'
                                // and the low nibble 0x2 becomes '2'.
                                c = (byte)(cksum & 0x0F);
                                // Nibbles 10 to 15 map to 'A' to 'F' (0x41 onward) and 0 to 9 map
                                // to '0' to '9'. The module expects uppercase hex.
                                if (c >= 10)
                                    frame[i] = (byte)(c - 10 + 0x41);
                                else
                                    frame[i] = (byte)(c + 0x30);
                                // A low nibble of 0xB gives 11 - 10 + 0x41 = 0x42, the character
                                // 'B'. A low nibble of 0x7 gives 7 + 0x30 = 0x37, the character
                                // '7'.
                                if (cksumLow >= 10)
                                    frame[i + 1] = (byte)(cksumLow - 10 + 0x41);
                                else
                                    frame[i + 1] = (byte)(cksumLow + 0x30);

                                frame[i + 2] = 0x0D;
                                // The trailing zero is not sent, because i ends up pointing past
                                // the CR only. Write uses i bytes: the command, two checksum
                                // digits and CR.
                                frame[i + 3] = 0x00;
                                // i now equals the command length plus three, the exact count
                                // passed to Write below.
                                i = i + 3;
                            }
                            else
                            {
                                // Without a checksum, the command bytes are copied unchanged.
                                for (c = 0; c < i; c++)
                                {
                                    frame[c] = _cmdBufTemp[c];
                                }
                                // Without a checksum the frame is the command followed by a single
                                // CR.
                                frame[i] = 0x0D;
                                frame[i + 1] = 0x00;
                                // i is the command length plus one, so only the CR is added to the
                                // transmitted count.
                                i++;
                            }

                            #region Send Command
                            // The send path depends on io.useInterface. An interface that is
                            // neither COMPORT nor TCPIP sends nothing and goes straight to the
                            // read.
                            if (io.useInterface == (short)Var.Interface.COMPORT)
                            {
                                try
                                {
                                    if (nCi._IOPort.IsOpen)
                                    {
                                        // The pre-send delay runs before both buffers are
                                        // discarded. Late bytes from an earlier exchange that
                                        // arrive during the delay are thrown away rather than read
                                        // as this reply.
                                        Thread.Sleep(io.delayTime);
                                        nCi._IOPort.DiscardOutBuffer();
                                        nCi._IOPort.DiscardInBuffer();

                                        // Exactly i bytes are written: the command, any checksum
                                        // digits and the CR. The zero after them stays in the
                                        // buffer.
                                        nCi._IOPort.Write(frame, 0, i);
                                    }
                                }
                                catch (System.IO.IOException e)
                                {
                                    // The logged command omits the last byte of the counted frame,
                                    // which is the CR, so the event text stays on one line.
                                    byte[] tempB = new byte[i - 1];
                                    for (c = 0; c < tempB.Length; c++)
                                        tempB[c] = frame[c];
                                    EventCenter.Raise("Send Command[" + AscArr2Str(tempB) + "] to COM" + io.usePort.ToString() + " Error", e.Message);
                                    return (short)Var.ErrorCode.Comport_Open_Failed;
                                }
                            }
                            else if (io.useInterface == (short)Var.Interface.TCPIP)
                            {
                                // For TCP the frame goes to the socket's network stream, without
                                // the pre-send delay or the buffer discards used on the serial
                                // path.
                                NetworkStream stream = nCi._TCPPort.GetStream();
                                stream.Write(frame, 0, i);
                            }
                            #endregion

                            #region Read Response
                            try
                            {
                                // ReadResp returns 0 only when a full CR-terminated frame starting
                                // with '!', '>' or '?' has arrived. Any other code falls into the
                                // retry branch below.
                                errorCode = ReadResp(nCi, io, ref readCnt, _recBuf, ref wT);

                                #region No data response
                                // A nonzero code still leaves readCnt and the buffer set when a
                                // frame was partly or fully received. That text is kept in rec and
                                // logged before retrying.
                                if (errorCode != (short)Var.ErrorCode.OK)
                                {
                                    if (readCnt != 0)
                                    {
                                        // rec gets the partial text, so the caller can see what
                                        // arrived even though the attempt failed.
                                        rec = AscArr2Str(_recBuf).TrimEnd('\0');

                                        // Partial replies are logged when either Debug or
                                        // LogProtocol is on.
                                        if (Utility.Debug || Utility.LogProtocol)
                                        {
                                            Document.TLog("", Var.protocolStr[io.useProtocol] + " " + p.logName + ",B[" + Var.BaudRateSelection[io.useBaudrate].ToString() + "],F[" + Var.parityString[io.useParity] 
                                                + "], C[" + Var.checksumStr[io.useChecksum] + "], Cmd [" + cmd + "], Rec [" + rec + "]");
                                        }
                                    }
                                    // In a do-while, continue jumps to the loop test, so this
                                    // attempt ends with retry lowered by one. Once retry reaches
                                    // zero, the loop exits to the failure logging.
                                    retry--;
                                    continue;
                                }
                                #endregion

                                #region Read Empty ... no response
                                else
                                {
                                    // readCnt is the number of bytes before the CR, so the CR
                                    // itself is not part of reply.
                                    if (readCnt != 0)
                                    {                                        
                                        // The sum for checking the reply starts from zero.
                                        cksum = 0x00;
                                        // The receive buffer is reused across retries and is not
                                        // cleared. TrimEnd relies on ReadResp writing a zero at
                                        // the CR position.
                                        string reply = AscArr2Str(_recBuf).TrimEnd('\0');
                                        // p.rec keeps the full reply with its checksum digits,
                                        // while rec below may lose them.
                                        p.rec = reply;
                                        rec = reply;

                                        if (Utility.LogProtocol)
                                            Document.TLog("", Var.protocolStr[io.useProtocol] + " " + p.logName + ",B[" + Var.BaudRateSelection[io.useBaudrate].ToString() + "],F[" + Var.parityS[io.parityIndex] 
                                                + "], C[" + Var.checksumStr[io.useChecksum] + "], Cmd [" + cmd + "], Rec [" + rec + "]");

                                        #region Read Command Error
                                        // A reply starting with '?' means the module rejected the
                                        // command. It returns at once without retrying, because
                                        // resending the same command would be rejected again.
                                        if (reply.Substring(0, 1) == "?")
                                        {
                                            if (Utility.Debug)                                           
                                                Document.TLog("" ,Var.protocolStr[io.useProtocol] + "  CmdError_" + p.logName + ",B[" + Var.BaudRateSelection[io.useBaudrate].ToString() + "],F[" + Var.parityS[io.parityIndex] 
                                                    + "], C[" + Var.checksumStr[io.useChecksum] + "], Cmd [" + cmd + "], Rec [" + rec + "]");

                                            #region log error message to VMGEvent
                                            int errorType = (int)Var.LoggingType.Error;
                                            // This event text uses p.cmd and p.rec, not the local
                                            // cmd and rec.
                                            EventCenter.ConfigEvent(errorType, DateTime.Now.ToShortTimeString() + " :: " + p.logName + "[ " + p.cmd + " ]; [ " + p.rec + " ]; [ " + wT.ToString() + " ms]", "Command Error");
                                            #endregion
                                            return (short)Var.ErrorCode.ERR_CallToInvalidIOchannel;
                                        }
                                        #endregion
                                        else
                                        {
                                            #region Read Command OK with Check Sum function
                                            // A reply "!0182" has readCnt 5. Its first three
                                            // characters sum to 0x21 + 0x30 + 0x31 = 0x82, which
                                            // formats as "82" and matches the last two characters,
                                            // so rec becomes "!01".
                                            if (io.useChecksum == (byte)Var.CheckSum.enabled)
                                            {
                                                // The reply checksum covers every character except
                                                // the last two, which carry the checksum itself.
                                                // Example: "!01" followed by "52" sums
                                                // 0x21+0x30+0x31 = 0x82.
                                                for (i = 0; i < (readCnt - 2); i++)
                                                    cksum += _recBuf[i];
                                                cksum &= 0xFF;
                                                // The comparison is against uppercase hex text from
                                                // X2, so a reply carrying lowercase hex digits
                                                // counts as a mismatch.
                                                if (string.Format("{0:X2}", cksum) == reply.Substring(readCnt - 2, 2))
                                                {
                                                    // On a match the two checksum digits are stripped,
                                                    // so callers see only the payload.
                                                    rec = reply.Substring(0, readCnt - 2);
                                                }
                                                else
                                                {
                                                    // On a checksum mismatch the retry count drops and
                                                    // the command is sent again.
                                                    retry--;
                                                    // On a mismatch rec keeps the whole reply with its
                                                    // digits, so the caller sees what was received if
                                                    // every retry fails.
                                                    rec = reply;

                                                    if (Utility.Debug)                                                       
                                                        Document.TLog(""  ,Var.protocolStr[io.useProtocol] + "  ChecksumError_" + p.logName
                                                            + "Cmd [" + cmd + "]" + "Rec [" + reply + "]");

                                                    // continue goes to the loop test with retry already
                                                    // lowered, so the command is framed and sent again
                                                    // while retries remain.
                                                    errorCode = (short)Var.ErrorCode.ERR_CommDataChecksumError;
                                                    continue;
                                                }
                                            }
                                            #endregion
                                            else    //default is no check
                                            {
                                                // Without a checksum the reply is taken whole, so
                                                // rec still begins with its lead character.
                                                rec = reply;
                                            }

                                            #region Do Nothing
                                            // SET commands need no further reply check. Any
                                            // non-'?' reply counts as accepted.
                                            if (p.cmdType == (int)Var.CmdType._SR_SET_)
                                            {
                                            }
                                            #endregion
                                            #region Response Invalid
                                            else if (p.cmdType != (int)Var.CmdType._START_STATE_ && p.cmdType != (int)Var.CmdType._CR_RESET_) //exceptions the command type
                                            {
                                                // The length test runs on rec, whose checksum digits
                                                // have already been stripped. "!01" with two
                                                // checksum digits therefore still counts as three
                                                // characters and fails.
                                                if (p.cmdType == (int)Var.CmdType._SR_GET_)
                                                {
                                                    // A GET reply shorter than four characters, such as
                                                    // a bare "!01", carries no data and is reported as a
                                                    // length error.
                                                    if (rec.Length < 4)
                                                    {
                                                        // The short reply is logged as an error event and
                                                        // returned from the return below, without another
                                                        // attempt.
                                                        errorCode = (short)Var.ErrorCode.ERR_CommResponseLengthError;
                                                        if (Utility.Debug)
                                                            Document.TLog("", Var.protocolStr[io.useProtocol] 
                                                                + "  ResponseLengthError_"
                                                                + p.logName 
                                                                + "Cmd [" + cmd + "]"
                                                                + "Rec [" + reply + "]");
                                                        #region log error message to VMGEvent
                                                        int errorType = (int)Var.LoggingType.Error;
                                                        EventCenter.ConfigEvent(errorType, DateTime.Now.ToShortTimeString() + " :: " + p.logName + "[ " + cmd + " ]; [ " + rec + " ]; [ " + wT.ToString() + " ms]", " (" + Var.ErrorCodeStr[errorCode] + ")");
                                                        #endregion
                                                    }
                                                    else // 20081231 add for response ok
                                                    {
                                                        // A GET reply of four or more characters resets
                                                        // errorCode to OK and is logged as a status event.
                                                        errorCode = (short)Var.ErrorCode.OK;
                                                        #region log error message to VMGEvent
                                                        int errorType = (int)Var.LoggingType.Status;
                                                        EventCenter.ConfigEvent(errorType, DateTime.Now.ToShortTimeString() + " ::" + p.logName + "[ " + cmd + " ]; [ " + rec + " ]; [ " + wT.ToString() + " ms]", "OK");
                                                        #endregion
                                                    }
                                                }
                                                else if (p.cmdType == (int)Var.CmdType._SR_QUERY_ || p.cmdType == (int)Var.CmdType._CR_CLEAR_)
                                                {
                                                    #region log error message to VMGEvent
                                                    // Query, clear, output and status replies are logged
                                                    // as OK status events, and their content is not
                                                    // checked further.
                                                    int errorType = (int)Var.LoggingType.Status;
                                                    EventCenter.ConfigEvent(errorType, DateTime.Now.ToShortTimeString() + " ::" + p.logName + "[ " + cmd + " ]; [ " + rec + " ]; [ " + wT.ToString() + " ms]", "OK");
                                                    #endregion
                                                }
                                                else if (p.cmdType == (int)Var.CmdType._CR_OUT_)
                                                {
                                                    #region log error message to VMGEvent
                                                    int errorType = (int)Var.LoggingType.Status;
                                                    EventCenter.ConfigEvent(errorType, DateTime.Now.ToShortTimeString() + " :: " + p.logName + "[ " + cmd + " ]; [ " + rec + " ]; [ " + wT.ToString() + " ms]", "OK");
                                                    #endregion
                                                }
                                                else if (p.cmdType == (int)Var.CmdType._SR_STATUS_)
                                                {
                                                    #region log error message to VMGEvent
                                                    int errorType = (int)Var.LoggingType.Status;
                                                    EventCenter.ConfigEvent(errorType, DateTime.Now.ToShortTimeString() + " :: " + p.logName + "[ " + cmd + " ]; [ " + rec + " ]; [ " + wT.ToString() + " ms]", "OK");
                                                    #endregion
                                                }
                                            }
                                            #endregion
                                        }
                                        // Every path that received a non-'?' frame with a good
                                        // checksum returns here: OK, or the length error of a
                                        // short GET reply.
                                        return errorCode;
                                    }
                                    else if (p.cmdType == (int)Var.CmdType._CR_RESET_)
                                    {
                                        // A reset whose read succeeded but held no characters
                                        // before the CR counts as done. Other command types with
                                        // an empty reply lose one retry instead.
                                        return (short)Var.ErrorCode.OK;
                                    }
                                    else
                                        retry--;
                                }
                                #endregion
                            }
                            catch (System.IO.IOException e)
                            {
                                // A read IOException ends the call at once, without further
                                // retries.
                                EventCenter.Raise("Exception Receive DCON Response from COM" + io.usePort.ToString() + " Failed", e.Message);
                                return (short)Var.ErrorCode.Comport_Open_Failed;
                            }
                            #endregion

                        } while (retry > 0);
                        // end retry loop

                        if (Utility.Debug)
                            Document.TLog("", Var.protocolStr[io.useProtocol] + " Error_" + p.logName + ",B[" + Var.BaudRateSelection[io.useBaudrate].ToString() + "],F[" + Var.parityS[io.parityIndex] 
                                + "], C[" + Var.checksumStr[io.useChecksum] + "], Cmd [" + cmd + "], Rec [" + rec + "]");                            
                                
                                            
                        // After all retries have failed, the severity depends on the command type:
                        // a SET failure is logged as Error_Exit (or raised as a remote
                        // configuration error), an INPUT failure only as a warning.
                        if (p.cmdType == (int)Var.CmdType._SR_SET_)
                        {                            
                            // For a local configuration, a SET failure is logged with Error_Exit
                            // severity. A remote one is instead raised as an EventCenter event
                            // under the remote configuration error title.
                            if (!io.isRemote)
                            {
                                int errorType = (int)Var.LoggingType.Error_Exit;
                                EventCenter.ConfigEvent(errorType, DateTime.Now.ToShortTimeString() + " :: " + p.logName + "[ " + cmd + " ]; [ " + rec + " ]; [ " + wT.ToString() + " ms]", " (" + Var.ErrorCodeStr[errorCode] + ")");
                            }
                            else
                                EventCenter.Raise(Var.remoteINIConfigError, Var.ErrorCodeStr[errorCode] + " for Command " + p.cmd);
                        }
                        else if (p.cmdType == (int)Var.CmdType._SR_INPUT_)
                        {                            
                            // INPUT failures are logged only as warnings.
                            int errorType = (int)Var.LoggingType.Warning;
                            EventCenter.ConfigEvent(errorType, DateTime.Now.ToShortTimeString() + " :: " + p.logName + "[ " + cmd + " ]; [ " + rec + " ]; [ " + wT.ToString() + " ms]", " (" + Var.ErrorCodeStr[errorCode] + ")");
                        }
                        else if (p.cmdType == (int)Var.CmdType._START_STATE_ || p.cmdType == (int)Var.CmdType._CR_RESET_)
                        {
                            #region nothing to do
                            #endregion
                        }
                        else if (p.cmdType == (int)Var.CmdType._CR_OUT_ || p.cmdType == (int)Var.CmdType._CR_CLEAR_
                            || p.cmdType == (int)Var.CmdType._SR_GET_ || p.cmdType == (int)Var.CmdType._SR_QUERY_)
                        {
                            // When io.wdtTimeout is set, failures of output, clear, GET and query
                            // commands are not logged.
                            if (!io.wdtTimeout)
                            {
                                // Logged as an Error unless io.wdtTimeout is set.
                                int errorType = (int)Var.LoggingType.Error;
                                EventCenter.ConfigEvent(errorType, DateTime.Now.ToShortTimeString() + " :: " + p.logName + "[ " + cmd + " ]; [ " + rec + " ]; [ " + wT.ToString() + " ms]", " (" + Var.ErrorCodeStr[errorCode] + ")");
                            }
                        }

                        // errorCode holds the result of the final attempt only.
                        return errorCode;  //failed at last retry
                    }
                    else
                    {
                        return (short)Var.ErrorCode.Comport_Open_Failed;
                    }
                }
                #endregion

                #region Modbus Protocol - Use separate Mode Bus Function
                else
                {
                   
                    // Modbus commands go through doModbusCmd. Calling this method with a Modbus
                    // protocol is reported as a protocol mismatch.
                    return (short)Var.ErrorCode.ERR_CommProtocolMismatch;
                }
                #endregion
            }
            else
            {
                // An entry exists for io, but its serial port is closed, so nothing is sent.
                return (short)Var.ErrorCode.Comport_Not_Open;
            }
            

        }
        #endregion

        #region doModbusCmd
        /// <summary>
        /// Sends a binary Modbus command made of cmdByte[0..sendCnt), either as RTU with a CRC or
        /// as ASCII text with an LRC, and reads the reply with ReadModbus or ReadASCII. The reply
        /// is copied into recBuf and checked for its function code, checksum and length, and
        /// attempts repeat while io.retry lasts. p.cmd receives the sent frame as hex or ASCII text
        /// and p.rec the reply text. The result is an ErrorCode value.
        /// </summary>
        public static short doModbusCmd(CIO io, CmdDebug p, short sendCnt, byte[] cmdByte, ref short readCnt, byte[] recBuf, ref short wT)
        {
            // -1 marks that no read has happened yet. Each attempt overwrites it with the result
            // of ReadModbus or ReadASCII.
            short errorCode = -1;
            byte[] _cksumBuf = new byte[1024];            
            byte[] _recBuf = new byte[1024];
            // Two extra bytes are reserved after the command for the CRC-16 in RTU mode.
            byte[] _sBuf = new byte[sendCnt + 2];
                        
            // The lookup matches the registered interface whose type and port equal
            // io.useInterface and io.usePort, as in doDCONCmd.
            ClientInterface nCi = GetClient(io);

            #region switch ...
            switch (p.cmdType)
            {
                case (int)Var.CmdType._SR_INPUT_:
                    p.logName = "READ_" + p.cmdName;
                    break;
                case (int)Var.CmdType._SR_GET_:
                case (int)Var.CmdType._START_STATE_:
                    p.logName = "GET_" + p.cmdName;
                    break;
                case (int)Var.CmdType._SR_SET_:
                case (int)Var.CmdType._SR_QUERY_:
                    p.logName = "SET_" + p.cmdName;
                    break;
                case (int)Var.CmdType._CR_OUT_:
                    p.logName = "OUTPUT_" + p.cmdName;
                    break;                
                case (int)Var.CmdType._CR_CLEAR_:
                    p.logName = "CLEAR_" + p.cmdName;
                    break;              
                default:
                    break;
            }
            #endregion

            // A missing registration is reported as ERR_CommPortConflict, the same code doDCONCmd
            // uses.
            if (nCi == null)
                return (short)Var.ErrorCode.ERR_CommPortConflict;
            else if (nCi._IOPort.IsOpen)
            {
                // p.rec is cleared, so a call that receives nothing leaves no old reply text
                // behind.
                p.rec = string.Empty;                

                #region get module type before write command to get device
                // The module-ID adjustments match those in doDCONCmd. Here io.retry is read after
                // this block, so a retry count of 3 set here applies within the same call.
                if (io.module.ID != null)
                {
                    if (io.module.ID.Length > 0)
                    {
                        if (io.module.ID.Substring(0, 2) == "20" || io.module.ID.Substring(0, 1) == "Z") //7060, 7069, I-7090 R2.01
                        {
                            io.useTimeout = 250;
                            if (io.module.ID.Substring(0, 1) == "Z")
                                io.delayTime = 50;
                            else
                                io.delayTime = 150;
                            io.retry = 3;
                        }
                    }
                }
                #endregion

                #region Modbus Protocol Filter
                if (nCi != null)
                {
                    p.cmd = string.Empty;
                    // At least one attempt is made, even when io.retry is zero or negative.
                    if (io.retry <= 0)
                    {
                        io.retry = 1;
                    }

                    do
                    {
                        // The retry counter is decremented before sending and is stored back into
                        // io, so it is used up across calls until it is reset to at least one at
                        // the top.
                        io.retry--;
                        #region Modbus RTU
                        if (io.useProtocol == (byte)Var.Protocol._ModbusRTU)
                        {
                            // The checksum buffer is exactly sendCnt long, so the CRC covers the
                            // command bytes and nothing from the two reserved slots.
                            _cksumBuf = new byte[sendCnt];
                            byte[] crc = new byte[2];
                            for (int i = 0; i < sendCnt; i++)
                            {
                                _sBuf[i] = cmdByte[i];
                                _cksumBuf[i] = cmdByte[i];    //command buffer for checksum;
                                // Each sent byte is also added to p.cmd as two hex digits and a
                                // space, so the bytes 0x01 and 0x03 give "01 03 ".
                                p.cmd += _sBuf[i].ToString("X2") + " ";
                            }
                            // The CRC is taken over the command bytes only. Its two bytes go in
                            // the order returned by Modbus.CalculateCrc, and ReadModbus checks
                            // replies in the same order.
                            crc = Modbus.CalculateCrc(_cksumBuf, sendCnt);
                            // The two CRC bytes are added as two more hex pairs separated by a
                            // space, with no trailing space.
                            p.cmd += string.Format("{0:X2} {1:X2}", crc[0], crc[1]);
                            _sBuf[sendCnt] = crc[0];
                            _sBuf[sendCnt + 1] = crc[1];

                            if (nCi._IOPort.IsOpen)
                            {
                                // Both buffers are discarded just before the write, so leftover
                                // bytes from an earlier exchange are not read as this reply.
                                nCi._IOPort.DiscardOutBuffer();
                                nCi._IOPort.DiscardInBuffer();
                                // The written length is sendCnt plus the two CRC bytes.
                                nCi._IOPort.Write(_sBuf, 0, sendCnt + 2);
                            }
                        }
                        #endregion
                        #region Modbus ASCII
                        else if (io.useProtocol == (byte)Var.Protocol._ModbusASCII)
                        {                            
                            int i = 0;
                            // The ASCII frame is ':' followed by two uppercase hex digits per
                            // command byte, so the bytes 0x01 and 0x03 give ":0103".
                            string cmdStr = ":";

                            _cksumBuf = new byte[sendCnt];
                            for (i = 0; i < sendCnt; i++)
                            {
                                cmdStr += string.Format("{0:X2}", cmdByte[i]);
                                _cksumBuf[i] = cmdByte[i];
                            }
                            // The LRC follows the data directly, and the text ends with CR LF as
                            // the Modbus ASCII frame terminator.
                            string tempCmd = cmdStr + string.Format("{0:X2}", Modbus.CalculateLrc(_cksumBuf));

                            // p.cmd keeps the frame without CR LF, for logging.
                            p.cmd = tempCmd;
                            tempCmd = tempCmd + (char)(0x0D) + (char)(0x0A);

                            _sBuf = new byte[tempCmd.Length];
                            // The ASCII frame replaces _sBuf, so the RTU-sized buffer allocated
                            // above is not used in ASCII mode.
                            _sBuf = Str2AscArr(tempCmd);
                            i = tempCmd.Length;
                            if (nCi._IOPort.IsOpen)
                            {
                                nCi._IOPort.DiscardOutBuffer();
                                nCi._IOPort.DiscardInBuffer();
                                // The whole text, CR LF included, is written at one byte per
                                // character.
                                nCi._IOPort.Write(_sBuf, 0, tempCmd.Length);
                            }
                        }
                        #endregion
                        #region Modbus Response
                        // A short pause after writing, before polling starts, lets the first reply
                        // bytes reach the input buffer.
                        Thread.Sleep(2);
                        // ReadModbus receives the sent frame so it can take the function code from
                        // byte 1 and the requested quantity from bytes 4 and 5.
                        if (io.useProtocol == (byte)Var.Protocol._ModbusRTU)
                            errorCode = ReadModbus(nCi,io, _sBuf, ref readCnt, _recBuf, ref wT);
                        else if (io.useProtocol == (byte)Var.Protocol._ModbusASCII)
                        {
                            // ReadASCII fills _recBuf with the line before the CR and sets readCnt
                            // to its length.
                            errorCode = ReadASCII(nCi, io, _sBuf, ref readCnt, _recBuf, ref wT);
                        }
                        #endregion

                        #region No data received - Response timeout
                        // Errors are logged only when something went wrong. The error code is then
                        // mapped: no bytes at all becomes a response timeout, anything else
                        // becomes an invalid-channel error.
                        if (errorCode != (int)Var.ErrorCode.OK || readCnt == 0)
                        {
                            // With Debug on, each failed attempt is traced with its raw code, the
                            // command type and whatever text is in _recBuf.
                            if (Utility.Debug)                            
                            { 
                                Document.TLog("", "Modbus Error_" + p.cmdName + ", Ret ["
                                    + errorCode.ToString() 
                                    + "], , CmdType ["
                                    + p.cmdType.ToString() 
                                    + "], Cmd [" + p.cmd + "], Rec [" + AscArr2Str(_recBuf).TrimEnd('\0') + "]");                            
                            }

                            // Start-state and reset commands keep the raw code from the read and
                            // are not logged here.
                            if (p.cmdType != (int)Var.CmdType._START_STATE_ && p.cmdType != (int)Var.CmdType._CR_RESET_)
                            {
                                // The event shows the name of the raw code before it is replaced
                                // by ERR_ComRespTimeout.
                                if (readCnt == 0)
                                {                                    
                                    int errorType = (int)Var.LoggingType.Error;
                                    EventCenter.ConfigEvent(errorType, DateTime.Now.ToShortTimeString() + " :: " + p.logName + "[ " + p.cmd + " ]; [ " + p.rec + " ]; [ " + wT.ToString() + " ms]", " (" + Var.ErrorCodeStr[errorCode] + ")");
                                    errorCode = (short)Var.ErrorCode.ERR_ComRespTimeout;
                                }
                                else if(recBuf[1] == _sBuf[1] + 0x80)
                                {
                                    int errorType = (int)Var.LoggingType.Error;
                                    EventCenter.ConfigEvent(errorType, DateTime.Now.ToShortTimeString() + " :: " + p.logName + "[ " + p.cmd + " ]; [ " + p.rec + " ]; [ " + wT.ToString() + " ms]", " (" + Var.ErrorCodeStr[errorCode] + ")");
                                    errorCode = (short)Var.ErrorCode.ERR_CallToInvalidIOchannel;
                                }
                                else
                                {
                                    int errorType = (int)Var.LoggingType.Error;
                                    EventCenter.ConfigEvent(errorType, DateTime.Now.ToShortTimeString() + " :: " + p.logName + "[ " + p.cmd + " ]; [ " + p.rec + " ]; [ " + wT.ToString() + " ms]", " (" + Var.ErrorCodeStr[errorCode] + ")");
                                    errorCode = (short)Var.ErrorCode.ERR_CallToInvalidIOchannel;
                                }
                            }
                        }
                        #endregion

                        #region Response OK
                        // Reply bytes are copied whenever any arrived, even after an error above,
                        // so the caller can show them; only a frame read without an error returns
                        // from this block.
                        if (readCnt != 0)
                        {
                            // p.rec is rebuilt from this attempt's bytes, replacing any text from
                            // an earlier attempt.
                            p.rec = string.Empty;
                            // Modbus RTU protocol parsing
                            if (io.useProtocol == (byte)Var.Protocol._ModbusRTU)
                            {
                                // The copy is bounded by both the byte count and the caller's
                                // buffer length, so a long reply is truncated rather than
                                // overflowing recBuf.
                                for (int i = 0; i < readCnt && i < recBuf.Length; i++)
                                {
                                    recBuf[i] = _recBuf[i];
                                    // Reply bytes 0x01 0x03 0x02 produce the text "01 03 02 ".
                                    p.rec += string.Format("{0:X2} ", recBuf[i]);
                                }
                                
                                if (Utility.LogProtocol) {                                    
                                    // The command record goes to io.AddServiceCmd for every
                                    // attempt that received bytes, including attempts rejected
                                    // just below.
                                    io.AddServiceCmd(p);
                                }

                                // A bad CRC, an exception frame or a frame of the wrong length
                                // is not accepted: the command is sent again.
                                if (errorCode != (short)Var.ErrorCode.OK)
                                    continue;

                                #region Do nothing
                                // A SET reply needs no further check, and the code is returned as
                                // it stands.
                                if (p.cmdType == (int)Var.CmdType._SR_SET_)
                                {                                    
                                }
                                #endregion
                                #region Response Invalid 
                                else if (p.cmdType != (int)Var.CmdType._START_STATE_ && p.cmdType != (int)Var.CmdType._CR_RESET_)
                                {                                    
                                    if (p.cmdType == (int)Var.CmdType._SR_GET_)
                                    {
                                        // readCnt counts every byte including the CRC, so this
                                        // test applies to the whole frame.
                                        if (readCnt < 4)
                                        {
                                            // The short frame is returned as a length error,
                                            // without another attempt.
                                            errorCode = (short)Var.ErrorCode.ERR_CommResponseLengthError;
                                            if (Utility.Debug)
                                                Document.TLog("", "ResponseLengthError_" + Var.protocolStr[io.useProtocol] + " " + p.logName + "Cmd [" + p.cmd + "]Rec [" + p.rec + "]");
                                            #region log error message to VMGEvent
                                            int errorType = (int)Var.LoggingType.Error;
                                            EventCenter.ConfigEvent(errorType, DateTime.Now.ToShortTimeString() + " :: " + p.logName + "[ " + p.cmd + " ]; [ " + p.rec + " ]; [ " + wT.ToString() + " ms]", " (" + Var.ErrorCodeStr[errorCode] + ")");
                                            #endregion
                                        }
                                        else // 20081231 add for response ok
                                        {
                                            errorCode = (short)Var.ErrorCode.OK;
                                            #region log error message to VMGEvent
                                            int errorType = (int)Var.LoggingType.Status;
                                            EventCenter.ConfigEvent(errorType, DateTime.Now.ToShortTimeString() + " ::" + p.logName + "[ " + p.cmd + " ]; [ " + p.rec + " ]; [ " + wT.ToString() + " ms]", "OK");
                                            #endregion
                                        }
                                    }
                                    else if (p.cmdType == (int)Var.CmdType._SR_QUERY_ || p.cmdType == (int)Var.CmdType._CR_CLEAR_)
                                    {
                                        #region log error message to VMGEvent
                                        int errorType = (int)Var.LoggingType.Status;
                                        EventCenter.ConfigEvent(errorType, DateTime.Now.ToShortTimeString() + " ::" + p.logName + "[ " + p.cmd + " ]; [ " + p.rec + " ]; [ " + wT.ToString() + " ms]", "OK");
                                        #endregion
                                    }
                                    else if (p.cmdType == (int)Var.CmdType._CR_OUT_)
                                    {
                                        #region log error message to VMGEvent
                                        int errorType = (int)Var.LoggingType.Status;
                                        EventCenter.ConfigEvent(errorType, DateTime.Now.ToShortTimeString() + " :: " + p.logName + "[ " + p.cmd + " ]; [ " + p.rec + " ]; [ " + wT.ToString() + " ms]", "OK");
                                        #endregion
                                    }
                                    else if (p.cmdType == (int)Var.CmdType._SR_STATUS_)
                                    {
                                        #region log error message to VMGEvent
                                        int errorType = (int)Var.LoggingType.Status;
                                        EventCenter.ConfigEvent(errorType, DateTime.Now.ToShortTimeString() + " :: " + p.logName + "[ " + p.cmd + " ]; [ " + p.rec + " ]; [ " + wT.ToString() + " ms]", "OK");
                                        #endregion
                                    }
                                }
                                #endregion
                                // An RTU frame that ReadModbus accepted always returns from here,
                                // with OK or with the GET length error.
                                return errorCode;
                            }

                            else if (io.useProtocol == (byte)Var.Protocol._ModbusASCII)
                            {
                                
                                // A Modbus ASCII frame must start with ':'. Anything else is
                                // logged as an invalid channel.
                                if (_recBuf[0] != ':')
                                {
                                    #region log error message to VMGEvent
                                    // The event uses the code from the read, and errorCode is then
                                    // replaced. This attempt then falls to the loop test and may
                                    // be retried.
                                    int errorType = (int)Var.LoggingType.Error;
                                    EventCenter.ConfigEvent(errorType, DateTime.Now.ToShortTimeString() + " :: " + p.logName + "[ " + p.cmd + " ]; [ " + p.rec + " ]; [ " + wT.ToString() + " ms]", " (" + Var.ErrorCodeStr[errorCode] + ")");
                                    #endregion
                                    errorCode = (short)Var.ErrorCode.ERR_CallToInvalidIOchannel;
                                }
                                else
                                {                              
                                    #region Response good with analyze protocol
                                    // ASCII Protocol Processor
                                    p.rec = string.Empty;
                                    // ReadASCII filled _recBuf with the characters before the CR,
                                    // so p.rec is the frame text starting with ':'.
                                    p.rec = AscArr2Str(_recBuf).TrimEnd('\0');

                                    if (Utility.LogProtocol)
                                    {
                                        io.AddServiceCmd(p);
                                    }

                                    // The leading ':' is skipped before the hex pairs are decoded
                                    // into bytes.
                                    byte[] tempArray = Modbus.ModbusASCIIToByte(p.rec.Substring(1, readCnt - 1));
                                    // The last decoded byte is the LRC, so it is left out of the
                                    // copy.
                                    for (int i = 0; i < tempArray.Length - 1; i++)
                                        recBuf[i] = tempArray[i];

                                    // The LRC is computed over the whole recBuf, so any bytes left
                                    // from an earlier reply past the decoded data also enter the
                                    // sum.
                                    byte lrCal = Modbus.CalculateLrc(recBuf);
                                    // The two characters before the terminator hold the received
                                    // LRC in hex.
                                    string lrRec = p.rec.Substring(readCnt - 2, 2);

                                    // On an LRC mismatch the loop continues and retries while
                                    // io.retry stays above zero.
                                    if (lrCal != Convert.ToByte(lrRec, 16))
                                        errorCode = (short)Var.ErrorCode.ERR_CommChecksumError;
                                    else
                                    {
                                        #region Do nothing
                                        if (p.cmdType == (int)Var.CmdType._SR_SET_)
                                        {
                                        }
                                        #endregion
                                        #region Response Invalid 
                                        else if (p.cmdType != (int)Var.CmdType._START_STATE_ && p.cmdType != (int)Var.CmdType._CR_RESET_)
                                        {                                            
                                            if (p.cmdType == (int)Var.CmdType._SR_GET_)
                                            {
                                                if (_recBuf.Length < 4)
                                                {
                                                    errorCode = (short)Var.ErrorCode.ERR_CommResponseLengthError;
                                                    if (Utility.Debug)                                                        
                                                        Document.TLog("", "ResponseLengthError_" + Var.protocolStr[io.useProtocol] + " " + p.logName + "Cmd [" + p.cmd + "]Rec [" + p.rec + "]");
                                                    #region log error message to VMGEvent
                                                    int errorType = (int)Var.LoggingType.Error;
                                                    EventCenter.ConfigEvent(errorType, DateTime.Now.ToShortTimeString() + " :: " + p.logName + "[ " + p.cmd + " ]; [ " + p.rec + " ]; [ " + wT.ToString() + " ms]", " (" + Var.ErrorCodeStr[errorCode] + ")");
                                                    #endregion
                                                }
                                                else // 20081231 add for good response
                                                {
                                                    errorCode = (short)Var.ErrorCode.OK;
                                                    #region log error message to VMGEvent
                                                    int errorType = (int)Var.LoggingType.Status;
                                                    EventCenter.ConfigEvent(errorType, DateTime.Now.ToShortTimeString() + " ::" + p.logName + "[ " + p.cmd + " ]; [ " + p.rec + " ]; [ " + wT.ToString() + " ms]", "OK");
                                                    #endregion
                                                }
                                            }
                                            else if (p.cmdType == (int)Var.CmdType._SR_QUERY_ || p.cmdType == (int)Var.CmdType._CR_CLEAR_)
                                            {
                                                #region log error message to VMGEvent
                                                int errorType = (int)Var.LoggingType.Status;
                                                EventCenter.ConfigEvent(errorType, DateTime.Now.ToShortTimeString() + " ::" + p.logName + "[ " + p.cmd + " ]; [ " + p.rec + " ]; [ " + wT.ToString() + " ms]", "OK");
                                                #endregion
                                            }
                                            else if (p.cmdType == (int)Var.CmdType._CR_OUT_)
                                            {
                                                #region log error message to VMGEvent
                                                int errorType = (int)Var.LoggingType.Status;
                                                EventCenter.ConfigEvent(errorType, DateTime.Now.ToShortTimeString() + " :: " + p.logName + "[ " + p.cmd + " ]; [ " + p.rec + " ]; [ " + wT.ToString() + " ms]", "OK");
                                                #endregion
                                            }
                                            else if (p.cmdType == (int)Var.CmdType._SR_STATUS_)
                                            {
                                                #region log error message to VMGEvent
                                                int errorType = (int)Var.LoggingType.Status;
                                                EventCenter.ConfigEvent(errorType, DateTime.Now.ToShortTimeString() + " :: " + p.logName + "[ " + p.cmd + " ]; [ " + p.rec + " ]; [ " + wT.ToString() + " ms]", "OK");
                                                #endregion
                                            }
                                        }
                                        #endregion
                                        // A good ASCII reply returns OK here, whatever the
                                        // type-specific branches above set errorCode to.
                                        return (short)Var.ErrorCode.OK;
                                    }
                                    #endregion
                                }
                            }
                        }
                        #endregion

                    } while (io.retry > 0);

                    #region failed at last response checking
                    // The severity rules are the same as in doDCONCmd, except that a remote SET
                    // failure is not reported here at all.
                    if (p.cmdType == (int)Var.CmdType._SR_SET_)
                    {
                        if (!io.isRemote)
                        {
                            int errorType = (int)Var.LoggingType.Error_Exit;
                            EventCenter.ConfigEvent(errorType, DateTime.Now.ToShortTimeString() + " :: " + p.logName + "[ " + p.cmd + " ]; [ " + p.rec + " ]; [ " + wT.ToString() + " ms]", " (" + Var.ErrorCodeStr[errorCode] + ")");
                        }
                    }
                    else if (p.cmdType == (int)Var.CmdType._SR_INPUT_)
                    {
                        #region log error message to VMGEvent
                        int errorType = (int)Var.LoggingType.Warning;
                        EventCenter.ConfigEvent(errorType, DateTime.Now.ToShortTimeString() + " :: " + p.logName + "[ " + p.cmd + " ]; [ " + p.rec + " ]; [ " + wT.ToString() + " ms]", " (" + Var.ErrorCodeStr[errorCode] + ")");
                        #endregion
                    }
                    else if (p.cmdType == (int)Var.CmdType._CR_OUT_ || p.cmdType == (int)Var.CmdType._CR_CLEAR_
                        || p.cmdType == (int)Var.CmdType._SR_GET_ || p.cmdType == (int)Var.CmdType._SR_QUERY_)
                    {
                        if (!io.wdtTimeout)
                        {
                            int errorType = (int)Var.LoggingType.Error;
                            EventCenter.ConfigEvent(errorType, DateTime.Now.ToShortTimeString() + " :: " + p.logName + "[ " + p.cmd + " ]; [ " + p.rec + " ]; [ " + wT.ToString() + " ms]", " (" + Var.ErrorCodeStr[errorCode] + ")");
                        }
                    }
                    #endregion

                    // The final code is that of the last attempt, after the timeout or
                    // invalid-channel mapping above.
                    return errorCode;
                }

                else
                {
                    return (short)Var.ErrorCode.ERR_ComRespTimeout;
                }
                #endregion

            }
            else
            {
                // The entry is registered but its port is closed, so nothing is sent.
                return (short)Var.ErrorCode.Comport_Not_Open;
            }
        }
        #endregion

        #region ReadModbus
        /// <summary>
        /// Polls the client's serial port for one Modbus RTU reply until io.useTimeout runs out. It
        /// treats a gap longer than dly after the last byte as a pause in the frame, checks the
        /// reply's function code against the request, and works out the expected length from the
        /// request. It then verifies the CRC. recCnt receives the byte count and wT the elapsed
        /// time. The result is OK, a checksum, invalid-channel or timeout code, or 1 for an
        /// unexpected function code.
        /// </summary>
        public static short ReadModbus(ClientInterface client, CIO io, byte[] sendBuf, ref short recCnt, byte[] recBuf, ref short wT)
        {   
            bool debug = false;
            HiResTimer stopWatch = new HiResTimer();
            long startTime = 0, currTime = 0, tempTime = 0;            
            short recIndex = 0;
            // The result stays a timeout unless a frame is judged before io.useTimeout runs out.
            short Ret = (short)Var.ErrorCode.ERR_ComRespTimeout;
            long dly;
            int state = 0;
            byte funcCode;
            short expectedLen = 0;

            // In an RTU request, byte 0 is the slave address and byte 1 the function code. Byte 1
            // of the reply is compared with it.
            funcCode = sendBuf[1];
            // Set to 1 once any byte has arrived, and the header check below requires it.
            short rByte = 0;

            #region Find delay time of each character by Band Rate
            // The inter-character gap is chosen from the baud-rate index. A silence longer than
            // dly ms after the last byte is taken as the end of an RTU frame.
            switch (io.useBaudrate)
            {
                // Following the case comments, index 9 (57600) waits for a gap above 12 and index
                // 6 (9600) for a gap above 20.
                case 10:    // 115200
                    dly = 6 + 2;
                    break;
                case 9:    // 57600
                    dly = 10 + 2;   // 12ms
                    break;
                case 8:    // 38400
                    dly = 13 + 2;
                    break;
                case 7:    // 19200
                    dly = 15 + 2;
                    break;
                case 6:    // 9600
                    dly = 18 + 2;
                    break;
                case 5:    // 1200
                    dly = 38 + 2;
                    break;
                case 4:    // 300
                    dly = 48 + 2;
                    break;
                case 3:    // 110
                    dly = 63 + 2;
                    break;
                default:
                    // Indexes not listed use a 16 ms gap.
                    dly = 16;
                    break;
            }
            #endregion

            recIndex = 0;
            // Clearing the first byte stops a previous reply's address from passing as new data
            // when nothing arrives.
            recBuf[0] = 0x00;

            // startTime bounds the whole read. tempTime is refreshed on every pass and compared
            // with it in the loop test.
            startTime = stopWatch.Value;
            tempTime = stopWatch.Value;
            Ret = (short)Var.ErrorCode.ERR_ComRespTimeout;

            if (client != null)
            {
                // Polling runs until io.useTimeout ms have passed since the start, measured with
                // the high-resolution timer.
                while ((tempTime - startTime) <= io.useTimeout)
                {
                    int cnt = 0;
                    try
                    {
                        if (client._IOPort.IsOpen)
                        {
                            tempTime = stopWatch.Value;
                            // BytesToRead is a snapshot, so bytes that arrive later are picked up
                            // on the next pass.
                            cnt = client._IOPort.BytesToRead;
                            if(debug)
                                Console.WriteLine("Read bytes {0}", cnt);

                            // The buffer is allocated on each pass at the snapshot size, so a zero
                            // count gives an empty array and the silence branch runs.
                            byte[] inputBuffer = new byte[cnt]; 
                            byte[] crcCalc = new byte[2];
                            if (cnt > 0)
                            {
                                if (client._IOPort.IsOpen)
                                    client._IOPort.Read(inputBuffer, 0, cnt);
                                else
                                    return -1; // read invalid

                                // Bytes beyond recBuf's length are dropped, and recIndex never
                                // exceeds the buffer.
                                for(int i=0;i< inputBuffer.Length && recIndex < recBuf.Length;i++)
                                {                                    
                                    recBuf[recIndex] = inputBuffer[i];
                                    recIndex++;
                                    // currTime marks the last received byte, and the silence check
                                    // below measures from it.
                                    currTime = stopWatch.Value;
                                    rByte = 1;
                                }                                
                            }
                            else
                            {
                                // Frame checks run only after a silence longer than dly. Bytes
                                // still arriving postpone any decision.
                                if ((stopWatch.Value - currTime) > dly)
                                {
                                    // Fewer than four bytes cannot hold an address, a function
                                    // code and a CRC, so the timer is rearmed and reading goes on.
                                    if (recIndex >= 4)
                                    {
                                        // The header is checked only once per call, on the first
                                        // silence after data. Later silences go straight to the
                                        // CRC check.
                                        if (state == 0)
                                        {
                                            // state becomes 1 on the first silence after four or
                                            // more bytes, so expectedLen is worked out once and
                                            // kept for later passes.
                                            state = 1;
                                            if (rByte == 1)
                                            {
                                                // A reply with a different function code ends the
                                                // read at once, even if more bytes are still on the
                                                // way.
                                                if (recBuf[1] != funcCode)
                                                {
                                                    // A request with function 0x03 answered with 0x83
                                                    // gives ERR_CallToInvalidIOchannel. Any other wrong
                                                    // code gives 1.
                                                    if (recBuf[1] == funcCode + 128)
                                                        Ret = (short)Var.ErrorCode.ERR_CallToInvalidIOchannel;
                                                    else
                                                        Ret = 1;
                                                    // break only leaves the while loop, so recCnt and wT
                                                    // below are still set.
                                                    break;
                                                }

                                                short tmp = 0;
                                                switch (funcCode)
                                                {
                                                    case 0x01:
                                                    case 0x02:
                                                        // For coil and input reads the reply byte count is
                                                        // the bit count rounded up to bytes. Example: 10
                                                        // coils give 3 + 2 + 2 = 7 bytes.
                                                        tmp = (short)(sendBuf[4] * 256 + sendBuf[5]);
                                                        expectedLen = (short)(3 + toByte(tmp) + 2);
                                                        break;
                                                    case 0x03:
                                                    case 0x04:
                                                        // For register reads each register takes two bytes.
                                                        // Example: 2 registers give 3 + 4 + 2 = 9 bytes.
                                                        tmp = (short)(2 * (sendBuf[4] * 256 + sendBuf[5]));
                                                        expectedLen = (short)(3 + tmp + 2);
                                                        break;
                                                    case 0x05:
                                                    case 0x06:
                                                    case 0x0F:
                                                    case 0x10:
                                                        // Single and multiple write replies are a fixed 8
                                                        // bytes: address, function, two 16-bit fields and
                                                        // the CRC.
                                                        expectedLen = 8;
                                                        break;
                                                    case 0x46:
                                                        // Function 0x46 has no fixed length, so any frame
                                                        // with a valid CRC is accepted.
                                                        expectedLen = -1;
                                                        break;
                                                }
                                            }
                                        }

                                        // expectedLen stays 0 for function codes not listed here,
                                        // so those frames are also accepted on a valid CRC alone.
                                        if (expectedLen > 0)
                                        {
                                            // Only a frame of exactly the expected size can end
                                            // with OK, and then only with a matching CRC.
                                            if (recIndex == expectedLen)
                                            {
                                                // crcData takes every byte but the last two, and the
                                                // computed CRC is compared byte for byte with those
                                                // two, in CalculateCrc's order.
                                                byte[] crcData = new byte[recIndex - 2];
                                                for (int i1 = 0; i1 < recIndex - 2; i1++)    // without the last two checksum bytes
                                                {
                                                    crcData[i1] = recBuf[i1];
                                                }
                                                crcCalc = Modbus.CalculateCrc(crcData, recIndex - 2);
                                                if ((recBuf[recIndex - 2] != crcCalc[0]) || (recBuf[recIndex - 1] != crcCalc[1]))
                                                {
                                                    Ret = (short)Var.ErrorCode.ERR_CommChecksumError;
                                                    // After a CRC mismatch the gap timer is restarted,
                                                    // so the check runs again after the next silence, in
                                                    // case more bytes arrive.
                                                    currTime = stopWatch.Value; // reset check timer
                                                }
                                                else
                                                {
                                                    // A frame of the expected length with a matching CRC
                                                    // ends the read with OK.
                                                    Ret = (short)Var.ErrorCode.OK;
                                                    break;
                                                }
                                            }
                                            else
                                            {
                                                // A frame still short of expectedLen normally fails
                                                // its CRC, so the timer is rearmed and reading goes
                                                // on. A frame of the wrong size with a valid CRC is
                                                // rejected below.
                                                byte[] crcData = new byte[recIndex - 2];
                                                for (int i1 = 0; i1 < recIndex - 2; i1++)    // without the last two checksum bytes
                                                {
                                                    crcData[i1] = recBuf[i1];
                                                }
                                                crcCalc = Modbus.CalculateCrc(crcData, recIndex - 2);
                                                if ((recBuf[recIndex - 2] != crcCalc[0]) || (recBuf[recIndex - 1] != crcCalc[1]))
                                                {
                                                    Ret = (short)Var.ErrorCode.ERR_CommChecksumError;
                                                    currTime = stopWatch.Value; // reset check timer
                                                }
                                                else
                                                {
                                                    // A frame with a valid CRC but an unexpected length
                                                    // ends the read as an invalid-channel error.
                                                    Ret = (short)Var.ErrorCode.ERR_CallToInvalidIOchannel;
                                                    break;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // With expectedLen 0 or -1, the frame is judged by its
                                            // CRC alone.
                                            byte[] crcData = new byte[recIndex - 2];
                                            for (int i1 = 0; i1 < recIndex - 2; i1++)    // without the last two checksum bytes
                                            {
                                                crcData[i1] = recBuf[i1];
                                            }
                                            crcCalc = Modbus.CalculateCrc(crcData, recIndex - 2);
                                            if ((recBuf[recIndex - 2] != crcCalc[0]) || (recBuf[recIndex - 1] != crcCalc[1]))
                                            {
                                                currTime = stopWatch.Value; // reset check timer
                                                Ret = (short)Var.ErrorCode.ERR_CommChecksumError;
                                            }
                                            else
                                            {
                                                Ret = (short)Var.ErrorCode.OK;
                                                break;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // With fewer than four bytes the result stays a timeout
                                        // and the gap timer restarts. The wait goes on until more
                                        // bytes arrive or io.useTimeout runs out.
                                        Ret = (short)Var.ErrorCode.ERR_ComRespTimeout;
                                        currTime = stopWatch.Value; // Set timer to do next checking
                                    }
                                }
                            }
                        }
                        // tempTime is refreshed on every pass, so a closed port keeps being polled
                        // until io.useTimeout elapses.
                        tempTime = stopWatch.Value;

                    }
                    catch (System.IO.IOException e)
                    {
                        // The error is reported, and polling continues until the timeout.
                        EventCenter.Raise("Exception to Read Comport data " + e.Message, "Read Comport read bytes Error");
                    }
                }//end read while
                // wT is the elapsed time in ms, cast to short, for every outcome including a
                // timeout.
                wT = (short)(stopWatch.Value - startTime);
                // recCnt reports every byte gathered, even when the result is an error.
                recCnt = recIndex;

                recIndex = 0;
                return Ret;
            }
            else
                return -1;
        }
        #endregion
    
        #region ReadASCII
        /// <summary>
        /// Reads one Modbus ASCII line from the client's serial port, ending at LF, until
        /// io.useTimeout runs out. On LF it copies the characters before the CR into recBuf and
        /// sets recCnt to their number. It returns OK only when the line starts with ':'.
        /// </summary>
        public static short ReadASCII(ClientInterface client, CIO io, byte[] sendBuf, ref short recCnt, byte[] recBuf, ref short wT)
        {   
            HiResTimer stopWatch = new HiResTimer();
            long startTime = 0, currentTime = 0;
            short recIndex = 0;
            short Ret = (short)Var.ErrorCode.ERR_ComRespTimeout;


            recIndex = 0;
            recBuf[0] = 0x00;
            
            startTime = stopWatch.Value;
            currentTime = stopWatch.Value;
            Ret = (short)Var.ErrorCode.ERR_ComRespTimeout;

            if (client != null)
            {
                #region Response by SerialPort
                if (io.useInterface == (short)Var.Interface.COMPORT)
                {
                    // Characters build up in a local buffer. The caller's recBuf is written only
                    // once a full line has arrived.
                    byte[] _recBuf = new byte[1024];
                    // Polling ends when io.useTimeout runs out, when the port is closed, or at one
                    // of the returns below.
                    while ((currentTime - startTime) <= io.useTimeout)
                    {
                        int dataCnt = 0;
                        try
                        {
                            if (client._IOPort.IsOpen)
                            {
                                currentTime = stopWatch.Value;
                                dataCnt = client._IOPort.BytesToRead;

                                byte[] inputBuffer = new byte[dataCnt];
                                
                                if (dataCnt > 0)
                                {
                                    if (client._IOPort.IsOpen)
                                        client._IOPort.Read(inputBuffer, 0, dataCnt);
                                    else
                                        return -1;
                                    
                                    // Zero bytes are skipped, so line noise of NULs does not break
                                    // framing.
                                    for (int i = 0; i < inputBuffer.Length; i++)
                                    {
                                        if (inputBuffer[i] != 0x00)
                                        {
                                            // A line that reaches 1024 characters without an LF is
                                            // abandoned as a length error.
                                            if (recIndex >= _recBuf.Length)
                                            {
                                                _recBuf[0] = 0x00;
                                                recIndex = 0;
                                                wT = (short)(stopWatch.Value - startTime);
                                                return (short)Var.ErrorCode.ERR_CommResponseLengthError;
                                            }
                                            _recBuf[recIndex] = inputBuffer[i];
                                            // LF ends the frame. recCnt excludes both the CR
                                            // before it and the LF.
                                            if (inputBuffer[i] == 0x0A)     // detect LF
                                            {
                                                // For ":0103AB\r\n" the LF sits at index 8, so
                                                // recCnt is 7 and recBuf receives ":0103AB" without
                                                // the CR.
                                                recCnt = (short)(recIndex - 1);
                                                for (int j = 0; j < recCnt; j++)
                                                    recBuf[j] = _recBuf[j];

                                                recIndex = 0;
                                                wT = (short)(stopWatch.Value - startTime);
                                                if (recBuf[0] != 0x3A)
                                                    return (short)Var.ErrorCode.ERR_CommResponseLengthError;

                                                else
                                                    return (short)Var.ErrorCode.OK;
                                            }
                                            else if (_recBuf[0] != 0x3A)
                                            {
                                                _recBuf[0] = 0x00;
                                                recIndex = 0;
                                                wT = (short)(stopWatch.Value - startTime);
                                                return (short)Var.ErrorCode.ERR_CommResponseLengthError;
                                            }
                                            else
                                            {
                                                recIndex++;
                                            }
                                        }   //end if
                                    }   // end for i=0;
                                }
                                else
                                {
                                    currentTime = stopWatch.Value;
                                }

                                currentTime = stopWatch.Value;
                            }
                            else
                            {
                                // A closed port ends polling early, and the timeout code is
                                // returned.
                                break;
                            }
                        }
                        catch (System.IO.IOException e)
                        {
                            EventCenter.Raise("Exception to Read Comport data " + e.Message, "Read Comport read bytes Error");
                        }
                    }// end processing while

                    wT = (short)(stopWatch.Value - startTime);
                    // On timeout recCnt keeps its old value, and recBuf holds only the zero
                    // written at the start.
                    return Ret;

                }
                #endregion

            }

            return Ret;
        }
        #endregion

        #region toByte
        /// <summary>
        /// Rounds a bit count up to whole bytes, and ReadModbus uses it to size coil and
        /// discrete-input replies. A count of 7 goes to the else branch: 7 % 8 is not 0, so the
        /// result is (7 + 7) / 8 = 1.
        /// </summary>
        public static short toByte(short bitCnt)
        {
            // Example: 10 bits need (10 + 7) / 8 = 2 bytes, 16 bits need 2 and 3 bits need 1. A
            // count of 0 returns 0.
            if (bitCnt < 7 && bitCnt > 0)
                return 1;
            else
            {
                if (bitCnt % 8 != 0)
                {
                    return (short)((bitCnt + 7) / 8);
                }
                else
                {
                    return (short)(bitCnt / 8);
                }
            }
        }
        #endregion

        #region GetClient
        /// <summary>
        /// Returns the first registered interface whose type and port match the CIO, or null when
        /// none does.
        /// </summary>
        public static ClientInterface GetClient(CIO io)
        {
            ClientInterface myClient = null;
            // An empty registry returns null without scanning.
            if (InterfaceContainer.Count > 0)
            {
                for (int i = 0; i < InterfaceContainer.Count; i++)
                {
                    ClientInterface candidate = InterfaceContainer[i];

                    // Only the first match counts, so a duplicate entry for the same port is never
                    // reached.
                    if (candidate.interfaceType == io.useInterface && candidate.portIndex == io.usePort)
                    {
                        myClient = candidate;
                        break;
                    }
                }
            }

            return myClient;
        }

        /// <summary>
        /// Does the same lookup as the CIO overload, with the interface type and port given
        /// directly. The uart_* helpers and addComInterface call it with COMPORT.
        /// </summary>
        public static ClientInterface GetClient(short interfaceType, short portIndex)
        {
            ClientInterface myClient = null;
            if (InterfaceContainer.Count > 0)
            {
                for (int i = 0; i < InterfaceContainer.Count; i++)
                {
                    ClientInterface candidate = InterfaceContainer[i];
                    if (candidate.interfaceType == interfaceType && candidate.portIndex == portIndex)
                    {
                        myClient = candidate;
                        break;
                    }
                }
            }

            return myClient;
        }
        #endregion

        #region ReadResp
        /// <summary>
        /// Polls the client's serial port for one reply until io.useTimeout runs out, framing it by
        /// io.useProtocol. A DCON reply ends at CR and must start with '!', '&gt;' or '?'. A Modbus
        /// ASCII reply ends at LF and must start with ':'. A Modbus RTU reply ends at the first
        /// empty poll after data. On success, recCnt holds the frame length and wT the elapsed
        /// time; otherwise the timeout code is returned.
        /// </summary>
        public static short ReadResp(ClientInterface client, CIO io, ref short recCnt, byte[] recBuf, ref short wT)
        {
            HiResTimer stopWatch = new HiResTimer();
            long startTime = 0, currtime = 0, tempTime=0;
            short recIndex = 0;
            short Ret = (short)Var.ErrorCode.ERR_ComRespTimeout;            
            // dly stays 0, so an RTU read here ends at the first poll that finds no new bytes
            // after data arrived.
            long dly = 0;

            short rByte=0;

            recIndex = 0;
            // Clearing the first byte keeps a stale lead character from an earlier reply out of
            // the new one.
            recBuf[0] = 0x00;

            startTime = stopWatch.Value;
            tempTime = stopWatch.Value;
            Ret = (short)Var.ErrorCode.ERR_ComRespTimeout;

            if (client != null)
            {
                #region Response by SerialPort
                if (io.useInterface == (short)Var.Interface.COMPORT)
                {
                    // The loop is bounded by io.useTimeout and measured with tempTime, which is
                    // refreshed on each pass.
                    while ((tempTime - startTime) <= io.useTimeout)
                    {
                        int cnt = 0;
                        try
                        {
                            if (client._IOPort.IsOpen)
                            {
                                tempTime = stopWatch.Value;
                                cnt = client._IOPort.BytesToRead;

                                byte[] inputBuffer = new byte[cnt];                                

                                if (cnt > 0)
                                {
                                    if (client._IOPort.IsOpen)
                                        client._IOPort.Read(inputBuffer, 0, cnt);
                                    else
                                        return -1;

                                    for (int i = 0; i < inputBuffer.Length; i++)
                                    {
                                        // A frame that fills the whole buffer without a terminator
                                        // is dropped as a length error.
                                        if (recIndex >= recBuf.Length)
                                        {
                                            recBuf[0] = 0x00;
                                            recIndex = 0;
                                            wT = (short)(stopWatch.Value - startTime);
                                            return (short)Var.ErrorCode.ERR_CommResponseLengthError;
                                        }

                                        if (io.useProtocol == (short)Var.Protocol._DCON)
                                        {
                                            // NUL bytes are ignored in DCON mode, so they neither
                                            // end the frame nor enter it.
                                            if (inputBuffer[i] != 0x00)
                                            {
                                                recBuf[recIndex] = inputBuffer[i];                                                

                                                #region Filter End Block
                                                // CR ends a DCON reply. It is overwritten with a
                                                // zero so the buffer reads as a terminated string.
                                                if (inputBuffer[i] == 0x0D)     // detect CR
                                                {
                                                    // recCnt is the CR's index, which equals the number
                                                    // of characters before it, so "!01\r" gives 3.
                                                    recCnt = recIndex;
                                                    recBuf[recIndex] = 0x00;

                                                    for (int j = 0; j < recCnt; j++)
                                                    {
                                                        // Any byte outside 0x0D to 0x7E, that is not
                                                        // printable ASCII or CR, rejects the frame as a read
                                                        // failure.
                                                        if (recBuf[j] >=0x0D && recBuf[j] <= 0x7E) // data region
                                                        {

                                                        }
                                                        else
                                                        {
                                                            // This return comes after recCnt is set but before
                                                            // recIndex and wT are, so the caller sees a nonzero
                                                            // count together with a failure code.
                                                            return (short)Var.ErrorCode.Comport_Read_Data_Failed;
                                                        }
                                                    }

                                                    recIndex = 0;
                                                    wT = (short)(stopWatch.Value - startTime);
                                                    // A '?' reply is returned as a length-error code,
                                                    // and doModbusCmd/doDCONCmd treat that nonzero code
                                                    // as a failed attempt.
                                                    if (recBuf[0] == 0x3F)
                                                        return (short)Var.ErrorCode.ERR_CommResponseLengthError; // return Err sign echo error

                                                    return (short)Var.ErrorCode.OK;
                                                }
                                                else if (recBuf[0] != 0x21 && recBuf[0] != 0x3E && recBuf[0] != 0x3F) // 0x3E: ">" for 87k Auto Mode; 0x3F:"?"
                                                {
                                                    recBuf[0] = 0x00;
                                                    recIndex = 0;
                                                    wT = (short)(stopWatch.Value - startTime);
                                                    return (short)Var.ErrorCode.ERR_CommResponseLengthError;
                                                }
                                                #endregion
                                                else
                                                {
                                                    recIndex++;
                                                }
                                            }   // end if
                                        }       // end if DCON protocol
                                        else if (io.useProtocol == (short)Var.Protocol._ModbusRTU)
                                        {
                                            #region MOdbusRTU - read until no data; timeout=time_for_each_character * cnt
                                            // RTU bytes are stored as raw binary, with no NUL
                                            // filter, because zero is a valid data byte.
                                            recBuf[recIndex] = inputBuffer[i];
                                            recIndex++;
                                            currtime = stopWatch.Value;
                                            rByte = 1;
                                            #endregion
                                        }

                                        #region Modbus ASCII
                                        else if (io.useProtocol == (short)Var.Protocol._ModbusASCII)
                                        {

                                            if (inputBuffer[i] != 0x00)
                                            {
                                                recBuf[recIndex] = inputBuffer[i];
                                                
                                                if (inputBuffer[i] == 0x0A)     // detect 0x0A
                                                {
                                                    // recCnt stops before the CR, and the CR position is
                                                    // overwritten with a zero terminator.
                                                    recCnt = (short)(recIndex - 1); // process end sign
                                                    recBuf[recIndex - 1] = 0x00;
                                                    recIndex = 0;
                                                    wT = (short)(stopWatch.Value - startTime);
                                                    if (recBuf[0] != 0x3A)
                                                        return (short)Var.ErrorCode.ERR_CommResponseLengthError;
                                                    return (short)Var.ErrorCode.OK;
                                                }
                                                else if (recBuf[0] != 0x3A)
                                                {
                                                    recBuf[0] = 0x00;
                                                    recIndex = 0;
                                                    wT = (short)(stopWatch.Value - startTime);
                                                    return (short)Var.ErrorCode.ERR_CommResponseLengthError;
                                                }
                                                else
                                                {
                                                    recIndex++;
                                                }
                                            }   //end if
                                        }
                                        #endregion
                                        
                                    }   // end for i=0;
                                }   // end if(cnt>0)
                                else
                                {
                                    #region Modbus RTU checking distance of last received character
                                    if (io.useProtocol == (short)Var.Protocol._ModbusRTU)
                                    {
                                        // rByte is 1 only after RTU bytes have arrived. An idle
                                        // line before the first byte therefore waits for the full
                                        // timeout instead of ending the read.
                                        if (rByte == 1)
                                        {
                                            if ((stopWatch.Value - currtime) > dly)
                                            {
                                                wT = (short)(stopWatch.Value - startTime);
                                                recCnt = recIndex;
                                                recIndex = 0;
                                                return (short)Var.ErrorCode.OK;
                                            }
                                            tempTime = stopWatch.Value;
                                        }
                                        tempTime = stopWatch.Value;
                                    }
                                    tempTime = stopWatch.Value;
                                    #endregion
                                }
                                tempTime = stopWatch.Value;
                            }
                            else
                            {
                                break;
                            }
                        }
                        catch (System.IO.IOException e)
                        {
                            EventCenter.Raise("Exception to Read Comport data " + e.Message, "Read Comport read bytes Error");
                        }
                    }// end processing while

                    wT = (short)(stopWatch.Value - startTime);

                    // On timeout, recCnt is not updated.
                    return Ret;
                }
                #endregion
                #region Response by NetworkStream
                else if (io.useInterface == (short)Var.Interface.TCPIP)
                {
                    // The TCP branch only prints the lines already available and leaves Ret as the
                    // timeout code.
                    NetworkStream myStream = client._TCPPort.GetStream();

                    // Disposing the StreamReader also closes the underlying NetworkStream, because
                    // a StreamReader owns its stream by default.
                    StreamReader sr = new StreamReader(myStream); try
                    {
                        while (sr.Peek() != -1)
                        {
                            Console.WriteLine(sr.ReadLine());
                        }
                    }
                    finally
                    {
                        if (sr != null)
                            sr.Dispose();
                    }
                }
                #endregion
                #region Response by TCP on SerialLines
                else if (io.useInterface == (short)Var.Interface.TCPIPonSerialLines)
                {

                }
                #endregion
            }

            return Ret;
        }
        #endregion

        #region LogDCONResp
        /// <summary>
        /// Monitors DCON traffic on a line without sending anything. It pairs each command with its
        /// reply, logs timing and '?' errors, and stops after timeoutLimitCnt silent periods or
        /// when the port closes.
        /// </summary>
        public static short LogDCONResp(
            CIO io,
            int timeout,
            int timeoutLimitCnt)
        {
            HiResTimer stopWatch = new HiResTimer();
            // currtime marks the start of the current command or the end of the last line. Both wT
            // values and the silence test are measured from it.
            long currtime = 0;
            DateTime tempDateTime;
            int timeoutCnt = 0;
            string recLogStr = string.Empty;
            short recIndex = 0;
            short wT = 0;
            short Ret = (short)Var.ErrorCode.ERR_ComRespTimeout;
            ClientInterface nCi = GetClient(io);

            byte[] _recBuf = new byte[1024];
            // pendingC means a command lead character has been seen at least once. pendingR means
            // a command line has begun and its CR is still to come, so the next CR ends that
            // command rather than a reply.
            bool pendingC = false, pendingR = false;
            string cmdLine = string.Empty;
            string respLine = string.Empty;
            // Stays 1 while a completed command waits for its reply.
            int _respCnt = 0;
            // Counts consecutive '?' replies, and the first good reply resets it.
            int errorRunCnt= 0;
            // Set after a timeout, so the next good reply is printed on a new console line instead
            // of being overwritten through '\r'.
            bool _easyLog = false;

            recIndex = 0;
            _recBuf[0] = 0x00;
            currtime = stopWatch.Value;
            // Ret is set to 1 here and never changed, so the method returns 1 whether or not the
            // interface was found.
            Ret = 1;  

            if (nCi != null)
            {
                #region 對各串口資料作解碼
                if (io.useInterface == (int)Var.Interface.COMPORT)
                {
                    // Polls without sleeping while data flows. The loop ends when the port closes
                    // or after timeoutLimitCnt timeouts.
                    while (nCi._IOPort.IsOpen)
                    {
                        int cnt = 0;
                        try
                        {
                            cnt = nCi._IOPort.BytesToRead;
                            byte[] inputBuffer = new byte[cnt];

                            if (cnt > 0)
                            {
                                nCi._IOPort.Read(inputBuffer, 0, cnt);
                                for (int i = 0; i < inputBuffer.Length; i++)
                                {
                                    if (io.useProtocol == (int)Var.Protocol._DCON)
                                    {
                                        if (inputBuffer[i] != 0x00)
                                        {
                                            #region Character filter - IJKL
                                            // These characters start a DCON command. A new command
                                            // while the previous one is still unanswered counts as
                                            // a timeout for that one.
                                            if (inputBuffer[i] == '#' || inputBuffer[i] == '$'
                                                || inputBuffer[i] == '%' || inputBuffer[i] == '@' || inputBuffer[i] == '~')
                                            {
                                                // A command still unanswered when the next one
                                                // starts is logged as a timeout, with the time
                                                // appended to its partial record.
                                                if (pendingC && _respCnt == 1)
                                                {
                                                    tempDateTime = DateTime.Now;
                                                    recLogStr += tempDateTime.ToLongTimeString();
                                                    System.Console.WriteLine( "Timeout \n");
                                                    Document.TLog("Timeout", recLogStr);
                                                    currtime = stopWatch.Value;
                                                    recLogStr = string.Empty;
                                                    respLine = string.Empty;
                                                    _respCnt = 0;
                                                    _easyLog = true;
                                                }
                                                _respCnt = 0;
                                                pendingC = true;
                                                // currtime is reset at each command lead character,
                                                // so the wT of a command line measures how long the
                                                // command took to arrive.
                                                currtime = stopWatch.Value;
                                                // The last buffer slot is kept free for the zero
                                                // terminator written at CR.
                                                if (recIndex < _recBuf.Length - 1)
                                                {
                                                    _recBuf[recIndex] = inputBuffer[i];
                                                    recIndex++;
                                                }
                                                pendingR = true;
                                            }
                                            else if (inputBuffer[i] == '?' || inputBuffer[i] == '!')  // collect error response and ok response
                                            {
                                                // '?' and '!' are stored even before any command has
                                                // been seen.
                                                if (recIndex < _recBuf.Length - 1)
                                                {
                                                    _recBuf[recIndex] = inputBuffer[i];
                                                    recIndex++;
                                                }
                                            }
                                            else if (inputBuffer[i] == 0x0D)     // detect CR
                                            {                                        
                                                // The bound checks keep recIndex at 1023 or less, so
                                                // this terminator stays inside the 1024-byte buffer.
                                                _recBuf[recIndex] = 0x00;
                                                string line = AscArr2Str(_recBuf).TrimEnd('\0');
                                                
                                                // A fresh buffer is used for each line, so no bytes
                                                // carry over from the previous one.
                                                _recBuf = new byte[1024];
                                                // A CR with pendingR set ends a command line.
                                                // Without it, the CR ends the reply to the previous
                                                // command.
                                                if (pendingR) // received
                                                {   //received => responsed
                                                    _respCnt = 1;
                                                    // currtime is reset at the end of the command, so
                                                    // the reply's wT runs from here to the reply's CR.
                                                    wT = (short)(stopWatch.Value - currtime);
                                                    currtime = stopWatch.Value;
                                                    cmdLine = line;

                                                    // "~**" is handled as a host broadcast that expects
                                                    // no reply, so it is logged as OK at once.
                                                    if (cmdLine == "~**")
                                                    {
                                                        tempDateTime = DateTime.Now;
                                                        recLogStr = tempDateTime.ToLongTimeString() + "  ==> " + cmdLine + ",HostOK," + wT.ToString() + " ms";
                                                        Document.TLog("OK", recLogStr);
                                                        System.Console.Write("Send Cmd = " + tempDateTime.ToLongTimeString() + "  ==> " + cmdLine + ",HostOK," + wT.ToString() + " ms\r");
                                                        _respCnt = 0;
                                                        respLine = string.Empty;
                                                        recLogStr = string.Empty;
                                                    }
                                                    else
                                                    {
                                                        tempDateTime = DateTime.Now;
                                                        recLogStr = cmdLine + ",";

                                                        if (_easyLog)
                                                        {
                                                            System.Console.Write("Send Cmd = " + tempDateTime.ToLongTimeString() + "  ==> " + cmdLine + ",");
                                                        }
                                                        else
                                                        {
                                                            System.Console.Write("Send Cmd = " + tempDateTime.ToLongTimeString() + "  ==> " + cmdLine + ",");
                                                        }
                                                        respLine = string.Empty;
                                                    }
                                                    pendingR = false;
                                                }
                                                else
                                                {
                                                    // Any reply line restarts the count of consecutive
                                                    // timeouts.
                                                    timeoutCnt = 0;
                                                    respLine = line;
                                                    tempDateTime = DateTime.Now;
                                                    wT = (short)(stopWatch.Value - currtime);
                                                    // The record reads command, reply, then time, as in
                                                    // "$01M,!01,12 ms".
                                                    recLogStr = recLogStr + respLine + "," + wT.ToString() + " ms";
                                                    // A reply starting with '?' is logged as an error.
                                                    // errorRunCnt only decides whether a blank console line goes
                                                    // before the first of a run.
                                                    if (respLine.StartsWith("?"))
                                                    {
                                                        Document.TLog(
                                                            "Error Response",
                                                            recLogStr);
                                                        if (errorRunCnt == 0)
                                                        {
                                                            System.Console.WriteLine("\nError Response ==> "
                                                            + cmdLine + "," + respLine + "," + wT.ToString() + " ms");
                                                        }
                                                        else
                                                            System.Console.WriteLine("Error Response ==> " + cmdLine + "," + respLine + "," + wT.ToString() + " ms");
                                                        errorRunCnt++;
                                                    }
                                                    else
                                                    {
                                                        errorRunCnt = 0;
                                                        Document.TLog("OK", recLogStr);
                                                        if (_easyLog)
                                                        {
                                                            System.Console.Write("==>" + respLine + "\n");
                                                            _easyLog = false;
                                                        }
                                                        else
                                                            System.Console.Write("==>" + respLine + "\r");
                                                    }
                                                    recLogStr = string.Empty;
                                                    respLine = string.Empty;
                                                    _respCnt = 0;
                                                }
                                                // The next line starts at the beginning of the
                                                // buffer.
                                                recIndex = 0;
                                            }
                                            else
                                            {
                                                // pendingC is never cleared in this method. Once a
                                                // first command has appeared, every other character
                                                // is collected; before that, they are dropped.
                                                if (pendingC)
                                                {
                                                    if (recIndex < _recBuf.Length - 1)
                                                    {
                                                        _recBuf[recIndex] = inputBuffer[i];
                                                        recIndex++;
                                                    }
                                                }
                                                else
                                                {
                                                    // Bytes outside a command or reply frame are
                                                    // discarded, and the buffer restarts.
                                                    recIndex = 0;
                                                    _recBuf[0] = 0x00;
                                                }
                                            }
                                            #endregion
                                        }   // end if
                                    }       // end if DCON protocol
                                }   // end for
                            }   // end if (cnt > 0) ;
                            else
                            {
                                #region Display timeout in debug panel
                                // Silence longer than timeout ms counts one timeout. The
                                // one-second sleep spaces the counts, so the limit is reached
                                // after roughly timeoutLimitCnt seconds or more.
                                if ((stopWatch.Value - currtime) > timeout)
                                {
                                    // The first timeout of a run starts on a new console line.
                                    tempDateTime = DateTime.Now;
                                    if (timeoutCnt == 0)
                                        System.Console.WriteLine("\nTimeout " + tempDateTime.ToLongTimeString() + " ==> " + recLogStr);
                                    else
                                        System.Console.WriteLine("Timeout "+ tempDateTime.ToLongTimeString() + " ==> " + recLogStr);
                                    Document.TLog("Timeout", recLogStr);
                                    currtime = stopWatch.Value;
                                    timeoutCnt = timeoutCnt + 1;
                                    System.Threading.Thread.Sleep(1000);
                                }
                                #endregion
                            }
                        }
                        catch (System.IO.IOException e)
                        {
                            EventCenter.Raise("Exception to Read Comport data " + e.Message, "Read Comport read bytes Error");
                        }
                        // stop monitoring after too many consecutive timeouts
                        if (timeoutCnt >= timeoutLimitCnt)
                        {
                            break;
                        }
                    }
                }
                #endregion
            }
            return Ret;            
        }
        #endregion

        #region LogDCON
        /// <summary>
        /// Passive DCON monitor. At each new command it reports the previous exchange: reply
        /// latency (dT0) and the interval between commands (dT1). It runs until the port closes.
        /// </summary>
        public static short LogDCON(
            CIO io,
            int cmdTimeout,
            int timeoutBetweenCmds,
            bool logAll)
        {
            HiResTimer stopWatch = new HiResTimer();
            // currtime marks the end of the last good reply, or the next command's start when no
            // reply came, and respTime is taken from it.
            long currtime = 0;
            short Ret = (short)Var.ErrorCode.ERR_ComRespTimeout;
            ClientInterface nCi = GetClient(io);

            byte[] _recBuf = new byte[1024];
            bool pendingC = false, pendingR = false;
            // cmdStart is when the current command's lead character arrived, and prevCmdStart when
            // the previous one did.
            long cmdStart = 0;
            long respTime = 0;
            long prevCmdStart = 0;
            bool firstMonitoringDone = false;
            string _debugString = string.Empty;
            short recIndex = 0;
            string _respCmdPrev = string.Empty;

            recIndex = 0;
            _recBuf[0] = 0x00;
            cmdStart = stopWatch.Value;
            currtime = stopWatch.Value;
            // Ret is set to 1 here and never changed, so the method always returns 1.
            Ret = 1;
           
            if (nCi != null)
            {
                #region 對各串口資料作解碼
                if (io.useInterface == (int)Var.Interface.COMPORT)
                {
                    // The loop ends only when the port closes, and it polls without sleeping.
                    while (nCi._IOPort.IsOpen)
                    {
                        int cnt = 0;
                        try
                        {
                            cnt = nCi._IOPort.BytesToRead;
                            byte[] inputBuffer = new byte[cnt];

                            if (cnt > 0)
                            {
                                nCi._IOPort.Read(inputBuffer, 0, cnt);
                                for (int i = 0; i < inputBuffer.Length; i++)
                                {
                                    if (inputBuffer[i] != 0x00)
                                    {
                                        #region Character filter -  IJKL
                                        if (inputBuffer[i] == '#' || inputBuffer[i] == '$'
                                            || inputBuffer[i] == '%' || inputBuffer[i] == '@' || inputBuffer[i] == '~')
                                        {
                                            // If pendingR is still set, no '!' or '>' has arrived
                                            // since the previous command. currtime then becomes
                                            // now, and respTime spans the whole interval.
                                            if (pendingR)
                                            {
                                                currtime = stopWatch.Value;
                                            }

                                            prevCmdStart = cmdStart;
                                            cmdStart = stopWatch.Value;
                                            // respTime is the time from the previous command start to
                                            // its reply end, or a stale value when no reply ended
                                            // the exchange.
                                            respTime = currtime - prevCmdStart;
                                            recIndex = 0;
                                            // The buffer restarts with the lead character, which
                                            // drops any unterminated line from before.
                                            _recBuf[0] = inputBuffer[i];
                                            recIndex++;
                                            pendingC = false;
                                            pendingR = true;
                                            // The very first command has no earlier exchange to
                                            // report, so both start times are set to now.
                                            if (!firstMonitoringDone)
                                            {
                                                firstMonitoringDone = true;
                                                cmdStart = stopWatch.Value;
                                                prevCmdStart = cmdStart;
                                            }
                                            else
                                            {
                                                // words[0] is the record's text up to the first
                                                // space, normally the command line itself.
                                                string[] words = _respCmdPrev.Split(' ');
                                                // A command at 0 ms, answered by 15 ms, with the
                                                // next command at 40 ms, gives dT0[15ms] and
                                                // dT1[40ms].
                                                _debugString = _respCmdPrev + ",dT0[" + respTime.ToString() + "ms], dT1[" + (stopWatch.Value - prevCmdStart).ToString() + "ms]";
                                                // An exchange is flagged as a timeout when it was
                                                // slow or had no '!' or '>' reply, unless it was a
                                                // "~**" broadcast.
                                                if(respTime > cmdTimeout 
                                                    || (words[0] != "~**" && (_respCmdPrev.IndexOf("!") < 0 && _respCmdPrev.IndexOf(">") < 0)))
                                                {
                                                    System.Console.WriteLine("Cmd Timeout " + _debugString);
                                                    Document.TLog("Cmd_Timeout_DCON", _debugString);
                                                }
                                                else if ((stopWatch.Value - prevCmdStart) > timeoutBetweenCmds)
                                                {
                                                    System.Console.WriteLine("Timeout Between Cmds " + _debugString);
                                                    Document.TLog("Timeout_Between_Cmds_DCON", _debugString);
                                                }
                                                else
                                                {
                                                    // A '?' anywhere in the record, usually a '?' reply,
                                                    // marks a rejected command.
                                                    if (_debugString.IndexOf('?') >= 0)
                                                    {
                                                        System.Console.WriteLine("Result String Error Cmds " + _debugString);
                                                        Document.TLog("Result_String_Error_Cmd_DCON", _debugString);
                                                    }
                                                    else
                                                    {
                                                        // Normal exchanges are printed and logged only when
                                                        // logAll is set.
                                                        if (logAll)
                                                        {
                                                            System.Console.WriteLine(_debugString);
                                                            Document.TLog("DCON", _debugString);
                                                        }
                                                    }
                                                }
                                            }
                                            // Cleared so that the next record holds only the new
                                            // command's lines.
                                            _respCmdPrev = string.Empty;
                                        }
                                        else if (inputBuffer[i] == '!' || inputBuffer[i] == '>')
                                        {
                                            if (recIndex < _recBuf.Length - 1)
                                            {
                                                _recBuf[recIndex] = inputBuffer[i];
                                                recIndex++;
                                            }
                                            // OK response
                                            pendingR = false;
                                            pendingC = true;
                                        }
                                        else if (inputBuffer[i] == 0x0D)     // detect CR
                                        {
                                            // The last slot is kept free by the bound checks, so
                                            // this terminator stays inside the buffer.
                                            _recBuf[recIndex] = 0x00;
                                            // The CR is not part of the line text added to the
                                            // record below.
                                            string line = AscArr2Str(_recBuf).TrimEnd('\0');

                                            _recBuf = new byte[1024];
                                            // Command and reply lines collect into one record,
                                            // separated by two spaces, until the next command
                                            // starts.
                                            _respCmdPrev = _respCmdPrev + line + "  ";
                                            recIndex = 0;
                                            // OK
                                            if (pendingC)
                                            {
                                                // currtime marks the CR of a line that followed '!'
                                                // or '>', which is the end of a good reply.
                                                currtime = stopWatch.Value;
                                                pendingC = false;
                                            }
                                        }
                                        else
                                        {
                                            // Other characters are collected whether or not a
                                            // command is active.
                                            if (recIndex < _recBuf.Length - 1)
                                            {
                                                _recBuf[recIndex] = inputBuffer[i];
                                                recIndex++;
                                            }
                                        }
                                        #endregion
                                    }   // end if
                                }   // end for
                            }   // end if (cnt > 0) ;
                        }
                        catch (System.IO.IOException e)
                        {
                            EventCenter.Raise("Exception to Read Comport data " + e.Message, "Read Comport read bytes Error");
                        }
                    }                    
                }
                #endregion
            }

            return Ret;            
        }
        #endregion

        #region Str2Arr
        // Write all binary data to string
        public static byte[] Str2Arr(string s)
        {
            // Gives UTF-16 little-endian bytes, two per character, with no byte-order mark, so "A"
            // becomes 0x41 0x00.
            return new UnicodeEncoding().GetBytes(s);
        }
        #endregion

        #region Arr2Str
        // Get string from binary data
        public static string Arr2Str(byte[] buffer)
        {
            // The reverse of Str2Arr: each pair of bytes forms one character.
            return new UnicodeEncoding().GetString(buffer, 0, buffer.Length);
        }
        #endregion

        #region Str2AscArr
        /// <summary>
        /// Characters outside ASCII become '?' through the ASCII encoder's default replacement.
        /// </summary>
        public static byte[] Str2AscArr(string s)
        {
            // "$01M" becomes the four bytes 0x24 0x30 0x31 0x4D, one per character. These are the
            // bytes doDCONCmd frames and sums.
            return System.Text.Encoding.Convert(
                System.Text.Encoding.Unicode,
                System.Text.Encoding.ASCII,
                Str2Arr(s));
        }
        #endregion

        #region AscArr2Str
        /// <summary>
        /// Callers trim trailing zeros, because the whole buffer, including its unused zero tail,
        /// is converted.
        /// </summary>
        public static string AscArr2Str(byte[] b)
        {            
            return System.Text.Encoding.Unicode.GetString(
                System.Text.Encoding.Convert(
                    System.Text.Encoding.ASCII,
                    System.Text.Encoding.Unicode,
                    b), 0, b.Length);
        }
        #endregion

        // DIO Container
        private static Assembly assem = Assembly.GetExecutingAssembly();
        /// <summary>
        /// These static fields are set once, when the class is first used, from the same assembly
        /// that GetVersion reads.
        /// </summary>
        private static AssemblyName assemN = assem.GetName();                
        public static string assemName = assemN.Name;
        /// <summary>
        /// The same text GetVersion returns, computed once instead of on every call.
        /// </summary>
        public static string assemVer = assemN.Version.ToString();
        /// <summary>
        /// Shared registry of open interfaces for the whole process. No lock guards it, so callers
        /// on different threads must serialize their access.
        /// </summary>
        public static List<ClientInterface> InterfaceContainer = new List<ClientInterface>();

    }   // End IOAPI.cs
}
