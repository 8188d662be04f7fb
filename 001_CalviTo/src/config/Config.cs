/*
 * Holds string properties in a dictionary that is loaded from and saved to text files with one
 * "key<separator>value" line per entry. ReadProperties passes each line to parseLine, which merges
 * it into the same dictionary, so reading a second file adds to or overrides the first and a later
 * duplicate key wins. The typed getters all go through Get and parse the stored string, returning
 * null (or false with a default out value) when the key is missing or the text does not parse. The
 * typed Put overloads format values into strings that the matching getter can read back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Globalization;

namespace CalviTo.config
{
    public class Config
    {
        /// <summary>
        /// A trimmed line that starts with this prefix is skipped as a comment.
        /// </summary>
        private string commentPrefix;
        /// <summary>
        /// Only the first occurrence on a line splits key from value.
        /// </summary>
        private char propertySeparator;
        /// <summary>
        /// Keys use the default string comparer, so lookups are ordinal and case-sensitive.
        /// </summary>
        private Dictionary<string, string> configs;

        public Config(string commentPrefix, char propertySeparator)
        {
            this.commentPrefix = commentPrefix;
            this.propertySeparator = propertySeparator;
            this.configs = new Dictionary<string, string>();
        }

        /// <summary>
        /// With the defaults, a line such as "port = 8080" yields key "port" and value "8080".
        /// </summary>
        public Config() : this("#", '=')
        {

        }

        /// <summary>
        /// Returns false if the file cannot be opened or any non-blank, non-comment line is
        /// malformed, but the valid lines are stored either way; existing entries are not cleared
        /// first.
        /// </summary>
        public bool ReadProperties(string filename)
        {
            bool proccessed = true;

            try
            {
                using (StreamReader SR = new StreamReader(filename))
                {
                    string line = null;
                    while ((line = SR.ReadLine()) != null)
                    {
                        // The & operator does not short-circuit, so parseLine still runs on every
                        // line after a bad one.
                        proccessed &= this.parseLine(line);
                    }
                }
            }
            catch
            {
                // Entries parsed before the exception stay in the dictionary.
                proccessed = false;
            }

            return proccessed;
        }

        /// <summary>
        /// Overwrites the file, writing entries in dictionary enumeration order; comments and blank
        /// lines from any file read earlier are not reproduced.
        /// </summary>
        public bool WriteProperties(string filename)
        {
            bool processed = true;

            try
            {
                using (StreamWriter SW = new StreamWriter(filename, false))
                {
                    foreach (KeyValuePair<string, string> K in this.configs)
                    {
                        // For example key "port" with value "8080" and separator '=' gives
                        // "port=8080"; a value containing the separator reads back intact because
                        // parseLine splits only at the first one.
                        string line = string.Format("{0}{1}{2}", K.Key, this.propertySeparator, K.Value);
                        SW.WriteLine(line);
                    }
                }
            }
            catch
            {
                processed = false;
            }

            return processed;
        }

        /// <summary>
        /// Returns null for a missing key, which every typed getter treats as "not available".
        /// </summary>
        public string Get(string propertyName)
        {
            string toRet = null;

            if(this.configs.ContainsKey(propertyName))
            {
                toRet = this.configs[propertyName];
            }

            return toRet;
        }
        
        /// <summary>
        /// bool.TryParse accepts "true" or "false" in any letter case; text such as "1" or "yes"
        /// gives null.
        /// </summary>
        public bool? GetBoolean(string propertyName)
        {
            bool? toRet = null;

            string tmp = this.Get(propertyName);
            if(tmp != null)
            {
                bool parsed;
                bool ok = bool.TryParse(tmp, out parsed);
                if(ok)
                {
                    toRet = parsed;
                }
            }

            return toRet;
        }

        /// <summary>
        /// On failure outRef is false, so the return value is the only way to tell "false" from
        /// "missing".
        /// </summary>
        public bool GetBoolean(string propertyName, out bool outRef)
        {
            bool go = false;
            outRef = false;

            bool? b = GetBoolean(propertyName);
            if(b.HasValue)
            {
                outRef = b.Value;
                go = true;
            }

            return go;
        }
        
        /// <summary>
        /// Parses with int.TryParse, so "12" gives 12 while "1.5" or "abc" gives null.
        /// </summary>
        public int? GetInt(string propertyName)
        {
            int? toRet = null;

            string tmp = this.Get(propertyName);
            if(tmp != null)
            {
                int parsed;
                bool ok = int.TryParse(tmp, out parsed);
                if(ok)
                {
                    toRet = parsed;
                }
            }

            return toRet;
        }

        public bool GetInt(string propertyName, out int outRef)
        {
            bool go = false;
            outRef = 0;

            int? tmp = this.GetInt(propertyName);
            if(tmp.HasValue)
            {
                outRef = tmp.Value;
                go = true;
            }

            return go;
        }

        /// <summary>
        /// The caller picks the number style and culture; the text must match them or null is
        /// returned.
        /// </summary>
        public double? GetDouble(string propertyName, NumberStyles style, CultureInfo cInfo)
        {
            double? toRet = null;

            string tmp = this.Get(propertyName);
            if(tmp != null)
            {
                double parsed;
                bool ok = double.TryParse(tmp, style, cInfo, out parsed);
                if(ok)
                {
                    toRet = parsed;
                }
            }

            return toRet;
        }

        public bool GetDouble(string propertyName, NumberStyles style, CultureInfo cInfo, out double outRef)
        {
            bool go = false;
            outRef = 0;

            double? tmp = this.GetDouble(propertyName, style, cInfo);
            if(tmp.HasValue)
            {
                outRef = tmp.Value;
                go = true;
            }

            return go;
        }

        /// <summary>
        /// Uses NumberStyles.Any with the invariant culture, so "1,234.5" reads as 1234.5; this
        /// matches the format written by Put(string, double).
        /// </summary>
        public double? GetDouble(string propertyName)
        {
            return GetDouble(propertyName, NumberStyles.Any, CultureInfo.InvariantCulture);
        }

        public bool GetDouble(string propertyName, out double outRef)
        {
            return GetDouble(propertyName, NumberStyles.Any, CultureInfo.InvariantCulture, out outRef);
        }

        /// <summary>
        /// Reads the hyphen-separated hex form written by Put(string, byte[]), for example "0A-FF"
        /// gives { 0x0A, 0xFF }.
        /// </summary>
        public byte[] GetByteArray(string propertyName)
        {
            byte[] toRet = null;

            string tmp = this.Get(propertyName);
            if(tmp != null)
            {
                string[] bytes = tmp.Split(new char[] { '-' });
                if(bytes.Length > 0)
                {
                    byte[] buff = new byte[bytes.Length];
                    for(int i = 0; i < buff.Length; i++)
                    {
                        try
                        {
                            buff[i] = Convert.ToByte(bytes[i], 16);
                        }
                        catch
                        {
                            // One pair that is not valid hex makes the whole result null rather
                            // than a partly filled array.
                            buff = null;
                            break;
                        }
                    }
                    toRet = buff;
                }
            }

            return toRet;
        }

        public void Put(string propertyName, string value)
        {
            this.configs[propertyName] = value;
        }

        /// <summary>
        /// A null or empty array leaves any existing entry untouched; otherwise
        /// BitConverter.ToString stores uppercase hex pairs joined by hyphens.
        /// </summary>
        public void Put(string propertyName, byte[] buff)
        {
            if(buff != null && buff.Length > 0)
            {
                this.configs[propertyName] = BitConverter.ToString(buff);
            }
        }

        public void Put(string propertyName, double value, CultureInfo cInfo)
        {
            this.configs[propertyName] = value.ToString(cInfo);
        }

        /// <summary>
        /// Formats with the invariant culture so the value reads back through GetDouble(string).
        /// </summary>
        public void Put(string propertyName, double value)
        {
            Put(propertyName, value, CultureInfo.InvariantCulture);
        }
                
        public void Put(string propertyName, int value)
        {
            this.Put(propertyName, value.ToString());
        }

        /// <summary>
        /// bool.ToString gives "True" or "False", which GetBoolean parses back.
        /// </summary>
        public void Put(string propertyName, bool value)
        {
            this.Put(propertyName, value.ToString());
        }

        /// <summary>
        /// Parsea una line
        /// </summary>
        /// 
        /// <param name="line">line da analizzare</param>
        /// 
        private bool parseLine(string line)
        {
            // Returns true for lines that are stored and for comment or blank lines, and false
            // only for a line that has content but no usable key and value.
            bool toRet = true;

            // Trimming first lets indented comments and whitespace-only lines be recognised.
            string tLine = line.Trim();
            bool go = !tLine.StartsWith(this.commentPrefix);
            go &= !tLine.Equals("");

            if (go)
            {
                // Splitting into at most two parts keeps later separators in the value, so
                // "url=a=b" gives key "url" and value "a=b".
                string[] parts = tLine.Split(new char[] { this.propertySeparator }, 2);
                if (parts.Length == 2)
                {
                    string part1 = parts[0].Trim();
                    string part2 = parts[1].Trim();
                    // A line like "key=" or "=value" is rejected, so empty keys and values never
                    // enter the dictionary through reading.
                    if (!part1.Equals("") && !part2.Equals(""))
                    {
                        // Indexer assignment replaces an earlier value for the same key instead of
                        // throwing.
                        this.configs[part1] = part2;
                    }
                    else
                    {
                        toRet = false;
                    }
                }
                else
                {
                    toRet = false;
                }
            }

            return toRet;
        }        
    }
}
