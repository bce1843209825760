using System;
using System.Globalization;
using System.Text;

namespace LANNOTRA
{
    /// <summary>
    /// Alarms of the analog inputs, the DO and DI of modules with AI, and the LED display of the
    /// D models. DCON, with Ci = C +
    /// channel in hex, left out to address every channel (ch -1): @AACiEAT enable (T = M
    /// momentary, L latch), @AACiDA disable, @AACiRM -&gt; !AAm mode (0 off, 1 momentary, 2
    /// latch), @AACiHI / @AACiLO + data set the high / low limit, @AACiRH / @AACiRL -&gt; !AA +
    /// data read it, @AACiCA clear the latched alarm, @AAAS -&gt; !AA + high-alarm mask + low-alarm
    /// mask (2 hex digits per 8 channels each), @AADI -&gt; !AA + S (mode of channel 0) + DO hex +
    /// DI hex (2 digits each), @AADO + DO hex, @AALC -&gt; !AAV / @AALCV LED source (0 the module's
    /// AI, 1 the host's data), @AALD + text. Limits are engineering data: sign, 2 integer digits,
    /// 3 decimals ("+05.000"). Modbus 0x46 sub-functions: 22 [ch, mode] / 23 [ch] -&gt; [ch, mode],
    /// 24 [ch, hiLo, float] / 25 [ch, hiLo] -&gt; [ch, hiLo, float] (IEEE float, low byte first),
    /// 26 [ch] clear latch (0xFF every channel), 27 -&gt; high and low masks (4 bytes each, low
    /// byte first), 28 / 29 LED source, 2A LED text; the DO are coils 0.., the DI discrete
    /// inputs 0...
    /// </summary>
    public static partial class AIProtocol
    {
        /// <summary>
        /// DCON channel field: C + channel in hex; nothing for every channel (ch &lt; 0).
        /// </summary>
        private static string AlarmCh(short ch)
        {
            return ch < 0 ? string.Empty : "C" + ch.ToString("X");
        }

        /// <summary>
        /// Sends the DCON command "@AA" + text, answered by "!AA".
        /// </summary>
        private static short AlarmDcon(CIO io, ref CmdDebug cmd, Var.CmdType type, string text)
        {
            string rec = string.Empty;
            return Protocol.Dcon(io, ref cmd, type, "@" + Protocol.AA(io) + text, ref rec);
        }

        /// <summary>
        /// Sends the DCON command "@AA" + text and returns the data after "!AA".
        /// </summary>
        private static short AlarmDconData(CIO io, ref CmdDebug cmd, Var.CmdType type, string text, ref string data)
        {
            return Protocol.DconData(io, ref cmd, type, "@" + Protocol.AA(io) + text, ref data);
        }

        /// <summary>
        /// Modbus 0x46 sub-function with [channel] + values, once per channel of the module when
        /// ch &lt; 0 (only sub-function 26 has an "every channel" number).
        /// </summary>
        private static short AlarmSet46(CIO io, ref CmdDebug cmd, byte sub, short ch, params byte[] values)
        {
            short ret = 0;
            int first = ch < 0 ? 0 : ch;
            int last = ch < 0 ? Math.Max(1, (int)io.module.aiCh) - 1 : ch;
            for (int c = first; c <= last && ret == 0; c++)
            {
                byte[] data = new byte[1 + values.Length];
                data[0] = (byte)c;
                values.CopyTo(data, 1);
                ret = Protocol.Set46(io, ref cmd, sub, data);
            }
            return ret;
        }

        /// <summary>
        /// Modbus 0x46 read of at least length bytes of data.
        /// </summary>
        private static short AlarmGet46(CIO io, ref CmdDebug cmd, byte sub, byte[] data, int length, ref byte[] reply)
        {
            short ret = Protocol.Sub46(io, ref cmd, Var.CmdType._SR_GET_, sub, data, ref reply);
            if (ret == 0 && reply.Length < length)
                ret = (short)Var.ErrorCode.ERR_CommResponseLengthError;
            return ret;
        }

