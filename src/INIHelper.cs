using System;
using System.Collections.Generic;
using System.Text;

namespace priteVex
{
    /// <summary>
    /// Holds one INI file in memory: [section] lines, each followed by its key=value lines, read
    /// and written as UTF-8 text with managed code only.
    /// </summary>
    public class INIHelper
    {
        public string File = "";
        Dictionary<string, Dictionary<string, string>> sections = new Dictionary<string, Dictionary<string, string>>();

        /// <summary>
        /// Reads the file when it exists; a missing file leaves no sections until set_Data adds them.
        /// </summary>
        public INIHelper(string Filename)
        {
            File = Filename;
            if (!Exist()) return;

            string appkey = null;
            foreach (string line in System.IO.File.ReadAllLines(Filename, Encoding.UTF8))
            {
                int eq = line.IndexOf('=');
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    appkey = line.Substring(1, line.Length - 2);
                }
                else if (appkey != null && eq > 0)
                {
                    // The value is all that follows the first '='.
                    set_Data(appkey, line.Substring(0, eq), line.Substring(eq + 1));
                }
            }
        }

        public string get_Data(string appkey, string subkey, string defaltvalue)
        {
            Dictionary<string, string> section;
            string value;
            if (!sections.TryGetValue(appkey, out section)) return defaltvalue;
            if (!section.TryGetValue(subkey, out value)) return defaltvalue;
            return value;
        }

        /// <summary>
        /// Sets the value in memory, adding the section or key when missing; Flush writes it.
        /// </summary>
        public void set_Data(string appkey, string subkey, string value)
        {
            Dictionary<string, string> section;
            if (!sections.TryGetValue(appkey, out section))
            {
                section = new Dictionary<string, string>();
                sections.Add(appkey, section);
            }
            section[subkey] = value;
        }

        public bool Exist()
        {
            return System.IO.File.Exists(File);
        }

        /// <summary>
        /// Creates the file empty; the sections held in memory stay until Flush writes them.
        /// </summary>
        public void CreateFile()
        {
            System.IO.File.WriteAllText(File, "", Encoding.UTF8);
        }

        /// <summary>
        /// Writes every section and key held to the file.
        /// </summary>
        public void Flush()
        {
            StringBuilder ini = new StringBuilder();
            foreach (KeyValuePair<string, Dictionary<string, string>> section in sections)
            {
                ini.AppendLine("[" + section.Key + "]");
                foreach (KeyValuePair<string, string> key in section.Value)
                {
                    ini.AppendLine(key.Key + "=" + key.Value);
                }
            }
            System.IO.File.WriteAllText(File, ini.ToString(), Encoding.UTF8);
        }
    }
}
