using System.Windows.Controls;
using System.Windows.Ink;
using Velrifen.TeacherSimple.Whiteboard.MyUtility;

namespace Velrifen.TeacherSimple.Whiteboard.MyStroke
{
    /// <summary>
    /// One change of a board's strokes. Changes made in the same mouse gesture (the same
    /// operation count) are merged by the command stack into one undo step.
    /// </summary>
    public class StrokeAddedOrRemovedCmd : CommandItem
    {
        private readonly StrokeCollection strokes;
        private readonly StrokeCollection added;
        private readonly StrokeCollection removed;
        private readonly InkCanvasEditingMode editingMode;

        public StrokeAddedOrRemovedCmd(StrokeCollection strokes, StrokeCollection added, StrokeCollection removed,
            InkCanvasEditingMode editingMode, int editingOperationCount)
        {
            this.strokes = strokes;
            this.added = added;
            this.removed = removed;
            this.editingMode = editingMode;
            MergeKey = editingOperationCount;
        }

        public override void Undo()
        {
            if (added.Count > 0)
                strokes.Remove(added);
            if (removed.Count > 0)
                strokes.Add(removed);
        }

        public override void Redo()
        {
            if (removed.Count > 0)
                strokes.Remove(removed);
            if (added.Count > 0)
                strokes.Add(added);
        }
    }
}
