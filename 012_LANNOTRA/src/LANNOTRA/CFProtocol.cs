using System;

namespace LANNOTRA
{
    /// <summary>
    /// Counter and frequency module commands. Battery backup of the outputs, one bit per
    /// channel: DCON ~AAK -> !AA + 2 hex digits (our own choice); Modbus holding register 297.
    /// </summary>
    public static class CFProtocol
    {
        public static short EnableBatteryBackup_CF(CIO io, ref CmdDebug cmd, short mask)
        {
            if (io.useProtocol != COMM_PROTOCOL.Traditional_DCON)
                return Protocol.WriteRegister(io, ref cmd, 297, (ushort)mask);
            string rec = string.Empty;
            return Protocol.Dcon(io, ref cmd, Var.CmdType._SR_SET_, "~" + Protocol.AA(io) + "K" + ((byte)mask).ToString("X2"), ref rec);
        }

        public static short GetBatteryBackup_CF(CIO io, ref CmdDebug cmd, ref int mask)
        {
            if (io.useProtocol != COMM_PROTOCOL.Traditional_DCON)
            {
                ushort reg = 0;
                short r = Protocol.ReadRegister(io, ref cmd, 0x03, 297, ref reg);
                if (r == 0)
                    mask = reg;
                return r;
            }
            string data = string.Empty;
            short ret = Protocol.DconData(io, ref cmd, Var.CmdType._SR_GET_, "~" + Protocol.AA(io) + "K", ref data);
            if (ret == 0 && data.Length < 2)
                ret = (short)Var.ErrorCode.ERR_CommResponseLengthError;
            if (ret == 0)
                mask = Convert.ToInt32(data.Substring(0, 2), 16);
            return ret;
        }
    }
}
