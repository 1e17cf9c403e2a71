using System.Collections.Generic;

namespace Velrifen.TeacherSimple.Whiteboard.MyUtility
{
    /// <summary>
    /// The undo and redo history of one board.
    /// </summary>
    public class CommandStack
    {
        private readonly Stack<CommandItem> undoStack = new Stack<CommandItem>();
        private readonly Stack<CommandItem> redoStack = new Stack<CommandItem>();
        // Set while a command is undone or redone: the board changes it makes (strokes added or
        // removed) raise the same events as user edits, and must not be recorded again.
        private bool executing;

        /// <summary>
        /// Records a done action and drops the redo history. A command with the same MergeKey as
        /// the last one joins it as one step.
        /// </summary>
        public void Enqueue(CommandItem item)
        {
            if (executing)
                return;
            redoStack.Clear();
            if (item.MergeKey >= 0 && undoStack.Count > 0 && undoStack.Peek().MergeKey == item.MergeKey)
            {
                var group = undoStack.Peek() as MergedCmd;
                if (group == null)
                {
                    group = new MergedCmd(undoStack.Pop());
                    undoStack.Push(group);
                }
                group.Add(item);
                return;
            }
            undoStack.Push(item);
        }

        public void Undo()
        {
            if (undoStack.Count == 0)
                return;
            CommandItem item = undoStack.Pop();
            Run(item, true);
            redoStack.Push(item);
        }

        public void Redo()
        {
            if (redoStack.Count == 0)
                return;
            CommandItem item = redoStack.Pop();
            Run(item, false);
            undoStack.Push(item);
        }

        private void Run(CommandItem item, bool undo)
        {
            executing = true;
            try
            {
                if (undo)
                    item.Undo();
                else
                    item.Redo();
            }
            finally
            {
                executing = false;
            }
        }

        /// <summary>
        /// Commands of one gesture: undone last first, redone in order.
        /// </summary>
        private class MergedCmd : CommandItem
        {
            private readonly List<CommandItem> items = new List<CommandItem>();

            public MergedCmd(CommandItem first)
            {
                MergeKey = first.MergeKey;
                items.Add(first);
            }

            public void Add(CommandItem item)
            {
                items.Add(item);
            }

            public override void Undo()
            {
                for (int i = items.Count - 1; i >= 0; i--)
                    items[i].Undo();
            }

            public override void Redo()
            {
                foreach (var item in items)
                    item.Redo();
            }
        }
    }
}
