namespace Velrifen.TeacherSimple.Whiteboard.MyUtility
{
    /// <summary>
    /// One undoable step of a board. The caller has already done the action when it enqueues the
    /// command, so Redo repeats it and Undo reverses it.
    /// </summary>
    public abstract class CommandItem
    {
        protected CommandItem()
        {
            MergeKey = -1;
        }

        /// <summary>
        /// Commands enqueued one after another with the same key (0 or more) form one undo step,
        /// as the stroke changes of one mouse gesture do; -1 never merges.
        /// </summary>
        public int MergeKey { get; protected set; }

        public abstract void Undo();

        public abstract void Redo();
    }
}
