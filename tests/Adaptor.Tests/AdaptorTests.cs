using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using HttpCommon;
using Newtonsoft.Json;
using Utility;
using Utility.HttpSupport;
using Utility.Serialize;
using Velrifen.Adaptor.Common.Adaptors;
using Velrifen.Adaptor.Common.Models;
using Xunit;

namespace Adaptor.Tests
{
    /// <summary>
    /// Each adaptor job against the stand-in school server on 127.0.0.1 (sample-data.json), then the error paths.
    /// </summary>
    public class AdaptorTests : IDisposable
    {
        private readonly TestServer server = new TestServer();

        public void Dispose()
        {
            server.Dispose();
        }

        private static bool Bind(ClassBrandAdaptor brand, int classID, int userID, string brandDeviceID)
        {
            return brand.BindBrandDevice(classID, userID, brandDeviceID, "10.0", "1.0", "00-11-22-33-44-55", "cpu", "2.0GHz", 4, "Windows", 100L, 8L);
        }

        [Fact]
        public void Login_ChecksThePassword()
        {
            var adaptor = new UserAdaptor(server.Url);
            UserModel user = adaptor.Login("wang", "pw-wang");
            Assert.Equal("101", user.userId);
            Assert.Equal("王老师", user.realName);

            var ex = Assert.Throws<MsgException>(() => adaptor.Login("wang", "wrong"));
            Assert.Equal("用户名或密码错误", ex.Message);
        }

        [Fact]
        public void Qrcode_UploadedCodeWaitsUntilThePhoneConfirmsIt()
        {
            var adaptor = new QrcodeAdaptor(server.Url);
            string code = "#$" + Guid.NewGuid().ToString("N");
            bool refresh;
            adaptor.GetQrcodeStatus(code, out refresh);
            Assert.True(refresh);

            Assert.True(adaptor.UploadQrcode(code));
            UserModel user = adaptor.GetQrcodeStatus(code, out refresh);
            Assert.False(refresh);
            Assert.Null(user.userId);

            // the phone app confirms the scanned code as teacher "li"
            ReturnData scan = JsonConvert.DeserializeObject<ReturnData>(new HttpMethod().HttpPostKvFormClassUrlDic(
                server.Url + "/api/Qrcode/ScanQrcode", null, new { code = code, userName = "li", password = "pw-li" }));
            Assert.Equal("200", scan.Code);

            user = adaptor.GetQrcodeStatus(code, out refresh);
            Assert.False(refresh);
            Assert.Equal(new[] { "102", "li", "pw-li" }, new[] { user.userId, user.userName, user.password });
            adaptor.GetQrcodeStatus(code, out refresh);
            Assert.True(refresh);
        }

        [Fact]
        public void UserLookups_ByImIdAndByBoundDevice()
        {
            Assert.Equal("102", new UserAdaptor(server.Url).GetUserInfoByImId("im102").userId);

            var brand = new ClassBrandAdaptor(server.Url);
            Bind(brand, 201, 101, "BRAND-1");
            int deviceID = int.Parse(brand.GetClassInfoByBrandDevice("BRAND-1").deviceId);
            var users = new IntelligentDeviceAdaptor(server.Url).GetUserInfoByImId(deviceID);
            Assert.Equal(new[] { "101", "102" }, users.Select(u => u.userId));
        }

        [Fact]
        public void Classes_OfATeacherAndTeachersOfAClass()
        {
            var adaptor = new ClassAdaptor(server.Url);
            Assert.Equal(new[] { "202" }, adaptor.GetClassList(104).Select(c => c.classId));
            Assert.Equal(new[] { "101", "102" }, adaptor.GetTeacherList(201).Select(u => u.userId));
        }

        [Fact]
        public void Students_AndTheirSeats()
        {
            var adaptor = new StudentAdaptor(server.Url);
            Assert.Equal(new[] { "301", "302", "303" }, adaptor.GetStudentsByClassID(201).Select(s => s.userId));
            Assert.Equal(new[] { "301:0,0", "302:1,0" }, adaptor.GetStudentPostions(201).Select(p => p.studentId + ":" + p.posX + "," + p.posY));
        }

