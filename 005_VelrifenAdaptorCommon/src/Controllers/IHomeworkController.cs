using System.Collections.Generic;
using Velrifen.Adaptor.Common.Models;

namespace Velrifen.Adaptor.Common.Controllers
{
    /// <summary>
    /// Homework endpoints for teachers and students. Ids are ints, and times are longs.
    /// </summary>
    public interface IHomeworkController
    {
        /// <summary>
        /// 设备，获取作业列表,教师
        /// </summary>
        /// <param name="userId">教师ID</param>
        /// <param name="classId">班级ID</param>
        /// <param name="startTime">开始时间</param>
        /// <param name="endTime">结束时间</param>
        /// <returns>教师作业列表</returns>
        List<HomeWorkPublishModel> GetTeacherHomework(int userId, int classId, long startTime, long endTime);


        /// <summary>
        /// 设备，查看作业详情，教师。
        /// </summary>
        /// <param name="homeworkId">作业ID</param>
        /// <returns>教师作业详情</returns>
        HomeWorkSubmitModel StudentStatus(int homeworkId);



        /// <summary>
        /// 详细：教师，获取提交的作业
        /// </summary>
        /// <param name="incId">提交作业ID</param>
        /// <returns>提交的作业</returns>
        HomeworkSubmitDetailModel GetCompleteHomework(int incId);


        /// <summary>
        /// 详细：获取作业列表,学生
        /// </summary>
        /// <param name="page">页码</param>
        /// <param name="pageSize">每页数量</param>
        /// <param name="userId">用户ID</param>
        /// <param name="isDone">是否已完成请求：0，所有作业 1，未完成作业 2，已提交作业，3已完成作业</param>
        /// <returns>学生作业列表</returns>
        List<HomeworkStudentModel> studentGetHomework(int page, int pageSize, int userId, int isDone);


        /// <summary>
        /// 详细：作业中心,学生提交的作业详情
        /// </summary>
        /// <param name="homeworkId">作业ID</param>
        /// <returns>学生提交的作业详情</returns>
        HomeworkDetailModel Detail(int homeworkId);

        /// <summary>
        /// 学生提交作业
        /// </summary>
        /// <param name="userId">userId</param>
        /// <param name="content">内容</param>
        /// <param name="incId">incId</param>
        /// <param name="uploadKey">uploadKey</param>
        /// <param name="imageFileName">imageFileName</param>
        /// <param name="voiceFileName">voiceFileName</param>
        /// <param name="voiceTile">voiceTile</param>
        /// <param name="voiceRealTime">voiceRealTime</param>
        void DoHomework(int userId, string content, int incId, string uploadKey, string imageFileName, string voiceFileName, string voiceTile, string voiceRealTime);
    }
}
