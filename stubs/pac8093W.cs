// Stand-in for pac8093WNet.pac8093W, the driver wrapper of the three-channel encoder card in a
// backplane slot (the card is a device). Init finds the card in the data file named by
// DCON_SIM_DATA (a "module port=0 slot=N code=8093" line, whose rate<N> keys give channel N's
// counts per second, default 100); each channel then counts from its last reset or preset at its
// rate. Passing a multiple of 1000 is an index pulse: ReadIndex tells whether one came since the
// last read, and with the index latch on the first one is latched until it is cleared. The
// frequency is the rate. XOR is kept and read back; every mode counts the same way.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;

namespace pac8093WNet
{
    public class pac8093W
    {
        private class Channel
        {
            public long Base, Since;
            public int Rate = 100, Xor, LatchOn, Latched, LatchStatus;
            public long LastIndex;

            public long Count
            {
                get { return Base + (Clock.ElapsedMilliseconds - Since) * Rate / 1000; }
            }

            public void Restart(long count)
            {
                Base = count;
                Since = Clock.ElapsedMilliseconds;
                LastIndex = count / 1000;
            }

            /// <summary>Latches the first index pulse passed while the latch is on.</summary>
            public void Update()
            {
                long count = Count;
                if (LatchOn != 0 && LatchStatus == 0 && count / 1000 > Base / 1000)
                {
                    Latched = (int)(count / 1000 * 1000);
                    LatchStatus = 1;
                }
            }
        }

        private static readonly Stopwatch Clock = Stopwatch.StartNew();
        private static readonly Dictionary<short, Channel[]> cards = new Dictionary<short, Channel[]>();

        private static Channel Ch(short slot, int ch)
        {
            Channel[] card;
            if (!cards.TryGetValue(slot, out card) || ch < 0 || ch >= card.Length)
                return new Channel();
            card[ch].Update();
            return card[ch];
        }

        /// <summary>0 when the data file has the card in that slot, -1 otherwise.</summary>
        public static short Init(short slot)
        {
            string data = Environment.GetEnvironmentVariable("DCON_SIM_DATA");
            if (data == null || !File.Exists(data))
                return -1;
            foreach (string raw in File.ReadAllLines(data))
            {
                string line = raw.Split('#')[0];
                if (!Regex.IsMatch(line, @"^\s*module\s.*\bport=0\b.*\bslot=" + slot + @"\b.*\bcode=8093\b"))
                    continue;
                if (!cards.ContainsKey(slot))
                {
                    Channel[] card = new Channel[3];
                    for (int n = 0; n < 3; n++)
                    {
                        card[n] = new Channel();
                        Match rate = Regex.Match(line, @"\brate" + n + @"=(\d+)");
                        if (rate.Success)
                            card[n].Rate = int.Parse(rate.Groups[1].Value);
                        card[n].Restart(0);
                    }
                    cards[slot] = card;
                }
                return 0;
            }
            return -1;
        }

        public static short LibVersion()
        {
            return 0x0100;
        }

        public static short FirmwareVersion(short slot)
        {
            return (short)(cards.ContainsKey(slot) ? 0x0102 : 0);
        }

        public static void SetChannelMode(short slot, int ch, short mode)
        {
        }

        /// <summary>The count starts again from the preset.</summary>
        public static void SetPreset(short slot, short ch, int value)
        {
            Ch(slot, ch).Restart(value);
        }

        public static void ResetEncoder(short slot, int ch)
        {
            Ch(slot, ch).Restart(0);
        }

        public static void SetXor(short slot, short ch, int onOff)
        {
            Ch(slot, ch).Xor = onOff;
        }

        public static void ReadXor(short slot, short ch, ref int onOff)
        {
            onOff = Ch(slot, ch).Xor;
        }

        public static void SetIndexLatchStatus(short slot, short ch, int onOff)
        {
            Ch(slot, ch).LatchOn = onOff;
        }

        public static void ReadEncoder(short slot, int ch, ref int count)
        {
            count = (int)Ch(slot, ch).Count;
        }

        /// <summary>1 when an index pulse passed since the last read.</summary>
        public static void ReadIndex(short slot, int ch, ref int index)
        {
            Channel c = Ch(slot, ch);
            long now = c.Count / 1000;
            index = now != c.LastIndex ? 1 : 0;
            c.LastIndex = now;
        }

        public static void GetIndexLatchStatus(short slot, int ch, ref int value, ref int status)
        {
            Channel c = Ch(slot, ch);
            value = c.Latched;
            status = c.LatchStatus;
        }

        public static void ClearLatchedIndex(short slot, int ch)
        {
            Channel c = Ch(slot, ch);
            c.Latched = 0;
            c.LatchStatus = 0;
            c.Base = c.Count;
            c.Since = Clock.ElapsedMilliseconds;
        }

        public static void ReadFreq(short slot, int ch, ref float freq)
        {
            freq = Ch(slot, ch).Rate;
        }
    }
}
