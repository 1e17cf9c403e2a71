using Velrifen.Adaptor.Common.Models;

namespace Velrifen.Adaptor.Common.Controllers
{
    /// <summary>
    /// Endpoints for class lists, students, teachers and seating. Every id is passed as a string.
    /// </summary>
    public interface IClassController
    {
        /// <summary>
        /// 获取班级列表
        /// </summary>
        /// <param name="userId">用户ID</param>
        /// <returns>班级列表</returns>
        ClassModel[] GetClassList(string userId);

        /// <summary>
        /// 获取班级下学生列表
        /// </summary>
        /// <param name="classId">班级ID</param>
        /// <returns>班级下学生列表</returns>
        StudentModel[] GetStudentByClassId(string classId);


        /// <summary>
        /// 获取班级教师列表
        /// </summary>
        /// <param name="classId">班级ID</param>
        /// <returns>班级教师列表</returns>
        UserModel[] getTeacherByClassId(string classId);

        /// <summary>
        /// 获取学生位置列表
        /// </summary>
        /// <param name="classId">班级ID</param>
        /// <param name="teacherId">老师ID</param>
        /// <returns>学生位置列表</returns>
        StudentPositionModel[] GetStudentPosition(string classId, string teacherId);

        /// <summary>
        /// 获取班主任班级
        /// </summary>
        /// <param name="userId">用户ID</param>
        /// <returns>班主任班级</returns>
        ClassModel getManagerClass(string userId);
    }
}
