using System;

namespace LANNOTRA
{
    /// <summary>
    /// Analog input commands.
    /// </summary>
    public static class AIProtocol
    {
        /// <summary>
        /// Software watchdog of the module (FF bit 4) under Modbus: 0x46 13 -> V.
        /// </summary>
        public static short GetSoftWDT(CIO io, ref CmdDebug cmd, ref short enable)
        {
            byte value = 0;
            short ret = Protocol.Get46(io, ref cmd, 0x13, ref value);
            if (ret == 0)
                enable = value;
            return ret;
        }

        public static short SetSoftWDT(CIO io, ref CmdDebug cmd, short enable)
        {
            return Protocol.Set46(io, ref cmd, 0x14, (byte)enable);
        }
    }
}
