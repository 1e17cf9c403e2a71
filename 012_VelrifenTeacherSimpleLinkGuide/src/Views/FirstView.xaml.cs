/*
 * First page of the connection wizard: MEF composes it with its view model as data context, and
 * its only action hands navigation to the enclosing GuideMainView, which swaps in step 2.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Markup;
using WpfUtility.Controls;

namespace Velrifen.TeacherSimple.LinkGuide.Views
{
    /// <summary>
    /// FirstView.xaml 的交互逻辑
    /// </summary>
    [Export(typeof(FirstView))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class FirstView : UserControl
    {
        public FirstView()
        {
            InitializeComponent();
        }

        [Import]
        public FirstViewModel ViewModel
        {
            set
            {
                this.DataContext = value;
            }

            get
            {
                return (FirstViewModel)this.DataContext;
            }
        }

        /// <summary>
        /// Moves to step 2, so this view must sit inside a GuideMainView.
        /// </summary>
        private void NextButton_Click(object sender, RoutedEventArgs e)
        {
            GuideMainView MainView = this.FindParentByVisual<GuideMainView>();
            MainView.Go(2);
        }
    }
}
