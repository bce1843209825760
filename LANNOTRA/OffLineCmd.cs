using System;
using System.Collections.Generic;

namespace LANNOTRA
{
    /// <summary>
    /// The configuration commands of each slot of an offline 87Pn unit: module screens opened
    /// offline edit them through GetCmd and SetCmd, and IOConfigComment lists them.
    /// </summary>
    public static partial class OffLineIO
    {
        /// <summary>
        /// Per slot, each command as its lead character in hex followed by its data, e.g.
        /// "25" + "NNTTCCFF" for MODULE_CONFIG; AutoConfigTitle holds the command titles in step.
        /// </summary>
        public static List<string>[] AutoConfigCmd = NewSlots();
        public static List<string>[] AutoConfigTitle = NewSlots();

        private static List<string>[] NewSlots()
        {
            List<string>[] slots = new List<string>[8];
            for (int i = 0; i < slots.Length; i++)
                slots[i] = new List<string>();
            return slots;
        }

        /// <summary>
        /// The command titled title in the slot, with index set to its position, or an empty
        /// string and index -1.
        /// </summary>
        public static string GetCmd(short slot, string title, ref int index)
        {
            index = AutoConfigTitle[slot].IndexOf(title);
            return index < 0 ? string.Empty : AutoConfigCmd[slot][index];
        }

        /// <summary>
        /// Stores leadHex + data as the command titled title in the slot (replacing it, or added
        /// when absent), sets index to its position and returns the DCON text it stands for, e.g.
        /// "%" + address + data.
        /// </summary>
        public static string SetCmd(CIO io, short netAddress, short slot, ref int index, string leadHex, string title, string data)
        {
            string cmd = leadHex + data;
            if (index < 0 || index >= AutoConfigTitle[slot].Count || AutoConfigTitle[slot][index] != title)
                index = AutoConfigTitle[slot].IndexOf(title);
            if (index < 0)
            {
                AutoConfigTitle[slot].Add(title);
                AutoConfigCmd[slot].Add(cmd);
                index = AutoConfigCmd[slot].Count - 1;
            }
            else
                AutoConfigCmd[slot][index] = cmd;
            return ((char)Convert.ToByte(leadHex, 16)).ToString() + netAddress.ToString("X2") + data;
        }

        /// <summary>
        /// A 17Z/17D module switched between differential and single-ended inputs: its channel
        /// count follows (differential 8, single-ended 16; 10 and 20 for 17Z), and a module in a
        /// slot keeps the switch as its SINGLE_ENDED command (~AAZ0 or ~AAZ1).
        /// </summary>
        public static void ChangeSingle_DifferentConfigCmd(CIO io, bool isSingleEnded)
        {
            short channels = (short)(io.module.ID.IndexOf("17Z") >= 0 ? 10 : 8);
            io.module.aiCh = (short)(isSingleEnded ? channels * 2 : channels);
            if (io.slotLocate < 0)
                return;
            int index = -1;
            SetCmd(io, io.netAddress, io.slotLocate, ref index, "7E", "SINGLE_ENDED", "Z" + (isSingleEnded ? "1" : "0"));
        }

        /// <summary>
        /// The configuration-file line of one command: title=command, or "; " + text for a
        /// comment (lead ';', hex 3B).
        /// </summary>
        public static string GetOffLineCmdComments(CIO io, string title, string cmd)
        {
            if (cmd.StartsWith("3B"))
                return "; " + cmd.Substring(2);
            return title + "=" + cmd;
        }
    }
}
