// Part of the device stand-in for the RS-485 I/O modules: the Modbus RTU side of
// a module (proto=RTU): CRC-16/Modbus and the function table.
using System;
using System.Collections.Generic;
using System.Text;

namespace DeviceSim
{
    /// <summary>Handles one request PDU (frame without CRC, starting with the address);
    /// returns the reply without CRC, or null for no reply.</summary>
    internal delegate byte[] RtuHandler(Module m, byte[] frame);

    internal static class ModbusRtu
    {
        /// <summary>Handlers keyed by function code; later work adds more.</summary>
        public static readonly Dictionary<byte, RtuHandler> Functions = new Dictionary<byte, RtuHandler>
        {
            { 0x46, Function46 },
        };

        /// <summary>Sub-functions of function 0x46 keyed by sub-function code.</summary>
        public static readonly Dictionary<byte, RtuHandler> Sub46 = new Dictionary<byte, RtuHandler>
        {
            { 0x00, ReadModuleName },
        };

        private static byte[] Function46(Module m, byte[] f)
        {
            RtuHandler h;
            if (f.Length < 3 || !Sub46.TryGetValue(f[2], out h))
                return Exception(f, 0x01);
            return h(m, f);
        }

        // Reply layout is our own choice (module documentation not at hand): AA 46 00 + ID as ASCII.
        private static byte[] ReadModuleName(Module m, byte[] f)
        {
            var r = new List<byte> { f[0], 0x46, 0x00 };
            r.AddRange(Encoding.ASCII.GetBytes(m.Id));
            return r.ToArray();
        }

        /// <summary>Exception reply: AA (func|0x80) code.</summary>
        public static byte[] Exception(byte[] f, byte code)
        {
            return new[] { f[0], (byte)(f[1] | 0x80), code };
        }

        /// <summary>Handles a request frame without CRC addressed to m; reply without CRC or null.</summary>
        public static byte[] Handle(Module m, byte[] frame)
        {
            RtuHandler h;
            if (!Functions.TryGetValue(frame[1], out h))
                return Exception(frame, 0x01);
            return h(m, frame);
        }

        /// <summary>CRC-16/Modbus: init 0xFFFF, reflected poly 0xA001.</summary>
        public static ushort Crc(byte[] data, int count)
        {
            ushort crc = 0xFFFF;
            for (int i = 0; i < count; i++)
            {
                crc ^= data[i];
                for (int b = 0; b < 8; b++)
                    crc = (crc & 1) != 0 ? (ushort)((crc >> 1) ^ 0xA001) : (ushort)(crc >> 1);
            }
            return crc;
        }

        /// <summary>True when the frame is at least addr+func+CRC and its CRC (low byte first) is right.</summary>
        public static bool CrcOk(byte[] frame)
        {
            if (frame.Length < 4) return false;
            ushort crc = Crc(frame, frame.Length - 2);
            return frame[frame.Length - 2] == (byte)crc && frame[frame.Length - 1] == (byte)(crc >> 8);
        }

        /// <summary>Appends the CRC, low byte first.</summary>
        public static byte[] WithCrc(byte[] pdu)
        {
            ushort crc = Crc(pdu, pdu.Length);
            var r = new byte[pdu.Length + 2];
            Array.Copy(pdu, r, pdu.Length);
            r[pdu.Length] = (byte)crc;
            r[pdu.Length + 1] = (byte)(crc >> 8);
            return r;
        }
    }
}
