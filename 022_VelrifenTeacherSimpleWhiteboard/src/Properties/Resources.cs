// The cursor pictures MainCanvasView draws its pen and eraser cursors from. The pictures are
// blank placeholders under Properties/Images, embedded by the project file.
using System.Drawing;

namespace Velrifen.TeacherSimple.Whiteboard.Properties
{
    internal class Resources
    {
        internal Resources()
        {
        }

        /// <summary>
        /// Each call returns a new bitmap; the caller may dispose it.
        /// </summary>
        private static Bitmap GetBitmap(string name)
        {
            var stream = typeof(Resources).Assembly.GetManifestResourceStream("Velrifen.TeacherSimple.Whiteboard.Properties." + name + ".png");
            return new Bitmap(stream);
        }

        internal static Bitmap pen_cursor
        {
            get { return GetBitmap("pen_cursor"); }
        }

        internal static Bitmap eraser_cursor
        {
            get { return GetBitmap("eraser_cursor"); }
        }
    }
}
