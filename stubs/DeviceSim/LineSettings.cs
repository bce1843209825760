// Part of the device stand-in for the RS-485 I/O modules: the serial line settings
// (baud and framing) that the program side set on its end of the pty, in the
// module's CC-byte coding.
using System.Collections.Generic;

namespace DeviceSim
{
    internal struct LineSettings
    {
        /// <summary>Baud code as in the CC byte (3=1200 ... 10=115200), -1 when unknown.</summary>
        public int BaudCode;
        /// <summary>Framing as in CC bits 6-7: 0=N81, 1=N82, 2=E81, 3=O81.</summary>
        public int Framing;

        // Linux Bxxx constants (octal in <termios.h>) -> baud code.
        private static readonly Dictionary<uint, int> BaudCodes = new Dictionary<uint, int>
        {
            { 0x9, 3 },     // B1200   0000011
            { 0xB, 4 },     // B2400   0000013
            { 0xC, 5 },     // B4800   0000014
            { 0xD, 6 },     // B9600   0000015
            { 0xE, 7 },     // B19200  0000016
            { 0xF, 8 },     // B38400  0000017
            { 0x1001, 9 },  // B57600  0010001
            { 0x1002, 10 }, // B115200 0010002
        };

        public static readonly string[] FramingNames = { "N81", "N82", "E81", "O81" };
        public static readonly int[] Bauds = { 0, 0, 0, 1200, 2400, 4800, 9600, 19200, 38400, 57600, 115200 };

        /// <summary>Decodes c_cflag of the program side. The pty drops PARENB, so Even
        /// parity shows as CMSPAR (set by ptyshim) and Odd as PARODD.</summary>
        public static LineSettings FromCflag(uint cflag)
        {
            int baud;
            if (!BaudCodes.TryGetValue(cflag & Native.CBAUD, out baud))
                baud = -1;
            int framing;
            if ((cflag & Native.PARODD) != 0) framing = 3;
            else if ((cflag & Native.CMSPAR) != 0) framing = 2;
            else if ((cflag & Native.CSTOPB) != 0) framing = 1;
            else framing = 0;
            return new LineSettings { BaudCode = baud, Framing = framing };
        }

        /// <summary>True when this line matches a module's CC byte.</summary>
        public bool Matches(byte cc)
        {
            return BaudCode == (cc & 0x3F) && Framing == (cc >> 6);
        }

        public override string ToString()
        {
            string baud = BaudCode >= 0 && BaudCode < Bauds.Length ? Bauds[BaudCode].ToString() : "?";
            return baud + " " + FramingNames[Framing];
        }
    }
}
