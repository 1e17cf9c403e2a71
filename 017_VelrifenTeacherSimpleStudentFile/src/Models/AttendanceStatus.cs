namespace Velrifen.TeacherSimple.StudentFile.Models
{
    /// <summary>
    /// A student's state for one attendance period: the server's `normal` value.
    /// </summary>
    public enum AttendanceStatus
    {
        Unsigned = 0,
        Normal = 1,
        Absent = 2,
        Late = 3,
        EarlyOut = 4,
        LackCard = 5,
        Leave = 6
    }
}
