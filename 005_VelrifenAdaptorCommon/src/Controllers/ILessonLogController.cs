namespace Velrifen.Adaptor.Common.Controllers
{
    /// <summary>
    /// Records a lesson session. courseId is a long that ties SaveCourse, the activity uploads and
    /// CompleteCourse together.
    /// </summary>
    public interface ILessonLogController
    {
        /// <summary>
        /// 开始上课
        /// </summary>
        /// <param name="courseId">课次ID</param>
        /// <param name="schoolId">学校ID</param>
        /// <param name="classId">班级ID</param>
        /// <param name="teacherId">教师ID</param>
        /// <param name="preLessonId">备课ID</param>
        /// <param name="startTime">开始时间</param>
        void SaveCourse(long courseId, int schoolId, int classId, int teacherId, int preLessonId, long startTime);

        /// <summary>
        /// 结束上课
        /// </summary>
        /// <param name="courseId">课次ID</param>
        /// <param name="teacherId">教师ID</param>
        /// <param name="endTime">结束时间</param>
        void CompleteCourse(long courseId, int teacherId, long endTime);

        /// <summary>
        /// 截屏
        /// </summary>
        /// <param name="json">json</param>
        /// <param name="courseId">课次ID</param>
        /// <param name="schoolId">schoolId</param>
        /// <param name="teacherId">教师ID</param>
        /// <param name="classId">班级ID</param>
        /// <param name="file">文件</param>
        void SaveScreen(string json, long courseId, int schoolId, int teacherId, int classId, string file);

        /// <summary>
        /// 电子白板
        /// </summary>
        /// <param name="json">json</param>
        /// <param name="courseId">课次ID</param>
        /// <param name="schoolId">schoolId</param>
        /// <param name="teacherId">教师ID</param>
        /// <param name="classId">班级ID</param>
        /// <param name="file">文件</param>
        void SaveWhiteBoard(string json, long courseId, int schoolId, int teacherId, int classId, string file);

        /// <summary>
        /// 签到
        /// </summary>
        /// <param name="json">json</param>
        /// <param name="jsonDetail">json</param>
        /// <param name="courseId">课次ID</param>
        /// <param name="schoolId">schoolId</param>
        /// <param name="teacherId">教师ID</param>
        /// <param name="classId">班级ID</param>
        void SaveRollCall(string json,string jsonDetail, long courseId, int schoolId, int teacherId, int classId);

        /// <summary>
        /// 抢答
        /// </summary>
        /// <param name="courseId">课次ID</param>
        /// <param name="schoolId">schoolId</param>
        /// <param name="classId">班级ID</param>
        /// <param name="teacherId">教师ID</param>
        /// <param name="raceJson">raceJson</param>
        /// <param name="raceQuestionJson">raceQuestionJson</param>
        /// <param name="raceAnswerJson">raceAnswerJson</param>
        void SaveRace(long courseId, int schoolId, int classId, int teacherId, string raceJson, string raceQuestionJson, string raceAnswerJson);

        void SaveVote(long courseId, int schoolId, int classId, int teacherId, string json, string topicJson, string detailJson);

        void SaveExam(long courseId, int schoolId, int classId, int teacherId, string file, string examJson, string answerJson, string detailJson);

        /// <summary>
        /// Parameter order differs from the other save calls: file comes before courseId, and
        /// schoolId comes last.
        /// </summary>
        void SaveVideo(string json, string file, long courseId, int classId, int teacherId, int schoolId, long CreateTime);

        /// <summary>
        /// blockTotalNum gives how many blocks the video file is split into.
        /// </summary>
        void SaveVideoFile(long courseId, int teacherId,int blockTotalNum, string file);

        void SaveStudentFile(string json, long courseId, int schoolId, int teacherId, int classId, string file);


    }
}