        /// <summary>
        /// Reads count Modbus bits (function 01 coils or 02 discrete inputs) from 0; none when
        /// count is 0.
        /// </summary>
        private static short AlarmReadBits(CIO io, ref CmdDebug cmd, byte function, int count, ref short bits)
        {
            if (count < 1)
            {
                bits = 0;
                return 0;
            }
            byte[] reply = null;
            byte[] request = { (byte)io.netAddress, function, 0, 0, 0, (byte)count };
            short ret = Protocol.Modbus(io, ref cmd, Var.CmdType._SR_STATUS_, request, ref reply);
            int bytes = (count + 7) / 8;
            if (ret == 0 && reply.Length < 3 + bytes)
                ret = (short)Var.ErrorCode.ERR_CommResponseLengthError;
            if (ret == 0)
            {
                int value = 0;
                for (int i = 0; i < bytes && i < 2; i++)
                    value |= reply[3 + i] << (8 * i);
                bits = (short)value;
            }
            return ret;
        }

        /// <summary>
        /// Limit as DCON engineering data: "+05.000", "-12.500".
        /// </summary>
        private static string LimitText(float value)
        {
            string text = Utility.Float2Str(value, 2, 3);
            return text.StartsWith("-") ? text : "+" + text;
        }

        /// <summary>
        /// The four bytes of an IEEE float, low byte first.
        /// </summary>
        private static byte[] FloatBytes(float value)
        {
            uint bits = BitConverter.ToUInt32(BitConverter.GetBytes(value), 0);
            return new byte[] { (byte)bits, (byte)(bits >> 8), (byte)(bits >> 16), (byte)(bits >> 24) };
        }

        private static uint LowFirst(byte[] data, int start)
        {
            return (uint)(data[start] | (data[start + 1] << 8) | (data[start + 2] << 16) | (data[start + 3] << 24));
        }

        #region Alarm mode and limits

        /// <summary>
        /// Enables the alarm of channel ch (-1: every channel); mode "L" latches, any other
        /// momentary.
        /// </summary>
        public static short EnableAI_ChAlarmMode(CIO io, ref CmdDebug cmd, short ch, string mode)
        {
            bool latch = string.Compare(mode, "L", true) == 0;
            if (!IsDcon(io))
                return AlarmSet46(io, ref cmd, 0x22, ch, (byte)(latch ? 2 : 1));
            return AlarmDcon(io, ref cmd, Var.CmdType._SR_SET_, AlarmCh(ch) + "EA" + (latch ? "L" : "M"));
        }

        /// <summary>
        /// Disables the alarm of channel ch (-1: every channel).
        /// </summary>
        public static short DisableAI_ChAlarm(CIO io, ref CmdDebug cmd, short ch)
        {
            if (!IsDcon(io))
                return AlarmSet46(io, ref cmd, 0x22, ch, 0);
            return AlarmDcon(io, ref cmd, Var.CmdType._SR_SET_, AlarmCh(ch) + "DA");
        }

        /// <summary>
        /// Enables the alarm of every channel; mode "L" latches, any other momentary.
        /// </summary>
        public static short EnableSimpleAI_Alarm(CIO io, ref CmdDebug cmd, string mode)
        {
            return EnableAI_ChAlarmMode(io, ref cmd, -1, mode);
        }

        /// <summary>
        /// Disables the alarm of channel ch (-1: every channel). a is not part of the command (the
        /// caller passes -1).
        /// </summary>
        public static short DisableAI_Alarm(CIO io, ref CmdDebug cmd, short a, short ch)
        {
            return DisableAI_ChAlarm(io, ref cmd, ch);
        }

