using System;
using System.Globalization;

namespace LANNOTRA
{
    /// <summary>
    /// Temperature offset of each channel of the RTD and thermistor modules, in degrees of the
    /// channel's unit; the module adds it to the temperature it reports (our own choice of
    /// commands, the same in the device stand-in). DCON, with Ci = C + channel in hex: ~AAOCi
    /// -&gt; !AA + offset, ~AAOCi + offset -&gt; !AA; the offset is a sign, 2 integer digits and 2
    /// decimals ("+01.50", "-00.40"). Modbus 0x46 sub-functions: 2B [ch] -&gt; [ch, float],
    /// 2C [ch, float] echoed (IEEE float, low byte first).
    /// </summary>
    public static partial class AIProtocol
    {
        /// <summary>
        /// Offset as DCON text: "+01.50", "-00.40".
        /// </summary>
        private static string OffsetText(float value)
        {
            double rounded = Math.Round((double)value, 2);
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
            byte[] f = FloatBytes((float)Math.Round((double)offset, 2));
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
    }
}
