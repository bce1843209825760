using System;

namespace LANNOTRA
{
    /// <summary>
    /// Digital I/O commands. DCON: @AA -> &gt; + DO hex + DI hex (two hex digits per 8 channels);
    /// Modbus: coils 0.. are the outputs, discrete inputs 0.. the inputs, 32.. the latched-high
    /// and 64.. the latched-low inputs; input registers 0.. the counters, 32.. the counters as
    /// 32 bits; coil 256+N clears counter N and coil 512 the latches.
    /// DCON counters: #AAN / $AACN, or @AAREN -&gt; !AA + 5 decimal digits / @AACEN on modules
    /// with analog inputs (module.aiCh &gt; 0).
    /// </summary>
    public static class DIOProtocol
    {
        private static bool IsDcon(CIO io)
        {
            return io.useProtocol == COMM_PROTOCOL.Traditional_DCON;
        }

        /// <summary>
        /// Hex digits of a DCON bit field for count channels.
        /// </summary>
        private static int Digits(int count)
        {
            return (count + 7) / 8 * 2;
        }

        /// <summary>
        /// Reads count Modbus bits (function 01 coils or 02 inputs) from start.
        /// </summary>
        private static short ReadBits(CIO io, ref CmdDebug cmd, byte function, ushort start, int count, ref uint bits)
        {
            byte[] reply = null;
            byte[] request = { (byte)io.netAddress, function, (byte)(start >> 8), (byte)start, 0, (byte)count };
            short ret = Protocol.Modbus(io, ref cmd, Var.CmdType._SR_INPUT_, request, ref reply);
            if (ret == 0 && reply.Length < 3 + (count + 7) / 8)
                ret = (short)Var.ErrorCode.ERR_CommResponseLengthError;
            if (ret == 0)
            {
                bits = 0;
                for (int i = 0; i < (count + 7) / 8; i++)
                    bits |= (uint)reply[3 + i] << (8 * i);
            }
            return ret;
        }

        /// <summary>
        /// Modbus function 05 on one coil.
        /// </summary>
        private static short WriteCoil(CIO io, ref CmdDebug cmd, Var.CmdType type, ushort coil, bool on)
        {
            byte[] reply = null;
            byte[] request = { (byte)io.netAddress, 0x05, (byte)(coil >> 8), (byte)coil, (byte)(on ? 0xFF : 0), 0 };
            return Protocol.Modbus(io, ref cmd, type, request, ref reply);
        }

        /// <summary>
        /// DCON @AA: the output and input bits.
        /// </summary>
        private static short ReadDIO(CIO io, ref CmdDebug cmd, ref uint doBits, ref uint diBits)
        {
            string rec = string.Empty;
            short ret = Protocol.Dcon(io, ref cmd, Var.CmdType._SR_INPUT_, "@" + Protocol.AA(io), ref rec);
            int doDigits = Digits(io.module.doCh), diDigits = Digits(io.module.diCh);
            if (ret == 0 && (rec[0] != '>' || rec.Length < 1 + doDigits + diDigits))
                ret = (short)Var.ErrorCode.ERR_CommResponseLengthError;
            if (ret == 0)
            {
                doBits = doDigits > 0 ? Convert.ToUInt32(rec.Substring(1, doDigits), 16) : 0;
                diBits = diDigits > 0 ? Convert.ToUInt32(rec.Substring(1 + doDigits, diDigits), 16) : 0;
            }
            return ret;
        }

        /// <summary>
        /// The input bits, channel 0 in bit 0.
        /// </summary>
        public static short ReadDI(CIO io, ref CmdDebug cmd, ref uint bits)
        {
            if (!IsDcon(io))
                return ReadBits(io, ref cmd, 0x02, 0, io.module.diCh, ref bits);
            uint outputs = 0;
            return ReadDIO(io, ref cmd, ref outputs, ref bits);
        }

        /// <summary>
        /// The output bits as the module reports them, channel 0 in bit 0.
        /// </summary>
        public static short ReadDO(CIO io, ref CmdDebug cmd, ref uint bits)
        {
            if (!IsDcon(io))
                return ReadBits(io, ref cmd, 0x01, 0, io.module.doCh, ref bits);
            uint inputs = 0;
            return ReadDIO(io, ref cmd, ref bits, ref inputs);
        }

