/*
 * Undoable command that adds or removes one rectangle through a BaseController, with the direction
 * fixed by isAdd at construction. Redo repeats the original action and Undo does the opposite; a
 * removal is undone by re-adding at the stored z-index.
 */
using System.Windows;
using System.Windows.Shapes;
using Velrifen.TeacherSimple.Whiteboard.MyUtility;
using Velrifen.TeacherSimple.Whiteboard.DrawingController;

namespace Velrifen.TeacherSimple.Whiteboard.MySquare
{
    public class SquareAddOrRemoveCmd : CommandItem
    {
        BaseController controller;
        Rectangle currentRectangle;
        bool _isAdd;
        /// <summary>
        /// Stacking position captured when the command was created; it is used only when the
        /// rectangle is added back.
        /// </summary>
        int _zIndex;
        public SquareAddOrRemoveCmd(Rectangle rectangle, BaseController baseController, bool isAdd, int zIndex)
        {
            currentRectangle = rectangle;
            controller = baseController;
            _isAdd = isAdd;
            _zIndex = zIndex;
        }

        public override void Undo()
        {
            if (_isAdd)
            {
                controller.OnRemoved(currentRectangle);
            }
            else
            {
                controller.OnAdded(currentRectangle, _zIndex);
            }
        }

        public override void Redo()
        {
            if (_isAdd)
            {
                controller.OnAdded(currentRectangle, _zIndex);
            }
            else
            {
                controller.OnRemoved(currentRectangle);
            }
        }
    }
}
