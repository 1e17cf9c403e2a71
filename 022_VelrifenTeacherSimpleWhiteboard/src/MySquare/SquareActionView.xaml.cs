/*
 * Action bar content shown beside a selected square; its delete button records an undoable removal
 * and then removes the rectangle through the controller.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using Velrifen.TeacherSimple.Whiteboard.MyUtility;

namespace Velrifen.TeacherSimple.Whiteboard.MySquare
{
    /// <summary>
    /// SquareActionView.xaml 的交互逻辑
    /// </summary>
    public partial class SquareActionView : UserControl
    {
        Rectangle _rectangle;
        SquareController _squareController;
        public SquareActionView(Rectangle rectangle, SquareController squareController)
        {
            InitializeComponent();
            _rectangle = rectangle;
            _squareController = squareController;
        }

        private void deleteButton_Click(object sender, RoutedEventArgs e)
        {
            // The z-index is read before OnRemoved, so undoing the removal can put the rectangle
            // back at the same stacking position.
            SquareAddOrRemoveCmd squareRemoveCmd = new SquareAddOrRemoveCmd(_rectangle, _squareController, false, Panel.GetZIndex(_rectangle));
            _squareController.CommandMgr.Enqueue(squareRemoveCmd);
            _squareController.OnRemoved(_rectangle);
        }
    }
}
