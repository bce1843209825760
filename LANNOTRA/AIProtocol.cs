using System;
using System.Globalization;

namespace LANNOTRA
{
    /// <summary>
    /// Analog input commands. DCON #AA(N) -> &gt; + value in the data format (FF bits 0-1):
    /// 0 engineering unit ("+05.123"), 1 percent of the full scale ("+051.23"), 2 the 16-bit
    /// two's complement of value / full scale x 32767 ("1A2B"); "+9999.9" / "7FFF" means over the
    /// range and "-9999.9" / "8000" under it. Modbus: input register N holds channel N as a
    /// signed count, the engineering count (value x Var.gMEnginSize) or the two's complement by
    /// the Modbus data format; 32767 / -32768 are over and under the range. The other commands:
    /// ~AAS sample rate, ~AAX 7016 channel selection, ~AAZ 17Z single-ended
    /// inputs, ~AAH strain gauge bridges, $AA9Ci CJC offset; under Modbus 0x46 sub-functions
    /// 1C/1D, 20/21, 19/1A, 31/32, 1E/1F.
    /// </summary>
    public static partial class AIProtocol
    {
        private static bool IsDcon(CIO io)
        {
            return io.useProtocol == COMM_PROTOCOL.Traditional_DCON;
        }

        /// <summary>
        /// Reads channel ch (-1: the module's current channel) with the data format ff and the
        /// type code tt: eng gets the value (under Modbus, with ff other than 2, the count) and
        /// hex the two's complement or count. Over the range gives 20, under it 19.
        /// </summary>
        public static short ReadAI(CIO io, ref CmdDebug cmd, short ch, short ff, short tt, ref float eng, ref short hex)
        {
            float fullScale = Var.FullScale((byte)tt);
            if (!IsDcon(io))
            {
                ushort value = 0;
                short r = Protocol.ReadRegister(io, ref cmd, 0x04, (ushort)Math.Max(ch, (short)0), ref value);
                if (r != 0)
                    return r;
                hex = (short)value;
                eng = ff == 2 ? FromHex(hex, fullScale) : hex;
                return Range(hex == short.MaxValue, hex == short.MinValue);
            }
            string rec = string.Empty;
            short ret = Protocol.Dcon(io, ref cmd, Var.CmdType._SR_INPUT_, "#" + Protocol.AA(io) + (ch < 0 ? "" : ch.ToString("X")), ref rec);
            if (ret == 0 && (rec[0] != '>' || rec.Length < 5))
                ret = (short)Var.ErrorCode.ERR_CommResponseLengthError;
            if (ret != 0)
                return ret;
            if ((ff & 0x03) == 2)
            {
                hex = (short)Convert.ToUInt16(rec.Substring(1, 4), 16);
                eng = FromHex(hex, fullScale);
                return Range(hex == short.MaxValue, hex == short.MinValue);
            }
            int end = rec.IndexOfAny(new char[] { '+', '-' }, 2);
            string text = end < 0 ? rec.Substring(1) : rec.Substring(1, end - 1);
            eng = float.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
            float full = (ff & 0x03) == 1 ? 100 : fullScale;
            hex = full > 0 ? (short)Math.Max(short.MinValue, Math.Min(short.MaxValue, Math.Round(eng / full * 32767))) : (short)0;
            return Range(text == "+9999.9", text == "-9999.9");
        }

        private static float FromHex(short hex, float fullScale)
        {
            return fullScale > 0 ? hex * fullScale / 32767 : hex;
        }

        private static short Range(bool over, bool under)
        {
            if (over)
                return (short)LANNOTRA.ErrorCode.ExceedInputRange;
            return under ? (short)LANNOTRA.ErrorCode.UnderInputRange : (short)0;
        }

        /// <summary>
        /// One-digit setting read through a DCON "~AA" + letter command (reply !AAV) or a Modbus
        /// 0x46 sub-function.
        /// </summary>
        private static short GetSetting(CIO io, ref CmdDebug cmd, string letter, byte sub, ref byte value)
        {
            if (!IsDcon(io))
                return Protocol.Get46(io, ref cmd, sub, ref value);
            string data = string.Empty;
            short ret = Protocol.DconData(io, ref cmd, Var.CmdType._SR_GET_, "~" + Protocol.AA(io) + letter, ref data);
            if (ret == 0 && data.Length < 1)
                ret = (short)Var.ErrorCode.ERR_CommResponseLengthError;
            if (ret == 0)
                value = Convert.ToByte(data.Substring(0, 1), 16);
            return ret;
        }

        private static short SetSetting(CIO io, ref CmdDebug cmd, string letter, byte sub, byte value)
        {
            if (!IsDcon(io))
                return Protocol.Set46(io, ref cmd, sub, value);
            string rec = string.Empty;
            return Protocol.Dcon(io, ref cmd, Var.CmdType._SR_SET_, "~" + Protocol.AA(io) + letter + value.ToString("X"), ref rec);
        }

