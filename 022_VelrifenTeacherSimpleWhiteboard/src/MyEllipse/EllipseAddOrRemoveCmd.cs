/*
 * Records one ellipse being added to or removed from the board, so the change can be undone and
 * redone. Undo and Redo call the controller's OnAdded or OnRemoved in opposite directions, chosen
 * by the add flag. The saved z-index puts the ellipse back at its old stacking position.
 */
using Velrifen.TeacherSimple.Whiteboard.MyUtility;
using Velrifen.TeacherSimple.Whiteboard.DrawingController;

namespace Velrifen.TeacherSimple.Whiteboard.MyEllipse
{
    public class EllipseAddOrRemoveCmd : CommandItem
    {
        BaseController controller;
        System.Windows.Shapes.Ellipse currentEllipse;
        /// <summary>
        /// True when the recorded action was an addition, so Undo removes the ellipse; false when
        /// it was a deletion, so Undo brings it back.
        /// </summary>
        bool _isAdd;
        /// <summary>
        /// Stacking order taken when the command is built. Every re-add passes it to OnAdded.
        /// </summary>
        int _zIndex;
        public EllipseAddOrRemoveCmd(System.Windows.Shapes.Ellipse ellipse,
            BaseController baseController, bool isAdd, int zIndex) : base()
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
