// Part of the device stand-in for the RS-485 I/O modules: the digital I/O (DIO) side of
// a module: DI levels (fixed or pulsing), counters, latches and the DO outputs.
//
// Data file keys: di, do (channel counts), din (starting DI bits, hex), dout (starting
// DO bits, hex), dtoggle (hex mask of pulse inputs), dperiod (their toggle period in ms,
// default 500), cnt<N> (starting value of counter N, decimal).
// Pulse inputs all toggle together every dperiod ms counted from the stand-in's start,
// so their level, edges and latches are computed from the clock at each request.
using System;
using System.Diagnostics;
using System.Globalization;

namespace DeviceSim
{
    /// <summary>The stand-in's clock: milliseconds since it started.</summary>
    internal static class SimClock
    {
        private static readonly Stopwatch Watch = Stopwatch.StartNew();

        /// <summary>Starts counting again from 0 (called once at program start).</summary>
        public static void Start()
        {
            Watch.Restart();
        }

        public static long Ms { get { return Watch.ElapsedMilliseconds; } }
    }

    internal class DioState
    {
        private readonly Module m;
        public readonly int DiCount;
        public readonly int DoCount;
        private readonly uint din;      // starting DI levels (not reversed)
        private readonly uint toggle;   // pulse channels
        private readonly long period;   // toggle period of the pulse channels, ms
        /// <summary>DO outputs as written by the host (or set to the safe value).</summary>
        public uint DoWritten;
        private readonly long[] counterBase;   // counter value at its last clear
        private readonly long[] counterSince;  // clock (ms) of its last clear
        private long latchSince;               // clock (ms) of the last latch clear

        public DioState(Module m, int di, int dout)
        {
            this.m = m;
            DiCount = di;
            DoCount = dout;
            din = HexKey("din") & DiMask;
            toggle = HexKey("dtoggle") & DiMask;
            period = Math.Max(1, m.GetInt("dperiod", 500));
            DoWritten = HexKey("dout") & DoMask;
            counterBase = new long[di];
            counterSince = new long[di];
            for (int n = 0; n < di; n++)
            {
                long v;
                if (long.TryParse(m.Get("cnt" + n), NumberStyles.Integer, CultureInfo.InvariantCulture, out v))
                    counterBase[n] = v;
            }
        }

        /// <summary>DO outputs as they are: the written ones, except the DOs that an AI alarm
        /// drives (analog modules); setting it writes them.</summary>
        public uint DoValue
        {
            get { return (m.Analog != null ? m.Analog.DriveDo(DoWritten) : DoWritten) & DoMask; }
            set { DoWritten = value; }
        }

        public uint DiMask { get { return Mask(DiCount); } }
        public uint DoMask { get { return Mask(DoCount); } }

        /// <summary>Hex digits for the DI value: 2 per 8 channels, 0 without DI.</summary>
        public int DiDigits { get { return (DiCount + 7) / 8 * 2; } }
        public int DoDigits { get { return (DoCount + 7) / 8 * 2; } }

        /// <summary>DI reverse flag (state key direv): the host sees the inputs inverted.</summary>
        public bool Reverse
        {
            get { return m.GetInt("direv", 0) == 1; }
            set { m.State["direv"] = value ? "1" : "0"; }
        }

        /// <summary>32-bit counters (state key cnt32); 16-bit otherwise.</summary>
        public bool Counter32
        {
            get { return m.GetInt("cnt32", 0) == 1; }
            set { m.State["cnt32"] = value ? "1" : "0"; }
        }

        /// <summary>Input levels at clock t, not reversed.</summary>
        private uint RawAt(long t)
        {
            uint v = din;
            if (((t / period) & 1) == 1) v ^= toggle;
            return v & DiMask;
        }

        /// <summary>DI value as the host sees it now (reversed when direv=1).</summary>
        public uint DiValue
        {
            get { return (RawAt(SimClock.Ms) ^ (Reverse ? DiMask : 0)) & DiMask; }
        }

        /// <summary>Pulse channels that changed at least once since the last latch clear.</summary>
        private uint ToggledSinceLatchClear(long now)
        {
            return now / period != latchSince / period ? toggle : 0;
        }

        /// <summary>Channels seen high (as the host sees them) since the last latch clear.</summary>
        public uint LatchedHigh
        {
            get
            {
                long now = SimClock.Ms;
                uint high = RawAt(now) ^ (Reverse ? DiMask : 0);
                return (high | ToggledSinceLatchClear(now)) & DiMask;
            }
        }

        /// <summary>Channels seen low (as the host sees them) since the last latch clear.</summary>
        public uint LatchedLow
        {
            get
            {
                long now = SimClock.Ms;
                uint high = RawAt(now) ^ (Reverse ? DiMask : 0);
                return (~high | ToggledSinceLatchClear(now)) & DiMask;
            }
        }

        public void ClearLatches()
        {
            latchSince = SimClock.Ms;
        }

        /// <summary>Counter of channel n: rising edges of the input (not reversed) since its
        /// last clear, 16-bit wrapping (32-bit when cnt32=1).</summary>
        public uint Counter(int n)
        {
            long v = counterBase[n] + RisingEdges(n, counterSince[n], SimClock.Ms);
            return Counter32 ? (uint)v : (uint)(v & 0xFFFF);
        }

        public void ClearCounter(int n)
        {
            counterBase[n] = 0;
            counterSince[n] = SimClock.Ms;
        }

        /// <summary>Rising edges of channel n between clock t0 and t1. Edge k (at k * period)
        /// gives the level start ^ (k &amp; 1): rising on odd k for a channel starting low,
        /// on even k for one starting high.</summary>
        private long RisingEdges(int n, long t0, long t1)
        {
            if ((toggle >> n & 1) == 0) return 0;
            bool startsHigh = (din >> n & 1) == 1;
            Func<long, long> upTo = k => startsHigh ? k / 2 : (k + 1) / 2;
            return upTo(t1 / period) - upTo(t0 / period);
        }

        private uint HexKey(string key)
        {
            uint v;
            return uint.TryParse(m.Get(key, "0"), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out v) ? v : 0;
        }

        private static uint Mask(int bits)
        {
            return bits >= 32 ? 0xFFFFFFFF : (1u << bits) - 1;
        }
    }
}
