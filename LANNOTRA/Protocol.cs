using System;
using System.Reflection;
using System.Text;

namespace LANNOTRA
{
    /// <summary>
    /// Module commands shared by all kinds of modules: name, configuration, communication
    /// settings and the host watchdog, under DCON and Modbus. Each returns 0 when the module
    /// answered as expected, else a Var.ErrorCode.
    /// Modbus configuration uses function 0x46 with a sub-function:
    /// 00 name, 01 firmware, 02/04 read/set address, 05/06 read/set communication, 07/08 data
    /// format, 09/0A type code, 0B/0C filter, 0D/0E slew rate, 0F/10 DI reverse, 11/12 response
    /// delay, 13/14 software watchdog, 15/16 channel enable, 17/18 channel type code, 1B D-Sub
    /// connector; analog inputs use 19-21 and alarms 22-2A (AIProtocol).
    /// </summary>
    public static class Protocol
    {
        private static Assembly assem = Assembly.GetExecutingAssembly();
        private static AssemblyName assemN = assem.GetName();
        public static string assemName = assemN.Name;
        public static string assemVer = assemN.Version.ToString();

        public static string GetVersion()
        {
            return assemN.Version.ToString();
        }

        /// <summary>
        /// The low bitCount bits of value, bit 0 first, as 0/1 bytes.
        /// </summary>
        public static void toBinary(uint value, int bitCount, byte[] bits)
        {
            for (int i = 0; i < bitCount && i < bits.Length; i++)
                bits[i] = (byte)((value >> i) & 1);
        }

        #region Transport

        /// <summary>
        /// Sends a DCON command (e.g. "$012") and returns the reply without its checksum in rec.
        /// A command type already set on cmd is kept. A module configured offline (isRemote) is
        /// not on the line, so nothing is sent.
        /// </summary>
        internal static short Dcon(CIO io, ref CmdDebug cmd, Var.CmdType type, string command, ref string rec)
        {
            if (io.isRemote)
                return (short)Var.ErrorCode.Comport_Not_Open;
            if (cmd.cmdType == 0)
                cmd.cmdType = (short)type;
            cmd.cmd = command;
            short readCnt = 0, wT = 0;
            rec = string.Empty;
            short ret = IOAPI.doDCONCmd(io, cmd, ref readCnt, command, ref rec, ref wT);
            if (ret == 0 && (rec.Length == 0 || rec[0] == '?'))
                ret = (short)Var.ErrorCode.ERR_CallToInvalidIOchannel;
            return ret;
        }

        /// <summary>
        /// Sends a DCON command whose reply is "!AA" + data and returns the data.
        /// </summary>
        internal static short DconData(CIO io, ref CmdDebug cmd, Var.CmdType type, string command, ref string data)
        {
            string rec = string.Empty;
            short ret = Dcon(io, ref cmd, type, command, ref rec);
            if (ret != 0)
                return ret;
            if (rec[0] != '!' || rec.Length < 3)
                return (short)Var.ErrorCode.ERR_CommResponseLengthError;
            data = rec.Substring(3);
            return 0;
        }

        /// <summary>
        /// The DCON address field of io: two uppercase hex digits.
        /// </summary>
        internal static string AA(CIO io)
        {
            return io.netAddress.ToString("X2");
        }

        /// <summary>
        /// Sends a Modbus request (address first, without CRC or LRC) and returns the reply the
        /// same way. An exception reply or another function code gives an error.
        /// </summary>
        internal static short Modbus(CIO io, ref CmdDebug cmd, Var.CmdType type, byte[] request, ref byte[] reply)
        {
            if (io.isRemote)
                return (short)Var.ErrorCode.Comport_Not_Open;
            if (cmd.cmdType == 0)
                cmd.cmdType = (short)type;
            byte[] buf = new byte[1024];
            short readCnt = 0, wT = 0;
            short ret = IOAPI.doModbusCmd(io, cmd, (short)request.Length, request, ref readCnt, buf, ref wT);
            if (ret != 0)
                return ret;
            // RTU counts bytes up to the CRC; ASCII counts the hex characters after ':' up to the LRC.
            int n = io.useProtocol == COMM_PROTOCOL.Modbus_RTU ? readCnt - 2 : (readCnt - 1) / 2 - 1;
            if (n < 2 || buf[1] != request[1])
                return (short)Var.ErrorCode.ERR_CallToInvalidIOchannel;
            reply = new byte[n];
            Array.Copy(buf, reply, n);
            return 0;
        }

