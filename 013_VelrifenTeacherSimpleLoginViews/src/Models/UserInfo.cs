namespace Velrifen.TeacherSimple.Login.Models
{
    /// <summary>
    /// A teacher account signed in on this PC (kept by LoginRecordHelper; no password).
    /// </summary>
    public class UserInfo
    {
        public int ID { get; set; }
        /// <summary>
        /// The teacher's real name.
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// The login account.
        /// </summary>
        public string UserName { get; set; }
    }
}
