// Stand-in for Pinyin4net's output format (Pinyin4net is not served): case, tone and u-umlaut choice.
namespace Pinyin4net.Format
{
    public enum HanyuPinyinCaseType
    {
        LOWERCASE,
        UPPERCASE
    }

    public enum HanyuPinyinToneType
    {
        WITH_TONE_NUMBER,
        WITHOUT_TONE
    }

    public enum HanyuPinyinVCharType
    {
        WITH_U_AND_COLON,
        WITH_V
    }

    public class HanyuPinyinOutputFormat
    {
        public HanyuPinyinOutputFormat()
        {
            CaseType = HanyuPinyinCaseType.LOWERCASE;
            ToneType = HanyuPinyinToneType.WITH_TONE_NUMBER;
            VCharType = HanyuPinyinVCharType.WITH_U_AND_COLON;
        }

        public HanyuPinyinCaseType CaseType { get; set; }
        public HanyuPinyinToneType ToneType { get; set; }
        public HanyuPinyinVCharType VCharType { get; set; }
    }
}
