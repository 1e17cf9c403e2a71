/*
 * A popup for picking one of three eraser sizes: 10, 15 or 20. On load it checks the button that
 * matches the drawing context's current size. Each button click passes its size to the context and
 * closes the popup.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using WpfUtility.Controls;

namespace Velrifen.TeacherSimple.Whiteboard.View
{
    /// <summary>
    /// EraserSelectView.xaml 的交互逻辑
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Export(typeof(EraserSelectView))]
    public partial class EraserSelectView : UserControl
    {
        public const int SmallEraserSize = 10;
        public const int MiddleEraserSize = 15;
        public const int BigEraserSize = 20;
        public EraserSelectView()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(EraserSelectView_Loaded);
        }

        private void EraserSelectView_Loaded(object sender, RoutedEventArgs e)
        {
            // With no context yet, no button is checked.
            if( ViewModel.DrawingContext != null )
                Init(ViewModel.DrawingContext.CurrentEraserSize);
        }


        /// <summary>
        /// Any size other than 20 or 15 selects small, so a current size of 12 and a size of 10
        /// both show the small button checked.
        /// </summary>
        private void Init(int eraserSize)
        {
            if (eraserSize == BigEraserSize)
            {
                this.big.IsChecked = true;
            }
            else if (eraserSize == MiddleEraserSize)
            {
                this.middle.IsChecked = true;
            }
            else
            {
                this.small.IsChecked = true;
            }
        }

        [Import]
        public EraserSelectViewModel ViewModel
        {
            get { return this.DataContext as EraserSelectViewModel; }
            set { this.DataContext = value;}
        }
        /// <summary>
        /// Assumes the view is hosted in a Popup.
        /// </summary>
        private void Close()
        {
            this.FindParentByLogical<Popup>().IsOpen = false;
        }
        /// <summary>
        /// The click handlers use ViewModel.DrawingContext without a null check, so it must be set
        /// before the user can click.
        /// </summary>
        private void small_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.DrawingContext.OnEraserSizChanged(SmallEraserSize);
            Close();
        }

        private void middle_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.DrawingContext.OnEraserSizChanged(MiddleEraserSize);
            Close();
        }

        private void big_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.DrawingContext.OnEraserSizChanged(BigEraserSize);
            Close();
        }


    }


}
