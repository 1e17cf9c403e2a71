using System.ComponentModel.DataAnnotations;

namespace Velrifen.TeacherSimple.StudentFile.Models
{
    /// <summary>
    /// Attendance periods: the values are the server's clock `type`, Order is the place in the day.
    /// </summary>
    public enum AttendanceMode
    {
        [Display(Name = "早上入校", Order = 1)]
        morning = 1,
        [Display(Name = "晚上离校", Order = 4)]
        night = 4,
        [Display(Name = "下午入校", Order = 2)]
        afternoonIn = 2,
        [Display(Name = "下午离校", Order = 3)]
        afternoonOut = 3
    }
}