        /// <summary>
        /// Function 0x46 with a sub-function and data; returns the reply's data after the
        /// sub-function byte.
        /// </summary>
        internal static short Sub46(CIO io, ref CmdDebug cmd, Var.CmdType type, byte sub, byte[] data, ref byte[] replyData)
        {
            byte[] request = new byte[3 + data.Length];
            request[0] = (byte)io.netAddress;
            request[1] = 0x46;
            request[2] = sub;
            data.CopyTo(request, 3);
            byte[] reply = null;
            short ret = Modbus(io, ref cmd, type, request, ref reply);
            if (ret != 0)
                return ret;
            if (reply.Length < 3 || reply[2] != sub)
                return (short)Var.ErrorCode.ERR_CallToInvalidIOchannel;
            replyData = new byte[reply.Length - 3];
            Array.Copy(reply, 3, replyData, 0, replyData.Length);
            return 0;
        }

        /// <summary>
        /// Reads one byte through a 0x46 sub-function.
        /// </summary>
        internal static short Get46(CIO io, ref CmdDebug cmd, byte sub, ref byte value)
        {
            byte[] data = null;
            short ret = Sub46(io, ref cmd, Var.CmdType._SR_GET_, sub, new byte[0], ref data);
            if (ret == 0 && data.Length < 1)
                ret = (short)Var.ErrorCode.ERR_CommResponseLengthError;
            if (ret == 0)
                value = data[0];
            return ret;
        }

        /// <summary>
        /// Writes bytes through a 0x46 sub-function, which echoes them.
        /// </summary>
        internal static short Set46(CIO io, ref CmdDebug cmd, byte sub, params byte[] values)
        {
            byte[] data = null;
            return Sub46(io, ref cmd, Var.CmdType._SR_SET_, sub, values, ref data);
        }

        private static bool IsDcon(CIO io)
        {
            return io.useProtocol == COMM_PROTOCOL.Traditional_DCON;
        }

        private static short Hex(string s, int start, int length, ref byte value)
        {
            if (s.Length < start + length)
                return (short)Var.ErrorCode.ERR_CommResponseLengthError;
            value = Convert.ToByte(s.Substring(start, length), 16);
            return 0;
        }

        #endregion Transport

        #region Name and configuration

        /// <summary>
        /// Module name: DCON $AAM -> !AA(name); Modbus 0x46 00 -> name in ASCII.
        /// </summary>
        public static short GetModuleName(CIO io, ref string name)
        {
            CmdDebug cmd = new CmdDebug("GetModuleName");
            if (IsDcon(io))
            {
                string data = string.Empty;
                short ret = DconData(io, ref cmd, Var.CmdType._SR_GET_, "$" + AA(io) + "M", ref data);
                if (ret == 0)
                    name = data;
                return ret;
            }
            byte[] reply = null;
            short r = Sub46(io, ref cmd, Var.CmdType._SR_GET_, 0x00, new byte[0], ref reply);
            if (r == 0)
                name = Encoding.ASCII.GetString(reply);
            return r;
        }

        /// <summary>
        /// DCON $AA2 -> !AATTCCFF: type code, baud/framing (CC bits 0-5 baud code, 6-7 framing)
        /// and data format. Offline, the MODULE_CONFIG command of the slot holds them.
        /// </summary>
        public static short GetModuleConfig(CIO io, ref CmdDebug cmd, ref byte tt, ref byte cc, ref byte ff)
        {
            string rec = string.Empty;
            short ret;
            if (io.isRemote)
            {
                int index = -1;
                string stored = OffLineIO.GetCmd(io.slotLocate, "MODULE_CONFIG", ref index);
                if (index < 0)
                    return (short)Var.ErrorCode.Comport_Not_Open;
                rec = "!" + stored.Substring(2);
                cmd.rec = rec;
                ret = 0;
            }
            else
                ret = Dcon(io, ref cmd, Var.CmdType._SR_GET_, "$" + AA(io) + "2", ref rec);
            if (ret == 0 && rec.Length < 9)
                ret = (short)Var.ErrorCode.ERR_CommResponseLengthError;
            if (ret == 0)
            {
                Hex(rec, 3, 2, ref tt);
                Hex(rec, 5, 2, ref cc);
                Hex(rec, 7, 2, ref ff);
            }
            return ret;
        }