        [Fact]
        public void Homework_ListsAndSubmissions()
        {
            var adaptor = new HomeWorkAdaptor(server.Url);
            DateTime created = 1709251200L.UTCToDateTimeS();
            var hw = Assert.Single(adaptor.GetPublishList(101, 201, created.AddDays(-1), created));
            Assert.Equal(new[] { "401", "王老师", "2", "1" }, new[] { hw.homeworkId, hw.publisherName, hw.totalNum, hw.completeNum });

            Assert.Equal("402", Assert.Single(adaptor.GetPublishListByPage(201, 1, 1)).homeworkId);
            Assert.Equal("401", Assert.Single(adaptor.GetPublishListByPage(201, 2, 1)).homeworkId);

            var status = Assert.Single(adaptor.GetHomeWorkSubmit(401));
            Assert.Equal("张三", Assert.Single(status.complete).realName);
            Assert.Equal("302", Assert.Single(status.notComplete).userId);

            var done = Assert.Single(adaptor.GetHomeWork(401));
            Assert.Equal(new[] { "501", "已背诵", "0", "背诵第一课" },
                new[] { done.incId, done.content, done.voice[0].voiceRealTime, done.homeworkDetail.content });
        }

        [Fact]
        public void ClassBrand_BindInfoUnbindAndDemoUser()
        {
            var brand = new ClassBrandAdaptor(server.Url);
            Assert.Throws<MsgException>(() => brand.GetClassInfoByBrandDevice("BRAND-2"));

            Assert.True(Bind(brand, 201, 103, "BRAND-2"));
            var info = brand.GetClassInfoByBrandDevice("BRAND-2");
            Assert.Equal(new[] { "201", "三年级一班", "2", "class201", "im-pw-201" }, new[] { info.classId, info.name, info.rowNum, info.userName, info.password });

            Assert.Throws<MsgException>(() => brand.UnbindBrandDevice(104, "BRAND-2"));
            Assert.True(brand.UnbindBrandDevice(102, "BRAND-2"));
            Assert.Throws<MsgException>(() => brand.GetClassInfoByBrandDevice("BRAND-2"));

            var demo = brand.GetDemoUser();
            Assert.Equal(new[] { "104", "202", "演示班", "demo" }, new[] { demo.userId, demo.classId, demo.className, demo.userName });
        }

        [Fact]
        public void LiveList_OfTheBoundClassNewestFirst()
        {
            var brand = new ClassBrandAdaptor(server.Url);
            Bind(brand, 201, 101, "BRAND-3");
            Assert.Equal(new[] { "602", "601" }, brand.GetLiveList(201, "BRAND-3").Select(l => l.id));
            Assert.Throws<MsgException>(() => brand.GetLiveList(202, "BRAND-3"));
        }

        [Fact]
        public void Attendance_MomentsAndDetailOfADay()
        {
            var brand = new ClassBrandAdaptor(server.Url);
            var moments = brand.GetAttendanceMoments(201);
            Assert.Equal("27000", moments.morning.startTime);
            Assert.Equal("4", moments.night.type);

            var detail = brand.GetAttendanceDetail(201, 1, new DateTime(2024, 3, 1, 9, 0, 0).DateTimeToUtcS());
            Assert.Equal("2024-03-01", detail.date);
            Assert.Equal(new[] { "301", "302", "303" }, detail.list.Select(u => u.userId));
            Assert.Equal("701", Assert.Single(detail.list[0].clockDetail).id);
            Assert.Empty(detail.list[1].clockDetail);
        }

