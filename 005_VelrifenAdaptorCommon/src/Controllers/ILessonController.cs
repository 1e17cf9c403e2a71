using Velrifen.Adaptor.Common.Models;

namespace Velrifen.Adaptor.Common.Controllers
{
    /// <summary>
    /// Lesson preparation endpoints.
    /// </summary>
    public interface ILessonController
    {
        /// <summary>
        /// 获取章节树
        /// </summary>
        /// <param name="teacherId">教师ID</param>
        BookDataModel[] GetBookTree(int teacherId);

        /// <summary>
        /// 获取备课列表
        /// </summary>
        /// <param name="teacherId">教师ID</param>
        /// <param name="subject">科目ID</param>
        /// <param name="classId">班级ID</param>
        /// <param name="page">页码</param>
        /// <param name="perPage">每页数量</param>
        PreparationLessonModel[] GetPreLessonList(int teacherId, int subject, int classId, int page, int perPage);

        /// <summary>
        /// 备课详情
        /// </summary>
        /// <param name="teacherId">教师ID</param>
        /// <param name="id">备课ID</param>
        PreparationLessonModel[] GetPreLessonDetail(int teacherId, int id);

        /// <summary>
        /// 待机班级科目列表
        /// </summary>
        /// <param name="classId">班级ID</param>
        /// <param name="version">版本ID</param>
        ClassSubjectModel[] getClassLessonSubject(int classId, string version);
    }
}