        /// <summary>
        /// DCON %AANNTTCCFF -> !NN: new address, type code, baud/framing and data format. On
        /// success io and the main window's list take the new address. Offline the command is
        /// kept as the slot's MODULE_CONFIG.
        /// </summary>
        public static short SetModuleConfig(CIO io, ref CmdDebug cmd, byte newAddr, byte tt, byte cc, byte ff)
        {
            string data = newAddr.ToString("X2") + tt.ToString("X2") + cc.ToString("X2") + ff.ToString("X2");
            if (io.isRemote)
            {
                int index = -1;
                cmd.cmd = OffLineIO.SetCmd(io, io.netAddress, io.slotLocate, ref index, "25", "MODULE_CONFIG", data);
                return 0;
            }
            string rec = string.Empty;
            short ret = Dcon(io, ref cmd, Var.CmdType._SR_SET_, "%" + AA(io) + data, ref rec);
            if (ret == 0 && !rec.StartsWith("!" + newAddr.ToString("X2")))
                ret = (short)Var.ErrorCode.ERR_CommResponseLengthError;
            if (ret == 0 && io.netAddress != newAddr)
            {
                io.netAddress = newAddr;
                EventCenter.UpdateAddress(newAddr);
            }
            return ret;
        }

        /// <summary>
        /// DCON $AAPN: the protocol the module speaks from now on (0 DCON, 1 Modbus RTU, 3 Modbus
        /// ASCII).
        /// </summary>
        public static short SetModuleProtocol(CIO io, ref CmdDebug cmd, byte protocol)
        {
            string rec = string.Empty;
            return Dcon(io, ref cmd, Var.CmdType._SR_SET_, "$" + AA(io) + "P" + protocol.ToString(), ref rec);
        }

        /// <summary>
        /// Modbus: baud code, framing code (0 N81, 1 N82, 2 E81, 3 O81) and protocol, which the
        /// module takes after answering.
        /// </summary>
        public static short SetCommunicationPara(CIO io, ref CmdDebug cmd, byte baud, byte parity, byte protocol)
        {
            return Set46(io, ref cmd, 0x06, baud, parity, protocol);
        }

        public static short GetModbusAddress(CIO io, ref CmdDebug cmd, ref byte address)
        {
            return Get46(io, ref cmd, 0x02, ref address);
        }

        /// <summary>
        /// Modbus: the module answers at the new address from now on; io follows it.
        /// </summary>
        public static short SetModbusAddress(CIO io, ref CmdDebug cmd, byte address)
        {
            short ret = Set46(io, ref cmd, 0x04, address);
            if (ret == 0 && io.netAddress != address)
            {
                io.netAddress = address;
                EventCenter.UpdateAddress(address);
            }
            return ret;
        }

        public static short GetModbusDataFormat(CIO io, ref CmdDebug cmd, ref byte format)
        {
            return Get46(io, ref cmd, 0x07, ref format);
        }

        public static short SetModbusDataFormat(CIO io, ref CmdDebug cmd, byte format)
        {
            return Set46(io, ref cmd, 0x08, format);
        }

        public static short GetModuleTypeCode(CIO io, ref CmdDebug cmd, ref byte tt)
        {
            return Get46(io, ref cmd, 0x09, ref tt);
        }

        public static short SetModuleTypeCode(CIO io, ref CmdDebug cmd, byte tt)
        {
            return Set46(io, ref cmd, 0x0A, tt);
        }

        /// <summary>
        /// Modbus: filter enabled and fast mode (FF bits 7 and 5) as 0/1.
        /// </summary>
        public static short GetModuleFF(CIO io, ref CmdDebug cmd, ref byte filterEn, ref byte fast)
        {
            byte[] data = null;
            short ret = Sub46(io, ref cmd, Var.CmdType._SR_GET_, 0x0B, new byte[0], ref data);
            if (ret == 0 && data.Length < 2)
                ret = (short)Var.ErrorCode.ERR_CommResponseLengthError;
            if (ret == 0)
            {
                filterEn = data[0];
                fast = data[1];
            }
            return ret;
        }

