using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Windows.Forms;

namespace LANNOTRA
{
    /// <summary>
    /// Program-wide settings, the module searches and the loading of module screens.
    /// </summary>
    public static class Utility
    {
        /// <summary>
        /// Debug logs of the transport, and the Event Log tab of the module screens (CIO.ifDebug).
        /// </summary>
        public static bool Debug = false;
        /// <summary>
        /// Module screens log the commands they send (CIO.SaveServiceCmd) when they close.
        /// </summary>
        public static bool LogProtocol = false;
        /// <summary>
        /// Platform code, Platform.GetPlatForm(): 1 to 5 have a backplane (OSType CE5 ... CE7_arm).
        /// </summary>
        public static int OSPlatform = 0;
        /// <summary>
        /// Model name of the controller, which picks the backplane search on platform 5.
        /// </summary>
        public static string PacName = string.Empty;
        public static SearchComportOption sOption = new SearchComportOption();
        /// <summary>
        /// Language of the screens' texts (Document.LoadLanguage).
        /// </summary>
        public static string UseLanguage = "English";

        private static Assembly assem = Assembly.GetExecutingAssembly();
        private static AssemblyName assemN = assem.GetName();
        public static string assemName = assemN.Name;
        public static string assemVer = assemN.Version.ToString();

        /// <summary>
        /// Reads the platform, the controller's name and the saved search options. Raises no
        /// event, since it runs before the main window subscribes.
        /// </summary>
        public static void Init()
        {
            OSPlatform = Platform.GetPlatForm();
            if (OSPlatform > 0)
                PacName = Platform.GetModelName();
            Document.LoadSearchOption();
        }

        public static string GetVersion()
        {
            return assemN.Version.ToString();
        }

        /// <summary>
        /// Uppercase hex of value with at least digits digits, e.g. Hex(10, 2) gives "0A".
        /// </summary>
        public static string Hex(int value, int digits)
        {
            return value.ToString("X" + digits.ToString());
        }

        /// <summary>
        /// value with at least intDigits integer digits and exactly decDigits decimals, e.g.
        /// Float2Str(1.5f, 2, 3) gives "01.500"; negatives get "-", positives no sign.
        /// </summary>
        public static string Float2Str(float value, int intDigits, int decDigits)
        {
            return Double2Str(value, intDigits, decDigits);
        }

