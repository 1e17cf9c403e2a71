using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Utility.Serialize
{
    /// <summary>
    /// Reads and writes "[section]" / "key=value" INI files in managed code (UTF-8).
    /// </summary>
    public static class INIHelper
    {
        private static readonly object locker = new object();

        public static void INIWriteValue(string file, string section, string key, string value)
        {
            lock (locker)
            {
                var lines = File.Exists(file) ? new List<string>(File.ReadAllLines(file, Encoding.UTF8)) : new List<string>();
                int sectionLine = FindSection(lines, section);
                if (sectionLine < 0)
                {
                    lines.Add("[" + section + "]");
                    lines.Add(key + "=" + value);
                }
                else
                {
                    int insertAt = sectionLine + 1;
                    for (int i = sectionLine + 1; i < lines.Count && !IsSection(lines[i]); i++)
                    {
                        if (KeyOf(lines[i]) == key)
                        {
                            lines[i] = key + "=" + value;
                            insertAt = -1;
                            break;
                        }
                        if (lines[i].Trim().Length > 0)
                            insertAt = i + 1;
                    }
                    if (insertAt >= 0)
                        lines.Insert(insertAt, key + "=" + value);
                }
                string dir = Path.GetDirectoryName(Path.GetFullPath(file));
                Directory.CreateDirectory(dir);
                File.WriteAllLines(file, lines, Encoding.UTF8);
            }
        }

        /// <summary>
        /// The value of key in section, or null when the file, section or key is missing.
        /// </summary>
        public static string INIReadValue(string file, string section, string key)
        {
            lock (locker)
            {
                if (!File.Exists(file))
                    return null;
                var lines = File.ReadAllLines(file, Encoding.UTF8);
                for (int i = FindSection(lines, section) + 1; i > 0 && i < lines.Length && !IsSection(lines[i]); i++)
                {
                    if (KeyOf(lines[i]) == key)
                        return lines[i].Substring(lines[i].IndexOf('=') + 1).Trim();
                }
                return null;
            }
        }

        private static int FindSection(IList<string> lines, string section)
        {
            for (int i = 0; i < lines.Count; i++)
            {
                if (IsSection(lines[i]) && string.Equals(lines[i].Trim().Trim('[', ']').Trim(), section, StringComparison.OrdinalIgnoreCase))
                    return i;
            }
            return -1;
        }

        private static bool IsSection(string line)
        {
            line = line.Trim();
            return line.StartsWith("[") && line.EndsWith("]");
        }

        private static string KeyOf(string line)
        {
            int index = line.IndexOf('=');
            return index > 0 ? line.Substring(0, index).Trim() : null;
        }
    }
}
