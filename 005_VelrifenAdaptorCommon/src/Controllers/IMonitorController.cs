using Velrifen.Adaptor.Common.Models;

namespace Velrifen.Adaptor.Common.Controllers
{
    /// <summary>
    /// Computer monitoring endpoints. The lookups narrow from school to zone to grade to class, and
    /// every id is a string.
    /// </summary>
    public interface IMonitorController
    {
        /// <summary>
        /// 获取学校列表
        /// </summary>
        /// <returns>学校列表</returns>
        SchoolModel[] getSchoolList();


        /// <summary>
        /// 获取校区列表
        /// </summary>
        /// <param name="schoolId">学校ID</param>
        /// <returns>校区列表</returns>
        SchoolZoneModel[] getSchoolZoneList(string schoolId);

        /// <summary>
        /// 获取年级列表
        /// </summary>
        /// <param name="schoolId">学校ID</param>
        /// <param name="schoolZoneId">校区ID</param>
        /// <returns>年级列表</returns>
        GradeModel[] getGradeList(string schoolId, string schoolZoneId);

        /// <summary>
        /// 获取班级列表
        /// </summary>
        /// <param name="schoolId">学校ID</param>
        /// <param name="schoolZoneId">校区ID</param>
        /// <param name="gradeId">年级ID</param>
        /// <returns>班级列表</returns>
        ClassModel[] getClassList(string schoolId, string schoolZoneId, string gradeId);

        /// <summary>
        /// 上传计算机基本信息
        /// </summary>
        /// <param name="userId">用户ID</param>
        /// <param name="schoolId">学校ID</param>
        /// <param name="schoolZoneId">校区ID</param>
        /// <param name="gradeId">年级ID</param>
        /// <param name="classId">班级ID</param>
        /// <param name="name">电脑名称</param>
        /// <param name="type">电脑类型</param>
        /// <param name="mac">mac地址</param>
        /// <param name="cpu">cpu</param>
        /// <param name="bios">bios</param>
        /// <param name="board">主板</param>
        /// <param name="disk">硬盘信息</param>
        /// <param name="deviceId">监控设备ID</param>
        /// <param name="description">电脑说明</param>
        void uploadBasicInfo(string userId, string schoolId,
             string schoolZoneId, string gradeId,
            string classId, string name,
            string type, string mac,
            string cpu, string bios,
            string board, string disk, string deviceId, string description);

        /// <summary>
        /// 上传截屏
        /// </summary>
        /// <param name="deviceId">监控设备ID</param>
        /// <param name="uniqueCode">唯一标识</param>
        /// <param name="file">文件</param>
        void uploadScreenImg(string deviceId, string uniqueCode, string file);

        /// <summary>
        /// 上传程序启动日志，前置程序启动时另外执行
        /// </summary>
        /// <param name="deviceId">监控设备ID</param>
        /// <param name="uniqueCode">唯一标识</param>
        /// <param name="appName">程序名称</param>
        /// <param name="appACT">程序启动方式，0为进程方式启动，1为窗口方式启动</param>
        /// <param name="appTime">启动方式</param>
        /// <param name="processId">进程PID</param>
        void uploadWinLog(string deviceId,string uniqueCode,string appName, string appACT, string appTime, string processId);

        /// <summary>
        /// 更新电脑监控程序在线状态
        /// </summary>
        /// <param name="deviceId">监控设备ID</param>
        /// <param name="uniqueCode">唯一标识</param>
        /// <param name="ip">IP</param>
        /// <param name="mac">MAC地址</param>
        /// <param name="machineName">电脑名称</param>
        void updateDeviceState(string deviceId, string uniqueCode, string ip, string mac, string machineName);
    }

}
