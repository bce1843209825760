// Part of the device stand-in for the RS-485 I/O modules: the DCON (ASCII)
// protocol side of a module: checksum handling and the command table.
//
// Request: lead char ($ # % @ ~) + 2 hex address digits + command [+ 2 hex checksum] + CR.
// Reply:   '!', '?' or '>' (digital I/O) + text [+ 2 hex checksum] + CR.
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
            // $AAS: 16 DIP switch bits (4 hex digits) + rotary switch << 4 (2 hex digits) (our own choice)
            .Add('$', "S", (m, a) => "!" + m.AddrHex + (Hex(m.Get("dip", "0")) & 0xFFFF).ToString("X4")
                + ((m.GetInt("rotary", 0) & 0x0F) << 4).ToString("X2"));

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

        /// <summary>The command table of a module: DIO modules get the DIO commands too.</summary>
        public static DconCommandTable TableFor(Module m)
        {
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
