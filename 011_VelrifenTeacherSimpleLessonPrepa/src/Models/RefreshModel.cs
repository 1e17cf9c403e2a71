/*
 * Plain settable values with no change notification, unlike the lesson models in this namespace.
 */
namespace Velrifen.TeacherSimple.LessonPreparation.Models
{
    public class RefreshModel
    {
        public int Page { get; set; }

        public int SubjectID { get; set; }

        public int ClassID { get; set; }

        public bool Append { get; set; }
    }
}
