using System.Text;
using Pinyin4net;
using Pinyin4net.Format;

namespace Utility.PinYinHelper
{
    /// <summary>
    /// Search codes for a name: each Hanzi becomes its usual reading in lowercase without tone (u with umlaut as
    /// v); any other character is kept as it is.
    /// </summary>
    public static class PinYinHelper
    {
        static readonly HanyuPinyinOutputFormat format = new HanyuPinyinOutputFormat
        {
            CaseType = HanyuPinyinCaseType.LOWERCASE,
            ToneType = HanyuPinyinToneType.WITHOUT_TONE,
            VCharType = HanyuPinyinVCharType.WITH_V
        };

        /// <summary>
        /// The full readings joined: "北京一中" gives "beijingyizhong".
        /// </summary>
        public static string GetPinyin(string text)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in text)
            {
                string[] readings = PinyinHelper.ToHanyuPinyinStringArray(c, format);
                sb.Append(readings != null && readings.Length > 0 ? readings[0] : c.ToString());
            }
            return sb.ToString();
        }

        /// <summary>
        /// The first letter of each reading: "北京一中" gives "bjyz".
        /// </summary>
        public static string GetFirstPinyin(string text)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in text)
            {
                string[] readings = PinyinHelper.ToHanyuPinyinStringArray(c, format);
                sb.Append(readings != null && readings.Length > 0 ? readings[0][0] : c);
            }
            return sb.ToString();
        }
    }
}
