// Part of the device stand-in for the RS-485 I/O modules: the analog side of a module:
// AI channel values and type codes, channel enable mask, single-ended/differential
// switch, CJC and temperature offsets, display unit and user type coefficients, AI alarms (and the DOs they drive), LED display, and the AO
// channels (outputs, power-on and safe values, type and slew codes).
//
// Data file keys: ai (AI channel count, differential), ai<N> (value of AI channel N in
// the unit of its range: mV, V or mA; default 0), tt<N> (type code of AI channel N, hex;
// default the module's tt), chtt (1 = channels keep their own codes: tt<N> or tt at
// start), single (1 = single-ended: twice the channels), dsub
// (1 = DSub connector disconnected), en (channel enable mask, hex; default all on),
// ahi<N> / alo<N> (alarm limits of AI channel N; default the ends of its range),
// amode<N> (alarm mode 0 off, 1 momentary, 2 latch; default 0), ao (AO channel count),
// ao<N> (starting output of AO channel N, also its power-on value; default 0, 4 for
// 4..20 mA, where the safe values start too),
// aott<N> (AO type code 30..35, or 00..05 on XV boards, hex; default 30), wire (open-wire mask of the AO
// channels, hex; default 0).
// AI values do not change while the stand-in runs; alarms are computed from them and
// from the limits at each request.
// Linear mapping of each AI channel (our own commands, see Dcon.cs ~AAMCi and ModbusRtu.cs
// 0x46 33/34): an enable flag and four floats inLow, inHigh, outLow, outHigh, disabled and
// zero at start; the module only stores them, its readings are not changed.
// Type code 0E (stand-in only): the DL-30x channels, -9999..9999 in their own units.
// A module whose ID starts with DL and has ai=6 or more is a DL-30x data logger (DL30x.cs).
using System;
using System.Globalization;

namespace DeviceSim
{
    internal class AnalogState
    {
        private readonly Module m;
        /// <summary>AI channels in differential mode (ai=); single-ended has twice as many.</summary>
        public readonly int AiBase;
        public readonly int AoCount;
        private readonly double[] aiValue;
        private readonly byte?[] aiType;     // null: the module's type code
        private readonly double[] tempOffset; // degrees added to each channel's value
        private readonly int[] cjc;
        private readonly int[] alarmMode;    // 0 off, 1 momentary, 2 latch
        private readonly double[] alarmHigh;
        private readonly double[] alarmLow;
        private readonly bool[] latchedHigh;
        private readonly bool[] latchedLow;
        private readonly bool[] linearEnable;
        private readonly float[][] linearMap; // inLow, inHigh, outLow, outHigh

        /// <summary>Channel enable mask, channel 0 = bit 0 (kept for all channels).</summary>
        public uint Enabled;
        /// <summary>Single-ended (true) or differential wiring.</summary>
        public bool Single;
        /// <summary>DSub connector disconnected (read only).</summary>
        public readonly bool DSubOpen;
        /// <summary>Sample config: 0 = 10 Hz (normal), 1 = 1 Hz.</summary>
        public int Sample;
        /// <summary>7016 channel select: 0 CH0, 1 CH1, 2 dual.</summary>
        public int ChannelSelect;
        /// <summary>LED shows 0 = the module's AI, 1 = the host's data (LedText).</summary>
        public int LedMode;
        public string LedText = "";

        private readonly double[] aoOutput;  // current output
        private readonly double[] aoWritten; // last value the host wrote
        private readonly double[] aoPowerOn;
        private readonly double[] aoSafe;
        private readonly byte[] aoType;
        private readonly byte[] aoSlew;
        /// <summary>AO open-wire mask (read only).</summary>
        public readonly uint Wire;
        /// <summary>AO battery backup mask.</summary>
        public uint Battery;
        /// <summary>DL-30x settings; null for other modules.</summary>
        public readonly Dl30xState Dl;

