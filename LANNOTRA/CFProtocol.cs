using System;

namespace LANNOTRA
{
    /// <summary>
    /// Counter and frequency module commands. Battery backup of the outputs, one bit per
    /// channel: DCON ~AAK -> !AA + 2 hex digits; Modbus holding register 297.
    /// Encoder channels N: DCON #AAN -> &gt; + count (8 hex digits, 32 bits),
    /// #AASN -> &gt; + the count latched by ~AAV (latch every channel, !AA), ~AAEN -> !AA + mode
    /// (2 hex digits: bits 0-1 stop, CW/CCW, pulse/direction, A/B phase, bit 2 XOR, bit 3
    /// battery backup) and ~AAEN + mode, ~AAI -> !AA + the Z index flags (hex digit, bit N,
    /// cleared by the read), ~AAPN -> !AA + preset (8 hex digits) and ~AAPN + preset, $AACN
    /// resets the count to 0 (!AA) as DIO counters. Modbus:
    /// input registers 2N/2N+1 the count and 16+2N/17+2N the latched count (low word first),
    /// input register 32 the Z flags, holding register 48+N the mode and 64+2N/65+2N the preset,
    /// coil 768 latches, coil 256+N resets the count.
    /// </summary>
    public static class CFProtocol
    {
        private static bool IsDcon(CIO io)
        {
            return io.useProtocol == COMM_PROTOCOL.Traditional_DCON;
        }

        /// <summary>
        /// A 32-bit number from DCON data (8 hex digits) or two Modbus registers (low first).
        /// </summary>
        private static short Read32(CIO io, ref CmdDebug cmd, string dcon, ushort register, ref uint value)
        {
            if (IsDcon(io))
            {
                string rec = string.Empty;
                short ret = Protocol.Dcon(io, ref cmd, Var.CmdType._SR_INPUT_, dcon, ref rec);
                int start = rec.Length > 0 && rec[0] == '>' ? 1 : 3;
                if (ret == 0 && rec.Length < start + 8)
                    ret = (short)Var.ErrorCode.ERR_CommResponseLengthError;
                if (ret == 0)
                    value = Convert.ToUInt32(rec.Substring(start, 8), 16);
                return ret;
            }
            ushort low = 0, high = 0;
            short r = Protocol.ReadRegister(io, ref cmd, dcon[0] == '~' ? (byte)0x03 : (byte)0x04, register, ref low);
            if (r == 0)
                r = Protocol.ReadRegister(io, ref cmd, dcon[0] == '~' ? (byte)0x03 : (byte)0x04, (ushort)(register + 1), ref high);
            if (r == 0)
                value = (uint)(high << 16 | low);
            return r;
        }

        /// <summary>
        /// Count of encoder channel ch; mode 2 reads the encoder count (the only kind here).
        /// </summary>
        public static short GetCounter_Freq_CF(CIO io, ref CmdDebug cmd, short ch, short mode, ref int value)
        {
            uint count = 0;
            short ret = Read32(io, ref cmd, "#" + Protocol.AA(io) + ch.ToString("X"), (ushort)(2 * ch), ref count);
            if (ret == 0)
                value = (int)count;
            return ret;
        }

        /// <summary>
        /// Count of channel ch latched by the last SetSync.
        /// </summary>
        public static short GetSync_Encode(CIO io, ref CmdDebug cmd, short ch, ref int value)
        {
            uint count = 0;
            short ret = Read32(io, ref cmd, "#" + Protocol.AA(io) + "S" + ch.ToString("X"), (ushort)(16 + 2 * ch), ref count);
            if (ret == 0)
                value = (int)count;
            return ret;
        }

