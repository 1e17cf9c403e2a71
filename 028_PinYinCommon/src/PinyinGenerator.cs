/*
 * Expands a string into every spelling its characters can be read as, taking one reading per
 * character. English letters A–Z, in either case, take a fixed letter reading from a table, and
 * other characters take all readings the Pinyin4net helper returns for the given format. The
 * choices are multiplied out into a Cartesian product, and each combination is joined into one
 * string, so polyphonic characters yield several outputs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Pinyin4net;
using Pinyin4net.Format;

namespace PinYinCommon
{
    public class PinyinGenerator
    {
        #region 字段

        /// <summary>
        /// Entry k is the reading of EnglishString26[k], so both tables must keep the same length
        /// and order. These readings are uppercase with a trailing tone digit whatever format is
        /// passed in.
        /// </summary>
        public static readonly string[] EnglishPinYin26 = new string[] {"EI1", "BI4", "SEI4", "DI4", "YI4", "EFU1", "JI4", 
            "EIQI1", "AI4", "JEI4", "KEI4", "EOU1", "EMEN1", "EN1", "OU1", "PI1", "KIU1", "A4", "ESI1", "TI4", "YOU4", 
            "WEI4", "DABULIU3", "EKESI1", "WAI4", "ZEI4" };

        public static readonly string EnglishString26 = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";

        #endregion

        /// <summary>
        /// CreateWidhtPolyphone
        /// </summary>
        public List<string> CreateWidhtPolyphone(string inPut, HanyuPinyinOutputFormat format)
        {
            List<List<string>> allPinyin = new List<List<string>>();
            for (int i = 0; i < inPut.Length; i++)
            {
                char chr = inPut[i];
                string[] result = null;

                string strInput = Convert.ToString(chr).ToUpper();
                if (Regex.Match(strInput, @"^[A-Z]{1}$").Success)
                {
                    strInput = EnglishPinYin26[EnglishString26.IndexOf(strInput)];
                    result = new string[] { strInput };
                }
                else
                {
                    result = PinyinHelper.ToHanyuPinyinStringArray(chr, format);
                }
                // A character with no reading is skipped, so it neither adds to nor empties the
                // combinations.
                if (result != null && result.Length > 0)
                {
                    if (allPinyin.Count == 0)
                    {
                        foreach (var item in result)
                        {
                            List<string> newItem = new List<string>();
                            newItem.Add(item);
                            allPinyin.Add(newItem);
                        }
                    }
                    else
                    {
                        // Each existing combination is copied once per reading of the new
                        // character, so readings [A, B] then [C, D] give AC, BC, AD, BD. The
                        // result count is the product of the reading counts.
                        List<List<string>> alls = allPinyin.ToList();
                        allPinyin = new List<List<string>>();
                        foreach (var item in result)
                        {
                            foreach (var all in alls.ToList())
                            {
                                // The combination is copied before appending, because the same
                                // prefix is extended by several readings.
                                List<string> newItem = all.ToList();
                                newItem.Add(item);
                                allPinyin.Add(newItem);
                            };
                        }
                    }
                }
            }

            List<string> allPinyinString = new List<string>();
            foreach (var all in allPinyin)
            {
                allPinyinString.Add(string.Join("", all));
            }

            return allPinyinString;
        }
    }
}
