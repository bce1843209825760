// Part of the device stand-in for the RS-485 I/O modules: the encoder counters of a
// counter/encoder module (data-file key cf=<channels>, up to 3).
//
// Data file keys: cf (channel count), enc<N> (starting count of channel N, decimal; default 0),
// rate<N> (counts per second of channel N while its mode is not Stop; default 100).
// A channel counts from its last preset or reset (or its start) at its rate while its mode counts;
// Stop holds the count. Passing a multiple of 1000 raises the channel's Z index flag,
// which the next flag read clears. Latching copies every channel's count.
using System;
using System.Globalization;

namespace DeviceSim
{
    internal class EncoderState
    {
        private readonly Module m;
        public readonly int Count;
        private readonly long[] baseCount;   // count at the last mode change or preset
        private readonly long[] since;       // clock (ms) of it
        private readonly int[] rate;
        private readonly long[] lastIndex;   // count / 1000 at the last flag read
        /// <summary>Mode byte per channel: bits 0-1 counting mode (0 = Stop), bit 2 XOR,
        /// bit 3 battery backup.</summary>
        public readonly byte[] Mode;
        public readonly uint[] Preset;
        public readonly uint[] Latched;

        public EncoderState(Module m, int count)
        {
            this.m = m;
            Count = count;
            baseCount = new long[count];
            since = new long[count];
            rate = new int[count];
            lastIndex = new long[count];
            Mode = new byte[count];
            Preset = new uint[count];
            Latched = new uint[count];
            for (int n = 0; n < count; n++)
            {
                baseCount[n] = m.GetInt("enc" + n, 0);
                rate[n] = m.GetInt("rate" + n, 100);
                Mode[n] = 1;
                lastIndex[n] = baseCount[n] / 1000;
            }
        }

        /// <summary>The count of channel n now.</summary>
        public uint Value(int n)
        {
            long c = baseCount[n];
            if ((Mode[n] & 0x03) != 0)
                c += (SimClock.Ms - since[n]) * rate[n] / 1000;
            return (uint)c;
        }

        /// <summary>Restarts channel n from count (a new mode keeps the count it had).</summary>
        private void Restart(int n, long count)
        {
            baseCount[n] = count;
            since[n] = SimClock.Ms;
        }

        public void SetMode(int n, byte mode)
        {
            Restart(n, Value(n));
            Mode[n] = mode;
        }

        public void SetPreset(int n, uint value)
        {
            Preset[n] = value;
            Restart(n, value);
            lastIndex[n] = value / 1000;
        }

        public void Reset(int n)
        {
            Restart(n, 0);
            lastIndex[n] = 0;
        }

        public void Latch()
        {
            for (int n = 0; n < Count; n++)
                Latched[n] = Value(n);
        }

        /// <summary>Z flags, bit n for a channel that passed a multiple of 1000 since the last read.</summary>
        public int TakeIndexFlags()
        {
            int flags = 0;
            for (int n = 0; n < Count; n++)
            {
                long index = Value(n) / 1000;
                if (index != lastIndex[n]) flags |= 1 << n;
                lastIndex[n] = index;
            }
            return flags;
        }
    }
}