        [Fact]
        public void Mien_ClassDataAndLogs()
        {
            var pc = new PCStudentMienAdaptor(server.Url);
            var sync = pc.GetMienDataByClassId(201);
            Assert.Equal(new[] { "11", "12" }, sync.mienList.Select(m => m.id));
            var zhang = sync.studentList.Single(s => s.userId == "301");
            Assert.Equal("1", zhang.totalScore);
            Assert.Equal(new[] { "11:2", "12:-1" }, zhang.mienScore.Select(m => m.mienId + ":" + m.score));

            var logs = pc.GetMienLog(201, 1709300000L);
            Assert.Equal(new[] { "801", "803" }, logs.Select(l => l.id).OrderBy(x => x));
            var first = logs.Single(l => l.id == "801");
            Assert.Equal(new[] { "上课认真", "纪律", "王老师" }, new[] { first.mienName, first.categoryName, first.teacherName });

            var log = new StudentMienLogAdaptor(server.Url).GetLog(1, 1, 101, 1, 201, 301);
            Assert.Equal(new[] { "1", "2", "-1" }, new[] { log.totalScore.totalScore, log.totalScore.addScore, log.totalScore.subScore });
            Assert.Equal("802", Assert.Single(log.detail).id);
        }

        [Fact]
        public void SchoolList_OfTheSchoolsAUserManages()
        {
            var monitor = new MonitorAdaptorPart1(server.Url);
            Assert.Equal("实验小学", Assert.Single(monitor.GetSchoolList(103)).name);
            Assert.Empty(monitor.GetSchoolList(101));
        }

        [Fact]
        public void Monitor_ZonesGradesAndClassesOfASchool()
        {
            var monitor = new MonitorAdaptorPart1(server.Url);
            Assert.Equal(new[] { "1:本部", "2:分校" }, monitor.GetSchoolZoneList(1).Select(z => z.schoolZoneId + ":" + z.schoolZoneName));
            Assert.Equal(new[] { "1:一年级:1", "3:三年级:1" }, monitor.GetGradeList(1, 1).Select(g => g.grade + ":" + g.gradeName + ":" + g.schoolZoneId));
            Assert.Empty(monitor.GetGradeList(1, 2));
            Assert.Equal("201", Assert.Single(monitor.GetClassList(1, 1, 3)).classId);
            Assert.Throws<MsgException>(() => monitor.GetSchoolZoneList(9));
        }

        [Fact]
        public void UploadActivatedData_IsTaken()
        {
            Assert.True(new ActivateCodeAdaptorPart1(server.Url).UploadActivatedData("REG-0002", null, null, null, 1709251200L));
        }

        [Fact]
        public void LatestVersion_OfThePlatformAndPort()
        {
            var adaptor = new AppAdaptor(server.Url);
            var version = adaptor.GetLatestVersion();
            Assert.Equal(new[] { "1.1.63.0", "http://localhost/download/teacher-1.1.63.0.exe" }, new[] { version.appVersion, version.url });
            Assert.Throws<MsgException>(() => adaptor.GetLatestVersion("mac"));
        }

        [Fact]
        public void ActivateInfo_OfARecordedRegisterCode()
        {
            var adaptor = new ActivateCodeAdaptorPart2(server.Url);
            Assert.Equal("sample-activate-code", adaptor.GetActivateInfo("REG-0001").activateCode);
            Assert.Throws<MsgException>(() => adaptor.GetActivateInfo("REG-9999"));
        }

        [Fact]
        public void AnotherCode_BecomesHttpError()
        {
            // the server answers a call it does not serve with code 404
            var ex = Assert.Throws<MsgException>(() => new MienCategoryAdaptor(server.Url).GetMienCategory(101, 1));
            Assert.Equal("http error:404", ex.Message);
        }

        [Fact]
        public void Stop_AbortsASlowCall()
        {
            var silent = new TcpListener(IPAddress.Loopback, 0);
            silent.Start();
            try
            {
                silent.BeginAcceptSocket(ar => { }, null);
                var adaptor = new UserAdaptor("http://127.0.0.1:" + ((IPEndPoint)silent.LocalEndpoint).Port);
                Task<UserModel> call = Task.Run(() => adaptor.Login("wang", "pw-wang"));
                Thread.Sleep(500);
                adaptor.Stop();
                var ex = Assert.Throws<AggregateException>(() => call.Wait(5000));
                Assert.IsType<MsgException>(ex.InnerException);
            }
            finally
            {
                silent.Stop();
            }
        }
    }
}
