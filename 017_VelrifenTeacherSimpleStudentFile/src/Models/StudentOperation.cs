namespace Velrifen.TeacherSimple.StudentFile.Models
{
    /// <summary>
    /// What a click on a student tile does: open the score view, or mark attendance.
    /// </summary>
    public enum StudentOperation
    {
        Score,
        Attendance
    }
}
