/*
 * Holds the display titles of the launcher's menu entries as static, settable strings, so any code
 * can read or replace a title without creating an instance.
 */
namespace Velrifen.TeacherSimple.Launcher.Models
{
    public class MenuNames
    {

        public static string MyClass { get; set; } = "我的班级";
        public static string StudentFile { get; set; } = "学生成长";
        public static string TeachingTool { get; set; } = "授课工具";
        public static string Ebook { get; set; } = "电子课本";
        public static string Homework { get; set; } = "家庭作业";
        public static string Teachingresource { get; set; } = "教学资源";

        public static string VelrifenTV { get; set; } = "视频直播";

        public static string DoubleClassroom { get; set; } = "高效课堂";

    }
}