        /// <summary>
        /// Alarm mode of channel ch (-1: channel 0): 0 off, 1 momentary, 2 latch.
        /// </summary>
        public static short GetAI_ChAlarmMode(CIO io, ref CmdDebug cmd, short ch, ref short mode)
        {
            short ret;
            int value = 0;
            if (IsDcon(io))
            {
                string data = string.Empty;
                ret = AlarmDconData(io, ref cmd, Var.CmdType._SR_GET_, AlarmCh(ch) + "RM", ref data);
                if (ret == 0 && data.Length < 1)
                    ret = (short)Var.ErrorCode.ERR_CommResponseLengthError;
                if (ret == 0)
                    value = data[0] - '0';
            }
            else
            {
                byte[] reply = null;
                ret = AlarmGet46(io, ref cmd, 0x23, new byte[] { (byte)Math.Max(ch, (short)0) }, 2, ref reply);
                if (ret == 0)
                    value = reply[1];
            }
            if (ret == 0 && (value < 0 || value > 2))
                ret = (short)Var.ErrorCode.ERR_CommResponseLengthError;
            if (ret == 0)
                mode = (short)value;
            return ret;
        }

        /// <summary>
        /// Sets the high (hiLo 1) or low (hiLo 0) limit of channel ch (-1: every channel) in
        /// engineering units. a is not part of the command (the callers pass 2).
        /// </summary>
        public static short SetSimpleAI_AlarmLimit(CIO io, ref CmdDebug cmd, short ch, short a, short hiLo, float value)
        {
            if (!IsDcon(io))
            {
                byte[] f = FloatBytes(value);
                return AlarmSet46(io, ref cmd, 0x24, ch, (byte)(hiLo != 0 ? 1 : 0), f[0], f[1], f[2], f[3]);
            }
            return AlarmDcon(io, ref cmd, Var.CmdType._SR_SET_, AlarmCh(ch) + (hiLo != 0 ? "HI" : "LO") + LimitText(value));
        }

        /// <summary>
        /// The high (hiLo 1) or low (hiLo 0) limit of channel ch (-1: channel 0).
        /// </summary>
        public static short GetSimpleAI_AlarmLimit(CIO io, ref CmdDebug cmd, short ch, short hiLo, ref float value)
        {
            if (IsDcon(io))
            {
                string data = string.Empty;
                float limit = 0;
                short ret = AlarmDconData(io, ref cmd, Var.CmdType._SR_GET_, AlarmCh(ch) + (hiLo != 0 ? "RH" : "RL"), ref data);
                if (ret == 0 && !float.TryParse(data, NumberStyles.Float, CultureInfo.InvariantCulture, out limit))
                    ret = (short)Var.ErrorCode.ERR_CommResponseLengthError;
                if (ret == 0)
                    value = limit;
                return ret;
            }
            byte[] reply = null;
            byte[] request = { (byte)Math.Max(ch, (short)0), (byte)(hiLo != 0 ? 1 : 0) };
            short r = AlarmGet46(io, ref cmd, 0x25, request, 6, ref reply);
            if (r == 0)
                value = BitConverter.ToSingle(BitConverter.GetBytes(LowFirst(reply, 2)), 0);
            return r;
        }

        #endregion Alarm mode and limits

        #region Alarm status

