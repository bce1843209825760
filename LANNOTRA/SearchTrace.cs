/*
 * Struct holding baud and protocol short arrays plus checksum and parity flags; copies share the
 * arrays.
 */
namespace LANNOTRA
{
    public struct SearchTrace
    {
        public short[] baud;
        public short[] protocol;
        public bool checksumDisable;
        public bool checksumEnable;
        public bool NoParity81;
        public bool EvenParity81;
        public bool OddParity81;
        public bool NoParity82;
    }
}
