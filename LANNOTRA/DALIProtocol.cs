using System;

namespace LANNOTRA
{
    /// <summary>
    /// DALI master module commands (DCON). The module keeps
    /// the gears' short addresses and runs the bus jobs itself:
    /// ~AALS starts a bus search (!AA), ~AALT -> !AA + 0 done / 1 searching;
    /// ~AALM -> !AA + 16 hex digits, bit A set for each short address A found;
    /// ~AALA + MM allocates short addresses (00 all gears, FF gears without one, 2A+1 the gear at
    /// A again), ~AALB -> !AA + status digit + count (2 hex digits);
    /// ~AALC + OO + NN changes short address OO to NN (FF removes it), ~AALD -> !AA + status digit;
    /// ~AALW + B + YY + DD puts the forward frame YY DD into command buffer B and sends it,
    /// ~AALR + B -> !AA + status digit + answer (2 hex digits).
    /// The module repeats configuration commands (32-129) on the bus as DALI asks.
    /// Frames: YY is 2A+1 for short address A, 128+2G+1 for group G and 255 for broadcast
    /// (the even forms 2A, 128+2G and 254 carry an arc power level as DD), or a special command.
    /// </summary>
    public static class DALIProtocol
    {
        /// <summary>
        /// Texts of the command buffer's statuses 0..7.
        /// </summary>
        private static readonly string[] ResponseStatus = {
            "no command", "command to be executed", "executing command",
            "command finished and answer not available", "command finished and no answer received",
            "command finished and answer got data", "command finished and invalid data in answer",
            "command finished and answer too early" };

        /// <summary>
        /// Longest wait for a command buffer to finish, in ms.
        /// </summary>
        private const long BusTimeout = 2000;

        private static string LCommand(CIO io, string op)
        {
            return "~" + Protocol.AA(io) + "L" + op;
        }

        /// <summary>
        /// Sends a bus job's command, which the module acknowledges with !AA.
        /// </summary>
        private static short Start(CIO io, ref CmdDebug cmd, string op)
        {
            string data = string.Empty;
            return Protocol.DconData(io, ref cmd, Var.CmdType._SR_QUERY_, LCommand(io, op), ref data);
        }

        /// <summary>
        /// Reads a status reply of at least digits hex digits.
        /// </summary>
        private static short Status(CIO io, ref CmdDebug cmd, string op, int digits, ref string data)
        {
            short ret = Protocol.DconData(io, ref cmd, Var.CmdType._SR_GET_, LCommand(io, op), ref data);
            if (ret == 0 && data.Length < digits)
                ret = (short)Var.ErrorCode.ERR_CommResponseLengthError;
            return ret;
        }

        public static short StartDaliSearching(CIO io, ref CmdDebug cmd)
        {
            return Start(io, ref cmd, "S");
        }

        /// <summary>
        /// 0 once the search has finished.
        /// </summary>
        public static short GetDaliSearchingStatus(CIO io, ref CmdDebug cmd, ref short status)
        {
            string data = string.Empty;
            short ret = Status(io, ref cmd, "T", 1, ref data);
            if (ret == 0)
                status = Convert.ToInt16(data.Substring(0, 1), 16);
            return ret;
        }

        /// <summary>
        /// map[A] = 1 for each short address A on the bus, else 0.
        /// </summary>
        public static short GetAllDaliMap(CIO io, ref CmdDebug cmd, byte[] map)
        {
            string data = string.Empty;
            short ret = Status(io, ref cmd, "M", 16, ref data);
            if (ret == 0)
            {
                ulong bits = Convert.ToUInt64(data.Substring(0, 16), 16);
                for (int a = 0; a < 64; a++)
                    map[a] = (byte)((bits >> a) & 1);
            }
            return ret;
        }

        public static short AllocateDaliAddr(CIO io, ref CmdDebug cmd, byte mode)
        {
            return Start(io, ref cmd, "A" + mode.ToString("X2"));
        }

        /// <summary>
        /// status 0 none, 1 finished (counter gears allocated), 2 allocating, 3 old address not
        /// available, 4 invalid address data, 5 too many addresses.
        /// </summary>
        public static short GetAllocateAddrStatus(CIO io, ref CmdDebug cmd, ref short counter, ref short status)
        {
            string data = string.Empty;
            short ret = Status(io, ref cmd, "B", 3, ref data);
            if (ret == 0)
            {
                status = Convert.ToInt16(data.Substring(0, 1), 16);
                counter = Convert.ToInt16(data.Substring(1, 2), 16);
            }
            return ret;
        }

