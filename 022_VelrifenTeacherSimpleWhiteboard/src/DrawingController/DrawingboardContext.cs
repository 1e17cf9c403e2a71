using System;
using Velrifen.TeacherSimple.Whiteboard.MyModel;

namespace Velrifen.TeacherSimple.Whiteboard.DrawingController
{
    /// <summary>
    /// The tool and its settings, shared by every board and tool popup of one container.
    /// OnChangedEvent (sender = this context) tells the boards to apply them.
    /// </summary>
    public class DrawingboardContext
    {
        public DrawingboardContext()
        {
            BoardOperate = BoardOperateTypes.Pen;
            CurrentPenColor = "#FFFF0000";
            CurrentPenSize = 4;
            CurrentEraserSize = 10;
            CurrentShapeColor = "#FFFF0000";
            CurrentShapeSize = 4;
        }

        public event EventHandler OnChangedEvent;

        public BoardOperateTypes BoardOperate { get; set; }

        /// <summary>
        /// A colour string ColorConverter reads, such as #AARRGGBB.
        /// </summary>
        public string CurrentPenColor { get; set; }

        public int CurrentPenSize { get; set; }

        public int CurrentEraserSize { get; set; }

        public string CurrentShapeColor { get; set; }

        public int CurrentShapeSize { get; set; }

        public void OnOperationChanged(BoardOperateTypes boardOperate)
        {
            BoardOperate = boardOperate;
            RaiseChanged();
        }

        public void OnEraserSizChanged(int eraserSize)
        {
            CurrentEraserSize = eraserSize;
            RaiseChanged();
        }

        private void RaiseChanged()
        {
            if (OnChangedEvent != null)
                OnChangedEvent(this, EventArgs.Empty);
        }
    }
}