        /// <summary>
        /// Modbus: bit 7 filter enabled, bit 5 fast mode.
        /// </summary>
        public static short SetModuleFF(CIO io, ref CmdDebug cmd, byte value)
        {
            return Set46(io, ref cmd, 0x0C, value);
        }

        public static short GetModuleSlewRate(CIO io, ref CmdDebug cmd, ref byte slew)
        {
            return Get46(io, ref cmd, 0x0D, ref slew);
        }

        public static short SetModuleSlewRate(CIO io, ref CmdDebug cmd, byte slew)
        {
            return Set46(io, ref cmd, 0x0E, slew);
        }

        /// <summary>
        /// Response delay in ms: DCON ~AARD -> !AAVV; Modbus 0x46 11.
        /// </summary>
        public static short GetResponseDelayTime(CIO io, ref CmdDebug cmd, ref short delay)
        {
            byte value = 0;
            short ret;
            if (IsDcon(io))
            {
                string data = string.Empty;
                ret = DconData(io, ref cmd, Var.CmdType._SR_GET_, "~" + AA(io) + "RD", ref data);
                if (ret == 0)
                    ret = Hex(data, 0, 2, ref value);
            }
            else
                ret = Get46(io, ref cmd, 0x11, ref value);
            if (ret == 0)
                delay = value;
            return ret;
        }

        public static short SetResponseDelayTime(CIO io, ref CmdDebug cmd, short delay)
        {
            if (!IsDcon(io))
                return Set46(io, ref cmd, 0x12, (byte)delay);
            string rec = string.Empty;
            return Dcon(io, ref cmd, Var.CmdType._SR_SET_, "~" + AA(io) + "RD" + ((byte)delay).ToString("X2"), ref rec);
        }

        /// <summary>
        /// Radio power of ZT modules: ~AARF -> !AAVV.
        /// </summary>
        public static short GetRFPower(CIO io, ref CmdDebug cmd, ref short power)
        {
            string data = string.Empty;
            byte value = 0;
            short ret = DconData(io, ref cmd, Var.CmdType._SR_GET_, "~" + AA(io) + "RF", ref data);
            if (ret == 0)
                ret = Hex(data, 0, 2, ref value);
            if (ret == 0)
                power = value;
            return ret;
        }

        public static short SetRFPower(CIO io, ref CmdDebug cmd, short power)
        {
            string rec = string.Empty;
            return Dcon(io, ref cmd, Var.CmdType._SR_SET_, "~" + AA(io) + "RF" + ((byte)power).ToString("X2"), ref rec);
        }

        /// <summary>
        /// DIP switches of ZT modules: $AAS -> !AA + 16 switch bits (4 hex digits) + a value
        /// whose bits 4-7 are the rotary switch (2 hex digits).
        /// </summary>
        public static short ReadDipSW(CIO io, ref CmdDebug cmd, ref short val, byte[] dip)
        {
            string data = string.Empty;
            short ret = DconData(io, ref cmd, Var.CmdType._SR_STATUS_, "$" + AA(io) + "S", ref data);
            if (ret == 0 && data.Length < 6)
                ret = (short)Var.ErrorCode.ERR_CommResponseLengthError;
            if (ret == 0)
            {
                toBinary(Convert.ToUInt32(data.Substring(0, 4), 16), 16, dip);
                val = Convert.ToInt16(data.Substring(4, 2), 16);
            }
            return ret;
        }

        /// <summary>
        /// Switches of the lighting and sensor modules with the same command as ReadDipSW: the
        /// value is the rotary switch, and a third field (2 hex digits), when present, is aux.
        /// </summary>
        public static short ReadLCDipSW(CIO io, ref CmdDebug cmd, ref short rotary, ref short aux, byte[] dip)
        {
            string data = string.Empty;
            short ret = DconData(io, ref cmd, Var.CmdType._SR_STATUS_, "$" + AA(io) + "S", ref data);
            if (ret == 0 && data.Length < 6)
                ret = (short)Var.ErrorCode.ERR_CommResponseLengthError;
            if (ret == 0)
            {
                toBinary(Convert.ToUInt32(data.Substring(0, 4), 16), 16, dip);
                rotary = Convert.ToInt16(data.Substring(4, 2), 16);
                aux = (short)(data.Length >= 8 ? Convert.ToInt16(data.Substring(6, 2), 16) : 0);
            }
            return ret;
        }

