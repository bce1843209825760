using System;
using System.Collections;
using System.IO;

namespace LANNOTRA
{
    /// <summary>
    /// Files of the program: the search options beside the program and the text logs in
    /// logger_report below it.
    /// </summary>
    public static class Document
    {
        /// <summary>
        /// Folder of the logs, ending with a separator so that a file name can be appended.
        /// </summary>
        public static string logPath = Path.Combine(Platform.GetAppPath(), "logger_report") + Path.DirectorySeparatorChar;

        private static string SearchOptionFile
        {
            get { return Path.Combine(Platform.GetAppPath(), "SearchOption.ini"); }
        }

        /// <summary>
        /// Reads Utility.sOption from the option file, one key=value a line, and the program's
        /// Debug and LogProtocol flags. A missing file or key leaves the current value.
        /// </summary>
        public static void LoadSearchOption()
        {
            if (!File.Exists(SearchOptionFile))
                return;
            SearchComportOption o = Utility.sOption;
            foreach (string line in File.ReadAllLines(SearchOptionFile))
            {
                string[] kv = line.Split(new char[] { '=' }, 2);
                if (kv.Length < 2)
                    continue;
                string v = kv[1].Trim();
                try
                {
                    switch (kv[0].Trim())
                    {
                        case "Port": o.portNumber = Convert.ToInt16(v); break;
                        case "StartAddress": o.startAddress = Convert.ToInt16(v); break;
                        case "EndAddress": o.endAddress = Convert.ToInt16(v); break;
                        case "Timeout": o.useTimeout = Convert.ToInt16(v); break;
                        case "BaudRate":
                            o.baudrate.Clear();
                            foreach (string code in v.Split(','))
                            {
                                if (code.Trim() != string.Empty)
                                    o.baudrate.Add(Convert.ToInt16(code));
                            }
                            break;
                        case "NoChecksum": o.noChecksum = v == "1"; break;
                        case "NeedChecksum": o.needChecksum = v == "1"; break;
                        case "DCON": o.useDCON = v == "1"; break;
                        case "ModbusRTU": o.useRTU = v == "1"; break;
                        case "ModbusASCII": o.useASCII = v == "1"; break;
                        case "N81": o.useN81 = v == "1"; break;
                        case "N82": o.useN82 = v == "1"; break;
                        case "E81": o.useEven = v == "1"; break;
                        case "O81": o.useOdd = v == "1"; break;
                        case "RTSToggle": o.needRTSToggle = v == "1"; break;
                        case "Debug": Utility.Debug = v == "1"; break;
                        case "LogProtocol": Utility.LogProtocol = v == "1"; break;
                    }
                }
                catch (FormatException)
                {
                    // A value that is not a number keeps the current setting.
                }
            }
        }

        /// <summary>
        /// Writes Utility.sOption to the option file.
        /// </summary>
        public static void SaveSearchOption()
        {
            SearchComportOption o = Utility.sOption;
            string baud = string.Empty;
            foreach (short code in o.baudrate)
                baud += (baud == string.Empty ? "" : ",") + code.ToString();
            string[] lines = {
                "Port=" + o.portNumber, "StartAddress=" + o.startAddress, "EndAddress=" + o.endAddress,
                "Timeout=" + o.useTimeout, "BaudRate=" + baud,
                "NoChecksum=" + Flag(o.noChecksum), "NeedChecksum=" + Flag(o.needChecksum),
                "DCON=" + Flag(o.useDCON), "ModbusRTU=" + Flag(o.useRTU), "ModbusASCII=" + Flag(o.useASCII),
                "N81=" + Flag(o.useN81), "N82=" + Flag(o.useN82), "E81=" + Flag(o.useEven), "O81=" + Flag(o.useOdd),
                "RTSToggle=" + Flag(o.needRTSToggle), "Debug=" + Flag(Utility.Debug), "LogProtocol=" + Flag(Utility.LogProtocol) };
            File.WriteAllLines(SearchOptionFile, lines);
        }

        /// <summary>
        /// Texts of a screen in a language: system/language/lang/id.txt, one "name=text" line a
        /// control. False when the file is missing.
        /// </summary>
        public static bool LoadLanguage(string id, string lang, ref ArrayList names, ref ArrayList texts)
        {
            string file = LanguageFile(id, lang);
            if (!File.Exists(file))
                return false;
            foreach (string line in File.ReadAllLines(file))
            {
                string[] kv = line.Split(new char[] { '=' }, 2);
                if (kv.Length == 2)
                {
                    names.Add(kv[0]);
                    texts.Add(kv[1]);
                }
            }
            return true;
        }

        /// <summary>
        /// Writes the texts of a screen in a language (see LoadLanguage), adding to the file when
        /// append is set.
        /// </summary>
        public static void SaveUILanguage(string id, string lang, ArrayList names, ArrayList texts, bool append)
        {
            string file = LanguageFile(id, lang);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            string[] lines = new string[names.Count];
            for (int i = 0; i < names.Count; i++)
                lines[i] = names[i] + "=" + texts[i];
            if (append)
                File.AppendAllLines(file, lines);
            else
                File.WriteAllLines(file, lines);
        }

        private static string LanguageFile(string id, string lang)
        {
            return Path.Combine(Platform.GetAppPath(), "system", "language", lang, id + ".txt");
        }

        private static string Flag(bool b)
        {
            return b ? "1" : "0";
        }

        /// <summary>
        /// Appends a time-stamped line to logPath + title + "_yyyyMMdd.log" ("Log" when title is
        /// empty). Called from read loops, so a failure to write is dropped.
        /// </summary>
        public static void TLog(string title, string text)
        {
            try
            {
                Directory.CreateDirectory(logPath);
                string file = logPath + (title == string.Empty ? "Log" : title) + "_" + DateTime.Now.ToString("yyyyMMdd") + ".log";
                File.AppendAllText(file, DateTime.Now.ToString("HH:mm:ss.fff") + " " + text + Environment.NewLine);
            }
            catch (Exception)
            {
            }
        }
    }
}
