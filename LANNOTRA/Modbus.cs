using System;
using System.Collections.Generic;

namespace LANNOTRA
{
    /// <summary>
    /// Modbus framing helpers: RTU CRC, ASCII LRC and hex text to bytes.
    /// </summary>
    public static class Modbus
    {
        /// <summary>
        /// CRC-16 of the first len bytes (initial 0xFFFF, polynomial 0xA001), returned as
        /// {low byte, high byte}, the order in which RTU frames carry it.
        /// </summary>
        public static byte[] CalculateCrc(byte[] buf, int len)
        {
            ushort crc = 0xFFFF;
            for (int i = 0; i < len; i++)
            {
                crc ^= buf[i];
                for (int bit = 0; bit < 8; bit++)
                {
                    if ((crc & 0x0001) != 0)
                        crc = (ushort)((crc >> 1) ^ 0xA001);
                    else
                        crc >>= 1;
                }
            }
            return new byte[] { (byte)(crc & 0xFF), (byte)(crc >> 8) };
        }

        /// <summary>
        /// Longitudinal redundancy check of Modbus ASCII: the two's complement of the byte sum.
        /// </summary>
        public static byte CalculateLrc(byte[] buf)
        {
            byte lrc = 0;
            foreach (byte b in buf)
                lrc += b;
            return (byte)(-lrc);
        }

        /// <summary>
        /// Hex text with two digits a byte and no separators, e.g. "010300" gives 01 03 00.
        /// </summary>
        public static byte[] ModbusASCIIToByte(string hex)
        {
            byte[] data = new byte[hex.Length / 2];
            for (int i = 0; i < data.Length; i++)
                data[i] = Convert.ToByte(hex.Substring(i * 2, 2), 16);
            return data;
        }

        /// <summary>
        /// Hex bytes separated by spaces, e.g. "01 46 00" gives 01 46 00.
        /// </summary>
        public static byte[] ModbusStrToByte(string spacedHex)
        {
            List<byte> data = new List<byte>();
            foreach (string s in spacedHex.Split(' '))
            {
                if (s != string.Empty)
                    data.Add(Convert.ToByte(s, 16));
            }
            return data.ToArray();
        }
    }
}
