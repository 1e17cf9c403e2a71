/*
 * Code-behind for the action bar shown next to a selected ellipse, whose delete button removes
 * that ellipse and records the removal as an undoable command.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using WpfUtility.Controls;
using System.Windows.Threading;

namespace Velrifen.TeacherSimple.Whiteboard.MyEllipse
{
    /// <summary>
    /// EllipseActionView.xaml 的交互逻辑
    /// </summary>
    public partial class EllipseActionView : UserControl
    {
        private System.Windows.Shapes.Ellipse _ellipse;
        EllipseController _ellipseController;
        public EllipseActionView(System.Windows.Shapes.Ellipse ellipse, EllipseController ellipseController)
        {
            InitializeComponent();
            _ellipse = ellipse;
            _ellipseController = ellipseController;
        }

        /// <summary>
        /// The z-index is read before OnRemoved runs, while the ellipse is still on the board. The
        /// command is enqueued first, and the removal itself comes from the direct OnRemoved call
        /// after it.
        /// </summary>
        private void deleteButton_Click(object sender, RoutedEventArgs e)
        {
            EllipseAddOrRemoveCmd cmd = new EllipseAddOrRemoveCmd(this._ellipse, this._ellipseController, false, 
                 Panel.GetZIndex( this._ellipse));
            this._ellipseController.CommandMgr.Enqueue(cmd);
            this._ellipseController.OnRemoved(this._ellipse);
        }
    }
}
