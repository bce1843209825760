using System;
using System.Collections;

namespace LANNOTRA
{
    /// <summary>
    /// What a serial search tries: port, address range, reply timeout (ms), baud codes, checksum
    /// settings, protocols and framings. The defaults are those of the COM Port option dialog.
    /// </summary>
    public class SearchComportOption
    {
        public short portNumber = 1;
        public short startAddress = 0;
        public short endAddress = 255;
        public short useTimeout = 200;
        /// <summary>
        /// Boxed short baud codes (Var.BaudRateSelection indexes), highest first.
        /// </summary>
        public ArrayList baudrate = new ArrayList(new short[] { 10, 6 });
        public bool noChecksum = true;
        public bool needChecksum = false;
        public bool useDCON = true;
        public bool useRTU = false;
        public bool useASCII = false;
        public bool useN81 = true;
        public bool useN82 = true;
        public bool useEven = true;
        public bool useOdd = true;
        public bool needRTSToggle = false;
    }
}
