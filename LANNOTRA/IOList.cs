using System;
using System.Collections.Generic;
using System.IO;

namespace LANNOTRA
{
    /// <summary>
    /// The module catalogue system/IOList.txt beside the program: what each module ID is, which
    /// screen configures it and which commands the command line offers for it.
    /// </summary>
    public static class IOList
    {
        private const int ID = 0, SERIES = 1, TYPE = 2, PROTOCOLS = 3, DI = 4, DO = 5, AI = 6, AO = 7, CF = 8,
            DLL = 9, NAMESPACE = 10, CLASS = 11, COMMANDS = 12, DESCRIPTION = 13;

        public static List<string> Load87KList()
        {
            return LoadSeries("87K");
        }

        public static List<string> Load7KList()
        {
            return LoadSeries("7K");
        }

        public static List<string> LoadtMList()
        {
            return LoadSeries("tM");
        }

        public static List<string> LoadXV()
        {
            return LoadSeries("XV");
        }

        /// <summary>
        /// Modules of every series that has no list of its own.
        /// </summary>
        public static List<string> LoadOthers()
        {
            return LoadSeries(null);
        }

        /// <summary>
        /// Fills io.module from the catalogue entry of io.module.ID and sets io.supportedProtocol.
        /// Returns false, leaving io as it is, when the ID is not in the catalogue.
        /// </summary>
        public static bool LoadModule(CIO io)
        {
            string[] m = FindModule(io.module.ID);
            if (m == null)
                return false;
            IOStruct module = io.module;
            module.moduleType = Convert.ToInt16(m[TYPE]);
            module.supportedProtocol = Convert.ToInt16(m[PROTOCOLS]);
            module.diCh = Convert.ToInt16(m[DI]);
            module.doCh = Convert.ToInt16(m[DO]);
            module.aiCh = Convert.ToInt16(m[AI]);
            module.aoCh = Convert.ToInt16(m[AO]);
            module.cfCh = Convert.ToInt16(m[CF]);
            module.moduleDLL = m[DLL];
            module.moduleNameSpace = m[NAMESPACE];
            module.moduleClass = m[CLASS];
            module.ioDescr = m[DESCRIPTION];
            module.Aliases = module.ID;
            io.supportedProtocol = module.supportedProtocol;
            return true;
        }

        /// <summary>
        /// The catalogue entry of a module ID, or null. A command-line choice such as
        /// "7017Z/10Ch" is looked up by the part before the '/'.
        /// </summary>
        internal static string[] FindModule(string id)
        {
            if (id == null)
                return null;
            id = id.Split('/')[0];
            foreach (string[] m in ReadSection("[Modules]", DESCRIPTION + 1))
            {
                if (m[ID] == id)
                    return m;
            }
            return null;
        }

        /// <summary>
        /// The command sets named in a catalogue entry.
        /// </summary>
        internal static string[] CommandSets(string[] module)
        {
            return module[COMMANDS].Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// The lines of a part of the catalogue split at ';'; comments, empty lines and lines with
        /// fewer than fields fields are skipped.
        /// </summary>
        internal static List<string[]> ReadSection(string section, int fields)
        {
            List<string[]> rows = new List<string[]>();
            bool inSection = false;
            foreach (string raw in File.ReadAllLines(Path.Combine(Platform.GetAppPath(), "system", "IOList.txt")))
            {
                string line = raw.Trim();
                if (line == string.Empty || line.StartsWith("#"))
                    continue;
                if (line.StartsWith("["))
                {
                    inSection = line == section;
                    continue;
                }
                string[] f = line.Split(';');
                if (inSection && f.Length >= fields)
                {
                    for (int i = 0; i < f.Length; i++)
                        f[i] = f[i].Trim();
                    rows.Add(f);
                }
            }
            return rows;
        }

        /// <summary>
        /// IDs of one series; null gives the series other than 87K, 7K, tM and XV.
        /// </summary>
        private static List<string> LoadSeries(string series)
        {
            List<string> ids = new List<string>();
            foreach (string[] m in ReadSection("[Modules]", DESCRIPTION + 1))
            {
                bool own = m[SERIES] == "87K" || m[SERIES] == "7K" || m[SERIES] == "tM" || m[SERIES] == "XV";
                if (series == null ? !own : m[SERIES] == series)
                    ids.Add(m[ID]);
            }
            return ids;
        }
    }
}
