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

            // Analog modules (sub-functions of the analog command set, our own choice).
            // 15: AI channel enable mask -> 4 bytes, low byte first; 16 + 4 bytes: sets it
            { 0x15, Ai((m, a, f) => Reply46(f, Bytes32(a.Enabled & a.AiMask))) },
            { 0x16, Ai((m, a, f) => Set46(f, 4, v => a.Enabled = a.Enabled & ~a.AiMask | Uint32(v, 0) & a.AiMask)) },
            // 17 CH: type code -> CH TT; 18 CH TT: sets it (codes with a range only)
            { 0x17, Ai((m, a, f) => AiChannel(f, a, 4, ch => Reply46(f, (byte)ch, a.AiType(ch)))) },
            { 0x18, Ai((m, a, f) => AiChannel(f, a, 5, ch => AnalogState.AiFullScale(f[4]) == 0
                ? Exception(f, 0x03) : Set46(f, 2, v => a.SetAiType(ch, v[1])))) },
            // 19: single-ended (1) or differential (0) -> V; 1A V: sets it
            { 0x19, Ai((m, a, f) => Reply46(f, (byte)(a.Single ? 1 : 0))) },
            { 0x1A, Ai((m, a, f) => f.Length == 4 && f[3] > 1 ? Exception(f, 0x03) : Set46(f, 1, v => a.Single = v[0] == 1)) },
            // 1B: DSub connector, 1 = disconnected -> V
            { 0x1B, Ai((m, a, f) => Reply46(f, (byte)(a.DSubOpen ? 1 : 0))) },
            // 1C: sample config (0 = 10 Hz, 1 = 1 Hz) -> V; 1D V: sets it
            { 0x1C, Ai((m, a, f) => Reply46(f, (byte)a.Sample)) },
            { 0x1D, Ai((m, a, f) => f.Length == 4 && f[3] > 1 ? Exception(f, 0x03) : Set46(f, 1, v => a.Sample = v[0])) },
            // 1E CH: CJC offset counts -> CH HI LO (signed 16 bits); 1F CH HI LO: sets it
            { 0x1E, Ai((m, a, f) => AiChannel(f, a, 4, ch => Reply46(f, (byte)ch, (byte)(a.Cjc(ch) >> 8), (byte)a.Cjc(ch)))) },
            { 0x1F, Ai((m, a, f) => AiChannel(f, a, 6, ch => Set46(f, 3, v => a.SetCjc(ch, (short)(v[1] << 8 | v[2]))))) },
            // 31: strain gauge bridges -> V (bit 0 CH0, bit 1 CH1: 0 full, 1 half); 32 V: sets it
            { 0x31, Ai((m, a, f) => !a.HasBridge ? Exception(f, 0x01) : Reply46(f, (byte)a.Bridge)) },
            { 0x32, Ai((m, a, f) => !a.HasBridge ? Exception(f, 0x01) : f.Length == 4 && f[3] > 3 ? Exception(f, 0x03) : Set46(f, 1, v => a.Bridge = v[0])) },
            // 2D: display unit -> V (0 degrees C, 1 degrees F); 2E V: sets it
            { 0x2D, Ai((m, a, f) => Reply46(f, (byte)(a.Fahrenheit ? 1 : 0))) },
            { 0x2E, Ai((m, a, f) => f.Length == 4 && f[3] > 1 ? Exception(f, 0x03) : Set46(f, 1, v => a.Fahrenheit = v[0] == 1)) },
            // 2F TT: user type code 70..77 -> TT + A, B, C (floats, low byte first); 30 TT A B C: sets them
            { 0x2F, Ai((m, a, f) => f.Length != 4 || f[3] < 0x70 || f[3] > 0x77 ? Exception(f, 0x03)
                : Reply46(f, Concat(new[] { f[3] }, Concat(Concat(Bytes32(a.UserCoefficients[f[3] - 0x70, 0]), Bytes32(a.UserCoefficients[f[3] - 0x70, 1])), Bytes32(a.UserCoefficients[f[3] - 0x70, 2]))))) },
            { 0x30, Ai((m, a, f) => f.Length != 16 || f[3] < 0x70 || f[3] > 0x77 ? Exception(f, 0x03)
                : Set46(f, 13, v => { for (int i = 0; i < 3; i++) a.UserCoefficients[v[0] - 0x70, i] = Uint32(v, 1 + 4 * i); })) },
            // 2B CH: temperature offset -> CH + float (low byte first); 2C CH float: sets it
            { 0x2B, Ai((m, a, f) => AiChannel(f, a, 4, ch => Reply46(f, Concat(new[] { (byte)ch }, FloatBytes((float)a.TempOffset(ch)))))) },
            { 0x2C, Ai((m, a, f) => AiChannel(f, a, 8, ch => Set46(f, 5, v => a.SetTempOffset(ch, BitConverter.ToSingle(new[] { v[1], v[2], v[3], v[4] }, 0))))) },
            // 33 CH: linear mapping -> CH E + inLow, inHigh, outLow, outHigh (floats, low byte first);
            // 34 CH E + the four floats: sets it (our own sub-functions)
            { 0x33, Ai((m, a, f) => AiChannel(f, a, 4, ch =>
            {
                byte[] r = { (byte)ch, (byte)(a.LinearEnabled(ch) ? 1 : 0) };
                foreach (float v in a.LinearMap(ch))
                    r = Concat(r, FloatBytes(v));
                return Reply46(f, r);
            })) },
            { 0x34, Ai((m, a, f) => AiChannel(f, a, 21, ch => f[4] > 1 ? Exception(f, 0x03)
                : Set46(f, 18, v => a.SetLinearMap(ch, v[1] == 1, new[] { Float32(v, 2), Float32(v, 6), Float32(v, 10), Float32(v, 14) })))) },
            // 20: 7016 channel select (0 CH0, 1 CH1, 2 dual) -> V; 21 V: sets it
            { 0x20, Ai((m, a, f) => Reply46(f, (byte)a.ChannelSelect)) },
            { 0x21, Ai((m, a, f) => f.Length == 4 && f[3] > 2 ? Exception(f, 0x03) : Set46(f, 1, v => a.ChannelSelect = v[0])) },
            // Alarms (modules with AI and DO). 22 CH MODE: sets the mode (0 off, 1 momentary, 2 latch)
            { 0x22, Alarm((m, a, f) => AiChannel(f, a, 5, ch => f[4] > 2 ? Exception(f, 0x03) : Set46(f, 2, v => a.SetAlarmMode(ch, v[1])))) },
            // 23 CH: mode -> CH MODE
            { 0x23, Alarm((m, a, f) => AiChannel(f, a, 4, ch => Reply46(f, (byte)ch, (byte)a.AlarmMode(ch)))) },
            // 24 CH HL F0..F3: sets the high (HL 1) or low (0) limit, IEEE float low byte first
            { 0x24, Alarm((m, a, f) => AiChannel(f, a, 9, ch => f[4] > 1 ? Exception(f, 0x03)
                : Set46(f, 6, v => a.SetAlarmLimit(ch, v[1] == 1, Float32(v, 2))))) },
            // 25 CH HL: reads it -> CH HL F0..F3
            { 0x25, Alarm((m, a, f) => AiChannel(f, a, 5, ch => f[4] > 1 ? Exception(f, 0x03)
                : Reply46(f, Concat(new[] { (byte)ch, f[4] }, FloatBytes((float)a.AlarmLimit(ch, f[4] == 1)))))) },
            // 26 CH: clears the latched alarm (CH FF: every channel)
            { 0x26, Alarm(ClearLatch) },
            // 27: high-alarm mask (4 bytes) + low-alarm mask (4 bytes), low byte first
            { 0x27, Alarm((m, a, f) => Reply46(f, Concat(Bytes32(a.HighAlarms), Bytes32(a.LowAlarms)))) },
            // LED (D models). 28: 0 = the module's AI, 1 = the host's data -> V; 29 V: sets it
            { 0x28, Led((m, a, f) => Reply46(f, (byte)a.LedMode)) },
            { 0x29, Led((m, a, f) => f.Length == 4 && f[3] > 1 ? Exception(f, 0x03) : Set46(f, 1, v => a.LedMode = v[0])) },
            // 2A + text in ASCII: the host's text (up to 5 digits/signs, points not counted)
            { 0x2A, Led(SetLedText) },
            // Power-on and safe DO of modules with AI and DO (state keys pon and safe):
            // 40 -> PV SV; 41 PV SV: sets them
            { 0x40, Alarm((m, a, f) => Reply46(f, (byte)Dcon.Hex(m.Get("pon", "0")), (byte)Dcon.Hex(m.Get("safe", "0")))) },
            { 0x41, Alarm((m, a, f) => Set46(f, 2, v =>
            {
                m.State["pon"] = (v[0] & m.Dio.DoMask).ToString("X2");
                m.State["safe"] = (v[1] & m.Dio.DoMask).ToString("X2");
            })) },
            // DL-30x data loggers (DL30x.cs): 42 -> buzzer seconds, 43 V: sets it (0..251);
            // 44 / 45 auto baseline (0/1); 46 / 47 backlight; 48 / 49 humidity offset and
            // 4A / 4B temperature offset (float, low byte first); 4C -> Y MO D H MI S (year
            // from 2000), 4D Y MO D H MI S: sets the clock
            { 0x42, Dl((m, d, f) => Reply46(f, (byte)d.Buzzer)) },
            { 0x43, Dl((m, d, f) => f.Length == 4 && f[3] > 251 ? Exception(f, 0x03) : Set46(f, 1, v => d.Buzzer = v[0])) },
            { 0x44, Dl((m, d, f) => Reply46(f, (byte)d.AutoBaseline)) },
            { 0x45, Dl((m, d, f) => f.Length == 4 && f[3] > 1 ? Exception(f, 0x03) : Set46(f, 1, v => d.AutoBaseline = v[0])) },
            { 0x46, Dl((m, d, f) => Reply46(f, (byte)d.BackLight)) },
            { 0x47, Dl((m, d, f) => Set46(f, 1, v => d.BackLight = v[0])) },
            { 0x48, Dl((m, d, f) => Reply46(f, FloatBytes((float)d.HumidityOffset))) },
            { 0x49, Dl((m, d, f) => Set46(f, 4, v => d.SetHumidityOffset(Math.Round(Float32(v, 0), 2)))) },
            { 0x4A, Dl((m, d, f) => Reply46(f, FloatBytes((float)d.TemperatureOffset))) },
            { 0x4B, Dl((m, d, f) => Set46(f, 4, v => d.SetTemperatureOffset(Math.Round(Float32(v, 0), 2)))) },
            { 0x4C, Dl((m, d, f) => Reply46(f, Array.ConvertAll(d.ClockFields(), x => (byte)x))) },
            { 0x4D, Dl((m, d, f) => f.Length != 9 || !d.SetClock(Array.ConvertAll(new[] { f[3], f[4], f[5], f[6], f[7], f[8] }, x => (int)x))
                ? Exception(f, 0x03) : Set46(f, 6, v => { })) },
        };

        // ---- Analog sub-functions

        private delegate byte[] AnalogHandler(Module m, AnalogState a, byte[] frame);

        /// <summary>The handler for modules with AI; exception 01 for others.</summary>
        private static RtuHandler Ai(AnalogHandler h)
        {
            return (m, f) => m.Analog != null && m.Analog.AiBase > 0 ? h(m, m.Analog, f) : Exception(f, 0x01);
        }

        /// <summary>Alarms: modules with AI and DO.</summary>
        private static RtuHandler Alarm(AnalogHandler h)
        {
            return Ai((m, a, f) => m.Dio != null && m.Dio.DoCount > 0 ? h(m, a, f) : Exception(f, 0x01));
        }

        private delegate byte[] DlHandler(Module m, Dl30xState d, byte[] frame);

        /// <summary>DL-30x data loggers; exception 01 for others.</summary>
        private static RtuHandler Dl(DlHandler h)
        {
            return (m, f) => m.Analog != null && m.Analog.Dl != null ? h(m, m.Analog.Dl, f) : Exception(f, 0x01);
        }

        private static RtuHandler Led(AnalogHandler h)
        {
            return (m, f) => Dcon.IsLedModel(m) ? h(m, m.Analog, f) : Exception(f, 0x01);
        }

        /// <summary>A request AA 46 SS CH ... of the given length whose CH is an AI channel now.</summary>
        private static byte[] AiChannel(byte[] f, AnalogState a, int length, Func<int, byte[]> h)
        {
            if (f.Length != length) return Exception(f, 0x03);
            return f[3] < a.AiCount ? h(f[3]) : Exception(f, 0x03);
        }

        private static byte[] ClearLatch(Module m, AnalogState a, byte[] f)
        {
            if (f.Length == 4 && f[3] == 0xFF)
                return Set46(f, 1, v => { for (int ch = 0; ch < a.AiCount; ch++) a.ClearLatch(ch); });
            return AiChannel(f, a, 4, ch => Set46(f, 1, v => a.ClearLatch(ch)));
        }

        private static byte[] SetLedText(Module m, AnalogState a, byte[] f)
        {
            string text = Encoding.ASCII.GetString(f, 3, f.Length - 3);
            if (!Dcon.LedTextOk(text)) return Exception(f, 0x03);
            a.LedText = text;
            return (byte[])f.Clone();
        }

        private static byte[] Bytes32(uint v)
        {
            return new[] { (byte)v, (byte)(v >> 8), (byte)(v >> 16), (byte)(v >> 24) };
        }

        private static uint Uint32(byte[] b, int at)
        {
            return (uint)(b[at] | b[at + 1] << 8 | b[at + 2] << 16 | b[at + 3] << 24);
        }

        /// <summary>IEEE float, low byte first.</summary>
        private static byte[] FloatBytes(float v)
        {
            return Bytes32(BitConverter.ToUInt32(BitConverter.GetBytes(v), 0));
        }

        private static float Float32(byte[] b, int at)
        {
            return BitConverter.ToSingle(BitConverter.GetBytes(Uint32(b, at)), 0);
        }

        private static byte[] Concat(byte[] a, byte[] b)
        {
            var r = new byte[a.Length + b.Length];
            a.CopyTo(r, 0);
            b.CopyTo(r, a.Length);
            return r;
        }

        // ---- Analog values as registers: signed 16-bit counts by the Modbus data format
        // (0x46 07/08): 1 = engineering count (value * EnginSize), else two's complement
        // (value / full scale * 32767), or with the data key x100=1 channel 0 as is and the
        // others x 100 (DL-30x); an AO with a range from 0 or 4 up uses 0..65535 for it.

        private static bool EngineeringFormat(Module m)
        {
            return (m.Format & 0x03) == 1;
        }

        /// <summary>AI channel ch as a register: 32767 over range, -32768 under range; null
        /// when its type code has no range.</summary>
        private static ushort? AiRegister(Module m, int ch)
        {
            byte tt = m.Analog.AiType(ch);
            double fs = AnalogState.AiFullScale(tt), v = m.Analog.AiValue(ch);
            if (fs == 0) return null;
            int range = AnalogState.AiRangeState(tt, v);
            if (range != 0) return (ushort)(range > 0 ? 32767 : -32768);
            v = m.Analog.Shown(ch);
            if (m.GetInt("x100", 0) == 1)   // data key x100=1: channel 0 as is, the others x 100 (DL-30x)
                return (ushort)Dcon.AnalogCount(ch == 0 ? v : v * 100);
            return (ushort)Dcon.AnalogCount(EngineeringFormat(m) ? v * AnalogState.EnginSize(tt) : v / fs * 32767);
        }

        private static ushort AoRegister(Module m, int ch, double v)
        {
            byte tt = m.Analog.AoType(ch);
            if (!EngineeringFormat(m) && AnalogState.AoLow(tt) >= 0)
                return (ushort)Math.Round((v - AnalogState.AoLow(tt)) / (AnalogState.AoFullScale(tt) - AnalogState.AoLow(tt)) * 65535);
            return (ushort)Dcon.AnalogCount(EngineeringFormat(m) ? v * AnalogState.EnginSize(AnalogState.AoCode(tt)) : v / AnalogState.AoFullScale(tt) * 32767);
        }

        /// <summary>A register written to AO channel ch as a value; false when outside its range.</summary>
        private static bool AoValue(Module m, int ch, int register, out double v)
        {
            byte tt = m.Analog.AoType(ch);
            short count = (short)register;
            if (!EngineeringFormat(m) && AnalogState.AoLow(tt) >= 0)
                v = AnalogState.AoLow(tt) + (ushort)register / 65535.0 * (AnalogState.AoFullScale(tt) - AnalogState.AoLow(tt));
            else
                v = EngineeringFormat(m) ? (double)count / AnalogState.EnginSize(AnalogState.AoCode(tt)) : Math.Max(count / 32767.0, -1) * AnalogState.AoFullScale(tt);
            return AnalogState.AoInRange(tt, v);
        }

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
        // AO modules (analog command set): 0+ch current output, 32+ch last value written,
        // 200+ch power-on value, 232+ch safe value, 264+ch type code << 8 | slew code,
        // 296 open-wire mask, 297 battery backup mask.
        private static byte[] ReadHoldingRegisters(Module m, byte[] f)
        {
            int start, qty;
            byte[] error;
            if (!ReadRange(f, 125, out start, out qty, out error)) return error;
            int ao = m.Analog != null ? m.Analog.AoCount : 0;
            return RegistersReply(f, start, qty, a =>
            {
                if (a == 100) return (ushort)(m.WatchdogEnabled ? 1 : 0);
                if (a == 101) return (ushort)m.WatchdogTimeout;
                if (ao == 0) return null;
                if (a < ao) return AoRegister(m, a, m.Analog.AoOutput(a));
                if (a >= 32 && a < 32 + ao) return AoRegister(m, a - 32, m.Analog.AoWritten(a - 32));
                if (a >= 200 && a < 200 + ao) return AoRegister(m, a - 200, m.Analog.AoPowerOn(a - 200));
                if (a >= 232 && a < 232 + ao) return AoRegister(m, a - 232, m.Analog.AoSafe(a - 232));
                if (a >= 264 && a < 264 + ao) return (ushort)(m.Analog.AoType(a - 264) << 8 | m.Analog.AoSlew(a - 264));
                if (a == 296) return (ushort)(m.Analog.Wire & AnalogState.Mask(ao));
                if (a == 297) return (ushort)(m.Analog.Battery & AnalogState.Mask(ao));
                return null;
            });
        }

        // 04: input registers 0.. = counter N low 16 bits, 32+2N / 33+2N = counter N as
        // 32 bits (high word first), 100 = status (our own choice). On a module with AI,
        // 0.. = the AI channels instead (analog command set).
        private static byte[] ReadInputRegisters(Module m, byte[] f)
        {
            int start, qty;
            byte[] error;
            if (!ReadRange(f, 125, out start, out qty, out error)) return error;
            int di = m.Dio != null ? m.Dio.DiCount : 0;
            int ai = m.Analog != null ? m.Analog.AiCount : 0;
            return RegistersReply(f, start, qty, a =>
            {
                if (ai > 0)
                {
                    if (a < ai) return AiRegister(m, a);
                }
                else if (a < di) return (ushort)m.Dio.Counter(a);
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
                if (on) m.Dio.DoWritten |= 1u << a;
                else m.Dio.DoWritten &= ~(1u << a);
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
        // up to 255), 102 = any value clears the status (our own choice); AO registers as
        // read by 03 except the read-only 32+ch and 296. The reply echoes the request.
        private static byte[] WriteSingleRegister(Module m, byte[] f)
        {
            if (f.Length != 6) return Exception(f, 0x03);
            int a = f[2] << 8 | f[3];
            int v = f[4] << 8 | f[5];
            if (m.Analog != null && m.Analog.AoCount > 0 && a != 100 && a != 101 && a != 102)
                return WriteAoRegister(m, f, a, v);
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

        private static byte[] WriteAoRegister(Module m, byte[] f, int a, int v)
        {
            AnalogState an = m.Analog;
            int ao = an.AoCount;
            double value;
            if (a < ao)
            {
                if (!AoValue(m, a, v, out value)) return Exception(f, 0x03);
                an.WriteAo(a, value);
            }
            else if (a >= 200 && a < 200 + ao)
            {
                if (!AoValue(m, a - 200, v, out value)) return Exception(f, 0x03);
                an.SetAoPowerOn(a - 200, value);
            }
            else if (a >= 232 && a < 232 + ao)
            {
                if (!AoValue(m, a - 232, v, out value)) return Exception(f, 0x03);
                an.SetAoSafe(a - 232, value);
            }
            else if (a >= 264 && a < 264 + ao)
            {
                if (AnalogState.AoFullScale((byte)(v >> 8)) == 0 || (v & 0xFF) > 15) return Exception(f, 0x03);
                an.SetAoType(a - 264, (byte)(v >> 8));
                an.SetAoSlew(a - 264, (byte)(v & 0xFF));
            }
            else if (a == 297)
                an.Battery = (uint)v & AnalogState.Mask(ao);
            else
                return Exception(f, 0x02);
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
                if ((f[7 + i / 8] >> (i % 8) & 1) == 1) m.Dio.DoWritten |= bit;
                else m.Dio.DoWritten &= ~bit;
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
