using Velrifen.TeacherSimple.Whiteboard.MyModel;

namespace Velrifen.TeacherSimple.Whiteboard.MyBackground
{
    /// <summary>
    /// A board background: the picture's cache key under ImageCatalog (null for none) and its
    /// layout.
    /// </summary>
    public class BackgroundModel
    {
        public PicModeTypes PicMode { get; set; }

        public string FileName { get; set; }
    }
}
