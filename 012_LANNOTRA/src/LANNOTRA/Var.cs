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
