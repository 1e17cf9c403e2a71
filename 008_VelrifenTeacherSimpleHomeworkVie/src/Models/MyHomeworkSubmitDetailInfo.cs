/*
 * What one student handed in for a homework: voice notes, text and image paths.
 */
namespace Velrifen.TeacherSimple.Homework.Models
{
    public class MyHomeworkSubmitDetailInfo
    {
        public int StuID { get; set; }

        public MyHomeWorkVoiceInfo[] Voice { get; set; }

        public string Content { get; set; }

        public string[] ImagePath { get; set; }
    }
}