        /// <summary>
        /// Which channels are in high and low alarm: hiBits / loBits get one 0/1 byte per
        /// channel (as many as they hold); hi / lo are 1 when channel ch (-1: any channel) is.
        /// </summary>
        public static short GetAIAlarmON_HiLo(CIO io, ref CmdDebug cmd, short ch, ref short hi, ref short lo, byte[] hiBits, byte[] loBits)
        {
            uint hiMask = 0, loMask = 0;
            short ret;
            if (IsDcon(io))
            {
                string data = string.Empty;
                ret = AlarmDconData(io, ref cmd, Var.CmdType._SR_STATUS_, "AS", ref data);
                if (ret == 0 && (data.Length < 4 || data.Length % 4 != 0))
                    ret = (short)Var.ErrorCode.ERR_CommResponseLengthError;
                if (ret == 0)
                {
                    int digits = data.Length / 2;
                    hiMask = Convert.ToUInt32(data.Substring(0, digits), 16);
                    loMask = Convert.ToUInt32(data.Substring(digits, digits), 16);
                }
            }
            else
            {
                byte[] reply = null;
                ret = AlarmGet46(io, ref cmd, 0x27, new byte[0], 8, ref reply);
                if (ret == 0)
                {
                    hiMask = LowFirst(reply, 0);
                    loMask = LowFirst(reply, 4);
                }
            }
            if (ret != 0)
                return ret;
            Protocol.toBinary(hiMask, hiBits.Length, hiBits);
            Protocol.toBinary(loMask, loBits.Length, loBits);
            if (ch < 0)
            {
                hi = (short)(hiMask != 0 ? 1 : 0);
                lo = (short)(loMask != 0 ? 1 : 0);
            }
            else
            {
                hi = (short)((hiMask >> ch) & 1);
                lo = (short)((loMask >> ch) & 1);
            }
            return 0;
        }

        /// <summary>
        /// 1 while an analog input is in high alarm (the PIR sensor's light level), else 0.
        /// </summary>
        public static short GetPIR_High_AlarmON(CIO io, ref CmdDebug cmd, ref short state)
        {
            short lo = 0;
            return GetAIAlarmON_HiLo(io, ref cmd, -1, ref state, ref lo, new byte[8], new byte[8]);
        }

        /// <summary>
        /// Clears the latched alarm of channel ch (-1: every channel). a is not part of the
        /// command (the callers pass 1).
        /// </summary>
        public static short ClearAI_AlarmLatch(CIO io, ref CmdDebug cmd, short a, short ch)
        {
            if (!IsDcon(io))
            {
                byte[] data = null;
                return Protocol.Sub46(io, ref cmd, Var.CmdType._CR_CLEAR_, 0x26, new byte[] { (byte)(ch < 0 ? 0xFF : ch) }, ref data);
            }
            return AlarmDcon(io, ref cmd, Var.CmdType._CR_CLEAR_, AlarmCh(ch) + "CA");
        }

        /// <summary>
        /// Alarm mode of channel 0 (0 off, 1 momentary, 2 latch), the DO bits and the DI bits,
        /// channel 0 in bit 0. Under Modbus the mode is read only when the module has AI, else 0.
        /// </summary>
        public static short GetSimpleAI_AlarmStatus_DIO(CIO io, ref CmdDebug cmd, ref short alarmMode, ref short doValue, ref short diValue)
        {
            if (cmd.cmdType == 0)
                cmd.cmdType = (short)Var.CmdType._SR_STATUS_;
            short mode = 0, outputs = 0, inputs = 0;
            short ret;
            if (IsDcon(io))
            {
                string data = string.Empty;
                ret = AlarmDconData(io, ref cmd, Var.CmdType._SR_STATUS_, "DI", ref data);
                if (ret == 0 && (data.Length < 5 || data[0] < '0' || data[0] > '2'))
                    ret = (short)Var.ErrorCode.ERR_CommResponseLengthError;
                if (ret == 0)
                {
                    mode = (short)(data[0] - '0');
                    outputs = Convert.ToInt16(data.Substring(1, 2), 16);
                    inputs = Convert.ToInt16(data.Substring(3, 2), 16);
                }
            }
            else
            {
                ret = io.module.aiCh > 0 ? GetAI_ChAlarmMode(io, ref cmd, 0, ref mode) : (short)0;
                if (ret == 0)
                    ret = AlarmReadBits(io, ref cmd, 0x01, io.module.doCh, ref outputs);
                if (ret == 0)
                    ret = AlarmReadBits(io, ref cmd, 0x02, io.module.diCh, ref inputs);
            }
            if (ret == 0)
            {
                alarmMode = mode;
                doValue = outputs;
                diValue = inputs;
            }
            return ret;
        }