        /// <summary>
        /// Sets all outputs: DCON @AA + DO hex -> &gt;; Modbus function 0F from coil 0.
        /// </summary>
        public static short WriteDO(CIO io, ref CmdDebug cmd, uint bits)
        {
            int count = io.module.doCh;
            if (IsDcon(io))
            {
                string rec = string.Empty;
                string data = bits.ToString("X" + Digits(count).ToString());
                return Protocol.Dcon(io, ref cmd, Var.CmdType._CR_OUT_, "@" + Protocol.AA(io) + data.Substring(data.Length - Digits(count)), ref rec);
            }
            int bytes = (count + 7) / 8;
            byte[] request = new byte[7 + bytes];
            request[0] = (byte)io.netAddress;
            request[1] = 0x0F;
            request[5] = (byte)count;
            request[6] = (byte)bytes;
            for (int i = 0; i < bytes; i++)
                request[7 + i] = (byte)(bits >> (8 * i));
            byte[] reply = null;
            return Protocol.Modbus(io, ref cmd, Var.CmdType._CR_OUT_, request, ref reply);
        }

        /// <summary>
        /// Inputs latched high (high = 1) or low (high = 0) since the last clear: DCON $AAL1 /
        /// $AAL0 -> ! + DI hex + 00.
        /// </summary>
        public static short ReadDILatch(CIO io, ref CmdDebug cmd, short high, ref uint bits)
        {
            if (!IsDcon(io))
                return ReadBits(io, ref cmd, 0x02, (ushort)(high != 0 ? 32 : 64), io.module.diCh, ref bits);
            string rec = string.Empty;
            int digits = Digits(io.module.diCh);
            short ret = Protocol.Dcon(io, ref cmd, Var.CmdType._SR_INPUT_, "$" + Protocol.AA(io) + "L" + (high != 0 ? "1" : "0"), ref rec);
            if (ret == 0 && rec.Length < 1 + digits)
                ret = (short)Var.ErrorCode.ERR_CommResponseLengthError;
            if (ret == 0)
                bits = Convert.ToUInt32(rec.Substring(1, digits), 16);
            return ret;
        }

        /// <summary>
        /// Clears both latches: DCON $AAC.
        /// </summary>
        public static short ClearDILatch(CIO io, ref CmdDebug cmd)
        {
            if (!IsDcon(io))
                return WriteCoil(io, ref cmd, Var.CmdType._CR_CLEAR_, 512, true);
            string rec = string.Empty;
            return Protocol.Dcon(io, ref cmd, Var.CmdType._CR_CLEAR_, "$" + Protocol.AA(io) + "C", ref rec);
        }

        /// <summary>
        /// Counter of input ch: DCON #AAN (@AAREN on modules with AI) -> !AA + decimal count.
        /// </summary>
        public static short ReadDICnt(CIO io, ref CmdDebug cmd, int ch, ref uint count)
        {
            if (IsDcon(io))
            {
                string data = string.Empty;
                string command = (io.module.aiCh > 0 ? "@" + Protocol.AA(io) + "RE" : "#" + Protocol.AA(io)) + ch.ToString("X");
                short ret = Protocol.DconData(io, ref cmd, Var.CmdType._SR_INPUT_, command, ref data);
                if (ret == 0)
                    count = Convert.ToUInt32(data);
                return ret;
            }
            byte[] reply = null;
            bool wide = io.module.dioConfig[2] != 0;
            ushort address = (ushort)(wide ? 32 + 2 * ch : ch);
            byte[] request = { (byte)io.netAddress, 0x04, (byte)(address >> 8), (byte)address, 0, (byte)(wide ? 2 : 1) };
            short r = Protocol.Modbus(io, ref cmd, Var.CmdType._SR_INPUT_, request, ref reply);
            if (r == 0 && reply.Length < (wide ? 7 : 5))
                r = (short)Var.ErrorCode.ERR_CommResponseLengthError;
            if (r == 0)
                count = wide ? (uint)((reply[3] << 24) + (reply[4] << 16) + (reply[5] << 8) + reply[6]) : (uint)((reply[3] << 8) + reply[4]);
            return r;
        }

        /// <summary>
        /// Clears the counter of input ch: DCON $AACN (@AACEN on modules with AI).
        /// </summary>
        public static short ClearDICnt(CIO io, ref CmdDebug cmd, int ch)
        {
            if (!IsDcon(io))
                return WriteCoil(io, ref cmd, Var.CmdType._CR_CLEAR_, (ushort)(256 + ch), true);
            string rec = string.Empty;
            string command = (io.module.aiCh > 0 ? "@" + Protocol.AA(io) + "CE" : "$" + Protocol.AA(io) + "C") + ch.ToString("X");
            return Protocol.Dcon(io, ref cmd, Var.CmdType._CR_CLEAR_, command, ref rec);
        }

