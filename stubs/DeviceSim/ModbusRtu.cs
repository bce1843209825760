// Part of the device stand-in for the RS-485 I/O modules: the Modbus RTU side of
// a module (proto=RTU): CRC-16/Modbus and the function table.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace DeviceSim
{
    /// <summary>Handles one request PDU (frame without CRC, starting with the address);
    /// returns the reply without CRC, or null for no reply.</summary>
    internal delegate byte[] RtuHandler(Module m, byte[] frame);

    internal static class ModbusRtu
    {
        /// <summary>Handlers keyed by function code.</summary>
        public static readonly Dictionary<byte, RtuHandler> Functions = new Dictionary<byte, RtuHandler>
        {
            { 0x01, ReadCoils },
            { 0x02, ReadDiscreteInputs },
            { 0x03, ReadHoldingRegisters },
            { 0x04, ReadInputRegisters },
            { 0x05, WriteSingleCoil },
            { 0x06, WriteSingleRegister },
            { 0x0F, WriteMultipleCoils },
            { 0x46, Function46 },
        };

        /// <summary>Sub-functions of function 0x46 keyed by sub-function code
        /// (our own choice of sub-functions). Request AA 46 SS [data], reply AA 46 SS [data].</summary>
        public static readonly Dictionary<byte, RtuHandler> Sub46 = new Dictionary<byte, RtuHandler>
        {
            { 0x00, ReadModuleName },
            // 01: firmware -> text as ASCII
            { 0x01, (m, f) => Reply46(f, Encoding.ASCII.GetBytes(m.Firmware)) },
            // 02: address -> NN
            { 0x02, (m, f) => Reply46(f, (byte)m.Address) },
            // 04 NN: sets the address; the echo comes from the old one
            { 0x04, SetAddress },
            // 05: communication -> baud code, framing code (0 N81, 1 N82, 2 E81, 3 O81), protocol (0 DCON, 1 RTU)
            { 0x05, (m, f) => Reply46(f, (byte)(m.Config & 0x3F), (byte)(m.Config >> 6), (byte)(m.Proto == Protocol.Rtu ? 1 : 0)) },
            // 06 BB FF PP: sets them, in force after the echo (no INIT* needed under Modbus)
            { 0x06, SetCommunication },
            // 07: data format -> VV
            { 0x07, (m, f) => Reply46(f, m.Format) },
            // 08 VV: sets the data format
            { 0x08, (m, f) => Set46(f, 1, v => m.Format = v[0]) },
            // 09: type code -> TT
            { 0x09, (m, f) => Reply46(f, m.TypeCode) },
            // 0A TT: sets the type code
            { 0x0A, (m, f) => Set46(f, 1, v => m.TypeCode = v[0]) },
            // 0B: filter and fast mode (FF bits 7 and 5) -> 0/1 each
            { 0x0B, (m, f) => Reply46(f, (byte)(m.Format >> 7 & 1), (byte)(m.Format >> 5 & 1)) },
            // 0C VV: bit 7 filter, bit 5 fast mode
            { 0x0C, (m, f) => Set46(f, 1, v => m.Format = (byte)(m.Format & ~0xA0 | v[0] & 0xA0)) },
            // 0D: slew rate -> VV
            { 0x0D, (m, f) => Reply46(f, (byte)m.GetInt("slew", 0)) },
            // 0E VV: sets the slew rate
            { 0x0E, (m, f) => Set46(f, 1, v => m.State["slew"] = v[0].ToString(CultureInfo.InvariantCulture)) },
            // 0F: DI reverse -> 0/1
            { 0x0F, (m, f) => Reply46(f, (byte)(m.GetInt("direv", 0) == 1 ? 1 : 0)) },
            // 10 V: sets DI reverse
            { 0x10, SetReverse },
            // 11: response delay (ms) -> VV
            { 0x11, (m, f) => Reply46(f, (byte)m.Delay) },
            // 12 VV: sets the response delay
            { 0x12, (m, f) => Set46(f, 1, v => m.Delay = v[0]) },
            // 13: software watchdog (FF bit 4) -> 0/1; 14 V: sets it
            { 0x13, (m, f) => Reply46(f, (byte)(m.Format >> 4 & 1)) },
            { 0x14, (m, f) => Set46(f, 1, v => m.Format = (byte)(m.Format & ~0x10 | (v[0] & 1) << 4)) },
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

        /// <summary>Reply AA 46 SS + data.</summary>
        private static byte[] Reply46(byte[] f, params byte[] data)
        {
            var r = new List<byte> { f[0], 0x46, f[2] };
            r.AddRange(data);
            return r.ToArray();
        }

        /// <summary>A set sub-function with count data bytes: applies them and echoes the request.</summary>
        private static byte[] Set46(byte[] f, int count, Action<byte[]> apply)
        {
            if (f.Length != 3 + count) return Exception(f, 0x03);
            var data = new byte[count];
            Array.Copy(f, 3, data, 0, count);
            apply(data);
            return (byte[])f.Clone();
        }

        private static byte[] SetAddress(Module m, byte[] f)
        {
            if (f.Length == 4 && f[3] == 0) return Exception(f, 0x03);
            return Set46(f, 1, v => m.Address = v[0]);
        }

        private static byte[] SetCommunication(Module m, byte[] f)
        {
            if (f.Length == 6 && (f[3] < 3 || f[3] > 10 || f[4] > 3 || f[5] > 1)) return Exception(f, 0x03);
            return Set46(f, 3, v =>
            {
                m.Config = (byte)(v[1] << 6 | v[0]);
                m.Proto = v[2] == 1 ? Protocol.Rtu : Protocol.Dcon;
            });
        }

        private static byte[] SetReverse(Module m, byte[] f)
        {
            if (f.Length == 4 && f[3] > 1) return Exception(f, 0x03);
            return Set46(f, 1, v => m.State["direv"] = v[0].ToString(CultureInfo.InvariantCulture));
        }

        // ---- Standard functions. Bits are packed LSB first, as Modbus packs coils.

        /// <summary>Start address and quantity of a read request (AA FC start qty), or false
        /// (with the exception reply) when the frame or quantity is wrong.</summary>
        private static bool ReadRange(byte[] f, int maxQty, out int start, out int qty, out byte[] error)
        {
            start = qty = 0;
            error = null;
            if (f.Length != 6) { error = Exception(f, 0x03); return false; }
            start = f[2] << 8 | f[3];
            qty = f[4] << 8 | f[5];
            if (qty < 1 || qty > maxQty) { error = Exception(f, 0x03); return false; }
            return true;
        }

        /// <summary>Reply AA FC bytecount + bits, bit i of the reply = bit(start + i);
        /// bit returns null for an address that does not exist (exception 02).</summary>
        private static byte[] BitsReply(byte[] f, int start, int qty, Func<int, bool?> bit)
        {
            var bytes = new byte[(qty + 7) / 8];
            for (int i = 0; i < qty; i++)
            {
                bool? b = bit(start + i);
                if (!b.HasValue) return Exception(f, 0x02);
                if (b.Value) bytes[i / 8] |= (byte)(1 << (i % 8));
            }
            var r = new List<byte> { f[0], f[1], (byte)bytes.Length };
            r.AddRange(bytes);
            return r.ToArray();
        }

        /// <summary>Reply AA FC bytecount + registers (high byte first); register returns null
        /// for an address that does not exist (exception 02).</summary>
        private static byte[] RegistersReply(byte[] f, int start, int qty, Func<int, ushort?> register)
        {
            var r = new List<byte> { f[0], f[1], (byte)(qty * 2) };
            for (int i = 0; i < qty; i++)
            {
                ushort? v = register(start + i);
                if (!v.HasValue) return Exception(f, 0x02);
                r.Add((byte)(v.Value >> 8));
                r.Add((byte)v.Value);
            }
            return r.ToArray();
        }

        private static bool Bit(uint value, int n)
        {
            return (value >> n & 1) == 1;
        }

        // 01: coils 0.. = DO channels.
        private static byte[] ReadCoils(Module m, byte[] f)
        {
            if (m.Dio == null) return Exception(f, 0x01);
            int start, qty;
            byte[] error;
            if (!ReadRange(f, 2000, out start, out qty, out error)) return error;
            uint dout = m.Dio.DoValue;
            return BitsReply(f, start, qty, a => a < m.Dio.DoCount ? Bit(dout, a) : (bool?)null);
        }

        // 02: discrete inputs 0.. = DI, 32.. = latched-high DI, 64.. = latched-low DI (our own choice).
        private static byte[] ReadDiscreteInputs(Module m, byte[] f)
        {
            if (m.Dio == null) return Exception(f, 0x01);
            int start, qty;
            byte[] error;
            if (!ReadRange(f, 2000, out start, out qty, out error)) return error;
            int di = m.Dio.DiCount;
            uint value = m.Dio.DiValue, high = m.Dio.LatchedHigh, low = m.Dio.LatchedLow;
            return BitsReply(f, start, qty, a =>
            {
                if (a < di) return Bit(value, a);
                if (a >= 32 && a < 32 + di) return Bit(high, a - 32);
                if (a >= 64 && a < 64 + di) return Bit(low, a - 64);
                return null;
            });
        }

        // 03: holding registers 100 = host watchdog enable (0/1), 101 = its timeout (0.1 s) (our own choice).
        private static byte[] ReadHoldingRegisters(Module m, byte[] f)
        {
            int start, qty;
            byte[] error;
            if (!ReadRange(f, 125, out start, out qty, out error)) return error;
            return RegistersReply(f, start, qty, a =>
            {
                if (a == 100) return (ushort)(m.WatchdogEnabled ? 1 : 0);
                if (a == 101) return (ushort)m.WatchdogTimeout;
                return null;
            });
        }

        // 04: input registers 0.. = counter N low 16 bits, 32+2N / 33+2N = counter N as
        // 32 bits (high word first), 100 = status (our own choice).
        private static byte[] ReadInputRegisters(Module m, byte[] f)
        {
            int start, qty;
            byte[] error;
            if (!ReadRange(f, 125, out start, out qty, out error)) return error;
            int di = m.Dio != null ? m.Dio.DiCount : 0;
            return RegistersReply(f, start, qty, a =>
            {
                if (a < di) return (ushort)m.Dio.Counter(a);
                if (a >= 32 && a < 32 + 2 * di)
                {
                    uint c = m.Dio.Counter((a - 32) / 2);
                    return (ushort)((a - 32) % 2 == 0 ? c >> 16 : c);
                }
                if (a == 100) return m.Status;
                return null;
            });
        }

        // 05: coils 0.. = DO channel; 256+N (FF00) clears counter N; 512 (FF00) clears both
        // latches (our own choice). The reply echoes the request.
        private static byte[] WriteSingleCoil(Module m, byte[] f)
        {
            if (m.Dio == null) return Exception(f, 0x01);
            if (f.Length != 6) return Exception(f, 0x03);
            int a = f[2] << 8 | f[3];
            int v = f[4] << 8 | f[5];
            if (v != 0xFF00 && v != 0x0000) return Exception(f, 0x03);
            bool on = v == 0xFF00;
            if (a < m.Dio.DoCount)
            {
                if (on) m.Dio.DoValue |= 1u << a;
                else m.Dio.DoValue &= ~(1u << a);
            }
            else if (a >= 256 && a < 256 + m.Dio.DiCount)
            {
                if (on) m.Dio.ClearCounter(a - 256);
            }
            else if (a == 512)
            {
                if (on) m.Dio.ClearLatches();
            }
            else
                return Exception(f, 0x02);
            return (byte[])f.Clone();
        }

        // 06: holding register 100 = host watchdog enable (0/1), 101 = its timeout (0.1 s,
        // up to 255), 102 = any value clears the status (our own choice). The reply echoes the request.
        private static byte[] WriteSingleRegister(Module m, byte[] f)
        {
            if (f.Length != 6) return Exception(f, 0x03);
            int a = f[2] << 8 | f[3];
            int v = f[4] << 8 | f[5];
            switch (a)
            {
                case 100:
                    if (v > 1) return Exception(f, 0x03);
                    m.WatchdogEnabled = v == 1;
                    m.RestartWatchdog();
                    break;
                case 101:
                    if (v > 255) return Exception(f, 0x03);
                    m.WatchdogTimeout = v;
                    m.RestartWatchdog();
                    break;
                case 102:
                    m.Status = 0;
                    break;
                default:
                    return Exception(f, 0x02);
            }
            return (byte[])f.Clone();
        }

        // 0F: DO channels from the start address; reply AA 0F start qty.
        private static byte[] WriteMultipleCoils(Module m, byte[] f)
        {
            if (m.Dio == null) return Exception(f, 0x01);
            if (f.Length < 8) return Exception(f, 0x03);
            int start = f[2] << 8 | f[3];
            int qty = f[4] << 8 | f[5];
            if (qty < 1 || qty > 1968 || f[6] != (qty + 7) / 8 || f.Length != 7 + f[6])
                return Exception(f, 0x03);
            if (start + qty > m.Dio.DoCount) return Exception(f, 0x02);
            for (int i = 0; i < qty; i++)
            {
                uint bit = 1u << (start + i);
                if ((f[7 + i / 8] >> (i % 8) & 1) == 1) m.Dio.DoValue |= bit;
                else m.Dio.DoValue &= ~bit;
            }
            return new[] { f[0], f[1], f[2], f[3], f[4], f[5] };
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
