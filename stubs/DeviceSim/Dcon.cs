// Part of the device stand-in for the RS-485 I/O modules: the DCON (ASCII)
// protocol side of a module: checksum handling and the command table.
//
// Request: lead char ($ # % @ ~) + 2 hex address digits + command [+ 2 hex checksum] + CR.
// Reply:   '!' or '?' + text [+ 2 hex checksum] + CR.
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
            .Add('%', "(?<nn>[0-9A-Fa-f]{2})(?<tt>[0-9A-Fa-f]{2})(?<cc>[0-9A-Fa-f]{2})(?<ff>[0-9A-Fa-f]{2})", SetConfig);

        private static string SetConfig(Module m, Match a)
        {
            m.Address = Hex(a.Groups["nn"].Value);
            m.TypeCode = (byte)Hex(a.Groups["tt"].Value);
            m.Config = (byte)Hex(a.Groups["cc"].Value);
            m.Format = (byte)Hex(a.Groups["ff"].Value);
            return "!" + m.AddrHex;
        }

        /// <summary>The command table of a module. Later work: return a family table
        /// (Common.Extend().Add(...)) chosen by m.Id.</summary>
        public static DconCommandTable TableFor(Module m)
        {
            return Common;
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
