using System;
using System.IO;
using System.Linq;
using Nelibur.ObjectMapper;
using Velrifen.Adaptor.Common.Models;
using Velrifen.TeacherSimple.Login.Helper;
using Velrifen.TeacherSimple.Login.Models;
using Xunit;

namespace Register.Tests
{
    /// <summary>
    /// What a login leaves behind, as LoginView does it: the server's user mapped to a record
    /// (MapHelper, bound by the login module's Initialize) and the saved accounts written and read
    /// back from Data\LoginRecord.json beside the tests.
    /// </summary>
    [Collection("Data folder")]
    public class LoginRecordTests
    {
        private static readonly string recordFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "LoginRecord.json");

        [Fact]
        public void LoggedInUserIsMappedSavedAndReadBack()
        {
            if (File.Exists(recordFile))
                File.Delete(recordFile);
            LoginRecordHelper record = LoginRecordHelper.Read();
            Assert.Empty(record.Users);

            MapHelper.CreateBing();
            UserInfo user = TinyMapper.Map<UserInfo>(new UserModel { userId = "101", userName = "wang", realName = "王老师", password = "pw-wang" });
            Assert.Equal(101, user.ID);
            Assert.Equal("王老师", user.Name);
            Assert.Equal("wang", user.UserName);

            record.Users.Add(user);
            record.Users.Add(new UserInfo { ID = 102, Name = "李老师", UserName = "li" });
            record.LastUser = 101;
            LoginRecordHelper.Write(record);

            LoginRecordHelper read = LoginRecordHelper.Read();
            Assert.Equal(101, read.LastUser);
            Assert.Equal(new[] { "101 王老师 wang", "102 李老师 li" }, read.Users.Select(x => x.ID + " " + x.Name + " " + x.UserName).ToArray());
            Assert.DoesNotContain("pw-wang", File.ReadAllText(recordFile));
        }
    }
}
