/*
 * Backs the screen recording page. The view model sets its header and loads ScreenRecordOption
 * from OptionMgr in its constructor, so the object exists before composition ends. SettingView
 * checks its Error before saving it, then reads its change list for restart flags.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using Velrifen.TeacherSimple.GeneralSetting.Models;
using Velrifen.TeacherSimple.Infrastructure.Option;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;

namespace Velrifen.TeacherSimple.GeneralSetting.Views.SubSettings
{
    [Export(typeof(RecordSettingViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class RecordSettingViewModel : BaseSubViewModel
    {
        ScreenRecordOption screenRecordOption;

        public RecordSettingViewModel()
        {
            Header = "录屏设置";
            this.screenRecordOption = OptionMgr.Instance.GetSettings<ScreenRecordOption>();
        }

        public ScreenRecordOption ScreenRecordOption
        {
            get => screenRecordOption; set
            {
                screenRecordOption = value;
                this.RaisePropertyChanged(() => this.ScreenRecordOption);
            }
        }
    }
}
