using System.Collections.Generic;
using Velrifen.Adaptor.Common.Models;

namespace Velrifen.Adaptor.Common.Controllers
{
    /// <summary>
    /// Endpoints for score changes, paged logs and student lists. StudentMienLogAdaptor posts these
    /// parameter names in lower camel form.
    /// </summary>
    public interface IStudentMienLogController
    {
        /// <summary>
        /// 加分
        /// </summary>
        /// <param name="userId">用户ID</param>
        /// <param name="schoolId">学校ID</param>
        /// <param name="categoryId">分类ID</param>
        /// <param name="classId">班级ID</param>
        /// <param name="mienId">风貌ID</param>
        /// <param name="studentId">学生ID</param>
        /// <returns>状态</returns>
        int addScore(int userId, int schoolId,int categoryId, int classId, int mienId, int studentId);

        /// <summary>
        /// 减分
        /// </summary>
        /// <param name="userId">用户ID</param>
        /// <param name="schoolId">学校ID</param>
        /// <param name="categoryId">分类ID</param>
        /// <param name="classId">班级ID</param>
        /// <param name="mienId">风貌ID</param>
        /// <param name="studentId">学生ID</param>
        /// <returns>状态</returns>
        int subScore(int userId, int schoolId, int categoryId, int classId, int mienId, int studentId);

        /// <summary>
        /// 加减分日志
        /// </summary>
        /// <param name="userId">用户ID</param>
        /// <param name="schoolId">学校ID</param>
        /// <param name="classId">班级ID</param>
        /// <param name="studentId">学生ID</param>
        /// <param name="timeType">类型。1:昨天，2:今天，3:上周，4:本周</param>
        /// <param name="p">页码</param>
        /// <param name="size">每页长度</param>
        /// <returns>精神风貌日志结果</returns>
        MienLogResultModel getScoreLog(int userId,int schoolId , int classId, int studentId, int timeType, int p, int size);


        /// <summary>
        /// 获取学生列表
        /// </summary>
        /// <param name="userId">用户ID</param>
        /// <param name="schoolId">学校ID</param>
        /// <param name="classId">班级ID</param>
        /// <param name="appType">appType</param>
        /// <returns>学生列表</returns>
        List<MienStudentModel> getStudent(int userId, int schoolId, int classId,int appType);

    }

}
