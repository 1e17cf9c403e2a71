using SqliteDBUtility.Models;

namespace Velrifen.TeacherSimple.Register.Models
{
    /// <summary>
    /// One program start, queued in ApplicationStart.db. Times are UTC seconds.
    /// </summary>
    public class ApplicationStartInfo : CollectionBaseInfo
    {
        public string DeviceID { get; set; }
        public long LocalTime { get; set; }
        public string Mac { get; set; }
        public string OSVersion { get; set; }
        public long ServerTime { get; set; }
        public string Version { get; set; }
    }
}
