using System;
using System.Collections.Generic;

namespace LANNOTRA
{
  /// <summary>
  /// define the command struct
  /// </summary>
  public class CmdDebug
  {
    // define debug command
    public string logName;            // driver's Properties window name
    /// <summary>
    /// The constructor sets only this name; lookups in CIO match on logName instead.
    /// </summary>
    public string cmdName;            // driver's cmd_xxx structure
    public string cmd;                // command in HEX
    public string rec;                // response in HEX
    public string originalCmd;        // command input by popup window in ASCII
    public short cmdType;
    public bool enableService;        // add to search list, bool
    public bool useSharedMemory;        // add to search list, bool
    public UseDataType dataType;     // add to search list, byte
    public RegType registerType;
    public UInt16 refAddress;
    public UInt16 dataSize;
    public short registerCount;
    /// <summary>
    /// Kept as a short code next to dataType; nothing here checks that the two agree.
    /// </summary>
    public short useTypeCode; // 0:INT, 1:Float, 2:Coil, 10:INT Array, 11:Float Array
    public bool useDataFormat;
    public long preSendTicks;
    public long sendInterval;
    public short responseTime;
    public List<MemoryReg> memRegList;

    /// <summary>
    /// Leaves memRegList null, so callers must create it before adding registers.
    /// </summary>
    public CmdDebug(string name)
    {
      cmdName = name;
      logName = string.Empty;
      cmd = string.Empty;
      rec = string.Empty;
      originalCmd = string.Empty;
      // 0 means the command type is not yet set; other values are assigned by callers.
      cmdType = 0;  // 0: no define
      preSendTicks = 0;
      sendInterval = 0;
      responseTime = 0;
      useSharedMemory = false;
    }
  }
}