        /// <summary>
        /// Latches the counts of every channel.
        /// </summary>
        public static short SetSync(CIO io, ref CmdDebug cmd)
        {
            if (IsDcon(io))
            {
                string rec = string.Empty;
                return Protocol.Dcon(io, ref cmd, Var.CmdType._CR_OUT_, "~" + Protocol.AA(io) + "V", ref rec);
            }
            byte[] reply = null;
            byte[] request = { (byte)io.netAddress, 0x05, 0x03, 0x00, 0xFF, 0 };
            return Protocol.Modbus(io, ref cmd, Var.CmdType._CR_OUT_, request, ref reply);
        }

        /// <summary>
        /// Mode byte of channel ch: bits 0-1 the counting mode, bit 2 XOR, bit 3 battery backup.
        /// </summary>
        public static short SetEncoderMode_CF(CIO io, ref CmdDebug cmd, short ch, byte mode)
        {
            if (!IsDcon(io))
                return Protocol.WriteRegister(io, ref cmd, (ushort)(48 + ch), mode);
            string rec = string.Empty;
            return Protocol.Dcon(io, ref cmd, Var.CmdType._SR_SET_, "~" + Protocol.AA(io) + "E" + ch.ToString("X") + mode.ToString("X2"), ref rec);
        }

        /// <summary>
        /// Channel ch 0-2: its mode bits, one per element of mode. ch 3: the Z index flags of
        /// the channels, one per element of z.
        /// </summary>
        public static short GetEncoderMode_CF(CIO io, ref CmdDebug cmd, short ch, byte[] mode, byte[] z)
        {
            ushort value = 0;
            short ret;
            if (IsDcon(io))
            {
                string data = string.Empty;
                ret = Protocol.DconData(io, ref cmd, Var.CmdType._SR_GET_, "~" + Protocol.AA(io) + (ch == 3 ? "I" : "E" + ch.ToString("X")), ref data);
                if (ret == 0 && data.Length < 1)
                    ret = (short)Var.ErrorCode.ERR_CommResponseLengthError;
                if (ret == 0)
                    value = Convert.ToUInt16(data, 16);
            }
            else
                ret = Protocol.ReadRegister(io, ref cmd, ch == 3 ? (byte)0x04 : (byte)0x03, (ushort)(ch == 3 ? 32 : 48 + ch), ref value);
            if (ret == 0)
                Protocol.toBinary(value, 4, ch == 3 ? z : mode);
            return ret;
        }

        public static short GetPresetCounterValue_CF(CIO io, ref CmdDebug cmd, short ch, ref uint value)
        {
            return Read32(io, ref cmd, "~" + Protocol.AA(io) + "P" + ch.ToString("X"), (ushort)(64 + 2 * ch), ref value);
        }

        public static short SetPresetCounterValue_CF(CIO io, ref CmdDebug cmd, short ch, uint value)
        {
            if (!IsDcon(io))
            {
                short r = Protocol.WriteRegister(io, ref cmd, (ushort)(64 + 2 * ch), (ushort)value);
                return r == 0 ? Protocol.WriteRegister(io, ref cmd, (ushort)(65 + 2 * ch), (ushort)(value >> 16)) : r;
            }
            string rec = string.Empty;
            return Protocol.Dcon(io, ref cmd, Var.CmdType._SR_SET_, "~" + Protocol.AA(io) + "P" + ch.ToString("X") + value.ToString("X8"), ref rec);
        }

        /// <summary>
        /// Resets the count of channel ch to 0.
        /// </summary>
        public static short ResetCounter_CF(CIO io, ref CmdDebug cmd, short ch)
        {
            if (IsDcon(io))
            {
                string rec = string.Empty;
                return Protocol.Dcon(io, ref cmd, Var.CmdType._CR_CLEAR_, "$" + Protocol.AA(io) + "C" + ch.ToString("X"), ref rec);
            }
            byte[] reply = null;
            byte[] request = { (byte)io.netAddress, 0x05, 0x01, (byte)ch, 0xFF, 0 };
            return Protocol.Modbus(io, ref cmd, Var.CmdType._CR_CLEAR_, request, ref reply);
        }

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
