using System;
using System.Collections.Generic;
using System.IO;

namespace LANNOTRA
{
    /// <summary>
    /// The list of modules whose Modbus commands were logged (Utility.LogProtocol), kept beside
    /// the logs that CIO.SaveServiceCmd writes.
    /// </summary>
    public static class ModTable
    {
        /// <summary>
        /// Writes logPath + "ModbusRegisterSupportModuleList.txt": one line per module whose
        /// command table (ID.cs) is in logPath.
        /// </summary>
        public static void UpdateModbusRegisterSupportModuleList()
        {
            List<string> ids = new List<string>();
            foreach (string file in Directory.GetFiles(Document.logPath, "*.cs"))
                ids.Add(Path.GetFileNameWithoutExtension(file));
            ids.Sort();
            File.WriteAllLines(Document.logPath + "ModbusRegisterSupportModuleList.txt", ids.ToArray());
        }
    }
}
