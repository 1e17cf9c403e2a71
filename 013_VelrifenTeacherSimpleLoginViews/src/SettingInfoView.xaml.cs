using Microsoft.Practices.ServiceLocation;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using UIUtility;
using Utility.SystemSupport;
using Velrifen.Adaptor.Common.Adaptors;
using Velrifen.Adaptor.Common.Models;
using Velrifen.TeacherSimple.Infrastructure.Modules;
using Velrifen.TeacherSimple.Infrastructure.Option;
using Velrifen.TeacherSimple.Login.Models;
using WpfUtility.Controls;

namespace Velrifen.TeacherSimple.Login.Views
{
    /// <summary>
    /// Step 2 of the binding wizard: the signed-in head teacher picks a school (searchable by name
    /// or pinyin), a zone, a grade and a class, each list fetched from the server on the previous
    /// choice, and binds this PC (its register code) to the class, as the demo bind does.
    /// </summary>
    [Export(typeof(SettingInfoView)), PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class SettingInfoView : UserControl
    {
        MonitorAdaptorPart1 monitorAdaptorPart1;
        ClassBrandAdaptor classBrandAdaptor;
        List<SchoolDataModel> schools;
        int userID;

        [Import(AllowRecomposition = true, AllowDefault = true)]
        public IPCommon.IPListener IPListener { get; set; }

        public SettingInfoView()
        {
            InitializeComponent();
            var ss = OptionMgr.Instance.GetSettings<NetOption>();
            monitorAdaptorPart1 = new MonitorAdaptorPart1(ss.AdaptHttpUrl);
            classBrandAdaptor = new ClassBrandAdaptor(ss.AdaptHttpUrl);
            Unloaded += SettingInfoView_Unloaded;
        }

        private void SettingInfoView_Unloaded(object sender, RoutedEventArgs e)
        {
            monitorAdaptorPart1.Stop();
            classBrandAdaptor.Stop();
        }

        public void InitSchool(List<SchoolDataModel> schools, int userID)
        {
            this.schools = schools;
            this.userID = userID;
            SearchTextBox.Text = string.Empty;
            SchoolComboBox.ItemsSource = schools;
            if (schools.Count == 1)
            {
                SchoolComboBox.SelectedIndex = 0;
            }
        }

        private void SearchTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (schools == null)
                return;
            string key = SearchTextBox.Text.Trim().ToLower();
            SchoolComboBox.ItemsSource = key.Length == 0 ? schools : schools.Where(x => (x.School.name ?? string.Empty).Contains(key)
                || (x.PinyinCode ?? string.Empty).Contains(key) || (x.SimplePinyinCode ?? string.Empty).Contains(key)).ToList();
        }

        private void SchoolComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ZoneComboBox.ItemsSource = null;
            var school = SchoolComboBox.SelectedItem as SchoolDataModel;
            if (school != null)
            {
                BackgroundThread.Run(int.Parse(school.School.schoolId), mainGrid,
                    o => monitorAdaptorPart1.GetSchoolZoneList((int)o),
                    o => ZoneComboBox.ItemsSource = o as List<SchoolZoneModel>,
                    LoadError, null);
            }
        }

        private void ZoneComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            GradeComboBox.ItemsSource = null;
            var school = SchoolComboBox.SelectedItem as SchoolDataModel;
            var zone = ZoneComboBox.SelectedItem as SchoolZoneModel;
            if (school != null && zone != null)
            {
                BackgroundThread.Run(Tuple.Create(int.Parse(school.School.schoolId), int.Parse(zone.schoolZoneId)), mainGrid,
                    o => { var t = (Tuple<int, int>)o; return monitorAdaptorPart1.GetGradeList(t.Item1, t.Item2); },
                    o => GradeComboBox.ItemsSource = o as List<GradeModel>,
                    LoadError, null);
            }
        }

        private void GradeComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ClassComboBox.ItemsSource = null;
            var school = SchoolComboBox.SelectedItem as SchoolDataModel;
            var zone = ZoneComboBox.SelectedItem as SchoolZoneModel;
            var grade = GradeComboBox.SelectedItem as GradeModel;
            if (school != null && zone != null && grade != null)
            {
                BackgroundThread.Run(Tuple.Create(int.Parse(school.School.schoolId), int.Parse(zone.schoolZoneId), int.Parse(grade.grade)), mainGrid,
                    o => { var t = (Tuple<int, int, int>)o; return monitorAdaptorPart1.GetClassList(t.Item1, t.Item2, t.Item3); },
                    o => ClassComboBox.ItemsSource = o as List<ClassModel>,
                    LoadError, null);
            }
        }

        private void LoadError(Exception ex)
        {
            Notification.Notify(ex.Message);
        }

        private void BackButton_Click(object sender, RoutedEventArgs e)
        {
            this.FindParentByVisual<ClassBindingView>().Go(0);
        }

        private void BindButton_Click(object sender, RoutedEventArgs e)
        {
            var classModel = ClassComboBox.SelectedItem as ClassModel;
            if (classModel == null)
            {
                Notification.Notify("请选择班级");
                return;
            }
            string registerCode = ServiceLocator.Current.GetInstance<IRegisterModule>().GetRegisterCode();
            BackgroundThread.Run(Tuple.Create(int.Parse(classModel.classId), classModel.name, registerCode), mainGrid, BindBegin, BindEnd, LoadError, null);
        }

        private object BindBegin(object obj)
        {
            var values = (Tuple<int, string, string>)obj;
            var machine = new MachineHelper();
            var cpu = machine.GetCpuInfo();
            bool bound = classBrandAdaptor.BindBrandDevice(
                values.Item1,
                userID,
                values.Item3,
                Environment.OSVersion.Version.ToString(),
                "1.1.62.50417",
                IPListener.GetCurrent().Mac,
                cpu.Name,
                cpu.Speed,
                cpu.Count,
                new GetOSystem().OSystemName,
                machine.GetDiskSize(),
                machine.GetPhisicalMemory());
            return Tuple.Create(values, bound);
        }

        private void BindEnd(object obj)
        {
            var result = (Tuple<Tuple<int, string, string>, bool>)obj;
            if (!result.Item2)
            {
                Notification.Notify("绑定失败");
                return;
            }
            Notification.Notify("绑定成功", "", HorizontalAlignment.Center, VerticalAlignment.Center, NotifyIcon.Success, true, 2000);
            ServiceLocator.Current.GetInstance<LoginStatusModule>().CancelBingding();
            ServiceLocator.Current.GetInstance<ILauncherModule>().OnBound(result.Item1.Item1, result.Item1.Item2, result.Item1.Item3);
        }
    }
}
