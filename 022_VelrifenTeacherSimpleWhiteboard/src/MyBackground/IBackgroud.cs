using System.Windows.Controls;

namespace Velrifen.TeacherSimple.Whiteboard.MyBackground
{
    /// <summary>
    /// A board's background picture element and the cache key of the picture it shows.
    /// </summary>
    public interface IBackgroud
    {
        Image BackgroudImage { get; }

        string TempImageName { get; set; }
    }
}
