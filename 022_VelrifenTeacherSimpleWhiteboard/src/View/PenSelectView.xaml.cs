using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Velrifen.TeacherSimple.Whiteboard.MyModel;
using WpfUtility.Controls;

namespace Velrifen.TeacherSimple.Whiteboard.View
{
    /// <summary>
    /// Pen colour and width; each choice switches the boards to the pen and closes the popup.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Export(typeof(PenSelectView))]
    public partial class PenSelectView : UserControl
    {
        public PenSelectView()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(PenSelectView_Loaded);
        }

        private void PenSelectView_Loaded(object sender, RoutedEventArgs e)
        {
            if (ViewModel.DrawingContext == null)
                return;
            string size = ViewModel.DrawingContext.CurrentPenSize.ToString();
            foreach (RadioButton button in new[] { small, middle, big })
                button.IsChecked = (string)button.Tag == size;
        }

        [Import]
        public PenSelectViewModel ViewModel
        {
            get { return this.DataContext as PenSelectViewModel; }
            set { this.DataContext = value; }
        }

        private void colorButton_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.DrawingContext.CurrentPenColor = (string)((FrameworkElement)sender).Tag;
            Apply();
        }

        private void sizeButton_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.DrawingContext.CurrentPenSize = int.Parse((string)((FrameworkElement)sender).Tag);
            Apply();
        }

        private void Apply()
        {
            ViewModel.DrawingContext.OnOperationChanged(BoardOperateTypes.Pen);
            this.FindParentByLogical<Popup>().IsOpen = false;
        }
    }
}