        public static short ChangedDaliAddr(CIO io, ref CmdDebug cmd, short oldAddress, short newAddress)
        {
            return Start(io, ref cmd, "C" + oldAddress.ToString("X2") + newAddress.ToString("X2"));
        }

        /// <summary>
        /// status 0 none, 1 changed, 2 changing, 3 invalid old address, 4 invalid new address.
        /// </summary>
        public static short GetChangedDaliStatus(CIO io, ref CmdDebug cmd, ref short status)
        {
            string data = string.Empty;
            short ret = Status(io, ref cmd, "D", 1, ref data);
            if (ret == 0)
                status = Convert.ToInt16(data.Substring(0, 1), 16);
            return ret;
        }

        /// <summary>
        /// Sends the forward frame address + data through command buffer buf.
        /// </summary>
        public static short SendDaliCmd(CIO io, ref CmdDebug cmd, short address, short data, short buf)
        {
            return Start(io, ref cmd, "W" + buf.ToString("X1") + (address & 0xFF).ToString("X2") + (data & 0xFF).ToString("X2"));
        }

        /// <summary>
        /// Status (0..7, see ResponseStatus) and answer of command buffer buf.
        /// </summary>
        public static short GetDaliRespAndStatus(CIO io, ref CmdDebug cmd, short buf, ref short data, ref short status)
        {
            string reply = string.Empty;
            short ret = Status(io, ref cmd, "R" + buf.ToString("X1"), 3, ref reply);
            if (ret == 0)
            {
                status = Convert.ToInt16(reply.Substring(0, 1), 16);
                data = Convert.ToInt16(reply.Substring(1, 2), 16);
            }
            return ret;
        }

        /// <summary>
        /// Sends a frame through buffer 0 and waits until it has finished: resp is the answer,
        /// status the buffer's status, wT the ms taken and desc the status text.
        /// </summary>
        public static short DALI_SendRec(CIO io, ref CmdDebug cmd, short address, short command, ref short resp, ref short status, ref long wT, ref string desc)
        {
            HiResTimer timer = new HiResTimer();
            long start = timer.Value;
            short ret = SendDaliCmd(io, ref cmd, address, command, 0);
            while (ret == 0)
            {
                ret = GetDaliRespAndStatus(io, ref cmd, 0, ref resp, ref status);
                if (ret == 0 && status >= 3 && status < ResponseStatus.Length)
                {
                    desc = ResponseStatus[status];
                    break;
                }
                if (timer.Value - start > BusTimeout)
                    ret = (short)Var.ErrorCode.ERR_ComRespTimeout;
            }
            wT = timer.Value - start;
            return ret;
        }

        /// <summary>
        /// Sends an arc power level (address in its even form).
        /// </summary>
        public static short DALI_LampSendRec(CIO io, ref CmdDebug cmd, short address, short level, ref short resp, ref short status, ref long wT, ref string desc)
        {
            return DALI_SendRec(io, ref cmd, address, level, ref resp, ref status, ref wT, ref desc);
        }

        /// <summary>
        /// Sends a command; 0 when it has finished.
        /// </summary>
        private static short Command(CIO io, ref CmdDebug cmd, short address, int command)
        {
            short resp = 0, status = 0;
            long wT = 0;
            string desc = string.Empty;
            return DALI_SendRec(io, ref cmd, address, (short)command, ref resp, ref status, ref wT, ref desc);
        }

        /// <summary>
        /// Sends a query; 0 when one answer came back.
        /// </summary>
        private static short Query(CIO io, ref CmdDebug cmd, short address, int command, ref short value)
        {
            short resp = 0, status = 0;
            long wT = 0;
            string desc = string.Empty;
            short ret = DALI_SendRec(io, ref cmd, address, (short)command, ref resp, ref status, ref wT, ref desc);
            if (ret == 0 && status != 5)
                ret = (short)Var.ErrorCode.ERR_ComRespTimeout;
            if (ret == 0)
                value = resp;
            return ret;
        }

        /// <summary>
        /// Loads the DTR (special command 0xA3) with value and stores it with command.
        /// </summary>
        private static short StoreDTR(CIO io, ref CmdDebug cmd, short address, int command, short value)
        {
            short ret = Command(io, ref cmd, 0xA3, value & 0xFF);
            if (ret == 0)
                ret = Command(io, ref cmd, address, command);
            return ret;
        }

        public static short DALI_AddToGroup(CIO io, ref CmdDebug cmd, short address, short group)
        {
            return Command(io, ref cmd, address, 96 + group);
        }

