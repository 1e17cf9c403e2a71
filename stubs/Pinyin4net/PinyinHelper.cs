// Stand-in for Pinyin4net's PinyinHelper (Pinyin4net is not served): the readings of one Hanzi, read from the
// embedded table hanzi-pinyin.txt and formatted as asked. The table's facts come from the per-character dictionary
// of the npm package "pinyin" 4.0.0 (MIT licence), U+4E00..U+9FA5 only, tone marks rewritten as digits.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Pinyin4net.Format;

namespace Pinyin4net
{
    public static class PinyinHelper
    {
        static readonly object locker = new object();
        static Dictionary<char, string[]> table;

        /// <summary>
        /// Every reading of ch, usual one first, lowercase with tone digits; null when ch has none.
        /// </summary>
        public static string[] ToHanyuPinyinStringArray(char ch)
        {
            return ToHanyuPinyinStringArray(ch, new HanyuPinyinOutputFormat());
        }

        public static string[] ToHanyuPinyinStringArray(char ch, HanyuPinyinOutputFormat format)
        {
            string[] readings;
            if (!GetTable().TryGetValue(ch, out readings))
                return null;

            string[] result = new string[readings.Length];
            for (int i = 0; i < readings.Length; i++)
            {
                string s = readings[i];
                if (format.ToneType == HanyuPinyinToneType.WITHOUT_TONE)
                    s = s.Substring(0, s.Length - 1);
                if (format.VCharType == HanyuPinyinVCharType.WITH_V)
                    s = s.Replace("u:", "v");
                if (format.CaseType == HanyuPinyinCaseType.UPPERCASE)
                    s = s.ToUpperInvariant();
                result[i] = s;
            }
            return result;
        }

        static Dictionary<char, string[]> GetTable()
        {
            lock (locker)
            {
                if (table == null)
                {
                    var t = new Dictionary<char, string[]>();
                    using (Stream stream = typeof(PinyinHelper).Assembly.GetManifestResourceStream("Pinyin4net.hanzi-pinyin.txt"))
                    using (var reader = new StreamReader(stream, Encoding.UTF8))
                    {
                        string line;
                        while ((line = reader.ReadLine()) != null)
                        {
                            if (line.Length < 3 || line[0] == '#')
                                continue;
                            t[line[0]] = line.Substring(2).Split(',');
                        }
                    }
                    table = t;
                }
                return table;
            }
        }
    }
}
