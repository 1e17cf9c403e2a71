using System;
using System.IO;
using Velrifen.TeacherSimple.Launcher.Helper;
using Xunit;

namespace Launcher.Tests
{
    /// <summary>
    /// The class binding kept in classbinding.ini beside the program, as binding and unbinding leave it.
    /// </summary>
    public class ClassBindingTests
    {
        [Fact]
        public void BindingIsSavedWithoutImCredentialsAndUnbindingKeepsTheDevice()
        {
            File.Delete(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "classbinding.ini"));
            Assert.Equal(0, new ClassBindingManager().Get().ClassID);

            new ClassBindingManager().Binding(new ClassBindingModel
            {
                ClassID = 201, ClassName = "三年级一班", BrandDeviceID = "REG-1", DeviceID = 5,
                DeviceName = "教室一", UserName = "class201", Password = "im-pw-201", RowNum = 2, ColumnNum = 3
            });
            var manager = new ClassBindingManager();
            ClassBindingModel saved = manager.Get();
            Assert.Equal(201, saved.ClassID);
            Assert.Equal("三年级一班", saved.ClassName);
            Assert.Equal("REG-1", saved.BrandDeviceID);
            Assert.Equal(5, saved.DeviceID);
            Assert.Null(saved.UserName);
            Assert.Null(saved.Password);
            Assert.Null(saved.DeviceName);
            Assert.Equal(0, saved.RowNum);

            // The unbinding event's way: the saved binding with ClassID 0.
            saved.ClassID = 0;
            manager.Binding(saved);
            ClassBindingModel unbound = new ClassBindingManager().Get();
            Assert.Equal(0, unbound.ClassID);
            Assert.Equal("REG-1", unbound.BrandDeviceID);
        }
    }
}