        public static short DALI_RemoveFromGroup(CIO io, ref CmdDebug cmd, short address, short group)
        {
            return Command(io, ref cmd, address, 112 + group);
        }

        /// <summary>
        /// map[G] = 1 for each group G the gear belongs to.
        /// </summary>
        public static short DALI_ShowAddressInGroups(CIO io, ref CmdDebug cmd, short address, byte[] map)
        {
            short low = 0, high = 0;
            short ret = Query(io, ref cmd, address, 192, ref low);
            if (ret == 0)
                ret = Query(io, ref cmd, address, 193, ref high);
            if (ret == 0)
            {
                for (int g = 0; g < 16; g++)
                    map[g] = (byte)(((high << 8 | low) >> g) & 1);
            }
            return ret;
        }

        public static short DALI_GetLampLevel(CIO io, ref CmdDebug cmd, short address, ref short level)
        {
            return Query(io, ref cmd, address, 160, ref level);
        }

        public static short DALI_GetMaxLevel(CIO io, ref CmdDebug cmd, short address, ref short level)
        {
            return Query(io, ref cmd, address, 161, ref level);
        }

        public static short DALI_GetMinLevel(CIO io, ref CmdDebug cmd, short address, ref short level)
        {
            return Query(io, ref cmd, address, 162, ref level);
        }

        public static short DALI_GetPowerONLevel(CIO io, ref CmdDebug cmd, short address, ref short level)
        {
            return Query(io, ref cmd, address, 163, ref level);
        }

        public static short DALI_GetSystemFailureLevel(CIO io, ref CmdDebug cmd, short address, ref short level)
        {
            return Query(io, ref cmd, address, 164, ref level);
        }

        /// <summary>
        /// Fade time and fade rate, 4 bits each in the answer.
        /// </summary>
        public static short DALI_GetFadeParameter(CIO io, ref CmdDebug cmd, short address, ref short time, ref short rate)
        {
            short value = 0;
            short ret = Query(io, ref cmd, address, 165, ref value);
            if (ret == 0)
            {
                time = (short)(value >> 4);
                rate = (short)(value & 0x0F);
            }
            return ret;
        }

        /// <summary>
        /// Level of a scene; 255 when the scene holds none.
        /// </summary>
        public static short DALI_GetSceneLevel(CIO io, ref CmdDebug cmd, short address, short scene, ref short level)
        {
            return Query(io, ref cmd, address, 176 + scene, ref level);
        }

        public static short DALI_SetMaxLevel(CIO io, ref CmdDebug cmd, short address, short level)
        {
            return StoreDTR(io, ref cmd, address, 42, level);
        }

        public static short DALI_SetMinLevel(CIO io, ref CmdDebug cmd, short address, short level)
        {
            return StoreDTR(io, ref cmd, address, 43, level);
        }

        public static short DALI_SetSystemFailureLevel(CIO io, ref CmdDebug cmd, short address, short level)
        {
            return StoreDTR(io, ref cmd, address, 44, level);
        }

        public static short DALI_SetPowerONLevel(CIO io, ref CmdDebug cmd, short address, short level)
        {
            return StoreDTR(io, ref cmd, address, 45, level);
        }

        public static short DALI_SetFadeTime(CIO io, ref CmdDebug cmd, short address, short time)
        {
            return StoreDTR(io, ref cmd, address, 46, time);
        }

        public static short DALI_SetFadeRate(CIO io, ref CmdDebug cmd, short address, short rate)
        {
            return StoreDTR(io, ref cmd, address, 47, rate);
        }

        /// <summary>
        /// Power commands 0..8: off, up, down, step up, step down, recall max, recall min, step
        /// down and off, on and step up.
        /// </summary>
        public static short DALI_PowerControl(CIO io, ref CmdDebug cmd, short address, short command)
        {
            return Command(io, ref cmd, address, command);
        }

        public static short DALI_StoreSeceneLevel(CIO io, ref CmdDebug cmd, short address, short scene, short level)
        {
            return StoreDTR(io, ref cmd, address, 64 + scene, level);
        }

        public static short DALI_GoToSecene(CIO io, ref CmdDebug cmd, short address, short scene)
        {
            return Command(io, ref cmd, address, 16 + scene);
        }

        public static short DALI_ClearSecene(CIO io, ref CmdDebug cmd, short address, short scene)
        {
            return Command(io, ref cmd, address, 80 + scene);
        }
    }
}
