namespace Velrifen.Adaptor.Common.Models
{
    /// <summary>
    /// 学生
    /// </summary>
    public class StudentModel
    {
        public string userId { get; set; }
        public string classId { get; set; }
        public string realName { get; set; }
        public string portrait { get; set; }
        public string userName { get; set; }
        public string schoolId { get; set; }
    }
}
