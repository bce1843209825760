using System;
using System.Collections.Generic;

namespace LANNOTRA
{
    /// <summary>
    /// Command names and texts of the command line, from the [Commands] part of the catalogue:
    /// Set;Name;DCON command;Modbus command, where AA stands for the module address.
    /// </summary>
    public static class CmdParser
    {
        private const int SET = 0, NAME = 1, DCON = 2, MODBUS = 3;

        /// <summary>
        /// Adds the names of the commands of io.module.ID to names; false when the ID is not in
        /// the catalogue.
        /// </summary>
        public static bool LoadSupportCmdName(CIO io, List<string> names)
        {
            List<string[]> commands = ModuleCommands(io);
            if (commands == null)
                return false;
            foreach (string[] c in commands)
                names.Add(c[NAME]);
            return true;
        }

        /// <summary>
        /// Sets cmd.cmd to the text of the command cmd.cmdName under io.useProtocol, with the
        /// address io.netAddress: DCON text, spaced hex bytes for Modbus RTU, ':' and hex for
        /// Modbus ASCII. AA stays in the text when io.netAddress is no address (no address chosen
        /// on the command line), for the user to fill in. A command without a text for that
        /// protocol gives an empty text.
        /// </summary>
        public static void GetCmdByName(CIO io, ref CmdDebug cmd)
        {
            List<string[]> commands = ModuleCommands(io);
            if (commands == null)
                return;
            foreach (string[] c in commands)
            {
                if (c[NAME] != cmd.cmdName)
                    continue;
                string text = io.useProtocol == COMM_PROTOCOL.Traditional_DCON ? c[DCON] : c[MODBUS];
                if (io.netAddress >= 0 && io.netAddress <= 255)
                    text = text.Replace("AA", io.netAddress.ToString("X2"));
                if (io.useProtocol == COMM_PROTOCOL.Modbus_ASCII && text != string.Empty)
                    text = ":" + text.Replace(" ", "");
                cmd.cmd = text;
                return;
            }
        }

        private static List<string[]> ModuleCommands(CIO io)
        {
            string[] module = IOList.FindModule(io.module.ID);
            if (module == null)
                return null;
            List<string> sets = new List<string>(IOList.CommandSets(module));
            List<string[]> commands = new List<string[]>();
            foreach (string[] c in IOList.ReadSection("[Commands]", MODBUS + 1))
            {
                if (sets.Contains(c[SET]))
                    commands.Add(c);
            }
            return commands;
        }
    }
}
