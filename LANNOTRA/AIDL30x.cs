using System;
using System.Globalization;

namespace LANNOTRA
{
    /// <summary>
    /// DL-30x data loggers (CO2 / CO, humidity, temperature, dew point) and the power-on and safe
    /// DO values of modules with AI and DO.
    /// DCON: ~AAJ -&gt; !AA + PP + SS, ~AAJPPSS power-on and safe DO (2 hex digits
    /// each); ~AAN -&gt; !AAVV, ~AANVV buzzer seconds (00-FB); ~AAQ -&gt; !AAV, ~AAQV auto baseline
    /// (0/1); ~AAL -&gt; !AAVV, ~AALVV backlight (00-FF); ~AAG -&gt; !AA + offset, ~AAG + offset
    /// humidity offset; ~AAF -&gt; !AA + offset, ~AAF + offset temperature offset (degrees C;
    /// offsets: sign, 2 integer digits, 2 decimals, "+01.50"); ~AAA -&gt; !AA + YYMMDDhhmmss,
    /// ~AAAYYMMDDhhmmss clock (decimal, year from 2000). Modbus 0x46 sub-functions: 40 -&gt;
    /// [pv, sv], 41 [pv, sv]; 42 -&gt; [v], 43 [v] buzzer; 44 -&gt; [v], 45 [v] auto baseline; 46 -&gt;
    /// [v], 47 [v] backlight; 48 -&gt; [float], 49 [float] humidity offset; 4A -&gt; [float], 4B
    /// [float] temperature offset (IEEE float, low byte first); 4C -&gt; [y, mo, d, h, mi, s],
    /// 4D [y, mo, d, h, mi, s] clock. Writes are echoed. The alarm limit is the @AA alarm
    /// command of AIAlarm.cs.
    /// </summary>
    public static partial class AIProtocol
    {
        /// <summary>
        /// Reads a DL setting: the DCON data after "!AA" of "~AA" + letter, or the Modbus reply
        /// data of sub-function sub (at least length bytes).
        /// </summary>
        private static short DlGet(CIO io, ref CmdDebug cmd, string letter, byte sub, int length, ref string text, ref byte[] data)
        {
            short ret;
            if (IsDcon(io))
            {
                ret = Protocol.DconData(io, ref cmd, Var.CmdType._SR_GET_, "~" + Protocol.AA(io) + letter, ref text);
                if (ret == 0 && text.Length < length)
                    ret = (short)Var.ErrorCode.ERR_CommResponseLengthError;
                return ret;
            }
            ret = Protocol.Sub46(io, ref cmd, Var.CmdType._SR_GET_, sub, new byte[0], ref data);
            if (ret == 0 && data.Length < length)
                ret = (short)Var.ErrorCode.ERR_CommResponseLengthError;
            return ret;
        }

        /// <summary>
        /// Writes a DL setting: DCON "~AA" + letter + text -&gt; !AA, or Modbus sub-function sub
        /// with data, echoed. Sent as _SR_QUERY_ (the transport treats _SR_SET_ as a change of
        /// the communication settings).
        /// </summary>
        private static short DlSet(CIO io, ref CmdDebug cmd, string letter, string text, byte sub, params byte[] data)
        {
            if (IsDcon(io))
            {
                string rec = string.Empty;
                return Protocol.DconData(io, ref cmd, Var.CmdType._SR_QUERY_, "~" + Protocol.AA(io) + letter + text, ref rec);
            }
            byte[] reply = null;
            short ret = Protocol.Sub46(io, ref cmd, Var.CmdType._SR_QUERY_, sub, data, ref reply);
            if (ret == 0 && reply.Length < data.Length)
                ret = (short)Var.ErrorCode.ERR_CommResponseLengthError;
            return ret;
        }

        /// <summary>
        /// A byte setting: 2 hex digits under DCON (digits 1 for one digit), one byte under Modbus.
        /// </summary>
        private static short DlGetByte(CIO io, ref CmdDebug cmd, string letter, byte sub, int digits, ref short value)
        {
            string text = string.Empty;
            byte[] data = null;
            short ret = DlGet(io, ref cmd, letter, sub, IsDcon(io) ? digits : 1, ref text, ref data);
            if (ret == 0)
                value = IsDcon(io) ? Convert.ToInt16(text.Substring(0, digits), 16) : data[0];
            return ret;
        }

        private static short DlSetByte(CIO io, ref CmdDebug cmd, string letter, byte sub, int digits, short value)
        {
            return DlSet(io, ref cmd, letter, ((byte)value).ToString("X" + digits), sub, (byte)value);
        }

        /// <summary>
        /// An offset: DCON "+01.50", Modbus an IEEE float, low byte first.
        /// </summary>
        private static short DlGetOffset(CIO io, ref CmdDebug cmd, string letter, byte sub, ref double value)
        {
            string text = string.Empty;
            byte[] data = null;
            short ret = DlGet(io, ref cmd, letter, sub, IsDcon(io) ? 6 : 4, ref text, ref data);
            if (ret != 0)
                return ret;
            float offset;
            if (!IsDcon(io))
                offset = BitConverter.ToSingle(BitConverter.GetBytes(LowFirst(data, 0)), 0);
            else if (!float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out offset))
                return (short)Var.ErrorCode.ERR_CommResponseLengthError;
            value = Math.Round(offset, 2);
            return 0;
        }

        private static short DlSetOffset(CIO io, ref CmdDebug cmd, string letter, byte sub, double value)
        {
            float offset = (float)Math.Round(value, 2);
            return DlSet(io, ref cmd, letter, OffsetText(offset), sub, FloatBytes(offset));
        }