        #endregion Name and configuration

        #region Host watchdog

        /// <summary>
        /// Module status: DCON ~AA0 -> !AASS; Modbus input register 100. Bit 0x04 is set after
        /// the host watchdog timed out.
        /// </summary>
        public static short GetModuleStatus(CIO io, ref CmdDebug cmd, ref byte status)
        {
            if (IsDcon(io))
            {
                string data = string.Empty;
                short ret = DconData(io, ref cmd, Var.CmdType._SR_STATUS_, "~" + AA(io) + "0", ref data);
                return ret == 0 ? Hex(data, 0, 2, ref status) : ret;
            }
            ushort value = 0;
            short r = ReadRegister(io, ref cmd, 0x04, 100, ref value);
            if (r == 0)
                status = (byte)value;
            return r;
        }

        /// <summary>
        /// Clears the module status: DCON ~AA1; Modbus holding register 102.
        /// </summary>
        public static short ClearModuleStatus(CIO io, ref CmdDebug cmd)
        {
            if (!IsDcon(io))
                return WriteRegister(io, ref cmd, 102, 0);
            string rec = string.Empty;
            return Dcon(io, ref cmd, Var.CmdType._CR_CLEAR_, "~" + AA(io) + "1", ref rec);
        }

        /// <summary>
        /// Host watchdog: enabled (0/1) and timeout in 0.1 s. DCON ~AA2 -> !AAEVV; Modbus
        /// holding registers 100 and 101.
        /// </summary>
        public static short GetHostWDT(CIO io, ref CmdDebug cmd, ref short enable, ref short timeout)
        {
            if (IsDcon(io))
            {
                string data = string.Empty;
                byte value = 0;
                short ret = DconData(io, ref cmd, Var.CmdType._SR_GET_, "~" + AA(io) + "2", ref data);
                if (ret == 0)
                    ret = Hex(data, 1, 2, ref value);
                if (ret == 0)
                {
                    enable = (short)(data[0] == '1' ? 1 : 0);
                    timeout = value;
                }
                return ret;
            }
            ushort en = 0, to = 0;
            short r = ReadRegister(io, ref cmd, 0x03, 100, ref en);
            if (r == 0)
                r = ReadRegister(io, ref cmd, 0x03, 101, ref to);
            if (r == 0)
            {
                enable = (short)en;
                timeout = (short)to;
            }
            return r;
        }

        public static short SetHostWDT(CIO io, ref CmdDebug cmd, short enable, short timeout)
        {
            if (!IsDcon(io))
            {
                short r = WriteRegister(io, ref cmd, 101, (ushort)timeout);
                return r == 0 ? WriteRegister(io, ref cmd, 100, (ushort)enable) : r;
            }
            string rec = string.Empty;
            return Dcon(io, ref cmd, Var.CmdType._SR_SET_, "~" + AA(io) + "3" + (enable != 0 ? "1" : "0") + ((byte)timeout).ToString("X2"), ref rec);
        }

        /// <summary>
        /// Modbus function 03 or 04: one register.
        /// </summary>
        internal static short ReadRegister(CIO io, ref CmdDebug cmd, byte function, ushort address, ref ushort value)
        {
            byte[] reply = null;
            byte[] request = { (byte)io.netAddress, function, (byte)(address >> 8), (byte)address, 0, 1 };
            short ret = Modbus(io, ref cmd, Var.CmdType._SR_GET_, request, ref reply);
            if (ret == 0 && reply.Length < 5)
                ret = (short)Var.ErrorCode.ERR_CommResponseLengthError;
            if (ret == 0)
                value = (ushort)((reply[3] << 8) + reply[4]);
            return ret;
        }

        /// <summary>
        /// Modbus function 06: one holding register.
        /// </summary>
        internal static short WriteRegister(CIO io, ref CmdDebug cmd, ushort address, ushort value)
        {
            byte[] reply = null;
            byte[] request = { (byte)io.netAddress, 0x06, (byte)(address >> 8), (byte)address, (byte)(value >> 8), (byte)value };
            return Modbus(io, ref cmd, Var.CmdType._SR_SET_, request, ref reply);
        }

        #endregion Host watchdog

        #region Channels

