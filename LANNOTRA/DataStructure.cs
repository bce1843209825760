using System;
using System.Collections;
using System.Net.Sockets;
using System.IO.Ports;
using System.Collections.Generic;
using System.Text;

namespace LANNOTRA
{
  /// <summary>
  /// define module I/O processing method
  /// </summary>
  public enum UseDataType
  {
    /// <summary>
    /// Starts at 1, so a zero default of this type is not a valid member.
    /// </summary>
    typeByte = 1,
    typeInt,
    typeLong,
    typeFloat,
  }

  // Memory mapping register type
  public enum RegType
  {
    /// <summary>
    /// Values are ServiceCmd's register types (0 coil, 3 holding, 4 input register: the read
    /// function codes of the two register kinds), not the Modbus table numbers, so _HOLD is 3 and
    /// _INPUT is 4 despite the declaration order; _DISCRET becomes 1 by following _COIL.
    /// </summary>
    _COIL = 0,
    _DISCRET,
    _INPUT = 4,
    _HOLD = 3
  }

  /// <summary>
  /// define module interface type
  /// </summary>
  public enum InterfaceType : short
  {
    COMPORT = 0,  // local com port [icom/adam,dcon,etc.], and local non-I-7000 module
    TCP = 1,      // TCP (including ethernet and wifi)
  }

  /// <summary>
  /// define error code used by I/O module
  /// </summary>
  public enum ErrorCode
  {
    NO_ERROR = 0,
    FunctionError = 1,
    PortError = 2,
    BaudRateError = 3,
    DataError = 4,
    StopError = 5,
    ParityError = 6,
    CheckSumError = 7,
    ComPortNotOpen = 8,
    SendThreadCreateError = 9,
    SendCmdError = 10,
    ReadComStatusError = 11,
    ResultStrCheckError = 12,
    CmdError = 13,
    TimeOut = 15,
    ModuleIdError = 17,
    AdChannelError = 18,
    UnderInputRange = 19,
    ExceedInputRange = 20,
    InvalidateCounterNo = 21,
    InvalidateCounterValue = 22,
    InvalidateGateMode = 23,
    InvalidateChannelNo = 24,
  }

  public enum ErrorGrade
  {
    NoError = 0,
    Warnning = 1,
    Critical = 2,
  }

  /// <summary>
  /// define module type, e.g. I-7000, ADAM-6000, ADAM-5000, etc.
  /// </summary>
  public enum ModuleType
  {
    /// <summary>
    /// Only these two values are named; other short values in moduleType are not defined by this
    /// enum.
    /// </summary>
    i8K = 1,
    normalIO = -1,
  }

  public enum ConfigGrade
  {
    /// <summary>
    /// pollingOK is -1 so that it sorts below every config result.
    /// </summary>
    pollingOK = -1,
    normalConfigOK = 0,
    normalConfigError = 1,
    communicationConfigOK = 2,
    communicationConfigError = 3,
    pollingError = 4,
    possibleInitConfig = 5,
    zbConfig = 6,
  }
  

  /// <summary>
  /// dll wme auto config struct
  /// </summary>
  public class AutoConfigStruct  // used for write auto-config command for wme 8K
  {
    public string ConfigID = string.Empty;
    public string ScanedID = string.Empty;
    /// <summary>
    /// Codes -1 to 3 are listed here; the lists below are all created empty, never null.
    /// </summary>
    public short SlotStatus = 0; // -1: config error, 0: no auto-config, 1: minor error, 2: major error, 3: success
    public List<string> ConfigCmd = new List<string>();
    public List<string> DebugCmd = new List<string>();
    public List<string> DebugRec = new List<string>();
    public List<short> CmdExecuteStatus = new List<short>();
    public List<string> ConfigDescrName = new List<string>();
    public List<string> ConfigDescr = new List<string>();
    public List<string> CmdType = new List<string>();
  }

