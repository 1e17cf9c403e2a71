/*
 * Normalizes text so that Arabic digits, Chinese numerals and characters that sound like them end
 * up as the same characters. The constructor stores the first uppercase, tone-numbered reading of
 * each numeral in numberString and each custom character, in lists kept index-aligned with those
 * strings. ChangeOurWordsWithPinyin removes punctuation, uppercases, and sends each character
 * through changeOneWord, which maps digits to numerals, keeps numerals and custom characters, and
 * otherwise asks changeWord for a character with a matching reading, trying numerals before custom
 * characters. changeWord tries an exact match and, when fuzzyMatching is set, swaps of similar
 * initials and finals plus a one-letter-longer search.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Pinyin4net.Format;
using Pinyin4net;


namespace PinYinCommon
{

    /*
     * 思路是这样的：格式化后算法
     *  
     * 首先，将汉字中的数字的大写、小写以及简体字转成一式的：中文小写数字
     * 从以上两个解析后我们都能发现，中文的汉字数字是存在多音状况的，比如：“一”读作“yī”,“yí”,“yì”，
     * 那么我们如何来确定标准的数字呢？其实原理很简单，找到一个音的字符就可以了，然后将这个汉字转为同音的数字文字
     * 
     * 第二，中文数字转成中文同音数字文字,最后将不属于汉字和数字的字符过滤（特殊字符）
     * 这样，我们就可以比较相似度了
     */
    /// <summary>
    /// 将我们的文字、各种数字（简体、繁体、复体）转换成统一格式的文字，再进行比较
    /// 保证“一”与“1”进性合理比较
    /// </summary>
    public class PinyinSimilarity
    {

        //中文数字文字
        private string numberString = "零一二三四五六七八九十百点";
        //中文数字文字的拼音
        private List<string> numberPinYin = new List<string>(20);
        //阿拉伯数字
        private string numberStringArabic = "0123456789";
        //自定义汉字
        private string specialHanziString = "年级班分";
        //自定义字符文本拼音
        private List<string> specialHanziPinYin = new List<string>(10);
        //所有的拼音都在里面了
        private List<string> myCharAllPinYin = new List<string>(40);
        //模糊匹配开关
        private bool fuzzyMatching = true;

        public PinyinSimilarity(bool _fuzzyMatchings, string _specialHanziString = "加减")
        {
            fuzzyMatching = _fuzzyMatchings;
            // The argument replaces the field's initial value before init runs, so the custom
            // readings always come from this parameter, which defaults to 加减.
            specialHanziString = _specialHanziString;
            init();
        }

        /// <summary>
        /// 初始化一些数据
        /// </summary>
        private void init()
        {
            string strChangeTo = null;
            //格式化各式
            HanyuPinyinOutputFormat outputFormat = new HanyuPinyinOutputFormat();
            // Uppercase with tone digits matches the letter table in PinyinGenerator and the
            // format changeWord uses, so readings from every source compare as equal strings.
            outputFormat.CaseType = HanyuPinyinCaseType.UPPERCASE;
            outputFormat.ToneType = HanyuPinyinToneType.WITH_TONE_NUMBER;

            //找出数组对应的拼音
            strChangeTo = numberString;
            for (int i = 0; i < strChangeTo.Length; i++)
            {
                string[] strOutput = PinyinHelper.ToHanyuPinyinStringArray(strChangeTo[i], outputFormat);
                // Only the first reading is kept, and position k of the list mirrors character k
                // of numberString. changeWord relies on this to turn a found index back into a
                // character. Indexing [0] assumes each character has at least one reading.
                numberPinYin.Add(strOutput[0]);
            }

            //找出自定义文字对应的拼音
            strChangeTo = specialHanziString;
            for (int i = 0; i < strChangeTo.Length; i++)
            {
                string[] strOutput = PinyinHelper.ToHanyuPinyinStringArray(strChangeTo[i], outputFormat);
                // Same index alignment with specialHanziString, and the same assumption that each
                // custom character has a reading.
                specialHanziPinYin.Add(strOutput[0]);
            }
            myCharAllPinYin.AddRange(numberPinYin);
            myCharAllPinYin.AddRange(specialHanziPinYin);
        }

        //处理每一个文字用于比较
        public string ChangeOurWordsWithPinyin(string input)
        {
            //去除标点符号
            string strChange = input;
            // Punctuation is removed before uppercasing and mapping, so it contributes nothing to
            // the output.
            strChange = changeWordProcessSignal(strChange);
            strChange = changeWordProcessEnglish(strChange);
            int i;
            char charCurrent;
            string strChangeCurrent;
            StringBuilder sbChange = new StringBuilder();
            for (i = 0; i < strChange.Length; i++)
            {
                charCurrent = strChange[i];
                // changeOneWord always yields exactly one character, so the output has one
                // character per character of the cleaned string.
                strChangeCurrent = changeOneWord(charCurrent);
                sbChange.Append(strChangeCurrent);
            }
            strChange = sbChange.ToString();
            return strChange;
        }

        //去掉标点符号
        private string changeWordProcessSignal(string strInput)
        {
            //去标点符号
            StringBuilder sbNotSignal = new StringBuilder();
            foreach (var item in strInput.ToCharArray())
            {
                // char.IsPunctuation covers Unicode punctuation, so Chinese marks such as ， and 。
                // are dropped too. Spaces and math symbols such as + are kept.
                if (!char.IsPunctuation(item))
                {
                    sbNotSignal.Append(item);
                }
            }
            return sbNotSignal.ToString();
        }

        //将小写的字符串变成大写字符串
        private string changeWordProcessEnglish(string strInput)
        {
            // Uppercasing lets the ^[A-Z] checks in changeWord catch lowercase English letters as
            // well.
            return strInput.ToUpper();
        }

        //找到一个对应的同音的字符(数组或者文字)
        private string changeOneWord(char strInput)
        {
            //是阿拉伯数字
            if (numberStringArabic.Contains(strInput))
            {
                // Digits map by position to the first ten characters of numberString, so '3'
                // becomes 三.
                return Convert.ToString(numberString[numberStringArabic.IndexOf(strInput)]);
            }
            else
            {
                //中文数字
                if (numberString.Contains(strInput))
                {
                    // Numerals and custom characters are already in canonical form and pass
                    // through unchanged.
                    return Convert.ToString(strInput);
                }
                //自定义文字
                if (specialHanziString.Contains(strInput))
                {
                    return Convert.ToString(strInput);
                }
                //所有的都在这里
                string strOutput = changeWord(strInput, numberPinYin, numberString);

                // Numerals are tried first and custom characters only after, so a reading shared
                // by both resolves to the numeral. An unmatched character comes back from
                // changeWord unchanged and fails this check.
                if (numberString.Contains(strOutput))
                {
                    return strOutput;
                }

                return changeWord(strInput, specialHanziPinYin, specialHanziString);
            }
        }

        /// <summary>
        /// Maps one character to the character of strSource whose listPinYin reading matches its
        /// own. It tries an exact match first and then, if fuzzyMatching is on, a fixed sequence of
        /// fuzzy variants, returning the input character when nothing matches.
        /// </summary>
        private string changeWord(char strInput, List<string> listPinYin, string strSource)
        {
            string strOutput = "";
            string strInputWord = Convert.ToString(strInput);
            string strInputPinyin = "";
            bool isChangeNeed = false;
            try
            {
                //是大写的英文
                if (Regex.Match(strInputWord, @"^[A-Z]{1}$").Success)
                {
                    // A letter takes its spelled-out reading from the table, so it can map to a
                    // numeral or custom character whose reading equals it.
                    strInputPinyin = PinyinGenerator.EnglishPinYin26[PinyinGenerator.EnglishString26.IndexOf(strInputWord)];
                    isChangeNeed = true;
                }
                else if (Regex.Match(strInputWord, @"^[0-9]{1}$").Success)//是阿拉伯数字
                {
                    // numberString.IndexOf of an Arabic digit is -1, so GetRange throws here. The
                    // catch then makes the method return the input character.
                    strInputPinyin = numberPinYin.GetRange(numberString.IndexOf(strInputWord), 1)[0];
                    isChangeNeed = true;
                }
                else
                    if (Regex.Match(strInputWord, @"^[一-龥]{1}$").Success)//是汉字
                    {
                        HanyuPinyinOutputFormat hanyuPinyinOutputFormat = new HanyuPinyinOutputFormat();
                        hanyuPinyinOutputFormat.CaseType = HanyuPinyinCaseType.UPPERCASE;
                        hanyuPinyinOutputFormat.ToneType = HanyuPinyinToneType.WITH_TONE_NUMBER;
                        // The range is the CJK block from 一 to 龥. Only the first reading of a
                        // polyphonic character is tried, and if no reading is returned the
                        // resulting exception is caught and the character comes back unchanged.
                        strInputPinyin = PinyinHelper.ToHanyuPinyinStringArray(strInputWord[0], hanyuPinyinOutputFormat)[0];
                        isChangeNeed = true;
                    }
                if (isChangeNeed)
                {
                    // The index found in listPinYin is the position of the matching character in
                    // strSource. When readings are duplicated, the earlier one wins.
                    int intIndex = listPinYin.IndexOf(strInputPinyin);
                    if (intIndex >= 0)
                    {
                        return strSource.Substring(intIndex, 1);
                    }
                    else
                    {
                        if (fuzzyMatching)//开启模糊匹配了
                        {
                            //替换前缀模糊匹配
                            string strTempPinyin = new string(strInputPinyin.ToCharArray());
                            // The first hit wins. The order is an exact lookup of the initial
                            // swap, the final swap and both swaps, then findPinyin on the
                            // unchanged reading followed by the same three swaps.
                            strTempPinyin = replaceHeadString(strTempPinyin);

                            // replaceHeadString returns null when no initial rule applies, which
                            // skips this stage and the combined one.
                            bool isNeedChange = (strTempPinyin != null);

                            if (isNeedChange)
                            {
                                intIndex = listPinYin.IndexOf(strTempPinyin);
                                if (intIndex >= 0)
                                {
                                    return strSource.Substring(intIndex, 1);
                                }
                            }

                            //替换后缀模糊匹配
                            strTempPinyin = new string(strInputPinyin.ToCharArray());
                            strTempPinyin = replaceTailString(strTempPinyin);

                            bool isNeedChangeReverse = (strTempPinyin != null);

                            if (isNeedChangeReverse)
                            {
                                intIndex = listPinYin.IndexOf(strTempPinyin);
                                if (intIndex >= 0)
                                {
                                    return strSource.Substring(intIndex, 1);
                                }
                            }

                            //替换前缀后缀模糊匹配
                            if (isNeedChange && isNeedChangeReverse)
                            {
                                // strTempPinyin still holds the final-swapped reading here, so
                                // this adds the initial swap on top: ZHANG1 becomes ZHAN1, then
                                // ZAN1.
                                strTempPinyin = replaceHeadString(strTempPinyin);
                                intIndex = listPinYin.IndexOf(strTempPinyin);
                                if (intIndex >= 0)
                                {
                                    return strSource.Substring(intIndex, 1);
                                }
                            }


                            //模糊匹配查询
                            strTempPinyin = new string(strInputPinyin.ToCharArray());
                            intIndex = findPinyin(strTempPinyin, listPinYin);
                            if (intIndex >= 0)
                            {
                                return strSource.Substring(intIndex, 1);
                            }

                            //替换前缀模糊匹配
                            strTempPinyin = replaceHeadString(strTempPinyin);
                            isNeedChange = (strTempPinyin != null);

                            if (isNeedChange)
                            {
                                intIndex = findPinyin(strTempPinyin, listPinYin);
                                if (intIndex >= 0)
                                {
                                    return strSource.Substring(intIndex, 1);
                                }
                            }

                            //替换后缀模糊匹配
                            strTempPinyin = new string(strInputPinyin.ToCharArray());
                            strTempPinyin = replaceTailString(strTempPinyin);

                            isNeedChangeReverse = (strTempPinyin != null);

                            if (isNeedChangeReverse)
                            {
                                intIndex = findPinyin(strTempPinyin, listPinYin);
                                if (intIndex >= 0)
                                {
                                    return strSource.Substring(intIndex, 1);
                                }
                            }

                            //替换前缀后缀模糊匹配
                            if (isNeedChange && isNeedChangeReverse)
                            {
                                strTempPinyin = replaceHeadString(strTempPinyin);
                                intIndex = findPinyin(strTempPinyin, listPinYin);
                                if (intIndex >= 0)
                                {
                                    return strSource.Substring(intIndex, 1);
                                }
                            }

                            // With fuzzy matching on but no stage hitting, the character is kept
                            // as it came in, already uppercased.
                            return strInputWord;
                        }
                        else
                        {
                            return strInputWord;
                        }
                    }
                }
                // Reached only by characters that are not a letter, digit or Hanzi, such as spaces
                // or symbols, which pass through unchanged.
                strOutput = Convert.ToString(strInput);
            }
            catch (Exception)
            {
                // Any exception during the lookup falls back to the input character.
                strOutput = strInputWord;
            }
            return strOutput;
        }

        //替换zh,ch,sh与z，c，s，以及n与l
        private string replaceHeadString(string strPinyin)
        {
            // Only the first matching rule applies, in the order ZH, CH, SH, Z, C, S, L, leading
            // N. Two-letter forms come first so ZHANG1 becomes ZANG1 rather than ZHHANG1, while
            // ZANG1 becomes ZHANG1. Replace changes every occurrence, not just the initial.
            string result = null;
            if (strPinyin.Contains("ZH"))
            {
                result = strPinyin.Replace("ZH", "Z");
            }
            else
                if (strPinyin.Contains("CH"))
                {
                    result = strPinyin.Replace("CH", "C");
                }
                else
                    if (strPinyin.Contains("SH"))
                    {
                        result = strPinyin.Replace("SH", "S");
                    }
                    else
                        if (strPinyin.Contains("Z"))
                        {
                            result = strPinyin.Replace("Z", "ZH");
                        }
                        else
                            if (strPinyin.Contains("C"))
                            {
                                result = strPinyin.Replace("C", "CH");
                            }
                            else
                                if (strPinyin.Contains("S"))
                                {
                                    result = strPinyin.Replace("S", "SH");
                                }
                                else
                                    if (strPinyin.Contains("L"))
                                    {
                                        result = strPinyin.Replace("L", "N");
                                    }
                                    else
                                        if (strPinyin.IndexOf('N') == 0)
                                        {
                                            // Only the leading N is changed, so an N in the
                                            // final, such as in "NIN", stays.
                                            result = "L" + strPinyin.Substring(1);
                                        }
                                        else
                                        {
                                            // Null tells changeWord to skip this variant.
                                            return null;
                                        }
            return result;
        }

        //替换ing,en,an到in，eng,ang
        private string replaceTailString(string strPinyin)
        {
            // Same first-rule-only scheme for finals. ANG, ENG and ING are shortened before AN, EN
            // and IN are lengthened, so ZHANG1 gives ZHAN1 rather than ZHANGG1, and ZHAN1 gives
            // ZHANG1.
            string result = null;
            if (strPinyin.Contains("ANG"))
            {
                result = strPinyin.Replace("ANG", "AN");
            }
            else
                if (strPinyin.Contains("ENG"))
                {
                    result = strPinyin.Replace("ENG", "EN");
                }
                else
                    if (strPinyin.Contains("ING"))
                    {
                        result = strPinyin.Replace("ING", "IN");
                    }
                    else
                        if (strPinyin.Contains("AN"))
                        {
                            result = strPinyin.Replace("AN", "ANG");
                        }
                        else
                            if (strPinyin.Contains("EN"))
                            {
                                result = strPinyin.Replace("EN", "ENG");
                            }
                            else
                                if (strPinyin.Contains("IN"))
                                {
                                    result = strPinyin.Replace("IN", "ING");
                                }
                                else
                                {
                                    return null;
                                }
            return result;
        }

        //找出一个包含要查找文本但是字符串长度相差为一的字符串
        //比如：JING包含JIN
        private int findPinyin(string strPinyin, List<string> listPinYin)
        {
            // Returns the index of the first reading whose toneless form contains the input's
            // toneless form, is exactly one letter longer and has the same tone digits. JIN1
            // matches JING1 but not JING2, nor JIN1 itself, and -1 means no reading qualified.
            int result = 0;
            string strBase = stripTone(strPinyin);
            foreach (var item in listPinYin)
            {
                string itemBase = stripTone(item);
                // item.Substring(itemBase.Length) is the item's tone suffix, so the input and the
                // item must carry the same tone.
                if (itemBase.Contains(strBase) && item.Substring(itemBase.Length) == strPinyin.Substring(strBase.Length))
                {
                    if (strBase.Length == itemBase.Length - 1)
                    {
                        return result;
                    }
                }
                result++;
            }
            return -1;
        }

        private static string stripTone(string strPinyin)
        {
            // Only trailing digits are removed, so JING1 becomes JING and DABULIU3 becomes
            // DABULIU.
            return strPinyin.TrimEnd('0', '1', '2', '3', '4', '5', '6', '7', '8', '9');
        }

    }
}
