/*
 * Backs the ebook page of the settings window. The view model sets its tab header and, once MEF
 * has composed it, loads EbookOption from OptionMgr. On confirm, SettingView saves that object and
 * checks its change list for a restart flag.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using System.Windows.Forms;
using Velrifen.TeacherSimple.GeneralSetting.Models;
using Velrifen.TeacherSimple.Infrastructure.Option;
using Microsoft.Practices.Prism.Commands;
using Velrifen.TeacherSimple.Infrastructure.MathSupport.Complex;
using Microsoft.Practices.Prism.ViewModel;

namespace Velrifen.TeacherSimple.GeneralSetting.Views.SubSettings
{
    [Export(typeof(EbookSettingViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class EbookSettingViewModel : BaseSubViewModel, System.ComponentModel.Composition.IPartImportsSatisfiedNotification
    {
        EbookOption bookOption;
        public EbookSettingViewModel()
        {
            Header = "电子课本";
        }

        public EbookOption BookOption
        {
            get => bookOption; set
            {
                bookOption = value;
                this.RaisePropertyChanged(() => this.BookOption);
            }
        }

        public void OnImportsSatisfied()
        {
            // Loaded after composition, so BookOption is null until then.
            BookOption = OptionMgr.Instance.GetSettings<EbookOption>();
        }

    }
}
