using System;
using System.Globalization;

namespace LANNOTRA
{
    /// <summary>
    /// Analog output commands. DCON values follow the data format
    /// fmt: 0 engineering unit ("+05.000"), 1 percent ("+050.00"), 2 hex ("7FFF"). DCON #AACi +
    /// value writes channel i, $AA6Ci reads its output, $AAGCi the value last written, ~AA4Ci
    /// and ~AA5Ci the power-on and safe values, ~AATCi the slew rate, ~AAW the wiring status.
    /// Modbus holding registers: 0+ch output, 32+ch last written, 200+ch power-on, 232+ch safe,
    /// 264+ch type code x 256 + slew rate, 296 wiring status; their values are the numbers the
    /// caller gives (engineering count or hex).
    /// </summary>
    public static class AOProtocol
    {
        private static bool IsDcon(CIO io)
        {
            return io.useProtocol == COMM_PROTOCOL.Traditional_DCON;
        }

        private static string Value(short fmt, float value, int hex)
        {
            if (fmt == 2)
                return ((ushort)hex).ToString("X4");
            string sign = value < 0 ? "-" : "+";
            float v = Math.Abs(value);
            return sign + (fmt == 1 ? v.ToString("000.00", CultureInfo.InvariantCulture) : v.ToString("00.000", CultureInfo.InvariantCulture));
        }

        private static short Write(CIO io, ref CmdDebug cmd, string dcon, ushort register, short fmt, float value, int hex)
        {
            if (!IsDcon(io))
                return Protocol.WriteRegister(io, ref cmd, register, (ushort)(fmt == 2 ? hex : (int)Math.Round(value)));
            string rec = string.Empty;
            return Protocol.Dcon(io, ref cmd, Var.CmdType._CR_OUT_, dcon + Value(fmt, value, hex), ref rec);
        }

        private static short Read(CIO io, ref CmdDebug cmd, string dcon, ushort register, short fmt, ref float value, ref int hex)
        {
            if (!IsDcon(io))
            {
                ushort reg = 0;
                short r = Protocol.ReadRegister(io, ref cmd, 0x03, register, ref reg);
                if (r == 0)
                {
                    hex = (short)reg;
                    value = (short)reg;
                }
                return r;
            }
            string data = string.Empty;
            short ret = Protocol.DconData(io, ref cmd, Var.CmdType._SR_GET_, dcon, ref data);
            if (ret == 0 && data.Length < 3)
                ret = (short)Var.ErrorCode.ERR_CommResponseLengthError;
            if (ret != 0)
                return ret;
            if (fmt == 2)
            {
                hex = Convert.ToInt32(data, 16);
                value = hex;
            }
            else
                value = float.Parse(data, NumberStyles.Float, CultureInfo.InvariantCulture);
            return 0;
        }

        /// <summary>
        /// Channel -1 stands for the only output of a module (a strain gauge's excitation
        /// voltage): channel 0.
        /// </summary>
        private static short Out(short ch)
        {
            return ch < 0 ? (short)0 : ch;
        }

        private static string Cmd(CIO io, string lead, short ch)
        {
            return lead[0] + Protocol.AA(io) + lead.Substring(1) + Protocol.Ch(Out(ch));
        }

        public static short Write_AO(CIO io, ref CmdDebug cmd, short ch, short fmt, float value, short hex)
        {
            return Write(io, ref cmd, "#" + Protocol.AA(io) + Protocol.Ch(Out(ch)), (ushort)Out(ch), fmt, value, hex);
        }

        /// <summary>
        /// The output of channel ch now (the power-on or safe value when those apply).
        /// </summary>
        public static short Read_AO(CIO io, ref CmdDebug cmd, short ch, short fmt, ref float value, ref int hex)
        {
            return Read(io, ref cmd, Cmd(io, "$6", ch), (ushort)Out(ch), fmt, ref value, ref hex);
        }

        /// <summary>
        /// The value the host last wrote to channel ch.
        /// </summary>
        public static short Read_LastAO(CIO io, ref CmdDebug cmd, short ch, short fmt, ref float value, ref int hex)
        {
            return Read(io, ref cmd, Cmd(io, "$G", ch), (ushort)(32 + ch), fmt, ref value, ref hex);
        }

