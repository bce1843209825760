namespace LANNOTRA
{
    /// <summary>
    /// Codes and text tables shared by the transport, the main window and the module screens.
    /// </summary>
    public static class Var
    {
        /// <summary>
        /// Return codes of the transport. Codes that LANNOTRA.ErrorCode also names keep its numbers
        /// (PortError 2, CheckSumError 7, ComPortNotOpen 8, ReadComStatusError 11,
        /// ResultStrCheckError 12, CmdError 13, TimeOut 15), so ErrorCodeStr serves both.
        /// </summary>
        public enum ErrorCode
        {
            OK = (int)LANNOTRA.ErrorCode.NO_ERROR,
            Comport_Open_Failed = (int)LANNOTRA.ErrorCode.PortError,
            ERR_CommChecksumError = (int)LANNOTRA.ErrorCode.CheckSumError,
            Comport_Not_Open = (int)LANNOTRA.ErrorCode.ComPortNotOpen,
            Comport_Read_Data_Failed = (int)LANNOTRA.ErrorCode.ReadComStatusError,
            ERR_CommResponseLengthError = (int)LANNOTRA.ErrorCode.ResultStrCheckError,
            ERR_CallToInvalidIOchannel = (int)LANNOTRA.ErrorCode.CmdError,
            ERR_ComRespTimeout = (int)LANNOTRA.ErrorCode.TimeOut,
            ERR_CommPortConflict = 25,
            ERR_CommDataChecksumError = 26,
            ERR_CommProtocolMismatch = 27,
        }

        /// <summary>
        /// Text of every return code, indexed by its number.
        /// </summary>
        public static string[] ErrorCodeStr = {
            "OK", "Function Error", "COM Port Open Failed", "Baud Rate Error", "Data Bit Error",
            "Stop Bit Error", "Parity Error", "Checksum Error", "COM Port Not Open", "Send Thread Create Error",
            "Send Command Error", "Read COM Port Data Failed", "Response Error", "Command Error", "Unknown Error",
            "Response Timeout", "Unknown Error", "Module ID Error", "AD Channel Error", "Under Input Range",
            "Exceed Input Range", "Invalid Counter Number", "Invalid Counter Value", "Invalid Gate Mode", "Invalid Channel Number",
            "COM Port Not Registered", "Data Checksum Error", "Protocol Mismatch" };

        /// <summary>
        /// Kind of a command, kept in CmdDebug.cmdType. 0 there means "not defined", so no member is 0.
        /// </summary>
        public enum CmdType
        {
            _SR_INPUT_ = 1,
            _SR_GET_,
            _SR_SET_,
            _SR_QUERY_,
            _SR_STATUS_,
            _START_STATE_,
            _CR_OUT_,
            _CR_CLEAR_,
            _CR_RESET_,
        }

        /// <summary>
        /// CIO.useInterface values; COMPORT and TCPIP are InterfaceType's COMPORT and TCP.
        /// </summary>
        public enum Interface
        {
            COMPORT = (int)InterfaceType.COMPORT,
            TCPIP = (int)InterfaceType.TCP,
            TCPIPonSerialLines,
        }

        /// <summary>
        /// Grade of a configuration event, in ConfigGrade's numbers.
        /// </summary>
        public enum LoggingType
        {
            Status = (int)ConfigGrade.normalConfigOK,
            Error = (int)ConfigGrade.normalConfigError,
            Error_Exit = (int)ConfigGrade.communicationConfigOK,
            Warning = (int)ConfigGrade.pollingError,
        }

        /// <summary>
        /// CIO.useProtocol values; also the indexes of protocolStr.
        /// </summary>
        public enum Protocol
        {
            _DCON = 0,
            _ModbusRTU = 1,
            _ModbusASCII = 3,
        }

        public enum CheckSum
        {
            enabled = 1,
        }

        /// <summary>
        /// Baud rate by DCON baud code (CC bits 0-5): 3 = 1200 ... 10 = 115200.
        /// </summary>
        public static int[] BaudRateSelection = { 0, 0, 0, 1200, 2400, 4800, 9600, 19200, 38400, 57600, 115200 };

        public static string[] checksumStr = { "Disabled", "Enabled" };

        /// <summary>
        /// Line framings in the order of the framing code (CC bits 6-7).
        /// </summary>
        public static string[] parityS = { "N81", "N82", "E81", "O81" };
        public static string[] parityString = { "None Parity", "None Parity 2 Stop Bits", "Even Parity", "Odd Parity" };

        public static string[] protocolStr = { "DCON", "Modbus RTU", "", "Modbus ASCII" };

        /// <summary>
        /// Data formats by FF bits 0-1. Under Modbus the data format is 0 for the 2's complement
        /// and 1 for the engineering unit, listed in that order.
        /// </summary>
        public static string[] formatString = { "Engineering Unit", "% of FSR", "2's Complement HEX", "Ohms" };

        /// <summary>
        /// Input and output range of each type code: voltage and current 0x00-0x1D, RTD
        /// 0x20-0x2F and 0x80-0x85, thermistor 0x60-0x6C and user types 0x70-0x77; analog outputs use 0x30-0x35 (AO codes 0-5 plus 48); 0xFF
        /// means each channel has its own type code.
        /// </summary>
        public static string[] gsRangeCode = RangeCodes();

        private static string[] RangeCodes()
        {
            string[] names = new string[256];
            for (int i = 0; i < names.Length; i++)
                names[i] = string.Empty;
            string[] ai = {
                "-15 mV ~ +15 mV", "-50 mV ~ +50 mV", "-100 mV ~ +100 mV", "-500 mV ~ +500 mV",
                "-1 V ~ +1 V", "-2.5 V ~ +2.5 V", "-20 mA ~ +20 mA", "+4 mA ~ +20 mA",
                "-10 V ~ +10 V", "-5 V ~ +5 V", "-1 V ~ +1 V", "-500 mV ~ +500 mV",
                "-150 mV ~ +150 mV", "-20 mA ~ +20 mA" };
            ai.CopyTo(names, 0);
            names[0x1A] = "0 mA ~ +20 mA";
            names[0x1B] = "-150 V ~ +150 V";
            names[0x1C] = "-50 V ~ +50 V";
            names[0x1D] = "-2.5 V ~ +2.5 V";
            string[] rtd = {
                "Pt100, a=0.00385, -100 ~ +100 C", "Pt100, a=0.00385, 0 ~ +100 C", "Pt100, a=0.00385, 0 ~ +200 C",
                "Pt100, a=0.00385, 0 ~ +600 C", "Pt100, a=0.003916, -100 ~ +100 C", "Pt100, a=0.003916, 0 ~ +100 C",
                "Pt100, a=0.003916, 0 ~ +200 C", "Pt100, a=0.003916, 0 ~ +600 C", "Ni120, -80 ~ +100 C",
                "Ni120, 0 ~ +100 C", "Pt1000, a=0.00385, -200 ~ +600 C", "Cu100, a=0.00421, -20 ~ +150 C",
                "Cu100, a=0.00427, 0 ~ +200 C", "Cu1000, a=0.00421, -20 ~ +150 C", "Pt100, a=0.00385, -200 ~ +200 C",
                "Pt100, a=0.003916, -200 ~ +200 C" };
            rtd.CopyTo(names, 0x20);
            string[] rtd2 = { "Pt100, a=0.00385, -200 ~ +600 C", "Pt100, a=0.003916, -200 ~ +600 C", "Cu50, a=0.00428, -50 ~ +150 C",
                "Cu100, a=0.00428, -50 ~ +150 C", "Ni1000, -60 ~ +160 C", "Ni1000, -50 ~ +180 C" };
            rtd2.CopyTo(names, 0x80);
            string[] thermistor = {
                "Thermistor 10K (Type III), -30 ~ +240 C", "Thermistor 10K (Type U), -50 ~ +150 C", "Thermistor 3K (Type U), -20 ~ +150 C",
                "Thermistor 10K, -50 ~ +150 C", "Thermistor 5K, -30 ~ +150 C", "Thermistor 2.252K, -40 ~ +150 C",
                "Thermistor 3K, -40 ~ +150 C", "Thermistor 10K, -40 ~ +150 C", "Thermistor 20K, -40 ~ +150 C",
                "Thermistor 1K, -40 ~ +150 C", "Thermistor 2K, -40 ~ +150 C", "Thermistor 30K, -40 ~ +150 C",
                "Thermistor 100K, -40 ~ +150 C" };
            thermistor.CopyTo(names, 0x60);
            for (int i = 0; i < 8; i++)
                names[0x70 + i] = "User Defined Type " + i.ToString() + ", -50 ~ +150 C";
            string[] ao = { "0 mA ~ +20 mA", "+4 mA ~ +20 mA", "0 V ~ +10 V", "-10 V ~ +10 V", "0 V ~ +5 V", "-5 V ~ +5 V" };
            ao.CopyTo(names, 0x30);
            names[0xFF] = "Channel Type Code";
            return names;
        }

        /// <summary>
        /// Ranges of the RMS input modules by type code.
        /// </summary>
        public static string[] gRMSRangeCode = { "", "", "", "", "", "", "", "",
            "0 V ~ +10 V (RMS)", "0 V ~ +5 V (RMS)", "0 V ~ +1 V (RMS)", "0 mV ~ +500 mV (RMS)", "0 mV ~ +150 mV (RMS)" };

        /// <summary>
        /// Engineering counts per unit of each type code under Modbus: the count is the value
        /// times this factor, the largest power of ten that keeps the full scale within 32767.
        /// </summary>
        public static float[] gMEnginSize = EnginSizes();

        private static float[] EnginSizes()
        {
            float[] sizes = new float[256];
            for (int tt = 0; tt < sizes.Length; tt++)
            {
                float fullScale = FullScale((byte)tt);
                sizes[tt] = 1;
                while (fullScale > 0 && fullScale * sizes[tt] * 10 <= 32767 && sizes[tt] < 10000)
                    sizes[tt] *= 10;
            }
            return sizes;
        }

        /// <summary>
        /// True when s is a whole decimal number.
        /// </summary>
        public static bool IsNumeric(string s)
        {
            long value;
            return long.TryParse(s, out value);
        }

        /// <summary>
        /// Upper end of the range of an input type code in its unit (mV, V, mA or degrees C);
        /// 0 when the code has no range.
        /// </summary>
        public static float FullScale(byte tt)
        {
            float[] fullScale = { 15, 50, 100, 500, 1, 2.5f, 20, 20, 10, 5, 1, 500, 150, 20 };
            if (tt < fullScale.Length)
                return fullScale[tt];
            switch (tt)
            {
                case 0x1A: return 20;
                case 0x1B: return 150;
                case 0x1C: return 50;
                case 0x1D: return 2.5f;
            }
            float[] rtd = { 100, 100, 200, 600, 100, 100, 200, 600, 100, 100, 600, 150, 200, 150, 200, 200 };
            if (tt >= 0x20 && tt <= 0x2F)
                return rtd[tt - 0x20];
            float[] rtd2 = { 600, 600, 150, 150, 160, 180 };
            if (tt >= 0x80 && tt <= 0x85)
                return rtd2[tt - 0x80];
            if (tt == 0x60)
                return 240;
            return tt > 0x60 && tt <= 0x77 && (tt <= 0x6C || tt >= 0x70) ? 150 : 0;
        }

        /// <summary>
        /// Slew rates of the analog outputs by slew code: current and voltage ranges.
        /// </summary>
        public static string[] gsSlewRate_Current = SlewRates("mA/s", 0.125f);
        public static string[] gsSlewRate_Voltage = SlewRates("V/s", 0.0625f);

        private static string[] SlewRates(string unit, float first)
        {
            string[] rates = new string[16];
            rates[0] = "Immediate";
            for (int i = 1; i < rates.Length; i++)
                rates[i] = (first * (1 << (i - 1))).ToString(System.Globalization.CultureInfo.InvariantCulture) + " " + unit;
            return rates;
        }

        public static string remoteINIConfigError = "Remote I/O configuration error";

        /// <summary>
        /// Texts of configuration events of grades 2, 3, 5 and 6.
        /// </summary>
        public static string communicationConfigInfo = "The module refused the setting, stopped answering or changed its communication settings. Search for the module again.";
        public static string communicationConfigError = "The communication settings could not be set.";
        public static string possibleInitConfigInfo = "This setting may need the module's INIT* terminal to be shorted.";
        public static string ZTConfigInfo = "The module takes the new settings after it is powered off and on.";
    }

    /// <summary>
    /// CIO.module.moduleType of a basic I/O module on the parallel backplane bus (ModuleType.i8K).
    /// </summary>
    public static class MODULE_TYPE
    {
        public const short BASIC_IO = (short)ModuleType.i8K;
    }

    /// <summary>
    /// CIO.useProtocol values as shorts (Var.Protocol).
    /// </summary>
    public static class COMM_PROTOCOL
    {
        public const short Traditional_DCON = (short)Var.Protocol._DCON;
        public const short Modbus_RTU = (short)Var.Protocol._ModbusRTU;
        public const short Modbus_ASCII = (short)Var.Protocol._ModbusASCII;
    }

    /// <summary>
    /// CIO.useInterface values as shorts (Var.Interface).
    /// </summary>
    public static class BUS
    {
        public const short Serial = (short)Var.Interface.COMPORT;
    }

    /// <summary>
    /// CmdDebug.cmdType of configuration writes: SET changes the communication settings,
    /// SAVE_INIT only values kept in the module (address, type code, format).
    /// </summary>
    public static class CmdType
    {
        public const short SET = (short)Var.CmdType._SR_SET_;
        public const short SAVE_INIT = (short)Var.CmdType._SR_QUERY_;
    }

    /// <summary>
    /// Grades of configuration events (ConfigGrade's numbers).
    /// </summary>
    public enum DebugState
    {
        NORMAL = (int)ConfigGrade.normalConfigOK,
        ERROR = (int)ConfigGrade.normalConfigError,
    }

    /// <summary>
    /// Where the program runs, compared with Platform.GetPlatForm().
    /// </summary>
    public enum RUN_FROM
    {
        RUN_FROM_DOS,
        RUN_FROM_XP,
        RUN_FROM_LINUX,
        RUN_FROM_WINCE,
        RUN_FROM_WINCE_IP5231,
    }
}
