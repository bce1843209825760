using System;
using System.Collections.Generic;

namespace LANNOTRA
{
  public class ServiceCmd
  {
    /// <summary>
    /// Fields marked READ ONLY are still public and writable; the mark is a usage rule only.
    /// </summary>
    public short searchIndex;      // index of the search list; READ ONLY
    public Int64 sendTime;         // query Send time; READ ONLY
    public Int64 recTime;          // query receive response time; READ ONLY
    /// <summary>
    /// Holds the difference of two tick counts; nothing in this class computes or checks it.
    /// </summary>
    public Int64 interval;         // sendTime - recTime

    public short slotIndex;        // module's location, e.g. slot[1]
    public short netAddress;       // module's network id
    public short useProtocol;      // module's useable protocol index
    public short serviceIndex;     // service command index in the iMod.cmdList;

    public short serviceType;
    public string writeCmd;        // service command type
    public string writeRec;
    public short writeRegType;
    public short writeRegOffset;
    public short writeRegCount;
    public short writeRegDataSize;
    public short writeTypeCode;

    /// <summary>
    /// Status bytes have no enum; only serviceStatus documents its codes.
    /// </summary>
    public byte writeStatus;

    public string readCmd;        // service command type
    public string readRec;
    public short readRegType;    // ModBus protocol 0:Coil 3:Holding Register 4:InputRegister
    public short readRegOffset;
    public short readRegDataSize;
    public short readRegCount;
    public short readTypeCode;

    public byte readStatus;

    public uint updateInterval;    // poll command interval
    public short recLen;           // maximum receive buffer size
    public short cmdPort;          // command port

    public short timeOut;
    public short useCheckSum;
    public short retryCount;       // maximum retry count for serivce

    // retried below fields from iMod.cmdList for service use
    public bool serviceLock;
    public bool ifForceCmd;
    public uint lastUpdateTime;
    public string serviceCmd;      // service command type
    public string response;        // service response
    /// <summary>
    /// Codes 0 to 4 are listed below; any new code must be handled by whatever reads this byte.
    /// </summary>
    public byte serviceStatus;     // 0: ready to send..., 1:send success, 2:response CRC error, 
    // 3: retry more than 3 times, 4:response not equal to expect

    public List<MemoryReg> MemoyRegList;
  }
}
