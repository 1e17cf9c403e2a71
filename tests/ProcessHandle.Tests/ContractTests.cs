using System;
using System.Linq;
using ProcessHandle;
using TeacherWinlogin;
using Xunit;

namespace ProcessHandle.Tests
{
    public class ContractTests
    {
        /// <summary>
        /// Both programs host their side of the contracts: the main program its callbacks under
        /// its ID, the helper its services under the child ID the main program dials.
        /// </summary>
        [Fact]
        public void BothProgramsOpenTheirEndpoints()
        {
            var handle = new WinloginHandle();
            var mainParts = new Action[] { handle.Init, new OfficePptConvert(handle).Init, new WpsPptConvert(handle).Init, new WpsWordConvert(handle).Init };
            var helper = new WinloginHost(handle.ChildProcessID, handle.MainProcessID);
            try
            {
                foreach (var init in mainParts)
                {
                    init();
                }
                helper.Open();

                var addresses = helper.Hosts.SelectMany(h => h.Description.Endpoints).Select(e => e.Address.Uri.ToString()).ToArray();
                string child = handle.ChildProcessID.ToString("N");
                Assert.Equal(new[] { "IWinloginService", "IPptConvertService", "IWpsPptConvertService", "IWpsWordConvertService", "IPptHandelService" }
                    .Select(n => "net.pipe://localhost/" + n + "_" + child), addresses);
            }
            finally
            {
                helper.Close();
                handle.Release();
            }
        }
    }
}
