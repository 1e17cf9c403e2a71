/*
 * Code-behind for the fellow-teacher list. MEF creates a new instance for each import and injects
 * its view model through ViewModel, whose setter makes it the view's DataContext.
 */
namespace Velrifen.TeacherSimple.Launcher.Views
{
    using System.Windows.Controls;

    using System.ComponentModel.Composition;

    /// <summary>
    /// FriendTeacherView.xaml 的交互逻辑
    /// </summary>
    [Export(typeof(FriendTeacherView))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class FriendTeacherView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FriendTeacherView"/> class.
        /// </summary>
        public FriendTeacherView()
        {
            this.InitializeComponent();
        }

        [Import]
        public FriendTeacherViewModel ViewModel
        {
            get
            {
                // The cast throws if the DataContext was set to something other than this view
                // model.
                return (FriendTeacherViewModel)this.DataContext;
            }
            set
            {
                this.DataContext = value;
            }
        }
    }
}
