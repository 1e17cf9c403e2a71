namespace Velrifen.TeacherSimple.Infrastructure.Models
{
    /// <summary>
    /// An application the teacher can start from the toolbar; ShowOrder is its dock position,
    /// -1 when it is not docked.
    /// </summary>
    public class OtherApplicationInfo
    {
        public string FullName { get; set; }

        public int ShowOrder { get; set; }
    }
}
