namespace Velrifen.TeacherSimple.Whiteboard.MyUtility
{
    /// <summary>
    /// Several commands as one step (clearing a board or its images). Both directions run them in
    /// the given order, so shape removals listed by ascending z-index come back lowest first.
    /// </summary>
    public class ClearCmd : CommandItem
    {
        private readonly CommandItem[] items;

        public ClearCmd(CommandItem[] cmdItems)
        {
            items = cmdItems;
        }

        public override void Undo()
        {
            foreach (var item in items)
                item.Undo();
        }

        public override void Redo()
        {
            foreach (var item in items)
                item.Redo();
        }
    }
}
