using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using Microsoft.Practices.ServiceLocation;
using Velrifen.Adaptor.Common.Adaptors;
using Velrifen.TeacherSimple.Infrastructure.Models;
using Velrifen.TeacherSimple.Infrastructure.Modules;
using Velrifen.TeacherSimple.Launcher.Helper;
using Velrifen.TeacherSimple.Launcher.Models;
using Velrifen.TeacherSimple.Launcher.MyUtility;
using Xunit;

namespace Launcher.Tests
{
    /// <summary>
    /// NoticeManager against the stand-in school server: what the server says about this device
    /// (by its register code) against the saved binding, and an IM message turned into a notice.
    /// </summary>
    [Collection("setting.ini")]
    public class NoticeManagerTests : IDisposable
    {
        private const string RegisterCode = "REG-LAUNCHER";
        private readonly TestServer server = new TestServer();
        private readonly NoticeManager manager;
        private readonly ManualResetEvent raised = new ManualResetEvent(false);
        private string eventName;
        private object eventSender;

        public NoticeManagerTests()
        {
            ServiceLocator.SetLocatorProvider(() => new RegisterLocator());
            manager = new NoticeManager();
            manager.OnGetClassInfoBindingEvent += (s, e) => Raised("GetClassInfo", s);
            manager.OnClassChangeBindingEvent += (s, e) => Raised("ClassChange", s);
            manager.OnClassUnBindingEvent += (s, e) => Raised("UnBinding", s);
        }

        public void Dispose()
        {
            manager.Stop();
            server.Dispose();
        }

        private void Raised(string name, object sender)
        {
            eventName = name;
            eventSender = sender;
            raised.Set();
        }

        private void BindOnServer(int classID, int userID)
        {
            Assert.True(new ClassBrandAdaptor(server.Url).BindBrandDevice(classID, userID, RegisterCode, "10.0", VersionChecker.CurrentVersion,
                "00-11-22-33-44-55", "cpu", "2.0GHz", 4, "Windows", 100L, 8L));
        }

        private string StartWith(int savedClassID)
        {
            manager.Start(new ClassBindingModel { ClassID = savedClassID, BrandDeviceID = RegisterCode });
            Assert.True(raised.WaitOne(20000), "no binding event");
            return eventName;
        }

        [Fact]
        public void SameClassOnTheServerFillsTheBinding()
        {
            BindOnServer(201, 101);
            Assert.Equal("GetClassInfo", StartWith(201));
            Assert.Same(manager.ClassBinding, eventSender);
            Assert.Equal(201, manager.ClassBinding.ClassID);
            Assert.Equal("三年级一班", manager.ClassBinding.ClassName);
            Assert.Equal(RegisterCode, manager.ClassBinding.BrandDeviceID);
            Assert.True(manager.ClassBinding.DeviceID > 0);
            Assert.Equal("class201", manager.ClassBinding.UserName);
            Assert.Equal("im-pw-201", manager.ClassBinding.Password);
            // the seat grid the Homework tile passes on
            Assert.Equal(2, manager.ClassBinding.RowNum);
            Assert.Equal(2, manager.ClassBinding.ColumnNum);
        }

        [Fact]
        public void AnotherClassOnTheServerIsReportedAsAChange()
        {
            BindOnServer(202, 104);
            Assert.Equal("ClassChange", StartWith(201));
            Assert.Equal(202, ((ClassBindingModel)eventSender).ClassID);
            Assert.Equal(201, manager.ClassBinding.ClassID);
        }

        [Fact]
        public void NoBindingOnTheServerIsAnUnbinding()
        {
            Assert.Equal("UnBinding", StartWith(201));
        }

        [Fact]
        public void AnUnreachableServerIsRetriedNotUnbound()
        {
            TestServer.UseUrl("http://127.0.0.1:" + TestServer.FreePort());
            var offline = new NoticeManager();
            offline.OnClassUnBindingEvent += (s, e) => Raised("UnBinding", s);
            offline.OnGetClassInfoBindingEvent += (s, e) => Raised("GetClassInfo", s);
            var changed = new ManualResetEvent(false);
            offline.PropertyChanged += (s, e) => { if (e.PropertyName == "ErrorInfo") changed.Set(); };
            try
            {
                offline.Start(new ClassBindingModel { ClassID = 201, BrandDeviceID = RegisterCode });
                Assert.True(changed.WaitOne(20000), "no error shown");
                Assert.Equal("未连接到服务器", offline.ErrorInfo);
                Assert.False(raised.WaitOne(500));
            }
            finally
            {
                offline.Stop();
            }
        }

