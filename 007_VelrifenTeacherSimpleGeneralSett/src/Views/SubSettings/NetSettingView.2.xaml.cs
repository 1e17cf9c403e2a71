/*
 * Code-behind for a WPF settings panel that only builds its XAML and exposes its DataContext as an
 * imported view model.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

namespace Velrifen.TeacherSimple.GeneralSetting.Views.SubSettings
{
    /// <summary>
    /// NetSettingView.xaml 的交互逻辑
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class NetSettingView : UserControl
    {
        public NetSettingView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The setter feeds the imported view model to the XAML bindings; the getter throws if
        /// DataContext holds another type.
        /// </summary>
        [Import]
        public NetSettingViewModel ViewModel
        {
            get { return (NetSettingViewModel)this.DataContext; }
            set { this.DataContext = value; }
        }
    }
}