        /// <summary>
        /// Power-on (pv) and safe (sv) DO values, DO n in bit n.
        /// </summary>
        public static short GetPower_Safe_AI(CIO io, ref CmdDebug cmd, ref ushort pv, ref ushort sv)
        {
            string text = string.Empty;
            byte[] data = null;
            short ret = DlGet(io, ref cmd, "J", 0x40, IsDcon(io) ? 4 : 2, ref text, ref data);
            if (ret != 0)
                return ret;
            if (IsDcon(io))
            {
                pv = Convert.ToUInt16(text.Substring(0, 2), 16);
                sv = Convert.ToUInt16(text.Substring(2, 2), 16);
            }
            else
            {
                pv = data[0];
                sv = data[1];
            }
            return 0;
        }

        public static short SetPower_Safe_AI(CIO io, ref CmdDebug cmd, ushort pv, ushort sv)
        {
            return DlSet(io, ref cmd, "J", ((byte)pv).ToString("X2") + ((byte)sv).ToString("X2"), 0x41, (byte)pv, (byte)sv);
        }

        /// <summary>
        /// High (hiLo 1) or low (hiLo 0) alarm limit of channel ch: the @AA alarm command.
        /// </summary>
        public static short SetDL30xAlarmLimit(CIO io, ref CmdDebug cmd, short ch, short hiLo, float value)
        {
            if (cmd.cmdType == 0)
                cmd.cmdType = (short)Var.CmdType._SR_QUERY_;
            return SetSimpleAI_AlarmLimit(io, ref cmd, ch, 2, hiLo, value);
        }

        /// <summary>
        /// Buzzer time of the alarm in seconds (0-251).
        /// </summary>
        public static short GetDL30xBuzzer(CIO io, ref CmdDebug cmd, ref short seconds)
        {
            return DlGetByte(io, ref cmd, "N", 0x42, 2, ref seconds);
        }

        public static short SetDL30xBuzzer(CIO io, ref CmdDebug cmd, short seconds)
        {
            return DlSetByte(io, ref cmd, "N", 0x43, 2, seconds);
        }

        /// <summary>
        /// Automatic baseline correction of the CO2 sensor: 1 on, 0 off.
        /// </summary>
        public static short GetDL30xAutoBaseline(CIO io, ref CmdDebug cmd, ref short enable)
        {
            return DlGetByte(io, ref cmd, "Q", 0x44, 1, ref enable);
        }

        public static short SetDL30xAutoBaseline(CIO io, ref CmdDebug cmd, short enable)
        {
            return DlSetByte(io, ref cmd, "Q", 0x45, 1, (short)(enable != 0 ? 1 : 0));
        }

        /// <summary>
        /// Backlight of the display (0-255).
        /// </summary>
        public static short GetDL30xBackLight(CIO io, ref CmdDebug cmd, ref short level)
        {
            return DlGetByte(io, ref cmd, "L", 0x46, 2, ref level);
        }

        public static short SetDL30xBackLight(CIO io, ref CmdDebug cmd, short level)
        {
            return DlSetByte(io, ref cmd, "L", 0x47, 2, level);
        }

        /// <summary>
        /// Humidity offset in %, added to the humidity (channel 1).
        /// </summary>
        public static short GetDL30xHumidityOffset(CIO io, ref CmdDebug cmd, ref double offset)
        {
            return DlGetOffset(io, ref cmd, "G", 0x48, ref offset);
        }

        public static short SetDL30xHumidityOffset(CIO io, ref CmdDebug cmd, double offset)
        {
            return DlSetOffset(io, ref cmd, "G", 0x49, offset);
        }

        /// <summary>
        /// Temperature offset in degrees C, added to the temperature and dew point channels.
        /// </summary>
        public static short GetDL30xTemperatureOffset(CIO io, ref CmdDebug cmd, ref double offset)
        {
            return DlGetOffset(io, ref cmd, "F", 0x4A, ref offset);
        }

        public static short SetDL30xTemperatureOffset(CIO io, ref CmdDebug cmd, double offset)
        {
            return DlSetOffset(io, ref cmd, "F", 0x4B, offset);
        }

        /// <summary>
        /// Clock of the logger: year 0-99 (from 2000), month 1-12, day 1-31, hour 0-23,
        /// minute and second 0-59.
        /// </summary>
        public static short GetDL30xRTC(CIO io, ref CmdDebug cmd, ref short year, ref short month, ref short day, ref short hour, ref short minute, ref short second)
        {
            string text = string.Empty;
            byte[] data = null;
            short ret = DlGet(io, ref cmd, "A", 0x4C, IsDcon(io) ? 12 : 6, ref text, ref data);
            if (ret != 0)
                return ret;
            short[] v = new short[6];
            for (int i = 0; i < 6; i++)
            {
                int n = 0;
                if (!IsDcon(io))
                    n = data[i];
                else if (!int.TryParse(text.Substring(2 * i, 2), NumberStyles.None, CultureInfo.InvariantCulture, out n))
                    return (short)Var.ErrorCode.ERR_CommResponseLengthError;
                v[i] = (short)n;
            }
            year = v[0];
            month = v[1];
            day = v[2];
            hour = v[3];
            minute = v[4];
            second = v[5];
            return 0;
        }

        public static short SetDL30xRTC(CIO io, ref CmdDebug cmd, short year, short month, short day, short hour, short minute, short second)
        {
            short[] v = { year, month, day, hour, minute, second };
            string text = string.Empty;
            byte[] data = new byte[6];
            for (int i = 0; i < 6; i++)
            {
                text += ((byte)v[i] % 100).ToString("D2", CultureInfo.InvariantCulture);
                data[i] = (byte)v[i];
            }
            return DlSet(io, ref cmd, "A", text, 0x4D, data);
        }
    }
}
