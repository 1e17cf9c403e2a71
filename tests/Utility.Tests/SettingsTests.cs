using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Reflection;
using Utility.PropertySupport;
using Utility.Serialize;
using Utility.SettingsProvider;
using Xunit;

namespace Utility.Tests
{
    public class SettingsTests
    {
        public class NetOption
        {
            public string AdaptHttpUrl { get; set; }
            public int HttpPort { get; set; }
            [SaveIgnore]
            public string Password { get; set; }
        }

        enum Mode
        {
            [Display(Name = "正常", Order = 1)]
            [Description("ok")]
            Normal = 1,
            Late = 3
        }

        static string TempIni()
        {
            return Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "setting.ini");
        }

        [Fact]
        public void IniHelperWritesThenReadsAndReplacesKeys()
        {
            string file = TempIni();
            INIHelper.INIWriteValue(file, "A", "k", "1");
            INIHelper.INIWriteValue(file, "B", "k", "2");
            INIHelper.INIWriteValue(file, "A", "k", "3");
            INIHelper.INIWriteValue(file, "A", "j", "4");
            Assert.Equal("3", INIHelper.INIReadValue(file, "A", "k"));
            Assert.Equal("4", INIHelper.INIReadValue(file, "A", "j"));
            Assert.Equal("2", INIHelper.INIReadValue(file, "B", "k"));
            Assert.Null(INIHelper.INIReadValue(file, "B", "j"));
            Assert.Null(INIHelper.INIReadValue(file, "C", "k"));
            Assert.Equal(5, File.ReadAllLines(file).Length);
        }

        [Fact]
        public void SettingProviderSavesAndLoadsJsonLiteralsButNotIgnoredMembers()
        {
            string file = TempIni();
            var provider = new SettingProvider(file, "classbinding", false, 100);
            provider.SaveSettings(new NetOption { AdaptHttpUrl = "http://a/b", HttpPort = 8080, Password = "x" });
            Assert.Equal("\"http:\\/\\/a\\/b\"", INIHelper.INIReadValue(file, "classbinding", "AdaptHttpUrl"));
            var loaded = provider.GetSettings<NetOption>();
            Assert.Equal("http://a/b", loaded.AdaptHttpUrl);
            Assert.Equal(8080, loaded.HttpPort);
            Assert.Null(loaded.Password);
        }

        [Fact]
        public void UrlProgramWritesTheUrlTheSettingsReadBack()
        {
            string file = TempIni();
            var convert = typeof(UrlProgram.Program).GetMethod("ConvertString", BindingFlags.NonPublic | BindingFlags.Static);
            INIHelper.INIWriteValue(file, "NetOption", "AdaptHttpUrl", (string)convert.Invoke(null, new object[] { "http://home.school-portal.example", typeof(string) }));
            var option = new SettingProvider(file, null, true, 0).GetSettings<NetOption>();
            Assert.Equal("http://home.school-portal.example", option.AdaptHttpUrl);
        }

        [Fact]
        public void EnumHelperMapsValuesToDisplayAndDescription()
        {
            var display = EnumHelper.GetDisplay<int>(typeof(Mode));
            Assert.Equal("正常", display[1].GetName());
            Assert.Null(display[3]);
            Assert.Equal("ok", EnumHelper.GetDescription(typeof(Mode))[1]);
            Assert.Equal(string.Empty, EnumHelper.GetDisplayName(typeof(Mode))[3]);
        }
    }
}