        public static string Double2Str(double value, int intDigits, int decDigits)
        {
            string format = new string('0', Math.Max(intDigits, 1)) + (decDigits > 0 ? "." + new string('0', decDigits) : string.Empty);
            return value.ToString(format, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The IEEE 754 bits of value, as the platform library gives them.
        /// </summary>
        public static uint FloatToHex(float value)
        {
            return Platform.FloatToHex(value);
        }

        /// <summary>
        /// A number typed or received as text ("1.5", "+05.000", "-0.25").
        /// </summary>
        public static float Str2Float(string text)
        {
            return float.Parse(text.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Firmware text as a number of four hex digits: "B1.09" and "B109" give 0xB109. Text
        /// without hex digits gives 0.
        /// </summary>
        public static int ToFirmware(string fw)
        {
            string digits = string.Empty;
            if (fw != null)
            {
                foreach (char c in fw.ToUpper())
                {
                    if (Uri.IsHexDigit(c))
                        digits += c;
                }
            }
            if (digits.Length > 4)
                digits = digits.Substring(digits.Length - 4);
            return digits == string.Empty ? 0 : int.Parse(digits, NumberStyles.HexNumber);
        }

        public static void OpenCom(short port)
        {
            IOAPI.uart_Open(port);
        }

        /// <summary>
        /// Closes the search port; a port that is not open is left as it is.
        /// </summary>
        public static void CloseCom(short port)
        {
            IOAPI.uart_Close(port);
        }

        #region Searching

        /// <summary>
        /// Probes every address of the option range on the option port, for each chosen protocol,
        /// baud rate, framing and (DCON only) checksum setting. Each probe is reported through
        /// EventCenter.SearchProgress and each module that answers through EventCenter.FindIO.
        /// Ends early when the port is closed, which is how Stop Search stops it.
        /// </summary>
        public static void SearchComport()
        {
            short port = sOption.portNumber;
            List<short> protocols = new List<short>();
            if (sOption.useDCON) protocols.Add(COMM_PROTOCOL.Traditional_DCON);
            if (sOption.useRTU) protocols.Add(COMM_PROTOCOL.Modbus_RTU);
            if (sOption.useASCII) protocols.Add(COMM_PROTOCOL.Modbus_ASCII);
            bool[] framings = { sOption.useN81, sOption.useN82, sOption.useEven, sOption.useOdd };

            foreach (short protocol in protocols)
            {
                List<short> checksums = new List<short>();
                if (protocol != COMM_PROTOCOL.Traditional_DCON || sOption.noChecksum) checksums.Add(0);
                if (protocol == COMM_PROTOCOL.Traditional_DCON && sOption.needChecksum) checksums.Add(1);

                foreach (short baud in sOption.baudrate)
                {
                    for (short framing = 0; framing < framings.Length; framing++)
                    {
                        if (!framings[framing])
                            continue;
                        foreach (short checksum in checksums)
                        {
                            // uart_Open sets the line of the open port; a closed port means
                            // the search was stopped.
                            if (!IsOpen(port))
                                return;
                            CIO line = NewIO(port, 0, -1, protocol, baud, framing, checksum);
                            IOAPI.uart_Open(port, Var.BaudRateSelection[baud], (byte)line.useDataBit, (byte)line.useParity, (byte)line.useStopBit);
                            for (int addr = sOption.startAddress; addr <= sOption.endAddress; addr++)
                            {
                                CIO io = NewIO(port, (short)addr, -1, protocol, baud, framing, checksum);
                                EventCenter.SearchProgress(io);
                                if (!IsOpen(port))
                                    return;
                                if (Probe(io))
                                    EventCenter.FindIO(io);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Walks the backplane slots: a slot whose code names a parallel-bus module is listed as
        /// that module, any other slot is asked for its name with $00M at 115200 N81.
        /// </summary>
        public static void SearchBackPlane()
        {
            // Platforms 1 and 5 reach the backplane on COM0 and number slots from 0; 2 to 4 use
            // COM1 and number slots from 1.
            short port = (short)((OSPlatform == 1 || OSPlatform == 5) ? 0 : 1);
            IOAPI.uart_Open(port, Var.BaudRateSelection[10], 8, 0, 1);
            int count = Platform.GetSlotCount();
            for (int slot = port; slot < port + count; slot++)
            {
                CIO io = NewIO(port, 0, (short)slot, COMM_PROTOCOL.Traditional_DCON, 10, 0, 0);
                EventCenter.SearchProgress(io);
                if (!IsOpen(port))
                    return;
                string code = Platform.ChangeToSlot((byte)slot);
                if (code != string.Empty)
                {
                    io.module.ID = code;
                    IOList.LoadModule(io);
                    EventCenter.FindIO(io);
                }
                else if (Probe(io))
                {
                    EventCenter.FindIO(io);
                }
            }
        }

        /// <summary>
        /// Asks the XV board on COM0 for its name with Modbus RTU (address 1, 115200 N81).
        /// </summary>
        public static void SearchXVBoard()
        {
            IOAPI.uart_Open(0, Var.BaudRateSelection[10], 8, 0, 1);
            CIO io = NewIO(0, 1, -1, COMM_PROTOCOL.Modbus_RTU, 10, 0, 0);
            EventCenter.SearchProgress(io);
            if (IsOpen(0) && Probe(io))
                EventCenter.FindIO(io);
        }

        /// <summary>
        /// A module description with the line settings of one probe. framing is the index of
        /// Var.parityS (N81, N82, E81, O81).
        /// </summary>
        private static CIO NewIO(short port, short address, short slot, short protocol, short baud, short framing, short checksum)
        {
            CIO io = new CIO();
            io.module.ID = string.Empty;
            io.useInterface = BUS.Serial;
            io.usePort = port;
            io.netAddress = address;
            io.slotLocate = slot;
            io.useProtocol = protocol;
            io.useBaudrate = baud;
            io.useDataBit = 8;
            io.useParity = (short)(framing == 2 ? 2 : (framing == 3 ? 1 : 0));
            io.useStopBit = (short)(framing == 1 ? 2 : 1);
            io.parityIndex = framing;
            io.useChecksum = checksum;
            io.useTimeout = sOption.useTimeout;
            io.retry = 1;
            io.ifDebug = (short)(Debug ? 1 : 0);
            return io;
        }

        private static bool IsOpen(short port)
        {
            ClientInterface client = IOAPI.GetClient((short)Var.Interface.COMPORT, port);
            return client != null && client._IOPort.IsOpen;
        }

        /// <summary>
        /// Asks the module at io's address for its name (and, under DCON, its firmware), fills
        /// io.module from the catalogue and returns true when it answers.
        /// </summary>
        private static bool Probe(CIO io)
        {
            // Probes are sent as start-state commands, which raise no configuration events.
            CmdDebug p = new CmdDebug("ModuleName");
            p.cmdType = (short)Var.CmdType._START_STATE_;
            short readCnt = 0, wT = 0;
            string aa = io.netAddress.ToString("X2");

            if (io.useProtocol == COMM_PROTOCOL.Traditional_DCON)
            {
                string rec = string.Empty;
                if (IOAPI.doDCONCmd(io, p, ref readCnt, "$" + aa + "M", ref rec, ref wT) != (short)Var.ErrorCode.OK || rec.Length < 5 || !rec.StartsWith("!" + aa))
                    return false;
                io.module.ID = rec.Substring(3);
                p = new CmdDebug("Firmware");
                p.cmdType = (short)Var.CmdType._START_STATE_;
                if (IOAPI.doDCONCmd(io, p, ref readCnt, "$" + aa + "F", ref rec, ref wT) == (short)Var.ErrorCode.OK && rec.StartsWith("!" + aa))
                    io.module.Firmware = rec.Substring(3);
            }
            else
            {
                // Function 0x46 answers the name (sub-function 0x00) and the firmware (0x01) in ASCII.
                byte[] name = null;
                if (Protocol.Sub46(io, ref p, Var.CmdType._START_STATE_, 0x00, new byte[0], ref name) != (short)Var.ErrorCode.OK || name.Length < 2)
                    return false;
                io.module.ID = Encoding.ASCII.GetString(name);
                byte[] firmware = null;
                p = new CmdDebug("Firmware");
                if (Protocol.Sub46(io, ref p, Var.CmdType._START_STATE_, 0x01, new byte[0], ref firmware) == (short)Var.ErrorCode.OK)
                    io.module.Firmware = Encoding.ASCII.GetString(firmware);
            }
            IOList.LoadModule(io);
            return true;
        }

        #endregion Searching

        /// <summary>
        /// Loads the DLL at dllPath by a path with the system's separator, so the DLL's folder is
        /// where its native libraries are found.
        /// </summary>
        private static Assembly LoadFrom(string dllPath)
        {
            return Assembly.LoadFrom(dllPath.Replace('\\', System.IO.Path.DirectorySeparatorChar));
        }

        /// <summary>
        /// Loads a module screen: the IPlugin class moduleNameSpace.moduleClass of the DLL at
        /// dllPath is created and run on io. Exceptions reach the caller.
        /// </summary>
        public static void LoadIO(string dllPath, CIO io, bool ifOffline)
        {
            Assembly dll = LoadFrom(dllPath);
            Type type = dll.GetType(io.module.moduleNameSpace + "." + io.module.moduleClass, true);
            IPlugin plugin = (IPlugin)Activator.CreateInstance(type);
            plugin.Execute(io, ifOffline);
        }

        /// <summary>
        /// Loads a tool window: the form className in namespace ns of the DLL at dllPath is
        /// created and shown modally. Exceptions reach the caller.
        /// </summary>
        public static void LoadDLL(string dllPath, string ns, string className)
        {
            Assembly dll = LoadFrom(dllPath);
            Type type = dll.GetType(ns + "." + className, true);
            Form form = (Form)Activator.CreateInstance(type);
            form.ShowDialog();
            form.Dispose();
        }
    }
}
