/*
 * Records one undoable add or removal of a circle. The flag given at construction decides which
 * controller call Redo makes, and Undo makes the opposite one. The Z-index captured by the creator
 * is passed to OnAdded whenever the circle is put back. Constructing the command changes nothing:
 * callers enqueue it and make the first change themselves.
 */
using System.Windows.Controls;
using System.Windows.Shapes;
using Velrifen.TeacherSimple.Whiteboard.DrawingController;
using Velrifen.TeacherSimple.Whiteboard.MyUtility;

namespace Velrifen.TeacherSimple.Whiteboard.MyCycle
{
    public class CycleAddOrRemoveCmd : CommandItem
    {
        BaseController controller;
        Ellipse currentEllipse;
        /// <summary>
        /// True when recording an add, so Redo calls OnAdded and Undo calls OnRemoved; false swaps
        /// the two.
        /// </summary>
        bool _isAdd;
        int _zIndex;

        public CycleAddOrRemoveCmd(Ellipse ellipse, BaseController baseController, bool isAdd, int zIndex)
        {
            currentEllipse = ellipse;
            controller = baseController;
            _isAdd = isAdd;
            _zIndex = zIndex;
        }
        public override void Undo()
        {
            if (_isAdd)
            {
                controller.OnRemoved(currentEllipse);
            }
            else
            {
                controller.OnAdded(currentEllipse, _zIndex);
            }
        }

        public override void Redo()
        {
            if (_isAdd)
            {
                controller.OnAdded(currentEllipse, _zIndex);
            }
            else
            {
                controller.OnRemoved(currentEllipse);
            }
        }
    }
}
