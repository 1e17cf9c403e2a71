using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Velrifen.TeacherSimple.Whiteboard.MyModel;
using WpfUtility.Controls;

namespace Velrifen.TeacherSimple.Whiteboard.View
{
    /// <summary>
    /// Shape tool and its colour. A shape choice switches the boards to that tool and closes the
    /// popup; a colour applies to the shapes drawn next.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Export(typeof(ShapeSelectView))]
    public partial class ShapeSelectView : UserControl
    {
        public ShapeSelectView()
        {
            InitializeComponent();
        }

        [Import]
        public ShapeSelectViewModel ViewModel
        {
            get { return this.DataContext as ShapeSelectViewModel; }
            set { this.DataContext = value; }
        }

        private void shapeButton_Click(object sender, RoutedEventArgs e)
        {
            var shape = (BoardOperateTypes)Enum.Parse(typeof(BoardOperateTypes), (string)((FrameworkElement)sender).Tag);
            ViewModel.DrawingContext.OnOperationChanged(shape);
            this.FindParentByLogical<Popup>().IsOpen = false;
        }

        private void colorButton_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.DrawingContext.CurrentShapeColor = (string)((FrameworkElement)sender).Tag;
        }
    }
}
