using Velrifen.TeacherSimple.LinkGuide.Views;
using Xunit;

namespace LinkShare.Tests
{
    public class LinkGuideTests
    {
        [Fact]
        public void AssistantHotspotFormIsValidated()
        {
            var vm = new AssistantViewModel();
            vm.WifiName = "VelrifenWifiabc123";
            vm.WifiPassword = "123456789";
            Assert.Equal(string.Empty, vm.Error);

            vm.WifiName = "";
            vm.WifiPassword = "abc_12345";
            Assert.Equal("名称长度1-32个字符", vm["WifiName"]);
            Assert.Equal("密码只能是数字和字母", vm["WifiPassword"]);
            Assert.Contains("名称长度1-32个字符", vm.Error);

            vm.WifiName = new string('a', 33);
            vm.WifiPassword = "abc";
            Assert.Equal("名称长度1-32个字符", vm["WifiName"]);
            Assert.Equal("密码长度8-64个字符", vm["WifiPassword"]);
        }

        [Fact]
        public void GuideHotspotFormIsValidated()
        {
            var vm = new SecondViewModel();
            vm.WifiName = "VelrifenWifiabc123";
            vm.WifiPassword = "abcd1234";
            Assert.Equal(string.Empty, vm.Error);

            vm.WifiPassword = "abcd 1234";
            Assert.Equal("密码只能是数字和字母", vm["WifiPassword"]);
            Assert.Equal("密码只能是数字和字母", vm.Error);
        }
    }
}
