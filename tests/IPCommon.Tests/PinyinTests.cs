using Pinyin4net.Format;
using PinYinCommon;
using Xunit;

namespace IPCommon.Tests
{
    public class PinyinTests
    {
        [Fact]
        public void PolyphoneNameGivesEveryReadingAndLettersTheirEnglishSound()
        {
            var format = new HanyuPinyinOutputFormat { CaseType = HanyuPinyinCaseType.UPPERCASE, ToneType = HanyuPinyinToneType.WITH_TONE_NUMBER };
            var readings = new PinyinGenerator().CreateWidhtPolyphone("曾b，乐", format);
            Assert.Equal(new[] { "ZENG1BI4LE4", "CENG2BI4LE4", "ZENG1BI4YUE4", "CENG2BI4YUE4", "ZENG1BI4YAO4", "CENG2BI4YAO4", "ZENG1BI4LAO4", "CENG2BI4LAO4" }, readings);
            Assert.Empty(new PinyinGenerator().CreateWidhtPolyphone("，1", format));
        }

        [Fact]
        public void HomophonesBecomeTheCommandCharactersBeforeScoring()
        {
            var similarity = new PinyinSimilarity(true, "加减");
            // 家 sounds as 加, 3 is 三, 是 (shi) is taken for 四 (si) by the fuzzy initial, and punctuation goes.
            string heard = similarity.ChangeOurWordsWithPinyin("家3是。");
            Assert.Equal("加三四", heard);
            var distance = new LevenshteinDistance();
            Assert.Equal(1f, distance.Levenshtein(heard, similarity.ChangeOurWordsWithPinyin("加34")));
            Assert.Equal(2f / 3, distance.Levenshtein("加三四", "加五四"), 5);
            Assert.Equal(1f, distance.Levenshtein("", ""));
        }

        [Fact]
        public void NearHomophonesBecomeTheCommandCharacters()
        {
            var similarity = new PinyinSimilarity(true, "加减");
            // 宁 (ning2) is taken for 零 (ling2) by the fuzzy initial, and 假 (jia3) for 减 (jian3) by the near match.
            Assert.Equal("零减", similarity.ChangeOurWordsWithPinyin("宁假"));
        }

        [Fact]
        public void SchoolSearchCodesAreToneLessReadingsAndTheirInitials()
        {
            Assert.Equal("beijingdi1zhongxuelv", Utility.PinYinHelper.PinYinHelper.GetPinyin("北京第1中学绿"));
            Assert.Equal("bjd1zxl", Utility.PinYinHelper.PinYinHelper.GetFirstPinyin("北京第1中学绿"));
        }
    }
}