  // "FieldBus", memory mapping field
  public class MemoryReg
  {
    public string RegName;          // store in Memory as Reg_xx
    public RegType regType;
    /// <summary>
    /// Int here, while CmdDebug stores addresses as UInt16.
    /// </summary>
    public int RefAddress;
    public int RegCount;
    public string TagName;          // store in Memory Common as xx
    public string Location;
    public string Note;
    public short typeCode;
    public float Scaling;

    /// <summary>
    /// 初始化暫存器物件
    /// </summary>
    /// <param name="name">命令名稱</param>
    public MemoryReg(string name)
    {
      RegName = name;
    }
  }

  /// <summary>
  /// 記錄DI通道是否有被設為alarm狀態
  /// </summary>
  public struct AI_AlarmStruc
  {
    public string alarmMode;
    public float alarmLimit;
    public short alarmDOCh;
  }

  /// <summary>
  /// Derives from CollectionBase but adds no typed accessors; module commands live in cmdList
  /// instead.
  /// </summary>
  public class IOStruct : CollectionBase
  {
    // define module basic information, level 0
    public string ID;
    public string Firmware;
    public short moduleType;
    public short supportedProtocol;
    public short serviceCnt;
    public short diCh;
    public short doCh;
    public short aiCh;
    public short aoCh;
    public short cfCh;        // frequency input channel
    public short pwmCh;       // PWM output channel
    public string Aliases = string.Empty;
    public short slotCount;
    public short[] slotStatus;
    public bool autoConfig = false;
    public bool ru87K = false;
    public bool remote8K = false;     // 8K's relay output follow remote 8K status
    public short specialVer;
    public short defaultDIActive;     // DI control global DI latched or counter
    /// <summary>
    /// Always eight bytes; the meaning of each byte is set by callers.
    /// </summary>
    public byte[] dioConfig = new byte[8];
    public bool hasDIActive;
    public bool supportRU;
    public bool support32BitDICounter = false;

    // define searching ID results
    public string searchedIDResult = string.Empty;

    // define module description, level 1
    public CmdStruct cmdList = new CmdStruct();       // used for define internal config commands
    public string ioDescr;
    public string moduleDLL;
    public string moduleNameSpace;
    public string moduleClass;

    // define module dll being called
    public string configFirmware;
  }
  /// <summary>
  /// 扫描I/O模块时所指定和搜索的端口或采集板列表
  /// </summary>
  public class ClientInterface : CollectionBase
  {
    public short interfaceType;
    /// <summary>
    /// COM Port Index
    /// </summary>
    public short portIndex;
    public TcpClient _TCPPort;   // for tcp port usage
    public string IP;
    public SerialPort _IOPort;   // for serial port usage

    /// <summary>
    /// similar to IOStruct; used to define communication parameters
    /// </summary>
    /// <param name="intface"></param>
    /// <param name="portNo"></param>
    /// <param name="tcp"></param>
    /// <param name="serial"></param>
    public ClientInterface(short intface, short portNo, TcpClient tcp, SerialPort serial)
    {
      interfaceType = intface;
      portIndex = portNo;

      // COMPORT (0) or any lower value keeps the serial port; TCP or any higher value keeps the
      // TCP client. The other one stays null.
      if (intface < (short)InterfaceType.TCP)
      {
        _IOPort = serial;
      }
      else
      {
        _TCPPort = tcp;
      }
    }
    // other parameters of communicating
    public short useProtocol;
    public short useTimeout;
    public short useChecksum;

    /// <summary>
    /// 增加一个TCP或串操模块到目前已知的串口或采集板中
    /// </summary>
    /// <param name="io"></param>
    /// <returns></returns>
    public int Add(CIO io)
    {
      // Returns the count after adding, so the new module's index is the result minus one.
      List.Add(io);
      return Count;
    }

    /// <summary>
    /// 删除一个TCP或串操模块将目前已知的串口或采集板中
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    public int RemoveAt(int index)
    {
      // index validation
      if (index < 0 || index >= Count)
        return -1;

      List.RemoveAt(index);
      return Count;
    }

