using System.Linq;
using Microsoft.Practices.Prism.ViewModel;
using Utility.Transfer;
using Velrifen.TeacherSimple.GeneralSetting.Views;
using Velrifen.TeacherSimple.Infrastructure.Option;
using Xunit;

namespace GeneralSetting.Tests
{
    /// <summary>
    /// The settings dialog's view model over setting.ini beside the test assembly.
    /// </summary>
    [Collection("setting.ini")]
    public class NewSettingViewModelTests
    {
        private static NewSettingViewModel Open()
        {
            var viewModel = new NewSettingViewModel();
            viewModel.OnImportsSatisfied();
            return viewModel;
        }

        private static void SaveIp(string ip)
        {
            var net = OptionMgr.Instance.GetSettings<NetOption>();
            net.IP = ip;
            OptionMgr.Instance.SaveSettings(net);
        }

        [Fact]
        public void SettingsSavedFromTheDialogComeBackInTheNextOneAndAnIpChangeIsFound()
        {
            SaveIp(null);
            var first = Open();
            first.NetOption.HttpPort = 18123;
            first.NetOption.IP = "198.51.100.20";
            first.BookOption.BookPath = "/books/reader.exe";
            first.CommonOption.PromptVolumeEnable = true;

            var netChanges = OptionMgr.Instance.SaveSettings(first.NetOption);
            OptionMgr.Instance.SaveSettings(first.BookOption);
            OptionMgr.Instance.SaveSettings(first.CommonOption);

            // The record the dialog takes out and applies at once instead of asking for a restart.
            Assert.Contains(netChanges, x => x.Description.T == typeof(NetOption) && x.Description.Property.Name == PropertySupport.ExtractPropertyName(() => new NetOption().IP));

            var second = Open();
            Assert.Equal(18123, second.NetOption.HttpPort);
            Assert.Equal("198.51.100.20", second.NetOption.IP);
            Assert.Equal("/books/reader.exe", second.BookOption.BookPath);
            Assert.True(second.CommonOption.PromptVolumeEnable);
        }

        [Fact]
        public void ASavedIpNoCardHasIsListedOnceAfterTheLocalCards()
        {
            SaveIp("203.0.113.77");

            var viewModel = Open();

            var last = viewModel.IPCollection.Last();
            Assert.Equal("203.0.113.77", last.IP);
            Assert.False(last.IsWireless);
            Assert.Single(viewModel.IPCollection, x => x.IP == "203.0.113.77");
            var localIps = SocketHelper.GetLocalIps();
            Assert.All(viewModel.IPCollection.Take(viewModel.IPCollection.Count - 1), x => Assert.Contains(x.IP, localIps));
        }

        [Fact]
        public void ASavedIpOfAListedCardIsNotListedTwice()
        {
            SaveIp(null);
            var cards = Open().IPCollection;
            if (cards.Count == 0)
            {
                // No available card with a local address on this machine: nothing to duplicate.
                return;
            }
            SaveIp(cards[0].IP);

            var viewModel = Open();

            Assert.Equal(cards.Select(x => x.IP), viewModel.IPCollection.Select(x => x.IP));
        }
    }
}