        /// <summary>
        /// ch -1: value is the mask of all DO; else DO ch is set (value != 0) or cleared and the
        /// others keep their state (DCON reads them with @AADI first; Modbus writes one coil
        /// with function 05). DOs driven by an alarm keep the alarm's state.
        /// </summary>
        public static short SetAI_DOOutput(CIO io, ref CmdDebug cmd, short ch, short value)
        {
            if (cmd.cmdType == 0)
                cmd.cmdType = (short)Var.CmdType._CR_OUT_;
            byte[] reply = null;
            if (!IsDcon(io))
            {
                if (ch >= 0)
                {
                    byte[] single = { (byte)io.netAddress, 0x05, 0, (byte)ch, (byte)(value != 0 ? 0xFF : 0), 0 };
                    return Protocol.Modbus(io, ref cmd, Var.CmdType._CR_OUT_, single, ref reply);
                }
                int count = Math.Max(1, (int)io.module.doCh);
                int bytes = (count + 7) / 8;
                byte[] request = new byte[7 + bytes];
                request[0] = (byte)io.netAddress;
                request[1] = 0x0F;
                request[5] = (byte)count;
                request[6] = (byte)bytes;
                for (int i = 0; i < bytes; i++)
                    request[7 + i] = (byte)(value >> (8 * i));
                return Protocol.Modbus(io, ref cmd, Var.CmdType._CR_OUT_, request, ref reply);
            }
            int bits = value;
            if (ch >= 0)
            {
                short mode = 0, outputs = 0, inputs = 0;
                short ret = GetSimpleAI_AlarmStatus_DIO(io, ref cmd, ref mode, ref outputs, ref inputs);
                if (ret != 0)
                    return ret;
                bits = value != 0 ? (ushort)outputs | (1 << ch) : (ushort)outputs & ~(1 << ch);
            }
            return AlarmDcon(io, ref cmd, Var.CmdType._CR_OUT_, "DO" + ((byte)bits).ToString("X2"));
        }

        #endregion Alarm status

        #region LED display

        /// <summary>
        /// What the LED display shows: 0 the module's AI, 1 the host's data.
        /// </summary>
        public static short GetLEDConfig(CIO io, ref CmdDebug cmd, ref short mode)
        {
            byte value = 0;
            short ret;
            if (IsDcon(io))
            {
                string data = string.Empty;
                ret = AlarmDconData(io, ref cmd, Var.CmdType._SR_GET_, "LC", ref data);
                if (ret == 0 && data.Length < 1)
                    ret = (short)Var.ErrorCode.ERR_CommResponseLengthError;
                if (ret == 0)
                    value = (byte)(data[0] == '1' ? 1 : 0);
            }
            else
                ret = Protocol.Get46(io, ref cmd, 0x28, ref value);
            if (ret == 0)
                mode = value;
            return ret;
        }

        public static short SetLEDConfig(CIO io, ref CmdDebug cmd, short mode)
        {
            if (!IsDcon(io))
                return Protocol.Set46(io, ref cmd, 0x29, (byte)mode);
            return AlarmDcon(io, ref cmd, Var.CmdType._SR_SET_, "LC" + (mode != 0 ? "1" : "0"));
        }

        /// <summary>
        /// Text the LED display shows while it shows the host's data (up to 5 characters:
        /// digits, sign, point).
        /// </summary>
        public static short SetLEDData(CIO io, ref CmdDebug cmd, string text)
        {
            if (!IsDcon(io))
                return Protocol.Set46(io, ref cmd, 0x2A, Encoding.ASCII.GetBytes(text));
            return AlarmDcon(io, ref cmd, Var.CmdType._CR_OUT_, "LD" + text);
        }

        #endregion LED display
    }
}
