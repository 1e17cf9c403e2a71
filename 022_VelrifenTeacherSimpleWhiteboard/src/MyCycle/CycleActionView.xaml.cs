/*
 * Code-behind for the delete bar shown beside a selected circle. It keeps the circle and
 * controller it was built with. A delete click records an undoable remove command and then asks
 * the controller to remove the circle.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using Velrifen.TeacherSimple.Whiteboard.MyCycle;
using Velrifen.TeacherSimple.Whiteboard.MyUtility;

namespace Velrifen.TeacherSimple.Whiteboard.MyCycle
{
    public partial class CycleActionView : UserControl
    {
        private Ellipse _ellipse;
        private CycleController _cycleController;

        public CycleActionView(Ellipse ellipse, CycleController cycleController)
        {
            InitializeComponent();
            _ellipse = ellipse;
            _cycleController = cycleController;
        }

        private void deleteButton_Click(object sender, RoutedEventArgs e)
        {
            // The Z-index is read before removal, so undoing the command passes this same stacking
            // value to OnAdded.
            int zIndex = Panel.GetZIndex(_ellipse);
            CycleAddOrRemoveCmd cmd = new CycleAddOrRemoveCmd(_ellipse, _cycleController, false, zIndex);
            _cycleController.CommandMgr.Enqueue(cmd);

            _cycleController.OnRemoved(_ellipse);
        }
    }
}