        /// <summary>
        /// Whether inputs read inverted (1) or not (0): DCON ~AAD -> !AAV;
        /// Modbus 0x46 0F.
        /// </summary>
        public static short GetDIReverseFlag(CIO io, ref CmdDebug cmd, ref short flag)
        {
            byte value = 0;
            short ret;
            if (IsDcon(io))
            {
                string data = string.Empty;
                ret = Protocol.DconData(io, ref cmd, Var.CmdType._SR_GET_, "~" + Protocol.AA(io) + "D", ref data);
                if (ret == 0)
                    value = (byte)(data.StartsWith("1") ? 1 : 0);
            }
            else
                ret = Protocol.Get46(io, ref cmd, 0x0F, ref value);
            if (ret == 0)
                flag = value;
            return ret;
        }

        public static short SetDIReverseFlag(CIO io, ref CmdDebug cmd, short flag)
        {
            if (!IsDcon(io))
                return Protocol.Set46(io, ref cmd, 0x10, (byte)flag);
            string rec = string.Empty;
            return Protocol.Dcon(io, ref cmd, Var.CmdType._SR_SET_, "~" + Protocol.AA(io) + "D" + (flag != 0 ? "1" : "0"), ref rec);
        }

        /// <summary>
        /// Whether the counters count 32 bits (1) or 16 (0): DCON ~AAC -> !AAV.
        /// </summary>
        public static short Get32BitEnVal(CIO io, ref CmdDebug cmd, ref short enable)
        {
            string data = string.Empty;
            short ret = Protocol.DconData(io, ref cmd, Var.CmdType._SR_GET_, "~" + Protocol.AA(io) + "C", ref data);
            if (ret == 0)
                enable = (short)(data.StartsWith("1") ? 1 : 0);
            return ret;
        }

        public static short EnableDI32BitCnt(CIO io, ref CmdDebug cmd, short enable)
        {
            string rec = string.Empty;
            return Protocol.Dcon(io, ref cmd, Var.CmdType._SR_SET_, "~" + Protocol.AA(io) + "C" + (enable != 0 ? "1" : "0"), ref rec);
        }

        /// <summary>
        /// A PIR sensor setting: DCON ~AAPn -&gt; !AA + value (2 hex digits) and
        /// ~AAPn + value, n = S sensitivity (0..9), L luminance (0..4), D relay on-time (0..15),
        /// B buzzer (0 off, 1 on); the values are the indexes of the PIR control's lists.
        /// </summary>
        private static short GetPIR(CIO io, ref CmdDebug cmd, char n, ref short value)
        {
            string data = string.Empty;
            short ret = Protocol.DconData(io, ref cmd, Var.CmdType._SR_GET_, "~" + Protocol.AA(io) + "P" + n, ref data);
            if (ret == 0 && data.Length < 2)
                ret = (short)Var.ErrorCode.ERR_CommResponseLengthError;
            if (ret == 0)
                value = Convert.ToInt16(data.Substring(0, 2), 16);
            return ret;
        }

        private static short SetPIR(CIO io, ref CmdDebug cmd, char n, short value)
        {
            string rec = string.Empty;
            return Protocol.Dcon(io, ref cmd, Var.CmdType._SR_QUERY_, "~" + Protocol.AA(io) + "P" + n + ((byte)value).ToString("X2"), ref rec);
        }

        public static short Get_PIR_Sensitivity(CIO io, ref CmdDebug cmd, ref short value)
        {
            return GetPIR(io, ref cmd, 'S', ref value);
        }

        public static short Set_PIR_Sensitivity(CIO io, ref CmdDebug cmd, short value)
        {
            return SetPIR(io, ref cmd, 'S', value);
        }

        public static short GetPIR_Luminance(CIO io, ref CmdDebug cmd, ref short value)
        {
            return GetPIR(io, ref cmd, 'L', ref value);
        }

        public static short SetPIR_Luminance(CIO io, ref CmdDebug cmd, short value)
        {
            return SetPIR(io, ref cmd, 'L', value);
        }

        public static short GetPIR_ONDelayTime(CIO io, ref CmdDebug cmd, ref short value)
        {
            return GetPIR(io, ref cmd, 'D', ref value);
        }

        public static short SetPIR_ONDelayTime(CIO io, ref CmdDebug cmd, short value)
        {
            return SetPIR(io, ref cmd, 'D', value);
        }

        public static short GetPIR_BuzzerMode(CIO io, ref CmdDebug cmd, ref short value)
        {
            return GetPIR(io, ref cmd, 'B', ref value);
        }

        public static short SetPIR_BuzzerMode(CIO io, ref CmdDebug cmd, short value)
        {
            return SetPIR(io, ref cmd, 'B', value);
        }
    }
}