    /// <summary>
    /// 建立以index为索引的item列表
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    public CIO this[int index]
    {
      get
      {
        // The cast fails if a non-CIO object was put in through the untyped IList.
        return (CIO)List[index];
      }
      set
      {
        List[index] = value;
      }
    }
  }
  /// <summary>
  /// class << IO >> is the object included TCP port; Serial port;  WiFi; Bluetooth port; define I/O's properties
  /// </summary>
  public class CIO
  {
    /// <summary>
    /// these constructor used to establish parameters for searching IO module
    /// </summary>
    public IOStruct module = new IOStruct();        // basic properties

    // basic communication properties
    public short useInterface;      // 0: local port such as serial port, adam TCP, etc;
    //TCP Port Index : this[1]...this[5] COM Port Index : this[6]...this[20]  
    public short netAddress;
    /// <summary>
    /// 1 to 5 are TCP servers and 6 to 20 are serial port servers; 0 is not a valid slot.
    /// </summary>
    public short slotLocate;        // 0: invalidate slot; 1-5: TCP server; 6-20: serial port server

    public short useProtocol;       // 1: _4017; 10: rDCON; 11: samDCON; 20: sModbusRTU; 21: sModbusASCII;
    //30: sModbusTCP; 40: sPropiprietary; 50: sPropiprietaryCRC
    public short supportedProtocol; // (scanner only) includes DCON; Single Modbus, Single UDP, Single Propiprietary, Single CAN
    public short remoteProtocol;    // support for nested Propiprietary protocol and UDP

    public short usePort;
    public int useBaudrate;
    public short useDataBit;      // data bit: 7 or 8
    public short useParity;       // 0: no parity; 1: even parity; 2: odd parity
    public short useStopBit;      // 1: one stop bit; 2: two stop bit
    public short useChecksum;
    public string communicationParaStr;
    public short parityIndex;

    public short useSocket;
    public short servicePort;
    public string ipAddress;

    public short useTimeout;     // how many mili-seconds between connection breakdown and re-connect
    public short delayTime;
    public short retry;

    public short ifDebug;           // as writer said include = 1;  exclude = 0     

    public List<MemoryReg> diRegs = new List<MemoryReg>();              // used to store local DI latched status
    public List<MemoryReg> doRegs = new List<MemoryReg>();              // used to store local DO read-back status
    public List<MemoryReg> aiRegs = new List<MemoryReg>();              // used to store local AI values [4 bytes]
    public List<MemoryReg> aoRegs = new List<MemoryReg>();              // used to store local AO values [4 bytes]

    public short cmdIndex;          // command index in QueryCmd
    public List<CmdDebug> serviceList = new List<CmdDebug>();

    /// <summary>
    /// software applied thread level variables
    /// </summary>
    public bool isOffline;
    public bool isRemote;
    public bool isINIT;
    public short TT; //For service that utilizes with saving file
    public short FF; //For service that utilizes with saving file
    public bool wdtTimeout;

    /// <summary>
    /// Returns the first command whose logName matches; p is left unchanged when nothing is found.
    /// </summary>
    public bool GetServiceCmd(string logName, ref CmdDebug p)
    {
      bool ifFound = false;

      // An empty list returns false without entering the loop.
      if (serviceList.Count > 0)
      {
        foreach (CmdDebug _cmd in serviceList)
        {
          if (_cmd.logName == logName)
          {
            p = _cmd;
            ifFound = true;
            break;
          }
        }
      }
      return ifFound;
    }

    /// <summary>
    /// Returns true when the name already exists and nothing is added, so true means a duplicate,
    /// not success.
    /// </summary>
    public bool AddServiceCmd(CmdDebug p)
    {
      bool ifExisted = false;
      // A placeholder that GetServiceCmd may overwrite; only the boolean result is used.
      CmdDebug _tempCmd = new CmdDebug(string.Empty);

      ifExisted = GetServiceCmd(p.logName, ref _tempCmd);
      if (!ifExisted)
        serviceList.Add(p);

      return ifExisted;
    }
    
