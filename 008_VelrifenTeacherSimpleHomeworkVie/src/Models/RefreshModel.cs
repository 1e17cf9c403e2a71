/*
 * Page, class and append options for one refresh of the homework cards.
 */
namespace Velrifen.TeacherSimple.Homework.Models
{
    public class RefreshModel
    {
        public int Page { set; get; }
        public int ClassID { set; get; }

        public bool Append { set; get; }
    }
}
