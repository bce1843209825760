// Part of the device stand-in for the RS-485 I/O modules: a DALI master module and the control
// gears on its DALI bus (data-file key gears=<list>).
//
// gears: comma-separated gears, each its short address (decimal 0..63, or - for none) with an
// optional /G: its group bits (hex, bit G = group G), e.g. gears=0/1,1/3,5,-
// Every gear starts at max 254, min 1 (also its physical minimum), power-on and system failure
// level 254, fade time 0, fade rate 7, no scenes, actual level 254. Levels change at once (no
// fading). The master's jobs (search, allocation, address change) and its command buffers
// take a few status reads to finish.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace DeviceSim
{
    internal class DaliGear
    {
        public int Address = -1;       // short address, -1 none
        public int Groups;
        public int Random;             // search (random) address, 24 bits
        public int Actual = 254, Max = 254, Min = 1, PowerOn = 254, Failure = 254;
        public int FadeTime, FadeRate = 7, Dtr;
        public int[] Scenes = Enumerable.Repeat(255, 16).ToArray();
        public const int PhysicalMin = 1;
    }

    internal class DaliBus
    {
        public readonly List<DaliGear> Gears = new List<DaliGear>();
        // Status reads left before a job or buffer finishes, and the final statuses.
        private int searchPolls;
        private int allocatePolls, allocateStatus, allocateCount;
        private int changePolls, changeStatus;
        private readonly int[] bufferPolls = new int[16];
        private readonly int[] bufferStatus = new int[16];
        private readonly int[] bufferData = new int[16];

        public DaliBus(string gears)
        {
            int n = 0;
            foreach (string g in gears.Split(','))
            {
                string[] f = g.Split('/');
                Gears.Add(new DaliGear
                {
                    Address = f[0] == "-" ? -1 : int.Parse(f[0], CultureInfo.InvariantCulture),
                    Groups = f.Length > 1 ? Dcon.Hex(f[1]) : 0,
                    Random = 0x100000 * ++n + 0x3A5 * n,
                });
            }
        }

        public void StartSearch() { searchPolls = 2; }

        public int SearchStatus() { return searchPolls-- > 0 ? 1 : 0; }

        /// <summary>Short addresses on the bus, bit A for address A.</summary>
        public ulong Map()
        {
            ulong map = 0;
            foreach (DaliGear g in Gears)
                if (g.Address >= 0) map |= 1UL << g.Address;
            return map;
        }

        private int FreeAddress()
        {
            for (int a = 0; a < 64; a++)
                if (!Gears.Any(g => g.Address == a)) return a;
            return -1;
        }

        /// <summary>00: every gear gets a new address in the order of its random address; FF:
        /// gears without one get the lowest free ones; 2A+1: the gear at A gets the lowest
        /// address no gear holds.</summary>
        public void Allocate(int mode)
        {
            allocatePolls = 2;
            allocateCount = 0;
            allocateStatus = 1;
            List<DaliGear> todo;
            if (mode == 0)
            {
                foreach (DaliGear g in Gears) g.Address = -1;
                todo = Gears.OrderBy(g => g.Random).ToList();
            }
            else if (mode == 0xFF)
                todo = Gears.Where(g => g.Address < 0).OrderBy(g => g.Random).ToList();
            else if ((mode & 0x81) == 1)
            {
                todo = Gears.Where(g => g.Address == mode >> 1).ToList();
                if (todo.Count == 0) { allocateStatus = 3; return; }
            }
            else { allocateStatus = 4; return; }
            foreach (DaliGear g in todo)
            {
                int a = FreeAddress();
                if (a < 0) { allocateStatus = 5; return; }
                g.Address = a;
                allocateCount++;
            }
        }

        /// <summary>Status digit and count of the last allocation.</summary>
        public string AllocateStatus()
        {
            if (allocatePolls > 0) { allocatePolls--; return "200"; }
            return allocateStatus.ToString("X") + allocateCount.ToString("X2");
        }

        /// <summary>Moves short address from to to (FF removes it).</summary>
        public void Change(int from, int to)
        {
            changePolls = 1;
            DaliGear gear = Gears.FirstOrDefault(g => g.Address == from);
            if (gear == null) changeStatus = 3;
            else if (to != 0xFF && (to > 63 || Gears.Any(g => g.Address == to))) changeStatus = 4;
            else
            {
                gear.Address = to == 0xFF ? -1 : to;
                changeStatus = 1;
            }
        }

        public int ChangeStatus()
        {
            if (changePolls > 0) { changePolls--; return 2; }
            return changeStatus;
        }

        /// <summary>Sends the forward frame (selector, data) through buffer b.</summary>
        public void Send(int b, int selector, int data)
        {
            int answer;
            bufferStatus[b] = Frame(selector, data, out answer);
            bufferData[b] = answer;
            bufferPolls[b] = 2;
        }

        /// <summary>Status digit and answer of buffer b: queued, executing, then its result.</summary>
        public string Response(int b)
        {
            int status = bufferPolls[b] == 2 ? 1 : bufferPolls[b] == 1 ? 2 : bufferStatus[b];
            if (bufferPolls[b] > 0) bufferPolls[b]--;
            return status.ToString("X") + (status >= 5 ? bufferData[b] : 0).ToString("X2");
        }

        /// <summary>Runs a frame on the gears it selects; returns the buffer status: 3 a command
        /// (no answer expected), 4 a query no gear answered, 5 one answer (or equal ones), 6
        /// different answers colliding.</summary>
        private int Frame(int selector, int data, out int answer)
        {
            answer = 0;
            if (selector == 0xA3)
            {
                foreach (DaliGear g in Gears) g.Dtr = data;
                return 3;
            }
            if (selector >= 0xA0 && selector < 0xFE)
                return 3;
            IEnumerable<DaliGear> target = selector >= 0xFE ? Gears
                : selector >= 0x80 ? Gears.Where(g => (g.Groups >> ((selector >> 1) & 0x0F) & 1) != 0)
                : Gears.Where(g => g.Address == selector >> 1);
            if ((selector & 1) == 0)
            {
                foreach (DaliGear g in target) Arc(g, data);
                return 3;
            }
            if (data < 144)
            {
                foreach (DaliGear g in target) Command(g, data);
                return 3;
            }
            var answers = target.Select(g => Query(g, data)).Where(a => a >= 0).Distinct().ToList();
            if (answers.Count == 0) return 4;
            answer = answers[0];
            return answers.Count == 1 ? 5 : 6;
        }

        private static void Arc(DaliGear g, int level)
        {
            if (level == 255) return;
            g.Actual = level == 0 ? 0 : Math.Max(g.Min, Math.Min(g.Max, level));
        }

        private static void Command(DaliGear g, int c)
        {
            int step = Math.Max(1, (int)Math.Round(506 / Math.Sqrt(1 << Math.Max(1, g.FadeRate)) * 0.2));
            if (c == 0) g.Actual = 0;
            else if (c == 1 && g.Actual > 0) g.Actual = Math.Min(g.Max, g.Actual + step);
            else if (c == 2 && g.Actual > 0) g.Actual = Math.Max(g.Min, g.Actual - step);
            else if (c == 3 && g.Actual > 0) g.Actual = Math.Min(g.Max, g.Actual + 1);
            else if (c == 4 && g.Actual > 0) g.Actual = Math.Max(g.Min, g.Actual - 1);
            else if (c == 5) g.Actual = g.Max;
            else if (c == 6) g.Actual = g.Min;
            else if (c == 7 && g.Actual > 0) g.Actual = g.Actual <= g.Min ? 0 : g.Actual - 1;
            else if (c == 8) g.Actual = g.Actual == 0 ? g.Min : Math.Min(g.Max, g.Actual + 1);
            else if (c >= 16 && c < 32 && g.Scenes[c - 16] != 255) Arc(g, g.Scenes[c - 16]);
            else if (c == 32)
            {
                var fresh = new DaliGear();
                g.Groups = 0; g.Actual = fresh.Actual; g.Max = fresh.Max; g.Min = fresh.Min;
                g.PowerOn = fresh.PowerOn; g.Failure = fresh.Failure; g.FadeTime = fresh.FadeTime;
                g.FadeRate = fresh.FadeRate; g.Scenes = fresh.Scenes;
            }
            else if (c == 33) g.Dtr = g.Actual;
            else if (c == 42) { g.Max = Math.Max(g.Min, Math.Min(254, g.Dtr)); Arc(g, g.Actual == 0 ? 255 : g.Actual); }
            else if (c == 43) { g.Min = Math.Max(DaliGear.PhysicalMin, Math.Min(g.Max, g.Dtr)); Arc(g, g.Actual == 0 ? 255 : g.Actual); }
            else if (c == 44) g.Failure = g.Dtr;
            else if (c == 45) g.PowerOn = g.Dtr;
            else if (c == 46) g.FadeTime = Math.Min(15, g.Dtr);
            else if (c == 47) g.FadeRate = Math.Max(1, Math.Min(15, g.Dtr));
            else if (c >= 64 && c < 80) g.Scenes[c - 64] = g.Dtr;
            else if (c >= 80 && c < 96) g.Scenes[c - 80] = 255;
            else if (c >= 96 && c < 112) g.Groups |= 1 << (c - 96);
            else if (c >= 112 && c < 128) g.Groups &= ~(1 << (c - 112));
            else if (c == 128 && (g.Dtr == 255 || (g.Dtr & 0x81) == 1)) g.Address = g.Dtr == 255 ? -1 : g.Dtr >> 1;
        }

        /// <summary>The gear's answer to a query, -1 for none ("no" is no answer, "yes" 255).</summary>
        private static int Query(DaliGear g, int q)
        {
            switch (q)
            {
                case 144:
                    return (g.Actual > 0 ? 0x04 : 0) | (g.Address < 0 ? 0x40 : 0);
                case 145: return 255;
                case 147: return g.Actual > 0 ? 255 : -1;
                case 150: return g.Address < 0 ? 255 : -1;
                case 151: return 1;
                case 152: return g.Dtr;
                case 153: return 0;
                case 154: return DaliGear.PhysicalMin;
                case 160: return g.Actual;
                case 161: return g.Max;
                case 162: return g.Min;
                case 163: return g.PowerOn;
                case 164: return g.Failure;
                case 165: return g.FadeTime << 4 | g.FadeRate;
                case 192: return g.Groups & 0xFF;
                case 193: return g.Groups >> 8;
                case 194: return g.Random >> 16 & 0xFF;
                case 195: return g.Random >> 8 & 0xFF;
                case 196: return g.Random & 0xFF;
            }
            return q >= 176 && q < 192 ? g.Scenes[q - 176] : -1;
        }
    }
}