        public AnalogState(Module m, int ai, int ao)
        {
            this.m = m;
            AiBase = ai;
            AoCount = ao;
            int max = 2 * ai;
            aiValue = new double[max];
            aiType = new byte?[max];
            cjc = new int[max];
            tempOffset = new double[max];
            alarmMode = new int[max];
            alarmHigh = new double[max];
            alarmLow = new double[max];
            latchedHigh = new bool[max];
            latchedLow = new bool[max];
            linearEnable = new bool[max];
            linearMap = new float[max][];
            for (int n = 0; n < max; n++)
            {
                linearMap[n] = new float[4];
                aiValue[n] = Number("ai" + n, 0);
                string v = m.Get("tt" + n);
                if (v != null) aiType[n] = (byte)HexKey("tt" + n, 0);
                else if (m.GetInt("chtt", 0) == 1) aiType[n] = m.TypeCode;
                byte tt = AiType(n);
                alarmHigh[n] = Number("ahi" + n, AiFullScale(tt));
                alarmLow[n] = Number("alo" + n, AiLow(tt));
                alarmMode[n] = (int)Number("amode" + n, 0);
                if (alarmMode[n] < 0 || alarmMode[n] > 2)
                    throw new FormatException("line " + m.Line + ": amode" + n + " must be 0, 1 or 2");
            }
            Enabled = HexKey("en", 0xFFFFFFFF);
            Bridge = m.GetInt("bridge", 0);
            Single = m.GetInt("single", 0) == 1;
            DSubOpen = m.GetInt("dsub", 0) == 1;

            aoOutput = new double[ao];
            aoWritten = new double[ao];
            aoPowerOn = new double[ao];
            aoSafe = new double[ao];
            aoType = new byte[ao];
            aoSlew = new byte[ao];
            for (int n = 0; n < ao; n++)
            {
                aoType[n] = (byte)HexKey("aott" + n, 0x30);
                if (AoFullScale(aoType[n]) == 0)
                    throw new FormatException("line " + m.Line + ": aott" + n + " must be 30..35 or 00..05");
                aoOutput[n] = aoWritten[n] = aoPowerOn[n] = Number("ao" + n, Math.Max(0, AoLow(aoType[n])));
                aoSafe[n] = Math.Max(0, AoLow(aoType[n]));
                if (!AoInRange(aoType[n], aoOutput[n]))
                    throw new FormatException("line " + m.Line + ": ao" + n + " is outside the range of its type code");
            }
            Wire = HexKey("wire", 0);
            if (m.Id.StartsWith("DL", StringComparison.OrdinalIgnoreCase) && ai >= 6)
                Dl = new Dl30xState(m, this);
            Evaluate();
        }

        /// <summary>AI channels now: twice ai= when single-ended.</summary>
        public int AiCount { get { return Single ? 2 * AiBase : AiBase; } }

        /// <summary>Hex digits of an AI channel mask: 2 per 8 channels now.</summary>
        public int AiDigits { get { return (AiCount + 7) / 8 * 2; } }
        public int AoDigits { get { return (AoCount + 7) / 8 * 2; } }
        public uint AiMask { get { return Mask(AiCount); } }

        /// <summary>The value channel ch reports: its data-file value plus its temperature offset.</summary>
        public double AiValue(int ch) { return aiValue[ch] + tempOffset[ch]; }

        /// <summary>Channel ch in the display unit: degrees F when Fahrenheit is set (values
        /// are kept in degrees C).</summary>
        public double Shown(int ch) { return Fahrenheit ? AiValue(ch) * 9 / 5 + 32 : AiValue(ch); }

        /// <summary>Display unit of a thermistor module: degrees F instead of C.</summary>
        public bool Fahrenheit;

        /// <summary>Strain gauge bridges: bit 0 CH0, bit 1 CH1, each 0 full and 1 half bridge;
        /// only a module with a bridge= key has the setting.</summary>
        public int Bridge;
        public bool HasBridge { get { return m.Get("bridge") != null; } }

        /// <summary>Coefficients A, B, C (IEEE float bits) of the user type codes 70..77.</summary>
        public readonly uint[,] UserCoefficients = new uint[8, 3];

        public double TempOffset(int ch) { return tempOffset[ch]; }

        /// <summary>Linear mapping of channel ch: enable flag and inLow, inHigh, outLow, outHigh
        /// (only stored).</summary>
        public bool LinearEnabled(int ch) { return linearEnable[ch]; }
        public float[] LinearMap(int ch) { return (float[])linearMap[ch].Clone(); }

        public void SetLinearMap(int ch, bool enable, float[] map)
        {
            linearEnable[ch] = enable;
            Array.Copy(map, linearMap[ch], 4);
        }

        public void SetTempOffset(int ch, double offset)
        {
            tempOffset[ch] = offset;
            Evaluate();
        }

        public byte AiType(int ch) { return aiType[ch] ?? m.TypeCode; }

        public void SetAiType(int ch, byte tt)
        {
            aiType[ch] = tt;
            Evaluate();
        }

        public int Cjc(int ch) { return cjc[ch]; }
        public void SetCjc(int ch, int counts) { cjc[ch] = counts; }

        // ---- Ranges

        // RTD ranges in degrees C (low, high): type codes 20..2F, then 80..85.
        private static readonly double[,] Rtd = {
            { -100, 100 }, { 0, 100 }, { 0, 200 }, { 0, 600 }, { -100, 100 }, { 0, 100 }, { 0, 200 }, { 0, 600 },
            { -80, 100 }, { 0, 100 }, { -200, 600 }, { -20, 150 }, { 0, 200 }, { -20, 150 }, { -200, 200 }, { -200, 200 } };
        private static readonly double[,] Rtd2 = { { -200, 600 }, { -200, 600 }, { -50, 150 }, { -50, 150 }, { -60, 160 }, { -50, 180 } };

