using System;
using System.Globalization;

namespace LANNOTRA
{
    /// <summary>
    /// Temperature offset of each channel of the RTD and thermistor modules, in degrees of the
    /// channel's unit; the module adds it to the temperature it reports.
    /// DCON, with Ci = C + channel in hex: ~AAOCi
    /// -&gt; !AA + offset, ~AAOCi + offset -&gt; !AA; the offset is a sign, 2 integer digits and 2
    /// decimals ("+01.50", "-00.40"). Modbus 0x46 sub-functions: 2B [ch] -&gt; [ch, float],
    /// 2C [ch, float] echoed (IEEE float, low byte first).
    /// Thermistor modules also have a display unit: DCON ~AAU -&gt; !AAV, ~AAUV (0 degrees C,
    /// 1 degrees F); Modbus 2D -&gt; [v], 2E [v]; and eight user type codes 70-77 of three
    /// coefficients A, B, C (IEEE floats as 8 hex digits): DCON ~AAYtt -&gt; !AA + A + B + C,
    /// ~AAYtt + A + B + C; Modbus 2F [tt] -&gt; [tt, A, B, C], 30 [tt, A, B, C] (floats low byte
    /// first).
    /// </summary>
    public static partial class AIProtocol
    {
        /// <summary>
        /// Offset as DCON text: "+01.50", "-00.40".
        /// </summary>
        private static string OffsetText(float value)
        {
            double rounded = Math.Round(value, 2);
            if (rounded == 0)
                rounded = 0;    // no "-00.00"
            string text = Utility.Double2Str(Math.Abs(rounded), 2, 2);
            return (rounded < 0 ? "-" : "+") + text;
        }

        /// <summary>
        /// Temperature offset of channel ch in degrees: DCON ~AAOCi -&gt; !AA + "+01.50"; Modbus
        /// 0x46 2B [ch] -&gt; [ch, 4 bytes float, low byte first].
        /// </summary>
        public static short GetTemperatureOffset(CIO io, ref CmdDebug cmd, short ch, ref float offset)
        {
            float value = 0;
            short ret;
            if (IsDcon(io))
            {
                string data = string.Empty;
                ret = Protocol.DconData(io, ref cmd, Var.CmdType._SR_GET_, "~" + Protocol.AA(io) + "O" + Protocol.Ch(ch), ref data);
                if (ret == 0 && (data.Length < 6 || !float.TryParse(data, NumberStyles.Float, CultureInfo.InvariantCulture, out value)))
                    ret = (short)Var.ErrorCode.ERR_CommResponseLengthError;
            }
            else
            {
                byte[] reply = null;
                ret = Protocol.Sub46(io, ref cmd, Var.CmdType._SR_GET_, 0x2B, new byte[] { (byte)ch }, ref reply);
                if (ret == 0 && (reply.Length < 5 || reply[0] != (byte)ch))
                    ret = (short)Var.ErrorCode.ERR_CommResponseLengthError;
                if (ret == 0)
                    value = BitConverter.ToSingle(BitConverter.GetBytes(LowFirst(reply, 1)), 0);
            }
            if (ret == 0)
                offset = value;
            return ret;
        }

        /// <summary>
        /// Sets the temperature offset of channel ch in degrees: DCON ~AAOCi + "-00.40" -&gt; !AA;
        /// Modbus 0x46 2C [ch, 4 bytes float, low byte first], echoed. Both send the offset rounded
        /// to 2 decimals.
        /// Sent as _SR_QUERY_, since the transport treats _SR_SET_ as a change of the
        /// communication settings.
        /// </summary>
        public static short SetTemperatureOffset(CIO io, ref CmdDebug cmd, short ch, float offset)
        {
            if (IsDcon(io))
            {
                string rec = string.Empty;
                short ret = Protocol.Dcon(io, ref cmd, Var.CmdType._SR_QUERY_, "~" + Protocol.AA(io) + "O" + Protocol.Ch(ch) + OffsetText(offset), ref rec);
                if (ret == 0 && (rec[0] != '!' || rec.Length < 3))
                    ret = (short)Var.ErrorCode.ERR_CommResponseLengthError;
                return ret;
            }
            byte[] f = FloatBytes((float)Math.Round(offset, 2));
            byte[] data = { (byte)ch, f[0], f[1], f[2], f[3] };
            byte[] reply = null;
            short r = Protocol.Sub46(io, ref cmd, Var.CmdType._SR_QUERY_, 0x2C, data, ref reply);
            if (r == 0 && reply.Length < data.Length)
                r = (short)Var.ErrorCode.ERR_CommResponseLengthError;
            for (int i = 0; r == 0 && i < data.Length; i++)
                if (reply[i] != data[i])
                    r = (short)Var.ErrorCode.ERR_CommResponseLengthError;
            return r;
        }
    
        /// <summary>
        /// Display unit: 0 degrees C, 1 degrees F.
        /// </summary>
        public static short GetDisplayFormat(CIO io, ref CmdDebug cmd, ref short format)
        {
            byte value = 0;
            short ret = GetSetting(io, ref cmd, "U", 0x2D, ref value);
            if (ret == 0)
                format = value;
            return ret;
        }

        /// <summary>
        /// format "C" or "F".
        /// </summary>
        public static short SetDisplayFormat(CIO io, ref CmdDebug cmd, string format)
        {
            return SetSetting(io, ref cmd, "U", 0x2E, (byte)(format == "F" ? 1 : 0));
        }

        /// <summary>
        /// Coefficients A, B and C of user type code tc (70-77) as 8 hex digits each.
        /// </summary>
        public static short GetUserDefineTypeCode(CIO io, ref CmdDebug cmd, byte tc, ref string a, ref string b, ref string c)
        {
            string data = string.Empty;
            if (IsDcon(io))
            {
                short ret = Protocol.DconData(io, ref cmd, Var.CmdType._SR_GET_, "~" + Protocol.AA(io) + "Y" + tc.ToString("X2"), ref data);
                if (ret == 0 && data.Length < 24)
                    ret = (short)Var.ErrorCode.ERR_CommResponseLengthError;
                if (ret != 0)
                    return ret;
            }
            else
            {
                byte[] reply = null;
                short ret = Protocol.Sub46(io, ref cmd, Var.CmdType._SR_GET_, 0x2F, new byte[] { tc }, ref reply);
                if (ret == 0 && reply.Length < 13)
                    ret = (short)Var.ErrorCode.ERR_CommResponseLengthError;
                if (ret != 0)
                    return ret;
                for (int i = 0; i < 3; i++)
                    data += LowFirst(reply, 1 + 4 * i).ToString("X8");
            }
            a = data.Substring(0, 8);
            b = data.Substring(8, 8);
            c = data.Substring(16, 8);
            return 0;
        }

        public static short SetUserDefineTypeCode(CIO io, ref CmdDebug cmd, byte tc, string a, string b, string c)
        {
            string[] words = { a, b, c };
            if (IsDcon(io))
            {
                string rec = string.Empty;
                return Protocol.Dcon(io, ref cmd, Var.CmdType._SR_SET_, "~" + Protocol.AA(io) + "Y" + tc.ToString("X2") + string.Concat(words).ToUpper(), ref rec);
            }
            byte[] data = new byte[13];
            data[0] = tc;
            for (int i = 0; i < 3; i++)
                BitConverter.GetBytes(Convert.ToUInt32(words[i], 16)).CopyTo(data, 1 + 4 * i);
            return Protocol.Set46(io, ref cmd, 0x30, data);
        }
    }
}
