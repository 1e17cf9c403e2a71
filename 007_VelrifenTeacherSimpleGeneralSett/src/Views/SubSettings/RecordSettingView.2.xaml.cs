/*
 * Code-behind for a WPF settings panel; MEF makes a new instance per import and supplies its view
 * model through ViewModel.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

namespace Velrifen.TeacherSimple.GeneralSetting.Views.SubSettings
{
    /// <summary>
    /// RecordSettingView.xaml 的交互逻辑
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class RecordSettingView : UserControl
    {
        public RecordSettingView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Storing the view model only in DataContext lets bindings pick it up; reading it back
        /// casts, returning null before import.
        /// </summary>
        [Import]
        public RecordSettingViewModel ViewModel
        {
            get { return (RecordSettingViewModel)this.DataContext; }
            set { this.DataContext = value; }
        }
    }
}
