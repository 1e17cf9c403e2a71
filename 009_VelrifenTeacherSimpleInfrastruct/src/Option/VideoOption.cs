namespace Velrifen.TeacherSimple.Infrastructure.Option
{
    /// <summary>
    /// Video settings group; it is loaded and saved with the others but holds no value yet.
    /// </summary>
    public class VideoOption : BasicOption
    {
    }
}
