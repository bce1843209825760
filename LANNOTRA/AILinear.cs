using System;
using System.Globalization;

namespace LANNOTRA
{
    /// <summary>
    /// Linear mapping of each analog input (strain gauge modules): an enable flag and four IEEE
    /// floats, input low, input high (in the unit of the channel's range), output low and output
    /// high; the module only keeps them.
    /// DCON, with Ci = C + channel in hex: ~AAMCi -&gt; !AA + E (0/1) + the four floats
    /// as 8 uppercase hex digits each; ~AAMCi + E + the four floats -&gt; !AA. Modbus 0x46
    /// sub-functions: 33 [ch] -&gt; [ch, E, 16 bytes], 34 [ch, E, 16 bytes] echoed (floats low
    /// byte first).
    /// </summary>
    public static partial class AIProtocol
    {
        /// <summary>
        /// Mapping of channel ch: enable gets 0 or 1, map the floats inLow, inHigh, outLow,
        /// outHigh. DCON ~AAMCi -&gt; !AA + E + 4 x 8 hex digits; Modbus 0x46 33 [ch] -&gt;
        /// [ch, E, 4 floats low byte first].
        /// </summary>
        public static short GetLinearMap(CIO io, ref CmdDebug cmd, short ch, ref short enable, float[] map)
        {
            uint[] bits = new uint[4];
            byte flag = 0;
            short ret;
            if (IsDcon(io))
            {
                string data = string.Empty;
                ret = Protocol.DconData(io, ref cmd, Var.CmdType._SR_GET_, "~" + Protocol.AA(io) + "M" + Protocol.Ch(ch), ref data);
                if (ret == 0 && (data.Length < 33 || (data[0] != '0' && data[0] != '1')))
                    ret = (short)Var.ErrorCode.ERR_CommResponseLengthError;
                for (int i = 0; ret == 0 && i < 4; i++)
                    if (!uint.TryParse(data.Substring(1 + 8 * i, 8), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out bits[i]))
                        ret = (short)Var.ErrorCode.ERR_CommResponseLengthError;
                if (ret == 0)
                    flag = (byte)(data[0] - '0');
            }
            else
            {
                byte[] reply = null;
                ret = Protocol.Sub46(io, ref cmd, Var.CmdType._SR_GET_, 0x33, new byte[] { (byte)ch }, ref reply);
                if (ret == 0 && (reply.Length < 18 || reply[0] != (byte)ch))
                    ret = (short)Var.ErrorCode.ERR_CommResponseLengthError;
                if (ret == 0)
                {
                    flag = reply[1];
                    for (int i = 0; i < 4; i++)
                        bits[i] = LowFirst(reply, 2 + 4 * i);
                }
            }
            if (ret != 0)
                return ret;
            enable = (short)(flag != 0 ? 1 : 0);
            for (int i = 0; i < 4 && i < map.Length; i++)
                map[i] = BitConverter.ToSingle(BitConverter.GetBytes(bits[i]), 0);
            return 0;
        }

        /// <summary>
        /// Sets the mapping of channel ch (enable 0 or 1; map inLow, inHigh, outLow, outHigh):
        /// DCON ~AAMCi + E + 4 x 8 hex digits -&gt; !AA; Modbus 0x46 34 [ch, E, 4 floats low byte
        /// first], echoed.
        /// Sent as _SR_QUERY_, since the transport treats _SR_SET_ as a change of the
        /// communication settings.
        /// </summary>
        public static short SetLinearMap(CIO io, ref CmdDebug cmd, short ch, short enable, float[] map)
        {
            byte flag = (byte)(enable != 0 ? 1 : 0);
            if (IsDcon(io))
            {
                string text = flag.ToString(CultureInfo.InvariantCulture);
                for (int i = 0; i < 4; i++)
                    text += BitConverter.ToUInt32(BitConverter.GetBytes(map[i]), 0).ToString("X8");
                string rec = string.Empty;
                short ret = Protocol.Dcon(io, ref cmd, Var.CmdType._SR_QUERY_, "~" + Protocol.AA(io) + "M" + Protocol.Ch(ch) + text, ref rec);
                if (ret == 0 && (rec[0] != '!' || rec.Length < 3))
                    ret = (short)Var.ErrorCode.ERR_CommResponseLengthError;
                return ret;
            }
            byte[] data = new byte[18];
            data[0] = (byte)ch;
            data[1] = flag;
            for (int i = 0; i < 4; i++)
                FloatBytes(map[i]).CopyTo(data, 2 + 4 * i);
            byte[] reply = null;
            short r = Protocol.Sub46(io, ref cmd, Var.CmdType._SR_QUERY_, 0x34, data, ref reply);
            if (r == 0 && reply.Length < data.Length)
                r = (short)Var.ErrorCode.ERR_CommResponseLengthError;
            for (int i = 0; r == 0 && i < data.Length; i++)
                if (reply[i] != data[i])
                    r = (short)Var.ErrorCode.ERR_CommResponseLengthError;
            return r;
        }
    }
}
