using Velrifen.Adaptor.Common.Models;

namespace Velrifen.Adaptor.Common.Controllers
{
    /// <summary>
    /// Class-wide behaviour sync and score log lookups.
    /// </summary>
    public interface IPCStudentMienController
    {
        /// <summary>
        /// 获取精神风貌信息，A5前置专用
        /// </summary>
        /// <param name="classId">classId</param>
        /// <returns>精神风貌信息</returns>
        MienSyncModel getMienMixInfo(int classId);


        /// <summary>
        /// 获取加减分日志
        /// </summary>
        /// <param name="classId">班级ID</param>
        /// <param name="date">日期</param>
        /// <returns>加减分日志</returns>
        MienLogDetailModel[] getScoreLogByClassId(int classId, long date);
    }
}