        [Fact]
        public void ALookupStoppedBeforeItEndsChangesNothing()
        {
            BindOnServer(201, 101);
            var binding = new ClassBindingModel { ClassID = 201, BrandDeviceID = RegisterCode };
            manager.Start(binding);
            manager.Stop();

            Assert.False(raised.WaitOne(3000), "event after Stop");
            Assert.Same(binding, manager.ClassBinding);
            Assert.Null(manager.ErrorInfo);
        }

        [Fact]
        public void ImTextMessageBecomesANotice()
        {
            manager.ClassBinding = new ClassBindingModel { ClassID = 201, DeviceID = 5 };
            var notices = new List<NoticeInfo>();
            manager.OnRecieveEvent += (s, e) => notices.Add((NoticeInfo)s);

            Deliver("msg-1", "明天带尺子", "im101", "class201", "{\"type\":" + (int)NoticeTypes.ClassWords + "}", 1700000000000L, 0, 0, "[需更新版本]王老师");
            Deliver("msg-2", "revoke_msg", "im101", "class201", null, 1700000000001L, (int)NoticeMessageTypes.OperationRevoke, 0, null);

            Assert.Equal(2, notices.Count);
            NoticeInfo text = notices[0];
            Assert.Equal("msg-1", text.MsgID);
            Assert.Equal("明天带尺子", text.Msg);
            Assert.Equal("im101", text.FromID);
            Assert.Equal("class201", text.ToID);
            Assert.Equal(201, text.ClassID);
            Assert.Equal(5, text.DeviceID);
            Assert.Equal(1700000000000L, text.TimeSpan);
            Assert.Equal((int)NoticeTypes.ClassWords, text.Category);
            Assert.Equal("王老师", text.DisplayName);
            Assert.True(text.LocalTime > 0);

            NoticeInfo revoke = notices[1];
            Assert.Equal((int)NoticeMessageTypes.OperationRevoke, revoke.MsgType);
            Assert.Null(revoke.Ext);
            Assert.Equal(0, revoke.Category);
            Assert.Null(revoke.DisplayName);
        }

        /// <summary>
        /// Calls the text message callback NoticeManager hands to the IM client, with each string
        /// in native memory as UTF-8, as the client delivers it.
        /// </summary>
        private void Deliver(string id, string msg, string from, string to, string ext, long timespan, int bodyType, int duration, string displayName)
        {
            var buffers = new List<IntPtr>();
            Func<string, object[]> native = s =>
            {
                if (s == null) return new object[] { IntPtr.Zero, 0 };
                byte[] bytes = Encoding.UTF8.GetBytes(s);
                IntPtr p = Marshal.AllocHGlobal(Math.Max(1, bytes.Length));
                Marshal.Copy(bytes, 0, p, bytes.Length);
                buffers.Add(p);
                return new object[] { p, bytes.Length };
            };
            var args = new List<object>();
            foreach (string s in new[] { id, msg, from, to, ext }) args.AddRange(native(s));
            args.Add(timespan);
            args.Add(bodyType);
            args.Add(duration);
            args.AddRange(native(displayName));
            try
            {
                typeof(NoticeManager).GetMethod("OnTextMessageCallback", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                    .Invoke(manager, args.ToArray());
            }
            finally
            {
                buffers.ForEach(Marshal.FreeHGlobal);
            }
        }

        private class RegisterLocator : ServiceLocatorImplBase
        {
            protected override object DoGetInstance(Type serviceType, string key)
            {
                if (serviceType == typeof(IRegisterModule)) return new Register();
                throw new ActivationException(serviceType.FullName);
            }

            protected override IEnumerable<object> DoGetAllInstances(Type serviceType)
            {
                return new object[0];
            }
        }

        /// <summary>
        /// Only the register code matters here: it is the device's identity on the server.
        /// </summary>
        private class Register : IRegisterModule
        {
            public bool IsRegistered(out DateTime dt) { dt = DateTime.MaxValue; return true; }
            public string GetRegisterCode() { return RegisterCode; }
            public void Show() { }
            public void Start() { }
            public void Stop() { }
        }
    }
}