        /// <summary>
        /// Sample rate setting: 0 normal (10 Hz), 1 slow (1 Hz).
        /// </summary>
        public static short GetSampleConfig_AI(CIO io, ref CmdDebug cmd, ref byte config)
        {
            return GetSetting(io, ref cmd, "S", 0x1C, ref config);
        }

        public static short SetSampleConfig_AI(CIO io, ref CmdDebug cmd, byte config)
        {
            return SetSetting(io, ref cmd, "S", 0x1D, config);
        }

        /// <summary>
        /// 7016 channels read: 0 CH0, 1 CH1, 2 both.
        /// </summary>
        public static short Get7016ChannelSelect(CIO io, ref CmdDebug cmd, ref short channel)
        {
            byte value = 0;
            short ret = GetSetting(io, ref cmd, "X", 0x20, ref value);
            if (ret == 0)
                channel = value;
            return ret;
        }

        public static short Set7016ChannelSelect(CIO io, ref CmdDebug cmd, short channel)
        {
            return SetSetting(io, ref cmd, "X", 0x21, (byte)channel);
        }

        public static short Set7016DualChannel(CIO io, ref CmdDebug cmd)
        {
            return SetSetting(io, ref cmd, "X", 0x21, 2);
        }

        /// <summary>
        /// Strain gauge bridges: bit 0 CH0, bit 1 CH1, each 0 full and 1 half bridge.
        /// </summary>
        public static short GetAI_Bridge(CIO io, ref CmdDebug cmd, ref short bridges)
        {
            byte value = 0;
            short ret = GetSetting(io, ref cmd, "H", 0x31, ref value);
            if (ret == 0)
                bridges = value;
            return ret;
        }

        public static short SetAI_Bridge(CIO io, ref CmdDebug cmd, byte bridges)
        {
            return SetSetting(io, ref cmd, "H", 0x32, bridges);
        }

        /// <summary>
        /// 1 when the inputs are single-ended, 0 when differential.
        /// </summary>
        public static short Get17ZSingleEnded(CIO io, ref CmdDebug cmd, ref byte single)
        {
            return GetSetting(io, ref cmd, "Z", 0x19, ref single);
        }

        public static short Set17ZSingleEnded(CIO io, ref CmdDebug cmd, byte single)
        {
            return SetSetting(io, ref cmd, "Z", 0x1A, single);
        }

        /// <summary>
        /// Counts of the CJC offset per degree: 10 for "18" modules (110 under Modbus ASCII),
        /// 100 for "19" modules.
        /// </summary>
        private static float CJCScale(CIO io)
        {
            if (io.module.ID.IndexOf("18") >= 0)
                return io.useProtocol >= 2 ? 110 : 10;
            return 100;
        }

        /// <summary>
        /// CJC offset of channel ch in degrees: DCON $AA9Ci -> !AA + sign and 4 digits of counts.
        /// </summary>
        public static short GetCJCOffset(CIO io, ref CmdDebug cmd, short ch, ref float offset)
        {
            int counts;
            if (IsDcon(io))
            {
                string data = string.Empty;
                short ret = Protocol.DconData(io, ref cmd, Var.CmdType._SR_GET_, "$" + Protocol.AA(io) + "9" + Protocol.Ch(ch), ref data);
                if (ret == 0 && data.Length < 5)
                    ret = (short)Var.ErrorCode.ERR_CommResponseLengthError;
                if (ret != 0)
                    return ret;
                counts = int.Parse(data.Substring(data.Length - 5), NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture);
            }
            else
            {
                byte[] reply = null;
                short ret = Protocol.Sub46(io, ref cmd, Var.CmdType._SR_GET_, 0x1E, new byte[] { (byte)ch }, ref reply);
                if (ret == 0 && reply.Length < 3)
                    ret = (short)Var.ErrorCode.ERR_CommResponseLengthError;
                if (ret != 0)
                    return ret;
                counts = (short)((reply[1] << 8) + reply[2]);
            }
            offset = counts / CJCScale(io);
            return 0;
        }

        public static short SetCJCOffset(CIO io, ref CmdDebug cmd, short ch, short counts)
        {
            if (!IsDcon(io))
                return Protocol.Set46(io, ref cmd, 0x1F, (byte)ch, (byte)(counts >> 8), (byte)counts);
            string rec = string.Empty;
            string value = (counts < 0 ? "-" : "+") + Math.Abs((int)counts).ToString("D4");
            return Protocol.Dcon(io, ref cmd, Var.CmdType._SR_SET_, "$" + Protocol.AA(io) + "9" + Protocol.Ch(ch) + value, ref rec);
        }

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
