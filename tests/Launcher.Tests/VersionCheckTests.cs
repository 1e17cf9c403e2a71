using Velrifen.Adaptor.Common.Models;
using Velrifen.TeacherSimple.Launcher.Helper;
using Xunit;

namespace Launcher.Tests
{
    /// <summary>
    /// Whether the release the server names is offered as an upgrade.
    /// </summary>
    public class VersionCheckTests
    {
        [Theory]
        [InlineData("1.1.100.0", true)]
        [InlineData("1.2", true)]
        [InlineData("1.1.62.50417", false)]
        [InlineData("1.1.9.99999", false)]
        [InlineData("", false)]
        [InlineData(null, false)]
        public void OnlyANewerReleaseIsOffered(string serverVersion, bool offered)
        {
            Assert.Equal(offered, VersionChecker.IsNewer(new VersionModel { appVersion = serverVersion, url = "http://127.0.0.1/u.exe" }, VersionChecker.CurrentVersion));
        }
    }
}
