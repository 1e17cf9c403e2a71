using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Utility.Serialize;
using Velrifen.TeacherSimple.Infrastructure.Option;
using Xunit;

namespace Infrastructure.Tests
{
    // One class: every test uses the one setting.ini beside the test assembly.
    public class OptionTests
    {
        private static readonly string settingPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "setting.ini");

        public OptionTests()
        {
            File.Delete(settingPath);
        }

        private static void UrlProgramWrites(string url)
        {
            // The same call UrlProgram makes, with its own JSON conversion.
            var convert = typeof(UrlProgram.Program).GetMethod("ConvertString", BindingFlags.NonPublic | BindingFlags.Static);
            INIHelper.INIWriteValue(settingPath, "NetOption", "AdaptHttpUrl", (string)convert.Invoke(null, new object[] { url, typeof(string) }));
        }

        [Fact]
        public void NetOptionReadsTheUrlUrlProgramWrote()
        {
            UrlProgramWrites("http://test.school-portal.example");
            var net = OptionMgr.Instance.GetSettings<NetOption>();
            Assert.Equal("http://test.school-portal.example", net.AdaptHttpUrl);
            Assert.True(net.IsTest());

            UrlProgramWrites("http://home.school-portal.example");
            Assert.False(OptionMgr.Instance.GetSettings<NetOption>().IsTest());
        }

        [Fact]
        public void SaveReportsChangedPropertiesWithRestartAndRaisesTheEvent()
        {
            UrlProgramWrites("http://test.school-portal.example");
            object sender = null;
            EventHandler handler = (s, e) => sender = s;
            OptionMgr.Instance.OptionChangedEvent += handler;
            try
            {
                var net = OptionMgr.Instance.GetSettings<NetOption>();
                net.IP = "10.0.0.2";
                net.HttpPort = 8090;
                var changes = OptionMgr.Instance.SaveSettings(net);
                Assert.Equal(new[] { "HttpPort", "IP" }, changes.Select(x => x.Description.Property.Name).OrderBy(x => x).ToArray());
                Assert.All(changes, x => Assert.True(x.Description.Restart));
                Assert.All(changes, x => Assert.Equal(typeof(NetOption), x.Description.T));
                Assert.Same(net, sender);

                var read = OptionMgr.Instance.GetSettings<NetOption>();
                Assert.Equal("10.0.0.2", read.IP);
                Assert.Equal(8090, read.HttpPort);
                Assert.Equal("http://test.school-portal.example", read.AdaptHttpUrl);

                sender = null;
                Assert.Empty(OptionMgr.Instance.SaveSettings(read));
                Assert.Null(sender);

                var book = OptionMgr.Instance.GetSettings<EbookOption>();
                book.BookPath = @"C:\Books\a.exe";
                var bookChanges = OptionMgr.Instance.SaveSettings(book);
                Assert.False(bookChanges.Single().Description.Restart);
                Assert.Equal(@"C:\Books\a.exe", OptionMgr.Instance.GetSettings<EbookOption>().BookPath);
            }
            finally
            {
                OptionMgr.Instance.OptionChangedEvent -= handler;
            }
        }

        [Fact]
        public void OptionValidationReportsInvalidValues()
        {
            var net = new NetOption();
            net.HttpPort = 0;
            Assert.NotEqual(string.Empty, net["HttpPort"]);
            Assert.NotEqual(string.Empty, net.Error);
            net.HttpPort = 8090;
            Assert.Equal(string.Empty, net["HttpPort"]);
            Assert.Equal(string.Empty, net.Error);

            var business = new BusinessOption();
            business.WifiName = "VelrifenWifiabcdef";
            business.WifiPassword = "12345678!";
            Assert.Equal(string.Empty, business["WifiName"]);
            Assert.NotEqual(string.Empty, business["WifiPassword"]);
            business.WifiPassword = "123456789";
            Assert.Equal(string.Empty, business.Error);
        }
    }
}
