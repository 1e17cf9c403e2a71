namespace Velrifen.TeacherSimple.Whiteboard.MyModel
{
    /// <summary>
    /// The tool in use on every board: None is the mouse (select and move).
    /// </summary>
    public enum BoardOperateTypes
    {
        None,
        Pen,
        Eraser,
        Circle,
        Ellipse,
        Square,
        Rectangle
    }
}