        public static short GetPowerOn_AO(CIO io, ref CmdDebug cmd, short fmt, short ch, ref float value, ref int hex)
        {
            return Read(io, ref cmd, Cmd(io, "~4", ch), (ushort)(200 + ch), fmt, ref value, ref hex);
        }

        public static short SetPowerOn_AO(CIO io, ref CmdDebug cmd, short fmt, short ch, short hex, float value)
        {
            return Write(io, ref cmd, Cmd(io, "~4", ch), (ushort)(200 + ch), fmt, value, hex);
        }

        /// <summary>
        /// The value channel ch takes when the host watchdog times out.
        /// </summary>
        public static short GetSafeValue_AO(CIO io, ref CmdDebug cmd, short fmt, short ch, ref float value, ref int hex)
        {
            return Read(io, ref cmd, Cmd(io, "~5", ch), (ushort)(232 + ch), fmt, ref value, ref hex);
        }

        public static short SetSafeValue_AO(CIO io, ref CmdDebug cmd, short fmt, short ch, short hex, float value)
        {
            return Write(io, ref cmd, Cmd(io, "~5", ch), (ushort)(232 + ch), fmt, value, hex);
        }

        /// <summary>
        /// Type code and slew rate code of channel ch: DCON $AA8Ci and ~AATCi -> !AASs.
        /// </summary>
        public static short GetAOTypeSlew(CIO io, ref CmdDebug cmd, short ch, ref byte typeCode, ref byte slew)
        {
            if (!IsDcon(io))
            {
                ushort reg = 0;
                short r = Protocol.ReadRegister(io, ref cmd, 0x03, (ushort)(264 + ch), ref reg);
                if (r == 0)
                {
                    typeCode = (byte)(reg >> 8);
                    slew = (byte)reg;
                }
                return r;
            }
            short ret = Protocol.GetChTypeCode(io, ref cmd, ch, ref typeCode);
            string data = string.Empty;
            if (ret == 0)
                ret = Protocol.DconData(io, ref cmd, Var.CmdType._SR_GET_, Cmd(io, "~T", ch), ref data);
            if (ret == 0 && data.Length < 2)
                ret = (short)Var.ErrorCode.ERR_CommResponseLengthError;
            if (ret == 0)
                slew = Convert.ToByte(data.Substring(data.Length - 2), 16);
            return ret;
        }

        public static short SetAOTypeSlew(CIO io, ref CmdDebug cmd, short ch, byte typeCode, byte slew)
        {
            if (!IsDcon(io))
                return Protocol.WriteRegister(io, ref cmd, (ushort)(264 + ch), (ushort)((typeCode << 8) | slew));
            short ret = Protocol.SetChTypeCode(io, ref cmd, ch, typeCode);
            string rec = string.Empty;
            if (ret == 0)
                ret = Protocol.Dcon(io, ref cmd, Var.CmdType._SR_SET_, Cmd(io, "~T", ch) + slew.ToString("X2"), ref rec);
            return ret;
        }

        /// <summary>
        /// Channels with a wiring fault (open current loop, shorted voltage output), channel 0
        /// in bit 0, also one byte per channel in bits.
        /// </summary>
        public static short GetChWiringStatus(CIO io, ref CmdDebug cmd, ref uint status, byte[] bits)
        {
            short ret;
            if (IsDcon(io))
            {
                string data = string.Empty;
                ret = Protocol.DconData(io, ref cmd, Var.CmdType._SR_STATUS_, "~" + Protocol.AA(io) + "W", ref data);
                if (ret == 0 && data.Length < 2)
                    ret = (short)Var.ErrorCode.ERR_CommResponseLengthError;
                if (ret == 0)
                    status = Convert.ToUInt32(data, 16);
            }
            else
            {
                ushort reg = 0;
                ret = Protocol.ReadRegister(io, ref cmd, 0x03, 296, ref reg);
                if (ret == 0)
                    status = reg;
            }
            if (ret == 0)
                Protocol.toBinary(status, bits.Length, bits);
            return ret;
        }
    }
}
