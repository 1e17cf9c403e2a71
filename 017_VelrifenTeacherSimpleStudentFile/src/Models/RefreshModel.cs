/*
 * Plain page, class and append options for a refresh, with no change notification.
 */
namespace Velrifen.TeacherSimple.StudentFile.Models
{
    public class RefreshModel
    {
        public int Page { set; get; }
        public int ClassID { set; get; }

        public bool Append { set; get; }
    }
}