        /// <summary>Thermistor ranges in degrees C: type code 60 -30..240, 61..6C and the user
        /// types 70..77 -50..150 (those from 63 on -40..150 but 63).</summary>
        private static double ThermistorEnd(byte tt, int end)
        {
            if (tt == 0x60) return end == 0 ? -30 : 240;
            if (end == 1) return 150;
            if (tt == 0x62) return -20;
            if (tt == 0x64) return -30;
            return tt == 0x61 || tt == 0x63 || tt >= 0x70 ? -50 : -40;
        }

        private static bool IsThermistor(byte tt)
        {
            return (tt >= 0x60 && tt <= 0x6C) || (tt >= 0x70 && tt <= 0x77);
        }

        /// <summary>Row of an RTD type code in Rtd/Rtd2 (Rtd2 rows after 16), or -1.</summary>
        private static int RtdRow(byte tt)
        {
            if (tt >= 0x20 && tt <= 0x2F) return tt - 0x20;
            if (tt >= 0x80 && tt <= 0x85) return 16 + tt - 0x80;
            return -1;
        }

        private static double RtdEnd(byte tt, int end)
        {
            int row = RtdRow(tt);
            return row < 16 ? Rtd[row, end] : Rtd2[row - 16, end];
        }

        /// <summary>Upper end of an AI type code's range in its unit (mV, V, mA or degrees C
        /// for RTD codes); 0 when unknown.</summary>
        public static double AiFullScale(byte tt)
        {
            double[] fs = { 15, 50, 100, 500, 1, 2.5, 20, 20, 10, 5, 1, 500, 150, 20 };
            if (tt < fs.Length) return fs[tt];
            if (RtdRow(tt) >= 0) return RtdEnd(tt, 1);
            if (IsThermistor(tt)) return ThermistorEnd(tt, 1);
            switch (tt)
            {
                case 0x1A: return 20;
                case 0x1B: return 150;
                case 0x1C: return 50;
                case 0x1D: return 2.5;
                case 0x0E: return 9999;   // DL-30x channels (stand-in only)
            }
            return 0;
        }

        /// <summary>Lower end of an AI range: 4 mA for type 07, the RTD range's low end,
        /// otherwise -full scale.</summary>
        public static double AiLow(byte tt)
        {
            if (RtdRow(tt) >= 0) return RtdEnd(tt, 0);
            if (IsThermistor(tt)) return ThermistorEnd(tt, 0);
            return tt == 0x07 ? 4 : -AiFullScale(tt);
        }

        /// <summary>+1 over range, -1 under range, 0 in range (AI type code tt).</summary>
        public static int AiRangeState(byte tt, double v)
        {
            double fs = AiFullScale(tt);
            if (v > fs) return 1;
            if (v < AiLow(tt)) return -1;
            return 0;
        }

        /// <summary>An AO type code as 30..35: XV boards number them 00..05.</summary>
        public static byte AoCode(byte tt)
        {
            return (byte)(tt < 0x30 ? tt + 0x30 : tt);
        }

        /// <summary>Upper end of an AO type code's range (30..35 or 00..05); 0 for other codes.</summary>
        public static double AoFullScale(byte tt)
        {
            switch (AoCode(tt))
            {
                case 0x30: case 0x31: return 20;   // 0..+20 mA, +4..+20 mA
                case 0x32: case 0x33: return 10;   // 0..+10 V, -10..+10 V
                case 0x34: case 0x35: return 5;    // 0..+5 V, -5..+5 V
            }
            return 0;
        }

        /// <summary>Lower end of an AO range: 4 mA for 31, -full scale for 33 and 35, else 0.</summary>
        public static double AoLow(byte tt)
        {
            byte code = AoCode(tt);
            return code == 0x31 ? 4 : code == 0x33 || code == 0x35 ? -AoFullScale(tt) : 0;
        }

        public static bool AoInRange(byte tt, double v)
        {
            double fs = AoFullScale(tt);
            return fs > 0 && v >= AoLow(tt) - 1e-9 && v <= fs + 1e-9;
        }

        /// <summary>Full scale of a type code, AI or AO.</summary>
        public static double FullScale(byte tt)
        {
            return tt >= 0x30 && tt <= 0x35 ? AoFullScale(tt) : AiFullScale(tt);
        }

        /// <summary>Modbus engineering counts per unit: the largest of 1, 10 .. 10000 with
        /// full scale * size &lt;= 32767.</summary>
        public static int EnginSize(byte tt)
        {
            double fs = FullScale(tt);
            int size = 1;
            while (fs > 0 && fs * size * 10 <= 32767 && size < 10000) size *= 10;
            return size;
        }

