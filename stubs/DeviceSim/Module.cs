// Part of the device stand-in for the RS-485 I/O modules: one simulated module
// (DCON or Modbus RTU) and its in-memory state.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace DeviceSim
{
    internal enum Protocol { Dcon, Rtu }

    internal class Module
    {
        public int Port;
        /// <summary>Current address (decimal in the data file; DCON shows it as 2 hex digits).</summary>
        public int Address;
        public string Id = "";
        public string Firmware = "";
        /// <summary>TT: type code (input range).</summary>
        public byte TypeCode;
        /// <summary>CC: bits 0-5 baud code, bits 6-7 framing (0=N81, 1=N82, 2=E81, 3=O81).</summary>
        public byte Config = 0x06;
        /// <summary>FF: data format; bit 6 = checksum enabled.</summary>
        public byte Format;
        public Protocol Proto = Protocol.Dcon;
        /// <summary>Backplane slot (port 0 only), or null.</summary>
        public int? Slot;
        /// <summary>Parallel-bus module code (e.g. 8041), or null. Such modules never answer on the line.</summary>
        public int? Code;
        /// <summary>Every key=value of the module's line, plus whatever commands store later.</summary>
        public readonly Dictionary<string, string> State = new Dictionary<string, string>();
        /// <summary>Line number in the data file (for messages).</summary>
        public int Line;
        /// <summary>DI/DO channels, counters and latches; null for a module without di= or do=.</summary>
        public DioState Dio;
        /// <summary>AI/AO channels, alarms and LED; null for a module without ai= or ao=.</summary>
        public AnalogState Analog;
        /// <summary>Encoder counters; null for a module without cf=.</summary>
        public EncoderState Encoder;
        /// <summary>DALI bus of a DALI master; null for a module without gears=.</summary>
        public DaliBus Dali;

        /// <summary>Status bits; 0x04 = the host watchdog timed out.</summary>
        public byte Status;
        /// <summary>Host watchdog enabled.</summary>
        public bool WatchdogEnabled;
        /// <summary>Host watchdog timeout in 0.1 s.</summary>
        public int WatchdogTimeout;
        private long watchdogSince;     // clock (ms) of the last host OK
        private bool watchdogTimedOut;  // timed out since then (acts once)

        public bool ChecksumEnabled { get { return (Format & 0x40) != 0; } }
        public string AddrHex { get { return Address.ToString("X2"); } }

        /// <summary>Response delay in ms (state key delay): waited before every reply.</summary>
        public int Delay
        {
            get { return GetInt("delay", 0); }
            set { State["delay"] = value.ToString(CultureInfo.InvariantCulture); }
        }

        /// <summary>Checks the host watchdog against the clock: when it is enabled and no host
        /// OK came for longer than the timeout, sets status 0x04 and the DO outputs take the
        /// safe value (state key safe, hex) and the AO outputs their safe values.
        /// Called at each request and each host OK.</summary>
        public void CheckWatchdog()
        {
            if (!WatchdogEnabled || watchdogTimedOut) return;
            if (SimClock.Ms - watchdogSince <= WatchdogTimeout * 100L) return;
            watchdogTimedOut = true;
            Status |= 0x04;
            if (Dio != null)
            {
                uint safe;
                if (!uint.TryParse(Get("safe", "0"), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out safe))
                    safe = 0;
                Dio.DoValue = safe & Dio.DoMask;
            }
            if (Analog != null)
                Analog.TakeSafeValues();
        }

        /// <summary>Restarts the host watchdog clock (host OK, or a new watchdog setting).</summary>
        public void RestartWatchdog()
        {
            watchdogSince = SimClock.Ms;
            watchdogTimedOut = false;
        }

        /// <summary>Host OK (~**): a timeout already due still counts, then the clock restarts.</summary>
        public void HostOk()
        {
            CheckWatchdog();
            RestartWatchdog();
        }

        /// <summary>Gets a state value or the given default.</summary>
        public string Get(string key, string def = null)
        {
            string v;
            return State.TryGetValue(key, out v) ? v : def;
        }

        /// <summary>Gets an integer state value (decimal) or the given default.</summary>
        public int GetInt(string key, int def)
        {
            int v;
            return int.TryParse(Get(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : def;
        }

        /// <summary>Builds a module from the key=value pairs of a "module" line.</summary>
        public static Module FromPairs(Dictionary<string, string> kv, int line)
        {
            var m = new Module { Line = line };
            foreach (var p in kv)
                m.State[p.Key] = p.Value;

            string v;
            if (!kv.TryGetValue("port", out v))
                throw new FormatException("line " + line + ": module without port=");
            m.Port = ParseDec(v, "port", line);
            if (kv.TryGetValue("addr", out v)) m.Address = ParseDec(v, "addr", line);
            if (kv.TryGetValue("id", out v)) m.Id = v;
            if (kv.TryGetValue("fw", out v)) m.Firmware = v;
            if (kv.TryGetValue("tt", out v)) m.TypeCode = ParseHexByte(v, "tt", line);
            if (kv.TryGetValue("cc", out v)) m.Config = ParseHexByte(v, "cc", line);
            if (kv.TryGetValue("ff", out v)) m.Format = ParseHexByte(v, "ff", line);
            if (kv.TryGetValue("slot", out v)) m.Slot = ParseDec(v, "slot", line);
            if (kv.TryGetValue("code", out v)) m.Code = ParseDec(v, "code", line);
            if (kv.TryGetValue("proto", out v))
            {
                switch (v.ToUpperInvariant())
                {
                    case "DCON": m.Proto = Protocol.Dcon; break;
                    case "RTU": m.Proto = Protocol.Rtu; break;
                    default: throw new FormatException("line " + line + ": unknown proto=" + v);
                }
            }
            int di = kv.TryGetValue("di", out v) ? ParseDec(v, "di", line) : 0;
            int dout = kv.TryGetValue("do", out v) ? ParseDec(v, "do", line) : 0;
            foreach (string key in new[] { "din", "dout", "dtoggle", "safe", "dip" })
                if (kv.TryGetValue(key, out v)) ParseHex(v, key, line);
            if (di > 0 || dout > 0)
                m.Dio = new DioState(m, di, dout);
            int ai = kv.TryGetValue("ai", out v) ? ParseDec(v, "ai", line) : 0;
            int ao = kv.TryGetValue("ao", out v) ? ParseDec(v, "ao", line) : 0;
            if (ai > 16 || ao > 32)
                throw new FormatException("line " + line + ": at most ai=16 (32 single-ended) and ao=32");
            if (ai > 0 || ao > 0)
                m.Analog = new AnalogState(m, ai, ao);
            int cf = kv.TryGetValue("cf", out v) ? ParseDec(v, "cf", line) : 0;
            if (cf > 3)
                throw new FormatException("line " + line + ": at most cf=3");
            if (cf > 0)
                m.Encoder = new EncoderState(m, cf);
            if (kv.TryGetValue("gears", out v))
                m.Dali = new DaliBus(v);
            return m;
        }

        private static int ParseDec(string v, string key, int line)
        {
            int r;
            if (!int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out r))
                throw new FormatException("line " + line + ": " + key + "=" + v + " is not a decimal number");
            return r;
        }

        private static uint ParseHex(string v, string key, int line)
        {
            uint r;
            if (!uint.TryParse(v, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out r))
                throw new FormatException("line " + line + ": " + key + "=" + v + " is not a hex number");
            return r;
        }

        private static byte ParseHexByte(string v, string key, int line)
        {
            byte r;
            if (v.Length != 2 || !byte.TryParse(v, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out r))
                throw new FormatException("line " + line + ": " + key + "=" + v + " is not two hex digits");
            return r;
        }

        public override string ToString()
        {
            return string.Format("{0} addr={1} port={2}{3}", Id, Address, Port, Slot.HasValue ? " slot=" + Slot : "");
        }
    }
}
