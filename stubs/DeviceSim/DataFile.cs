// Part of the device stand-in for the RS-485 I/O modules: reads the data file
// (stubs/devices.txt format) that describes the controller and its modules.
//
// One item per line, '#' starts a comment, items are "kind key=value key=value ...":
//   pac name=WP9000-CE7 slots=8
//   module port=1 addr=1 id=7050 fw=B109 tt=40 cc=06 ff=00 proto=DCON
using System;
using System.Collections.Generic;
using System.IO;

namespace DeviceSim
{
    internal class DataFile
    {
        public readonly Dictionary<string, string> Pac = new Dictionary<string, string>();
        public readonly List<Module> Modules = new List<Module>();

        public static DataFile Load(string path)
        {
            var data = new DataFile();
            int lineNo = 0;
            foreach (string raw in File.ReadAllLines(path))
            {
                lineNo++;
                string line = raw;
                int hash = line.IndexOf('#');
                if (hash >= 0) line = line.Substring(0, hash);
                string[] tokens = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (tokens.Length == 0) continue;

                var kv = new Dictionary<string, string>();
                for (int i = 1; i < tokens.Length; i++)
                {
                    int eq = tokens[i].IndexOf('=');
                    if (eq <= 0)
                        throw new FormatException(path + " line " + lineNo + ": expected key=value, got '" + tokens[i] + "'");
                    kv[tokens[i].Substring(0, eq)] = tokens[i].Substring(eq + 1);
                }

                switch (tokens[0])
                {
                    case "pac":
                        foreach (var p in kv) data.Pac[p.Key] = p.Value;
                        break;
                    case "module":
                        data.Modules.Add(Module.FromPairs(kv, lineNo));
                        break;
                    default:
                        Console.Error.WriteLine("{0} line {1}: unknown item '{2}' ignored", path, lineNo, tokens[0]);
                        break;
                }
            }
            return data;
        }
    }
}
