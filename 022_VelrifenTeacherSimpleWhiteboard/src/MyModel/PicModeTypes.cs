namespace Velrifen.TeacherSimple.Whiteboard.MyModel
{
    /// <summary>
    /// Background picture layout: Center keeps the pixel size (Stretch.None), Stretched fills the
    /// board (Stretch.Fill), Filling keeps the aspect ratio (Stretch.Uniform).
    /// </summary>
    public enum PicModeTypes
    {
        Center,
        Stretched,
        Filling
    }
}
