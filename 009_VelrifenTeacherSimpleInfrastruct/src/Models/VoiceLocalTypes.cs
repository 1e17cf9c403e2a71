/*
 * Four categories, Menu, Student, Score and CloseStudent, numbered 0 to 3 by default.
 */
namespace Velrifen.TeacherSimple.Infrastructure.Models
{
    public enum VoiceLocalTypes
    {
        Menu,
        Student,
        Score,
        CloseStudent
    }
}