        // ---- Alarms (need DO: DO k follows the alarm of channel k while that is enabled)

        public int AlarmMode(int ch) { return alarmMode[ch]; }

        public void SetAlarmMode(int ch, int mode)
        {
            if (mode != 2) latchedHigh[ch] = latchedLow[ch] = false;
            alarmMode[ch] = mode;
            Evaluate();
        }

        public double AlarmLimit(int ch, bool high) { return high ? alarmHigh[ch] : alarmLow[ch]; }

        public void SetAlarmLimit(int ch, bool high, double v)
        {
            Evaluate();
            if (high) alarmHigh[ch] = v;
            else alarmLow[ch] = v;
            Evaluate();
        }

        /// <summary>Clears the latched alarm; it latches again at once if the value is still beyond a limit.</summary>
        public void ClearLatch(int ch)
        {
            latchedHigh[ch] = latchedLow[ch] = false;
            Evaluate();
        }

        /// <summary>Latch-mode alarms remember every time their value was beyond a limit.</summary>
        private void Evaluate()
        {
            for (int ch = 0; ch < aiValue.Length; ch++)
            {
                if (alarmMode[ch] != 2) continue;
                if (AiValue(ch) > alarmHigh[ch]) latchedHigh[ch] = true;
                if (AiValue(ch) < alarmLow[ch]) latchedLow[ch] = true;
            }
        }

        /// <summary>High alarm of each channel now (bit = channel).</summary>
        public uint HighAlarms
        {
            get
            {
                uint r = 0;
                for (int ch = 0; ch < AiCount; ch++)
                    if (alarmMode[ch] == 1 ? AiValue(ch) > alarmHigh[ch] : alarmMode[ch] == 2 && latchedHigh[ch])
                        r |= 1u << ch;
                return r;
            }
        }

        public uint LowAlarms
        {
            get
            {
                uint r = 0;
                for (int ch = 0; ch < AiCount; ch++)
                    if (alarmMode[ch] == 1 ? AiValue(ch) < alarmLow[ch] : alarmMode[ch] == 2 && latchedLow[ch])
                        r |= 1u << ch;
                return r;
            }
        }

        /// <summary>DO value with the alarm-driven DOs applied: DO k shows channel k's alarm
        /// while that alarm is enabled; the other DOs keep the written value.</summary>
        public uint DriveDo(uint written)
        {
            uint driven = 0;
            for (int ch = 0; ch < AiCount && ch < 32; ch++)
                if (alarmMode[ch] != 0) driven |= 1u << ch;
            return (written & ~driven) | ((HighAlarms | LowAlarms) & driven);
        }

        // ---- AO (values in the unit of the channel's range)

        public double AoOutput(int ch) { return aoOutput[ch]; }
        public double AoWritten(int ch) { return aoWritten[ch]; }
        public double AoPowerOn(int ch) { return aoPowerOn[ch]; }
        public double AoSafe(int ch) { return aoSafe[ch]; }
        public byte AoType(int ch) { return aoType[ch]; }
        public byte AoSlew(int ch) { return aoSlew[ch]; }

        /// <summary>The host writes an output (value checked by the caller).</summary>
        public void WriteAo(int ch, double v)
        {
            aoOutput[ch] = aoWritten[ch] = v;
        }

        public void SetAoPowerOn(int ch, double v) { aoPowerOn[ch] = v; }
        public void SetAoSafe(int ch, double v) { aoSafe[ch] = v; }
        public void SetAoSlew(int ch, byte slew) { aoSlew[ch] = slew; }

        public void SetAoType(int ch, byte tt) { aoType[ch] = tt; }

        /// <summary>Host watchdog timeout: every AO takes its safe value.</summary>
        public void TakeSafeValues()
        {
            for (int ch = 0; ch < AoCount; ch++)
                aoOutput[ch] = aoSafe[ch];
        }

        // ---- Data file

        private double Number(string key, double def)
        {
            string v = m.Get(key);
            if (v == null) return def;
            double r;
            if (!double.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out r))
                throw new FormatException("line " + m.Line + ": " + key + "=" + v + " is not a number");
            return r;
        }

        private uint HexKey(string key, uint def)
        {
            string v = m.Get(key);
            if (v == null) return def;
            uint r;
            if (!uint.TryParse(v, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out r))
                throw new FormatException("line " + m.Line + ": " + key + "=" + v + " is not a hex number");
            return r;
        }

        public static uint Mask(int bits)
        {
            return bits >= 32 ? 0xFFFFFFFF : (1u << bits) - 1;
        }
    }
}
