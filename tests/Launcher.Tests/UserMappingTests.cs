using System.Collections.Generic;
using System.Linq;
using Nelibur.ObjectMapper;
using Velrifen.Adaptor.Common.Adaptors;
using Velrifen.Adaptor.Common.Models;
using Velrifen.TeacherSimple.Launcher.Helper;
using Velrifen.TeacherSimple.Launcher.Models;
using Xunit;

namespace Launcher.Tests
{
    /// <summary>
    /// The class users and a notice sender fetched from the stand-in school server and mapped as
    /// LauncherModule does after its Initialize has bound the mapping.
    /// </summary>
    [Collection("setting.ini")]
    public class UserMappingTests
    {
        [Fact]
        public void ClassUsersAndSenderAreMappedFromTheServer()
        {
            MapHelper.CreateBing();
            using (var server = new TestServer())
            {
                var brand = new ClassBrandAdaptor(server.Url);
                Assert.True(brand.BindBrandDevice(201, 101, "REG-USERS", "10.0", VersionChecker.CurrentVersion, "00-11-22-33-44-55", "cpu", "2.0GHz", 4, "Windows", 100L, 8L));
                int deviceID = int.Parse(brand.GetClassInfoByBrandDevice("REG-USERS").deviceId);

                List<UserModel> models = new IntelligentDeviceAdaptor(server.Url).GetUserInfoByImId(deviceID);
                List<UserInfo> users = TinyMapper.Map<List<UserInfo>>(models);
                Assert.Equal(new[] { "101 王老师 im101", "102 李老师 im102" }, users.Select(u => u.ID + " " + u.RealName + " " + u.ImID).ToArray());

                UserInfo sender = TinyMapper.Map<UserInfo>(new UserAdaptor(server.Url).GetUserInfoByImId("im102"));
                Assert.Equal(102, sender.ID);
                Assert.Equal("李老师", sender.RealName);
            }
        }
    }
}
