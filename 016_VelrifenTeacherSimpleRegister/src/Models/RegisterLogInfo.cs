using SqliteDBUtility.Models;

namespace Velrifen.TeacherSimple.Register.Models
{
    /// <summary>
    /// One successful activation, queued in RegisterLog.db until the server takes it.
    /// ActivatedTime is UTC seconds.
    /// </summary>
    public class RegisterLogInfo : CollectionBaseInfo
    {
        public string RegisterCode { get; set; }
        public long ActivatedTime { get; set; }
    }
}
