using System;
using System.Collections.Generic;
using System.Linq;

using Net = System.Net;
using NetSockets = System.Net.Sockets;

namespace LANNOTRA
{
    public static partial class OffLineIO
    {
        /// <summary>
        /// Builds the comment header lines for one slot's IO module, or an empty list when the slot
        /// has no module.
        /// </summary>
        public static List<String> IOConfigComment(int slot, CIO io)
        {
            List<String> ConfigCmdHeader = new List<String>();
            string IDString;


            //Get the IO module name

            IDString = io.module.ID;
            // A module ID of " " or "Empty" skips everything, so the method returns an empty list.
            if ((IDString != " ") && (IDString != "Empty"))
            {
                // A remote module gets an "R" header, so slot 3 gives "[R3 Configurations]"
                // instead of "[Slot3 Configurations]".
                if (io.isRemote == true) ConfigCmdHeader.Add("[R" + slot.ToString() + " Configurations]");
                else ConfigCmdHeader.Add("[Slot" + slot.ToString() + " Configurations]");

                ConfigCmdHeader.Add("ID=" + IDString);
                // The firmware value is written as four uppercase hex digits plus "h", so 0x1A
                // becomes "001Ah".
                ConfigCmdHeader.Add("Firmware=" + String.Format("{0:X4}h",
                           Utility.ToFirmware(io.module.Firmware)));



                
                // The command and title lists for a slot are read in parallel by index, so the
                // title list must be at least as long as the command list.
                for (int inx = 0; inx < AutoConfigCmd[slot].Count; inx++)
                {
                    String cmd = AutoConfigCmd[slot].ElementAt(inx);
                    String Title = AutoConfigTitle[slot].ElementAt(inx);

                    String comment = GetOffLineCmdComments(io, Title, cmd);
                    ConfigCmdHeader.Add(comment);
                }

            }


            return ConfigCmdHeader;
        }
    }
}