    /// <summary>
    /// Both files are created and truncated even when useProtocol is not 1, leaving them empty.
    /// path is joined to names with no separator added, so it must end with one.
    /// </summary>
    public void SaveServiceCmd(string path, string file, string id)
    {
      List<string> logs = new List<string>();
      List<string> switchList = new List<string>();
      System.IO.StreamWriter csvWriter = new System.IO.StreamWriter(path + file, false, System.Text.Encoding.Default);   // replace user-define command
      // The generated file is named after the module id; a second call with the same id overwrites
      // it.
      System.IO.StreamWriter switchWriter = new System.IO.StreamWriter(path + id + ".cs", false, System.Text.Encoding.Default);   // for optimization
      string[] cmdParam;
      string _cmdSimple;

      if (useProtocol == COMM_PROTOCOL.Traditional_DCON)
      {
        // do nothing
      }
      else if (useProtocol == COMM_PROTOCOL.Modbus_RTU)
      {
        // output with Data Acquisition Command format
        // command name, command type, command, response
        logs.Add("Command Name,Command Type,Command,Response,Function Code, Referent Address");

        //form region
        switchList.Add("#region " + id);
        // Builds C# switch cases as text; each logName and command is written raw into the
        // generated code.
        switchList.Add("case \"" + id + "\":");
        switchList.Add("hasCmd = false; ");
        switchList.Add("switch (cmdTitle) ");
        switchList.Add("{");
        if (serviceList.Count > 0)
        {
          foreach (CmdDebug item in serviceList)
          {
            switchList.Add("case \"" + item.logName + "\":");
            cmdParam = item.cmd.Split(' ');
            _cmdSimple = string.Empty;

            // Leaves out the last two tokens, taken as the trailing check field. Example: "01 03
            // 00 0A 00 01 A4 08" gives "01 03 00 0A 00 01".
            for (int i = 0; i < cmdParam.Length - 2; i++)
            {
              if (i == (cmdParam.Length - 3))
                _cmdSimple += cmdParam[i];
              else
                _cmdSimple += cmdParam[i] + " ";
            }

            // Fewer than four tokens throw an IndexOutOfRangeException on this line or in the else
            // branch.
            if (cmdParam[1] == "46")
            {
              switchList.Add("functionCode = 0x" + cmdParam[1] + ";");
              // For function code 46 the address is copied as one hex token and the CSV line gets
              // no code or address columns.
              switchList.Add("refAddr = 0x" + cmdParam[2] + ";");
              switchList.Add("rawCmd = \"" + _cmdSimple + "\";");
              logs.Add(item.logName + "," + item.cmdType + "," + item.cmd + "," + item.rec);
            }
            else
            {
              switchList.Add("functionCode = 0x" + cmdParam[1] + ";");
              // Joins two hex bytes into a zero-based address and adds 1. Example: "00" and "0A"
              // give 10, written as 11. Hex FFFF plus 1 gives 65536, since the sum is computed as
              // an int.
              switchList.Add("refAddr = " + (Convert.ToUInt16(cmdParam[2] + cmdParam[3], 16) + 1).ToString() + ";");
              switchList.Add("rawCmd = \"" + _cmdSimple + "\";");
              logs.Add(item.logName + "," + item.cmdType + "," + item.cmd + "," + item.rec + "," + cmdParam[1] + "," + (Convert.ToUInt16(cmdParam[2] + cmdParam[3], 16) + 1).ToString());
            }
            switchList.Add("break;");
          }
        }
        switchList.Add("}");
        switchList.Add("break;");
        switchList.Add("#endregion " + id);
        foreach (string line in switchList)
          switchWriter.WriteLine(line);

        foreach (string line in logs)
          csvWriter.WriteLine(line);
      }
      else
      { 
        // when protocol is neither DCON nor Modbus RTU, reserved
      }
      // Streams are closed only on this path; an exception above leaves both files open.
      switchWriter.Flush();
      switchWriter.Close();
      csvWriter.Flush();
      csvWriter.Close();
    }
  }
}