        /// <summary>
        /// DCON channel field: C + channel number in hex.
        /// </summary>
        internal static string Ch(short ch)
        {
            return "C" + ch.ToString("X");
        }

        /// <summary>
        /// Type code of one channel: DCON $AA8Ci -> !AACiRrr; Modbus 0x46 17 [ch] -> [ch, tt].
        /// </summary>
        public static short GetChTypeCode(CIO io, ref CmdDebug cmd, short ch, ref byte tt)
        {
            if (IsDcon(io))
            {
                string data = string.Empty;
                short ret = DconData(io, ref cmd, Var.CmdType._SR_GET_, "$" + AA(io) + "8" + Ch(ch), ref data);
                return ret == 0 ? Hex(data, data.Length - 2, 2, ref tt) : ret;
            }
            byte[] reply = null;
            short r = Sub46(io, ref cmd, Var.CmdType._SR_GET_, 0x17, new byte[] { (byte)ch }, ref reply);
            if (r == 0 && reply.Length < 2)
                r = (short)Var.ErrorCode.ERR_CommResponseLengthError;
            if (r == 0)
                tt = reply[1];
            return r;
        }

        /// <summary>
        /// DCON $AA7CiRrr; Modbus 0x46 18 [ch, tt].
        /// </summary>
        public static short SetChTypeCode(CIO io, ref CmdDebug cmd, short ch, byte tt)
        {
            if (!IsDcon(io))
                return Set46(io, ref cmd, 0x18, (byte)ch, tt);
            string rec = string.Empty;
            return Dcon(io, ref cmd, Var.CmdType._SR_SET_, "$" + AA(io) + "7" + Ch(ch) + "R" + tt.ToString("X2"), ref rec);
        }

        /// <summary>
        /// Enabled channels, channel 0 in bit 0: DCON $AA6 -> !AA + mask (2 hex digits per 8
        /// channels); Modbus 0x46 15 -> 4 bytes, low byte first.
        /// </summary>
        public static short GetChannelStatus(CIO io, ref CmdDebug cmd, ref uint status)
        {
            if (IsDcon(io))
            {
                string data = string.Empty;
                short ret = DconData(io, ref cmd, Var.CmdType._SR_GET_, "$" + AA(io) + "6", ref data);
                if (ret == 0 && data.Length < 2)
                    ret = (short)Var.ErrorCode.ERR_CommResponseLengthError;
                if (ret == 0)
                    status = Convert.ToUInt32(data, 16);
                return ret;
            }
            byte[] reply = null;
            short r = Sub46(io, ref cmd, Var.CmdType._SR_GET_, 0x15, new byte[0], ref reply);
            if (r == 0 && reply.Length < 4)
                r = (short)Var.ErrorCode.ERR_CommResponseLengthError;
            if (r == 0)
                status = BitConverter.ToUInt32(reply, 0);
            return r;
        }

        /// <summary>
        /// DCON $AA5 + mask, as wide as the module's channels; Modbus 0x46 16 [4 bytes].
        /// </summary>
        public static short SetChannelStatus(CIO io, ref CmdDebug cmd, uint status)
        {
            if (!IsDcon(io))
                return Set46(io, ref cmd, 0x16, (byte)status, (byte)(status >> 8), (byte)(status >> 16), (byte)(status >> 24));
            string rec = string.Empty;
            string mask = status.ToString("X8");
            int digits = Math.Max(1, (io.module.aiCh + 7) / 8) * 2;
            return Dcon(io, ref cmd, Var.CmdType._SR_SET_, "$" + AA(io) + "5" + mask.Substring(8 - digits), ref rec);
        }

        /// <summary>
        /// Whether the D-Sub connector is unplugged (1) or in place (0): DCON ~AAB -> !AAV;
        /// Modbus 0x46 1B.
        /// </summary>
        public static short GetDSubConnector(CIO io, ref CmdDebug cmd, ref byte state)
        {
            if (!IsDcon(io))
                return Get46(io, ref cmd, 0x1B, ref state);
            string data = string.Empty;
            short ret = DconData(io, ref cmd, Var.CmdType._SR_STATUS_, "~" + AA(io) + "B", ref data);
            return ret == 0 ? Hex(data, 0, 1, ref state) : ret;
        }

        #endregion Channels
    }
}
