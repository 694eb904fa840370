/*
 * Looks up one key in an INI file by rereading the whole file on every call and remembering the
 * most recent section header as it goes. Callers always get a trimmed string, and a missing file,
 * section or key gives an empty one rather than an exception.
 */
using System;
using System.IO;

namespace ModesUPPIsubSalesMVC4
{
    /// <summary>
    /// Reads keys of an INI file. A missing file, section or key reads as an empty string.
    /// </summary>
    public class IniFile
    {
        private string _path;

        public IniFile(string path)
        {
            _path = path;
        }

        public string ReadINI(string section, string key)
        {
            if (!File.Exists(_path))
            {
                return string.Empty;
            }

            string currentSection = null;
            foreach (string rawLine in File.ReadAllLines(_path))
            {
                string line = rawLine.Trim();
                // A header such as "[ Connection ]" sets the section to "Connection"; every key
                // after it belongs to that section until the next header.
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    currentSection = line.Substring(1, line.Length - 2).Trim();
                    continue;
                }

                int eq = line.IndexOf('=');
                // A line with no '=' or with '=' first (eq is 0) is skipped, and keys before any
                // header have a null section and never match. Section and key are compared
                // ignoring case, and the first match wins, so a repeated key later in the same
                // section is never read.
                if (eq > 0 && string.Equals(currentSection, section, StringComparison.OrdinalIgnoreCase) &&
                    string.Equals(line.Substring(0, eq).Trim(), key, StringComparison.OrdinalIgnoreCase))
                {
                    // Only the first '=' splits the line, so "a = b=c" read for key "a" gives
                    // "b=c".
                    return line.Substring(eq + 1).Trim();
                }
            }

            return string.Empty;
        }
    }
}
