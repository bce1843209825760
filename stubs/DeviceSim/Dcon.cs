// Part of the device stand-in for the RS-485 I/O modules: the DCON (ASCII)
// protocol side of a module: checksum handling and the command table.
//
// Request: lead char ($ # % @ ~) + 2 hex address digits + command [+ 2 hex checksum] + CR.
// Reply:   '!', '?' or '>' (I/O data) + text [+ 2 hex checksum] + CR.
// The checksum is the low byte of the sum of all preceding bytes, as 2 uppercase hex digits.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace DeviceSim
{
    /// <summary>Handles one matched command; returns the reply text without checksum and CR,
    /// or null for no reply.</summary>
    internal delegate string DconHandler(Module m, Match args);

    /// <summary>
    /// Commands keyed by lead char and a regex for the text after the address.
    /// A family table can be made with Extend(): its own entries are tried first,
    /// then those of its parent.
    /// </summary>
    internal class DconCommandTable
    {
        private class Entry
        {
            public char Lead;
            public Regex Pattern;
            public DconHandler Handler;
        }

        private readonly List<Entry> entries = new List<Entry>();
        private readonly DconCommandTable parent;

        public DconCommandTable(DconCommandTable parent = null)
        {
            this.parent = parent;
        }

        /// <summary>Adds a command. pattern matches the whole text after the address,
        /// e.g. Add('$', "M", ...) for $AAM; use named groups for arguments.</summary>
        public DconCommandTable Add(char lead, string pattern, DconHandler handler)
        {
            entries.Add(new Entry { Lead = lead, Pattern = new Regex("^(?:" + pattern + ")$"), Handler = handler });
            return this;
        }

        public DconCommandTable Extend()
        {
            return new DconCommandTable(this);
        }

        /// <summary>Finds the handler for a command; false when none matches.</summary>
        public bool TryDispatch(Module m, char lead, string rest, out string reply)
        {
            foreach (var e in entries)
            {
                if (e.Lead != lead) continue;
                Match match = e.Pattern.Match(rest);
                if (!match.Success) continue;
                reply = e.Handler(m, match);
                return true;
            }
            if (parent != null)
                return parent.TryDispatch(m, lead, rest, out reply);
            reply = null;
            return false;
        }
    }

    internal static class Dcon
    {
        public const string LeadChars = "$#%@~";

        /// <summary>Commands every DCON module knows.</summary>
        public static readonly DconCommandTable Common = new DconCommandTable()
            // $AAM: module name
            .Add('$', "M", (m, a) => "!" + m.AddrHex + m.Id)
            // $AAF: firmware version
            .Add('$', "F", (m, a) => "!" + m.AddrHex + m.Firmware)
            // $AA2: configuration TT CC FF
            .Add('$', "2", (m, a) => "!" + m.AddrHex + m.TypeCode.ToString("X2") + m.Config.ToString("X2") + m.Format.ToString("X2"))
            // %AANNTTCCFF: new address, type, baud/framing and format
            .Add('%', "(?<nn>[0-9A-Fa-f]{2})(?<tt>[0-9A-Fa-f]{2})(?<cc>[0-9A-Fa-f]{2})(?<ff>[0-9A-Fa-f]{2})", SetConfig)
            // $AAPN: protocol from now on, 0 = DCON, 1 = Modbus RTU (needs INIT*)
            .Add('$', "P(?<n>[0-9A-Fa-f])", SetProtocol)
            // ~AA0: status (0x04 = host watchdog timed out)
            .Add('~', "0", (m, a) => "!" + m.AddrHex + m.Status.ToString("X2"))
            // ~AA1: clears the status
            .Add('~', "1", (m, a) => { m.Status = 0; return "!" + m.AddrHex; })
            // ~AA2: host watchdog enable flag and timeout (0.1 s)
            .Add('~', "2", (m, a) => "!" + m.AddrHex + (m.WatchdogEnabled ? "1" : "0") + m.WatchdogTimeout.ToString("X2"))
            // ~AA3EVV: sets the host watchdog and restarts its clock
            .Add('~', "3(?<e>[01])(?<vv>[0-9A-Fa-f]{2})", SetWatchdog)
            // ~AARD: response delay in ms (our own choice)
            .Add('~', "RD", (m, a) => "!" + m.AddrHex + m.Delay.ToString("X2"))
            // ~AARDVV: sets the response delay (our own choice)
            .Add('~', "RD(?<vv>[0-9A-Fa-f]{2})", (m, a) => { m.Delay = Hex(a.Groups["vv"].Value); return "!" + m.AddrHex; })
            // ~AARF: radio power (our own choice)
            .Add('~', "RF", (m, a) => "!" + m.AddrHex + m.GetInt("rfpower", 0).ToString("X2"))
            // ~AARFVV: sets the radio power (our own choice)
            .Add('~', "RF(?<vv>[0-9A-Fa-f]{2})", (m, a) =>
            {
                m.State["rfpower"] = Hex(a.Groups["vv"].Value).ToString(CultureInfo.InvariantCulture);
                return "!" + m.AddrHex;
            })
            // $AAS: 16 DIP switch bits (4 hex digits) + rotary switch << 4 (2 hex digits); lighting,
            // sensor and PIR modules give the rotary value as it is (our own choice)
            .Add('$', "S", (m, a) => "!" + m.AddrHex + (Hex(m.Get("dip", "0")) & 0xFFFF).ToString("X4")
                + (IsLighting(m) ? m.GetInt("rotary", 0) & 0xFF : (m.GetInt("rotary", 0) & 0x0F) << 4).ToString("X2"));

        /// <summary>Lighting controllers (LC), sensor controllers (SC) and PIR sensors.</summary>
        private static bool IsLighting(Module m)
        {
            return m.Id.StartsWith("LC") || m.Id.StartsWith("SC") || m.Id.StartsWith("PIR");
        }

        /// <summary>Commands of digital I/O modules (di= or do= in the data file).</summary>
        public static readonly DconCommandTable DioTable = Common.Extend()
            // @AA: DO and DI values
            .Add('@', "", (m, a) => ">" + HexDigits(m.Dio.DoValue, m.Dio.DoDigits) + HexDigits(m.Dio.DiValue, m.Dio.DiDigits))
            // @AA(data): sets the DO outputs
            .Add('@', "(?<d>[0-9A-Fa-f]+)", SetOutputs)
            // $AAL0: latched-low DI
            .Add('$', "L0", (m, a) => "!" + HexDigits(m.Dio.LatchedLow, m.Dio.DiDigits) + "00")
            // $AAL1: latched-high DI
            .Add('$', "L1", (m, a) => "!" + HexDigits(m.Dio.LatchedHigh, m.Dio.DiDigits) + "00")
            // $AAC: clears both latches
            .Add('$', "C", (m, a) => { m.Dio.ClearLatches(); return "!" + m.AddrHex; })
            // $AACN: clears counter N
            .Add('$', "C(?<n>[0-9A-Fa-f])", ClearCounter)
            // #AAN: counter N, 5 decimal digits (10 with 32-bit counters)
            .Add('#', "(?<n>[0-9A-Fa-f])", ReadCounter)
            // ~AAD: DI reverse flag (our own choice)
            .Add('~', "D", (m, a) => "!" + m.AddrHex + (m.Dio.Reverse ? "1" : "0"))
            // ~AADV: sets the DI reverse flag (our own choice)
            .Add('~', "D(?<v>[01])", (m, a) => { m.Dio.Reverse = a.Groups["v"].Value == "1"; return "!" + m.AddrHex; })
            // ~AAC: 32-bit counters flag (our own choice)
            .Add('~', "C", (m, a) => "!" + m.AddrHex + (m.Dio.Counter32 ? "1" : "0"))
            // ~AACV: sets the 32-bit counters flag (our own choice)
            .Add('~', "C(?<v>[01])", (m, a) => { m.Dio.Counter32 = a.Groups["v"].Value == "1"; return "!" + m.AddrHex; });

        // Argument patterns of the analog commands: channel "Ci" (C + 1-2 hex digits) and
        // data: sign + decimal number (engineering or percent) or 4 hex digits.
        private const string Ch = "C(?<ch>[0-9A-Fa-f]{1,2})";
        private const string OptCh = "(?:" + Ch + ")?";
        private const string Data = "(?<d>[+-][0-9]+(?:\\.[0-9]+)?|[0-9A-Fa-f]{4})";
        private const string Eng = "(?<d>[+-][0-9]+(?:\\.[0-9]+)?)";

        /// <summary>Commands of analog modules (ai= or ao=).</summary>
        public static readonly DconCommandTable AnalogTable = AddAnalog(Common.Extend());

        /// <summary>Commands of analog modules with DI/DO: the analog ones are tried first
        /// (so #AAN reads AI and @AACA clears alarms), then the DIO ones ($AAL0, @AA ...).</summary>
        public static readonly DconCommandTable AnalogDioTable = AddAnalog(DioTable.Extend());

        private static DconCommandTable AddAnalog(DconCommandTable t)
        {
            return t
            // #AA: AI channel 0 (channel 1 when a 7016 selects it)
            .Add('#', "", IfAi((m, a) => ReadAi(m, m.Analog.ChannelSelect == 1 && m.Analog.AiCount > 1 ? 1 : 0)))
            // #AACi(data): writes AO channel i -> ">"
            .Add('#', Ch + Data, IfAo(WriteAo))
            // #AAN: AI channel N (1-2 hex digits)
            .Add('#', "(?<n>[0-9A-Fa-f]{1,2})", IfAi((m, a) => ReadAi(m, Hex(a.Groups["n"].Value))))
            // $AA8Ci: type code of channel i -> !AACiRrr (AI channel; AO channel on a module without AI)
            .Add('$', "8" + Ch, GetChannelType)
            // $AA7CiRrr: sets it (an AO channel for codes 30..35)
            .Add('$', "7" + Ch + "R(?<rr>[0-9A-Fa-f]{2})", SetChannelType)
            // $AA6: AI channel enable mask, 2 hex digits per 8 channels
            .Add('$', "6", IfAi((m, a) => "!" + m.AddrHex + HexDigits(m.Analog.Enabled & m.Analog.AiMask, m.Analog.AiDigits)))
            // $AA5(mask): sets it (same width)
            .Add('$', "5(?<mask>[0-9A-Fa-f]+)", IfAi(SetEnabled))
            // ~AAZ: 1 single-ended, 0 differential
            .Add('~', "Z", IfAi((m, a) => "!" + m.AddrHex + (m.Analog.Single ? "1" : "0")))
            // ~AAZV: sets it (doubles or halves the channel count)
            .Add('~', "Z(?<v>[01])", IfAi((m, a) => { m.Analog.Single = a.Groups["v"].Value == "1"; return "!" + m.AddrHex; }))
            // ~AAB: DSub connector, 1 = disconnected
            .Add('~', "B", IfAi((m, a) => "!" + m.AddrHex + (m.Analog.DSubOpen ? "1" : "0")))
            // ~AAS: sample config, 0 = 10 Hz (normal), 1 = 1 Hz
            .Add('~', "S", IfAi((m, a) => "!" + m.AddrHex + m.Analog.Sample))
            // ~AASV: sets it
            .Add('~', "S(?<v>[01])", IfAi((m, a) => { m.Analog.Sample = Hex(a.Groups["v"].Value); return "!" + m.AddrHex; }))
            // ~AAH: strain gauge bridges -> !AAV (bit 0 CH0, bit 1 CH1: 0 full, 1 half); ~AAHV: sets it
            .Add('~', "H", IfAi((m, a) => m.Analog.HasBridge ? "!" + m.AddrHex + m.Analog.Bridge : "?" + m.AddrHex))
            .Add('~', "H(?<v>[0-3])", IfAi((m, a) =>
            {
                if (!m.Analog.HasBridge) return "?" + m.AddrHex;
                m.Analog.Bridge = Hex(a.Groups["v"].Value);
                return "!" + m.AddrHex;
            }))
            // ~AAU: display unit -> !AAV (0 degrees C, 1 degrees F); ~AAUV: sets it
            .Add('~', "U", IfAi((m, a) => "!" + m.AddrHex + (m.Analog.Fahrenheit ? "1" : "0")))
            .Add('~', "U(?<v>[01])", IfAi((m, a) => { m.Analog.Fahrenheit = a.Groups["v"].Value == "1"; return "!" + m.AddrHex; }))
            // ~AAYtt: coefficients A, B, C of user type code tt (70..77) -> !AA + 3 x 8 hex digits;
            // ~AAYtt + A + B + C: sets them
            .Add('~', "Y7(?<n>[0-7])", IfAi((m, a) => "!" + m.AddrHex + UserCoefficients(m, Hex(a.Groups["n"].Value))))
            .Add('~', "Y7(?<n>[0-7])(?<c>[0-9A-Fa-f]{24})", IfAi((m, a) =>
            {
                int n = Hex(a.Groups["n"].Value);
                for (int i = 0; i < 3; i++)
                    m.Analog.UserCoefficients[n, i] = uint.Parse(a.Groups["c"].Value.Substring(8 * i, 8), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                return "!" + m.AddrHex;
            }))
            // ~AAOCi: temperature offset of channel i -> !AA(+|-)dd.dd; ~AAOCi(+|-)dd.dd: sets it
            .Add('~', "O" + Ch, IfAi((m, a) => AiChannel(m, a, ch => "!" + m.AddrHex + Signed(m.Analog.TempOffset(ch), 2, 2))))
            .Add('~', "O" + Ch + "(?<d>[+-][0-9]{2}\\.[0-9]{2})", IfAi((m, a) => AiChannel(m, a, ch =>
            {
                m.Analog.SetTempOffset(ch, double.Parse(a.Groups["d"].Value, NumberStyles.Float, CultureInfo.InvariantCulture));
                return "!" + m.AddrHex;
            })))
            // ~AAMCi: linear mapping of channel i -> !AA + E (0/1) + inLow, inHigh, outLow, outHigh
            // (IEEE floats, 8 hex digits each; our own command); ~AAMCi + E + the four floats: sets it
            .Add('~', "M" + Ch, IfAi((m, a) => AiChannel(m, a, ch => "!" + m.AddrHex + LinearMapText(m, ch))))
            .Add('~', "M" + Ch + "(?<e>[01])(?<f>[0-9A-Fa-f]{32})", IfAi((m, a) => AiChannel(m, a, ch =>
            {
                float[] map = new float[4];
                for (int i = 0; i < 4; i++)
                    map[i] = BitConverter.ToSingle(BitConverter.GetBytes(uint.Parse(a.Groups["f"].Value.Substring(8 * i, 8),
                        NumberStyles.HexNumber, CultureInfo.InvariantCulture)), 0);
                m.Analog.SetLinearMap(ch, a.Groups["e"].Value == "1", map);
                return "!" + m.AddrHex;
            })))
            // $AA9Ci: CJC offset of channel i in counts -> !AA(+|-)NNNN
            .Add('$', "9" + Ch, IfAi((m, a) => AiChannel(m, a, ch =>
                "!" + m.AddrHex + (m.Analog.Cjc(ch) < 0 ? "-" : "+") + Math.Abs(m.Analog.Cjc(ch)).ToString("D4"))))
            // $AA9Ci(+|-)NNNN: sets it
            .Add('$', "9" + Ch + "(?<d>[+-][0-9]{4})", IfAi((m, a) => AiChannel(m, a, ch =>
            {
                m.Analog.SetCjc(ch, int.Parse(a.Groups["d"].Value, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture));
                return "!" + m.AddrHex;
            })))
            // ~AAX: 7016 channel select, 0 CH0, 1 CH1, 2 dual
            .Add('~', "X", IfAi((m, a) => "!" + m.AddrHex + m.Analog.ChannelSelect))
            // ~AAXN: sets it
            .Add('~', "X(?<n>[012])", IfAi((m, a) => { m.Analog.ChannelSelect = Hex(a.Groups["n"].Value); return "!" + m.AddrHex; }))

            // Power-on and safe DO of modules with AI and DO (state keys pon and safe, hex; our own
            // choice): ~AAJ -> !AA + PP + SS; ~AAJPPSS: sets them
            .Add('~', "J", IfAlarm((m, a) => "!" + m.AddrHex + (Hex(m.Get("pon", "0")) & 0xFF).ToString("X2")
                + (Hex(m.Get("safe", "0")) & 0xFF).ToString("X2")))
            .Add('~', "J(?<p>[0-9A-Fa-f]{2})(?<s>[0-9A-Fa-f]{2})", IfAlarm((m, a) =>
            {
                m.State["pon"] = (Hex(a.Groups["p"].Value) & m.Dio.DoMask).ToString("X2");
                m.State["safe"] = (Hex(a.Groups["s"].Value) & m.Dio.DoMask).ToString("X2");
                return "!" + m.AddrHex;
            }))
            // DL-30x data loggers (DL30x.cs; our own choice): ~AAN -> !AAVV buzzer seconds
            // (00..FB); ~AAQ -> !AAV auto baseline; ~AAL -> !AAVV backlight; ~AAG / ~AAF ->
            // !AA(+|-)dd.dd humidity / temperature offset; ~AAA -> !AAYYMMDDhhmmss clock; each
            // letter + value sets it
            .Add('~', "N", IfDl((m, a) => "!" + m.AddrHex + m.Analog.Dl.Buzzer.ToString("X2")))
            .Add('~', "N(?<vv>[0-9A-Fa-f]{2})", IfDl((m, a) =>
            {
                int v = Hex(a.Groups["vv"].Value);
                if (v > 251) return "?" + m.AddrHex;
                m.Analog.Dl.Buzzer = v;
                return "!" + m.AddrHex;
            }))
            .Add('~', "Q", IfDl((m, a) => "!" + m.AddrHex + m.Analog.Dl.AutoBaseline))
            .Add('~', "Q(?<v>[01])", IfDl((m, a) => { m.Analog.Dl.AutoBaseline = Hex(a.Groups["v"].Value); return "!" + m.AddrHex; }))
            .Add('~', "L", IfDl((m, a) => "!" + m.AddrHex + m.Analog.Dl.BackLight.ToString("X2")))
            .Add('~', "L(?<vv>[0-9A-Fa-f]{2})", IfDl((m, a) => { m.Analog.Dl.BackLight = Hex(a.Groups["vv"].Value); return "!" + m.AddrHex; }))
            .Add('~', "G", IfDl((m, a) => "!" + m.AddrHex + Signed(m.Analog.Dl.HumidityOffset, 2, 2)))
            .Add('~', "G(?<d>[+-][0-9]{2}\\.[0-9]{2})", IfDl((m, a) => { m.Analog.Dl.SetHumidityOffset(Number(a.Groups["d"].Value)); return "!" + m.AddrHex; }))
            .Add('~', "F", IfDl((m, a) => "!" + m.AddrHex + Signed(m.Analog.Dl.TemperatureOffset, 2, 2)))
            .Add('~', "F(?<d>[+-][0-9]{2}\\.[0-9]{2})", IfDl((m, a) => { m.Analog.Dl.SetTemperatureOffset(Number(a.Groups["d"].Value)); return "!" + m.AddrHex; }))
            .Add('~', "A", IfDl((m, a) =>
            {
                var text = new StringBuilder("!" + m.AddrHex);
                foreach (int v in m.Analog.Dl.ClockFields())
                    text.Append(v.ToString("D2", CultureInfo.InvariantCulture));
                return text.ToString();
            }))
            .Add('~', "A(?<t>[0-9]{12})", IfDl((m, a) =>
            {
                int[] v = new int[6];
                for (int i = 0; i < 6; i++)
                    v[i] = int.Parse(a.Groups["t"].Value.Substring(2 * i, 2), CultureInfo.InvariantCulture);
                return m.Analog.Dl.SetClock(v) ? "!" + m.AddrHex : "?" + m.AddrHex;
            }))

            // Alarms (modules with AI and DO); without Ci: every channel (reads: channel 0).
            // @AACiEAT: enables the alarm, T = M momentary, L latch
            .Add('@', OptCh + "EA(?<t>[ML])", IfAlarm((m, a) => EachAiChannel(m, a, ch =>
                m.Analog.SetAlarmMode(ch, a.Groups["t"].Value == "L" ? 2 : 1))))
            // @AACiDA: disables it
            .Add('@', OptCh + "DA", IfAlarm((m, a) => EachAiChannel(m, a, ch => m.Analog.SetAlarmMode(ch, 0))))
            // @AACiRM: alarm mode -> !AAm (0 off, 1 momentary, 2 latch)
            .Add('@', OptCh + "RM", IfAlarm((m, a) => AiChannel(m, a, ch => "!" + m.AddrHex + m.Analog.AlarmMode(ch))))
            // @AACiHI(data) / @AACiLO(data): high / low limit, engineering data
            .Add('@', OptCh + "(?<hl>HI|LO)" + Eng, IfAlarm(SetLimit))
            // @AACiRH / @AACiRL: reads it -> !AA(data)
            .Add('@', OptCh + "R(?<hl>[HL])", IfAlarm(ReadLimit))
            // @AACiCA: clears the latched alarm
            .Add('@', OptCh + "CA", IfAlarm((m, a) => EachAiChannel(m, a, ch => m.Analog.ClearLatch(ch))))
            // @AAAS: high-alarm mask + low-alarm mask, 2 hex digits per 8 channels each
            .Add('@', "AS", IfAlarm((m, a) => "!" + m.AddrHex + HexDigits(m.Analog.HighAlarms, m.Analog.AiDigits)
                + HexDigits(m.Analog.LowAlarms, m.Analog.AiDigits)))
            // @AADI: alarm mode of channel 0 + DO bits (2 hex) + DI bits (2 hex)
            .Add('@', "DI", IfAlarm((m, a) => "!" + m.AddrHex + m.Analog.AlarmMode(0)
                + (m.Dio.DoValue & 0xFF).ToString("X2") + (m.Dio.DiValue & 0xFF).ToString("X2")))
            // @AADO(OO): sets the DO bits; DOs driven by an alarm keep the alarm's state
            .Add('@', "DO(?<oo>[0-9A-Fa-f]{2})", IfAlarm((m, a) =>
            {
                m.Dio.DoValue = (uint)Hex(a.Groups["oo"].Value) & m.Dio.DoMask;
                return "!" + m.AddrHex;
            }))

            // DI counters of modules with AI: @AARE(n) -> !AA + 5 decimal digits; @AACE(n) clears it
            .Add('@', "RE(?<n>[0-9A-Fa-f])", IfAiDi((m, a) => DiCounter(m, a, n =>
                "!" + m.AddrHex + m.Dio.Counter(n).ToString("D5", CultureInfo.InvariantCulture))))
            .Add('@', "CE(?<n>[0-9A-Fa-f])", IfAiDi((m, a) => DiCounter(m, a, n => { m.Dio.ClearCounter(n); return "!" + m.AddrHex; })))

            // LED (D models): @AALC -> !AAV (0 the module's AI, 1 the host's data)
            .Add('@', "LC", IfLed((m, a) => "!" + m.AddrHex + m.Analog.LedMode))
            // @AALCV: sets it
            .Add('@', "LC(?<v>[01])", IfLed((m, a) => { m.Analog.LedMode = Hex(a.Groups["v"].Value); return "!" + m.AddrHex; }))
            // @AALD(text): text shown while V = 1 (up to 5 digits/signs, points not counted)
            .Add('@', "LD(?<t>[0-9+.-]+)", IfLed((m, a) =>
            {
                string text = a.Groups["t"].Value;
                if (!LedTextOk(text)) return "?" + m.AddrHex;
                m.Analog.LedText = text;
                return "!" + m.AddrHex;
            }))

            // AO: $AA6Ci current output, $AAGCi last value the host wrote -> !AA(data)
            .Add('$', "6" + Ch, IfAo((m, a) => AoChannel(m, a, ch => "!" + m.AddrHex + AoText(m, ch, m.Analog.AoOutput(ch)))))
            .Add('$', "GC(?<ch>[0-9A-Fa-f]{1,2})", IfAo((m, a) => AoChannel(m, a, ch => "!" + m.AddrHex + AoText(m, ch, m.Analog.AoWritten(ch)))))
            // ~AA4Ci / ~AA4Ci(data): power-on value; ~AA5Ci / ~AA5Ci(data): safe value
            .Add('~', "4" + Ch, IfAo((m, a) => AoChannel(m, a, ch => "!" + m.AddrHex + AoText(m, ch, m.Analog.AoPowerOn(ch)))))
            .Add('~', "4" + Ch + Data, IfAo((m, a) => AoValue(m, a, (ch, v) => m.Analog.SetAoPowerOn(ch, v), "!" + m.AddrHex)))
            .Add('~', "5" + Ch, IfAo((m, a) => AoChannel(m, a, ch => "!" + m.AddrHex + AoText(m, ch, m.Analog.AoSafe(ch)))))
            .Add('~', "5" + Ch + Data, IfAo((m, a) => AoValue(m, a, (ch, v) => m.Analog.SetAoSafe(ch, v), "!" + m.AddrHex)))
            // ~AATCi: slew-rate code -> !AASs (Ss = 2 hex digits, 00..0F); ~AATCiSs: sets it
            .Add('~', "T" + Ch, IfAo((m, a) => AoChannel(m, a, ch => "!" + m.AddrHex + m.Analog.AoSlew(ch).ToString("X2"))))
            .Add('~', "T" + Ch + "(?<s>[0-9A-Fa-f]{2})", IfAo((m, a) => AoChannel(m, a, ch =>
            {
                int slew = Hex(a.Groups["s"].Value);
                if (slew > 15) return "?" + m.AddrHex;
                m.Analog.SetAoSlew(ch, (byte)slew);
                return "!" + m.AddrHex;
            })))
            // ~AAW: AO open-wire mask, 2 hex digits per 8 AO channels
            .Add('~', "W", IfAo((m, a) => "!" + m.AddrHex + HexDigits(m.Analog.Wire & AnalogState.Mask(m.Analog.AoCount), m.Analog.AoDigits)))
            // ~AAK: battery backup mask of the AO (2 hex digits); ~AAKMM: sets it
            .Add('~', "K", IfAo((m, a) => "!" + m.AddrHex + HexDigits(m.Analog.Battery, 2)))
            .Add('~', "K(?<vv>[0-9A-Fa-f]{2})", IfAo((m, a) => { m.Analog.Battery = (uint)Hex(a.Groups["vv"].Value) & AnalogState.Mask(m.Analog.AoCount); return "!" + m.AddrHex; }));
        }

        // ---- Analog handlers

        private static bool HasAi(Module m) { return m.Analog != null && m.Analog.AiBase > 0; }
        private static bool HasAo(Module m) { return m.Analog != null && m.Analog.AoCount > 0; }

        /// <summary>The handler when the module has AI channels, else a refusal.</summary>
        private static DconHandler IfAi(DconHandler h)
        {
            return (m, a) => HasAi(m) ? h(m, a) : "?" + m.AddrHex;
        }

        private static DconHandler IfAo(DconHandler h)
        {
            return (m, a) => HasAo(m) ? h(m, a) : "?" + m.AddrHex;
        }

        /// <summary>Alarms, @AADI and @AADO: modules with AI and DO.</summary>
        private static DconHandler IfAlarm(DconHandler h)
        {
            return (m, a) => HasAi(m) && m.Dio != null && m.Dio.DoCount > 0 ? h(m, a) : "?" + m.AddrHex;
        }

        /// <summary>DL-30x commands: data loggers (DL30x.cs).</summary>
        private static DconHandler IfDl(DconHandler h)
        {
            return (m, a) => m.Analog != null && m.Analog.Dl != null ? h(m, a) : "?" + m.AddrHex;
        }

        private static double Number(string d)
        {
            return double.Parse(d, NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        private static DconHandler IfAiDi(DconHandler h)
        {
            return (m, a) => HasAi(m) && m.Dio != null && m.Dio.DiCount > 0 ? h(m, a) : "?" + m.AddrHex;
        }

        /// <summary>LED commands: modules with AI whose ID ends with D (e.g. 7012D).</summary>
        private static DconHandler IfLed(DconHandler h)
        {
            return (m, a) => IsLedModel(m) ? h(m, a) : "?" + m.AddrHex;
        }

        public static bool IsLedModel(Module m)
        {
            return HasAi(m) && m.Id.EndsWith("D", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>Up to 5 digits or signs; decimal points do not take a place.</summary>
        public static bool LedTextOk(string text)
        {
            int places = 0;
            foreach (char c in text)
            {
                if (c == '.') continue;
                if (!char.IsDigit(c) && c != '+' && c != '-') return false;
                places++;
            }
            return places >= 1 && places <= 5;
        }

        /// <summary>Calls f with the AI channel of group ch (below the channel count now), else refuses.</summary>
        private static string AiChannel(Module m, Match a, Func<int, string> f)
        {
            int ch = a.Groups["ch"].Success ? Hex(a.Groups["ch"].Value) : 0;
            return ch < m.Analog.AiCount ? f(ch) : "?" + m.AddrHex;
        }

        /// <summary>Applies f to the AI channel of group ch, or to every channel without it.</summary>
        private static string EachAiChannel(Module m, Match a, Action<int> f)
        {
            if (!a.Groups["ch"].Success)
            {
                for (int ch = 0; ch < m.Analog.AiCount; ch++) f(ch);
                return "!" + m.AddrHex;
            }
            return AiChannel(m, a, ch => { f(ch); return "!" + m.AddrHex; });
        }

        private static string AoChannel(Module m, Match a, Func<int, string> f)
        {
            int ch = Hex(a.Groups["ch"].Value);
            return ch < m.Analog.AoCount ? f(ch) : "?" + m.AddrHex;
        }

        private static string DiCounter(Module m, Match a, Func<int, string> f)
        {
            int n = Hex(a.Groups["n"].Value);
            return n < m.Dio.DiCount ? f(n) : "?" + m.AddrHex;
        }

        /// <summary>DCON data format: FF bits 0-1 (0 engineering, 1 percent of FS, 2 hex).</summary>
        private static int DataFormat(Module m)
        {
            return m.Format & 0x03;
        }

        private static string UserCoefficients(Module m, int n)
        {
            return m.Analog.UserCoefficients[n, 0].ToString("X8") + m.Analog.UserCoefficients[n, 1].ToString("X8") + m.Analog.UserCoefficients[n, 2].ToString("X8");
        }

        /// <summary>Linear mapping of AI channel ch: E + the four floats as 8 hex digits each.</summary>
        private static string LinearMapText(Module m, int ch)
        {
            var text = new StringBuilder(m.Analog.LinearEnabled(ch) ? "1" : "0");
            foreach (float v in m.Analog.LinearMap(ch))
                text.Append(BitConverter.ToUInt32(BitConverter.GetBytes(v), 0).ToString("X8"));
            return text.ToString();
        }

        /// <summary>Value of AI channel ch as ">" + data; refused when its type code has no range.</summary>
        private static string ReadAi(Module m, int ch)
        {
            if (ch >= m.Analog.AiCount) return "?" + m.AddrHex;
            byte tt = m.Analog.AiType(ch);
            double fs = AnalogState.AiFullScale(tt);
            if (fs == 0) return "?" + m.AddrHex;
            int range = AnalogState.AiRangeState(tt, m.Analog.AiValue(ch));
            if (range != 0)
            {
                if (DataFormat(m) == 2) return ">" + (range > 0 ? "7FFF" : "8000");
                return ">" + (range > 0 ? "+9999.9" : "-9999.9");
            }
            return ">" + DataText(m.Analog.Shown(ch), fs, DataFormat(m));
        }

        /// <summary>A value as DCON data: 0 engineering ("+05.123", or "+123.45" when full
        /// scale >= 100), 1 percent of full scale ("+051.23"), 2 hex (16-bit two's complement
        /// of value / full scale * 32767).</summary>
        public static string DataText(double v, double fs, int format)
        {
            switch (format)
            {
                case 1: return Signed(v / fs * 100, 3, 2);
                case 2: return ((ushort)AnalogCount(v / fs * 32767)).ToString("X4");
                default: return fs >= 100 ? Signed(v, 3, 2) : Signed(v, 2, 3);
            }
        }

        /// <summary>Reads DCON data in the given format; false when it is not of that format.</summary>
        public static bool ParseData(string d, double fs, int format, out double v)
        {
            v = 0;
            bool hex = d[0] != '+' && d[0] != '-';
            if (hex != (format == 2)) return false;
            if (hex)
            {
                v = (short)Hex(d) / 32767.0 * fs;
                return true;
            }
            v = double.Parse(d, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture);
            if (format == 1) v = v * fs / 100;
            return true;
        }

        /// <summary>Rounded (half away from zero) to a signed 16-bit count.</summary>
        public static short AnalogCount(double x)
        {
            return (short)Math.Max(-32768, Math.Min(32767, Math.Round(x, MidpointRounding.AwayFromZero)));
        }

        private static string Signed(double v, int intDigits, int decimals)
        {
            double r = Math.Round(v, decimals, MidpointRounding.AwayFromZero);
            return (r < 0 ? "-" : "+") + Math.Abs(r).ToString(new string('0', intDigits) + "." + new string('0', decimals), CultureInfo.InvariantCulture);
        }

        private static string GetChannelType(Module m, Match a)
        {
            if (HasAi(m)) return AiChannel(m, a, ch => "!" + m.AddrHex + "C" + ch.ToString("X") + "R" + m.Analog.AiType(ch).ToString("X2"));
            if (HasAo(m)) return AoChannel(m, a, ch => "!" + m.AddrHex + "C" + ch.ToString("X") + "R" + m.Analog.AoType(ch).ToString("X2"));
            return "?" + m.AddrHex;
        }

        /// <summary>AO codes 30..35 set an AO channel; other codes with a range set an AI channel.</summary>
        private static string SetChannelType(Module m, Match a)
        {
            byte tt = (byte)Hex(a.Groups["rr"].Value);
            if (tt >= 0x30 && AnalogState.AoFullScale(tt) > 0)
                return HasAo(m) ? AoChannel(m, a, ch => { m.Analog.SetAoType(ch, tt); return "!" + m.AddrHex; }) : "?" + m.AddrHex;
            if (!HasAi(m) || AnalogState.AiFullScale(tt) == 0) return "?" + m.AddrHex;
            return AiChannel(m, a, ch => { m.Analog.SetAiType(ch, tt); return "!" + m.AddrHex; });
        }

        /// <summary>The mask must be exactly as wide as $AA6 shows it; hidden channels keep their bits.</summary>
        private static string SetEnabled(Module m, Match a)
        {
            string mask = a.Groups["mask"].Value;
            if (mask.Length != m.Analog.AiDigits) return "?" + m.AddrHex;
            uint shown = m.Analog.AiMask;
            m.Analog.Enabled = m.Analog.Enabled & ~shown | (uint)Convert.ToInt64(mask, 16) & shown;
            return "!" + m.AddrHex;
        }

        private static string SetLimit(Module m, Match a)
        {
            double v = double.Parse(a.Groups["d"].Value, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture);
            bool high = a.Groups["hl"].Value == "HI";
            return EachAiChannel(m, a, ch => m.Analog.SetAlarmLimit(ch, high, v));
        }

        /// <summary>A limit as engineering data; refused when the channel's type code has no range.</summary>
        private static string ReadLimit(Module m, Match a)
        {
            return AiChannel(m, a, ch =>
            {
                double fs = AnalogState.AiFullScale(m.Analog.AiType(ch));
                if (fs == 0) return "?" + m.AddrHex;
                return "!" + m.AddrHex + DataText(m.Analog.AlarmLimit(ch, a.Groups["hl"].Value == "H"), fs, 0);
            });
        }

        private static string AoText(Module m, int ch, double v)
        {
            return DataText(v, AnalogState.AoFullScale(m.Analog.AoType(ch)), DataFormat(m));
        }

        /// <summary>Reads the data of an AO command in the data format and applies it when in the
        /// channel's range; refused otherwise.</summary>
        private static string AoValue(Module m, Match a, Action<int, double> apply, string ok)
        {
            return AoChannel(m, a, ch =>
            {
                byte tt = m.Analog.AoType(ch);
                double v;
                if (!ParseData(a.Groups["d"].Value, AnalogState.AoFullScale(tt), DataFormat(m), out v)
                    || !AnalogState.AoInRange(tt, v))
                    return "?" + m.AddrHex;
                apply(ch, v);
                return ok;
            });
        }

        private static string WriteAo(Module m, Match a)
        {
            return AoValue(m, a, (ch, v) => m.Analog.WriteAo(ch, v), ">");
        }

        /// <summary>Commands of encoder modules (cf= in the data file), our own choice.</summary>
        public static readonly DconCommandTable EncoderTable = Common.Extend()
            // #AAN: count of channel N -> >(8 hex digits); #AASN: the count latched by ~AAV
            .Add('#', "(?<n>[0-2])", (m, a) => Encoder(m, a, n => ">" + m.Encoder.Value(n).ToString("X8")))
            .Add('#', "S(?<n>[0-2])", (m, a) => Encoder(m, a, n => ">" + m.Encoder.Latched[n].ToString("X8")))
            .Add('~', "V", (m, a) => { m.Encoder.Latch(); return "!" + m.AddrHex; })
            // $AACN: resets the count of channel N to 0
            .Add('$', "C(?<n>[0-2])", (m, a) => Encoder(m, a, n => { m.Encoder.Reset(n); return "!" + m.AddrHex; }))
            // ~AAEN: mode of channel N -> !AA(2 hex digits); ~AAENMM: sets it
            .Add('~', "E(?<n>[0-2])", (m, a) => Encoder(m, a, n => "!" + m.AddrHex + m.Encoder.Mode[n].ToString("X2")))
            .Add('~', "E(?<n>[0-2])(?<v>[0-9A-Fa-f]{2})", (m, a) => Encoder(m, a, n =>
            {
                m.Encoder.SetMode(n, (byte)Hex(a.Groups["v"].Value));
                return "!" + m.AddrHex;
            }))
            // ~AAI: Z index flags -> !AA(hex digit), cleared by the read
            .Add('~', "I", (m, a) => "!" + m.AddrHex + m.Encoder.TakeIndexFlags().ToString("X"))
            // ~AAPN: preset of channel N -> !AA(8 hex digits); ~AAPN(8 hex digits): sets it and the count
            .Add('~', "P(?<n>[0-2])", (m, a) => Encoder(m, a, n => "!" + m.AddrHex + m.Encoder.Preset[n].ToString("X8")))
            .Add('~', "P(?<n>[0-2])(?<v>[0-9A-Fa-f]{8})", (m, a) => Encoder(m, a, n =>
            {
                m.Encoder.SetPreset(n, uint.Parse(a.Groups["v"].Value, NumberStyles.HexNumber, CultureInfo.InvariantCulture));
                return "!" + m.AddrHex;
            }));

        /// <summary>Commands of a PIR sensor (ID starting with PIR): an analog module with DI and
        /// DO and the PIR settings ~AAPn -> !AA(2 hex digits) / ~AAPnVV, n = S sensitivity 0..9,
        /// L luminance 0..4, D relay on-time 0..15, B buzzer 0..1 (state keys pirS ...).</summary>
        public static readonly DconCommandTable PirTable = AnalogDioTable.Extend()
            .Add('~', "P(?<n>[SLDB])", (m, a) => "!" + m.AddrHex + m.GetInt("pir" + a.Groups["n"].Value, 0).ToString("X2"))
            .Add('~', "P(?<n>[SLDB])(?<v>[0-9A-Fa-f]{2})", (m, a) =>
            {
                int v = Hex(a.Groups["v"].Value);
                if (v > new[] { 9, 4, 15, 1 }["SLDB".IndexOf(a.Groups["n"].Value)])
                    return "?" + m.AddrHex;
                m.State["pir" + a.Groups["n"].Value] = v.ToString(CultureInfo.InvariantCulture);
                return "!" + m.AddrHex;
            });

        /// <summary>Commands of a DALI master module (gears= in the data file).</summary>
        public static readonly DconCommandTable DaliTable = Common.Extend()
            // ~AALS: starts a bus search; ~AALT: search status, 1 searching, 0 done
            .Add('~', "LS", (m, a) => { m.Dali.StartSearch(); return "!" + m.AddrHex; })
            .Add('~', "LT", (m, a) => "!" + m.AddrHex + m.Dali.SearchStatus())
            // ~AALM: short addresses on the bus, 16 hex digits, bit A for address A
            .Add('~', "LM", (m, a) => "!" + m.AddrHex + m.Dali.Map().ToString("X16"))
            // ~AALAMM: allocates short addresses; ~AALB: status digit + count (2 hex digits)
            .Add('~', "LA(?<v>[0-9A-Fa-f]{2})", (m, a) => { m.Dali.Allocate(Hex(a.Groups["v"].Value)); return "!" + m.AddrHex; })
            .Add('~', "LB", (m, a) => "!" + m.AddrHex + m.Dali.AllocateStatus())
            // ~AALCOONN: moves short address OO to NN (FF removes it); ~AALD: status digit
            .Add('~', "LC(?<o>[0-9A-Fa-f]{2})(?<n>[0-9A-Fa-f]{2})", (m, a) =>
            {
                m.Dali.Change(Hex(a.Groups["o"].Value), Hex(a.Groups["n"].Value));
                return "!" + m.AddrHex;
            })
            .Add('~', "LD", (m, a) => "!" + m.AddrHex + m.Dali.ChangeStatus())
            // ~AALWBYYDD: sends frame YY DD through buffer B; ~AALRB: its status digit + answer
            .Add('~', "LW(?<b>[0-9A-Fa-f])(?<y>[0-9A-Fa-f]{2})(?<d>[0-9A-Fa-f]{2})", (m, a) =>
            {
                m.Dali.Send(Hex(a.Groups["b"].Value), Hex(a.Groups["y"].Value), Hex(a.Groups["d"].Value));
                return "!" + m.AddrHex;
            })
            .Add('~', "LR(?<b>[0-9A-Fa-f])", (m, a) => "!" + m.AddrHex + m.Dali.Response(Hex(a.Groups["b"].Value)));

        /// <summary>Applies f to encoder channel n of the match, or refuses a channel the module lacks.</summary>
        private static string Encoder(Module m, Match a, Func<int, string> f)
        {
            int n = Hex(a.Groups["n"].Value);
            return n < m.Encoder.Count ? f(n) : "?" + m.AddrHex;
        }

        /// <summary>Changing baud rate, framing or the checksum needs the INIT* terminal
        /// shorted (state key init=1); the address, type and other format bits do not.</summary>
        private static string SetConfig(Module m, Match a)
        {
            byte cc = (byte)Hex(a.Groups["cc"].Value);
            byte ff = (byte)Hex(a.Groups["ff"].Value);
            if (!InitShorted(m) && (cc != m.Config || ((ff ^ m.Format) & 0x40) != 0))
                return "?" + m.AddrHex;
            m.Address = Hex(a.Groups["nn"].Value);
            m.TypeCode = (byte)Hex(a.Groups["tt"].Value);
            m.Config = cc;
            m.Format = ff;
            return "!" + m.AddrHex;
        }

        private static string SetProtocol(Module m, Match a)
        {
            int n = Hex(a.Groups["n"].Value);
            if (!InitShorted(m) || n > 1) return "?" + m.AddrHex;
            m.Proto = n == 1 ? Protocol.Rtu : Protocol.Dcon;
            return "!" + m.AddrHex;
        }

        private static string SetWatchdog(Module m, Match a)
        {
            m.WatchdogEnabled = a.Groups["e"].Value == "1";
            m.WatchdogTimeout = Hex(a.Groups["vv"].Value);
            m.RestartWatchdog();
            return "!" + m.AddrHex;
        }

        /// <summary>The data must be exactly as wide as the DO value; no DO, no write.</summary>
        private static string SetOutputs(Module m, Match a)
        {
            string d = a.Groups["d"].Value;
            if (m.Dio.DoCount == 0 || d.Length != m.Dio.DoDigits) return "?" + m.AddrHex;
            m.Dio.DoValue = (uint)long.Parse(d, NumberStyles.HexNumber, CultureInfo.InvariantCulture) & m.Dio.DoMask;
            return ">";
        }

        private static string ReadCounter(Module m, Match a)
        {
            int n = Hex(a.Groups["n"].Value);
            if (n >= m.Dio.DiCount) return "?" + m.AddrHex;
            return "!" + m.AddrHex + m.Dio.Counter(n).ToString(m.Dio.Counter32 ? "D10" : "D5", CultureInfo.InvariantCulture);
        }

        private static string ClearCounter(Module m, Match a)
        {
            int n = Hex(a.Groups["n"].Value);
            if (n >= m.Dio.DiCount) return "?" + m.AddrHex;
            m.Dio.ClearCounter(n);
            return "!" + m.AddrHex;
        }

        private static bool InitShorted(Module m)
        {
            return m.GetInt("init", 0) == 1;
        }

        /// <summary>value as the given number of uppercase hex digits ("" for 0 digits).</summary>
        private static string HexDigits(uint value, int digits)
        {
            return digits == 0 ? "" : value.ToString("X" + digits);
        }

        /// <summary>The command table of a module: DIO modules get the DIO commands too,
        /// analog modules the analog ones.</summary>
        public static DconCommandTable TableFor(Module m)
        {
            if (m.Encoder != null) return EncoderTable;
            if (m.Dali != null) return DaliTable;
            if (m.Id.StartsWith("PIR")) return PirTable;
            if (m.Analog != null) return m.Dio != null ? AnalogDioTable : AnalogTable;
            return m.Dio != null ? DioTable : Common;
        }

        /// <summary>True for the broadcast host OK "~**" (with its checksum when checksum is given).</summary>
        public static bool IsHostOk(string request)
        {
            return request == "~**" || (request.Length == 5 && request.StartsWith("~**")
                && request.Substring(3).ToUpperInvariant() == Checksum("~**"));
        }

        public static int Hex(string s)
        {
            return int.Parse(s, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
        }

        public static string Checksum(string text)
        {
            int sum = 0;
            foreach (char c in text) sum += c;
            return (sum & 0xFF).ToString("X2");
        }

        /// <summary>Reads the address of a request (text without CR); -1 when it has none.</summary>
        public static int AddressOf(string request)
        {
            if (request.Length < 3 || LeadChars.IndexOf(request[0]) < 0)
                return -1;
            int addr;
            if (!int.TryParse(request.Substring(1, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out addr))
                return -1;
            return addr;
        }

        /// <summary>
        /// Handles a request (text without CR) addressed to module m. Returns the
        /// reply including checksum (when enabled) and CR, or null for no reply.
        /// </summary>
        public static string Handle(Module m, string request)
        {
            // The checksum setting in force when the request came in also applies to
            // its reply (a %AANNTTCCFF that changes it takes effect afterwards).
            bool checksum = m.ChecksumEnabled;
            string body = request;
            if (checksum)
            {
                if (request.Length < 5) return null;
                body = request.Substring(0, request.Length - 2);
                string sum = request.Substring(request.Length - 2).ToUpperInvariant();
                if (sum != Checksum(body)) return null;
            }
            if (body.Length < 3) return null;

            string reply;
            if (!TableFor(m).TryDispatch(m, body[0], body.Substring(3), out reply))
                reply = "?" + m.AddrHex;
            if (reply == null) return null;
            if (checksum) reply += Checksum(reply);
            return reply + "\r";
        }

        /// <summary>True when buf[0..count) is printable ASCII starting with a lead char,
        /// i.e. may be (the start of) a DCON request.</summary>
        public static bool LooksLikeRequest(List<byte> buf, int count)
        {
            if (count == 0 || LeadChars.IndexOf((char)buf[0]) < 0) return false;
            for (int i = 0; i < count; i++)
                if (buf[i] < 0x20 || buf[i] > 0x7E) return false;
            return true;
        }

        public static byte[] Bytes(string s)
        {
            return Encoding.ASCII.GetBytes(s);
        }
    }
}
