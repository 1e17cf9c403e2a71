/*
 * What a seat block of the submission view asks of the view that holds it: scroll the submission
 * list to the given student's work.
 */
namespace Velrifen.TeacherSimple.Homework.Views
{
    public interface IHomeworkDetailHandler
    {
        void ScrollToStu(int stuID);
    }
}
