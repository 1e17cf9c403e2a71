using Microsoft.Practices.Prism.ViewModel;
using Velrifen.TeacherSimple.Whiteboard.View;

namespace Velrifen.TeacherSimple.Whiteboard.MyModel
{
    /// <summary>
    /// One board in the container's list: its view and its 1-based number.
    /// </summary>
    public class CanvasModel : NotificationObject
    {
        private MainCanvasView myCanvas;
        public MainCanvasView MyCanvas
        {
            get { return myCanvas; }
            set { myCanvas = value; RaisePropertyChanged(() => MyCanvas); }
        }

        private int order;
        public int Order
        {
            get { return order; }
            set { order = value; RaisePropertyChanged(() => Order); }
        }
    }
}
