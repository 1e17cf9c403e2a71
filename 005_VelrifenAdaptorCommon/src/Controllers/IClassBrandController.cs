using System.Collections.Generic;
using Velrifen.Adaptor.Common.Models;

namespace Velrifen.Adaptor.Common.Controllers
{
    /// <summary>
    /// Endpoints for classroom devices: binding, device lookup, notices, live lists and attendance.
    /// Paging and ids here are strings, while the attendance calls use ints.
    /// </summary>
    public interface IClassBrandController
    {


        /// <summary>
        /// 详细：绑定设备
        /// </summary>
        /// <param name="classId">班级ID</param>
        /// <param name="userId">用户ID</param>
        /// <param name="type">绑定类型.1:绑定按钮，2:二维码或者条码</param>
        /// <param name="brandDeviceId">智能设备终端ID</param>
        /// <param name="osVersion">存储系统信息 版本号</param>
        /// <param name="version">存储系统信息 平台版本号</param>
        /// <param name="mac">存储系统信息 mac地址</param>
        /// <param name="cpuName">存储系统信息 cpu名称</param>
        /// <param name="cpuSpeed">存储系统信息 cpu频率</param>
        /// <param name="cpuCount">存储系统信息 cpu核心数</param>
        /// <param name="osName">存储系统信息 操作系统</param>
        /// <param name="diskSize">存储系统信息 硬盘大小</param>
        /// <param name="memorySize">存储系统信息 内存大小</param>
        /// <returns>状态</returns>
        bool bindBrandDevice(string classId, string userId,
    string type, string brandDeviceId,
    string osVersion, string version,
    string mac, string cpuName,
    string cpuSpeed, string cpuCount,
    string osName, string diskSize, string memorySize);

        /// <summary>
        /// 详细：通过 brand_device_id 类型是智能电视还是图腾前端
        /// </summary>
        /// <param name="brandDeviceId">智能设备终端ID</param>
        /// <param name="type">设备类型1:电视,2:图腾前端,3:操作台终端</param>
        /// <returns>AI班级信息</returns>
        ClassImUserModel getClassInfoByBrandDevice(string brandDeviceId, string type);


        /// <summary>
        /// 详细：解除绑定设备
        /// </summary>
        /// <param name="userId">用户ID</param>
        /// <param name="brandDeviceId">智能设备终端ID</param>
        /// <param name="type">解绑类型。1:于前台电视解绑，2:于操作台终端解绑</param>
        /// <returns>状态</returns>
        bool unbindBrandDevice(string userId, string brandDeviceId, string type);


        /// <summary>
        /// 获取班主任通知
        /// </summary>
        /// <param name="classId">班级ID</param>
        /// <param name="brandDeviceId">用户ID</param>
        /// <param name="page">页码</param>
        /// <param name="pageSize">每页长度</param>
        /// <returns>获取班主任通知</returns>
        List<NoticeHeadTeacherModel> teacherNoticeList(string classId, string brandDeviceId, string page, string pageSize);


        /// <summary>
        /// 获取班级直播列表
        /// </summary>
        /// <param name="classId">班级ID</param>
        /// <param name="brandDeviceId">用户ID</param>
        /// <param name="page">页码</param>
        /// <param name="pageSize">每页长度</param>
        /// <returns>班级直播列表</returns>
        List<NoticeLiveModel> getLiveList(string classId, string brandDeviceId, string page, string pageSize);


        /// <summary>
        /// 获取demo班级
        /// </summary>
        /// <returns>demo班级</returns>
        ClassBrandDemoModel getDemoUser();

        /// <summary>
        /// 获取签到设置
        /// </summary>
        /// <param name="classId">班级ID</param>
        /// <returns>签到设置</returns>
        AllAttendanceMomentModel getClockSetting(int classId);


        /// <summary>
        /// 获取指定日期签到详情
        /// </summary>
        /// <param name="classId">班级ID</param>
        /// <param name="type">签到类型 1:入校，2:上课，3:放学</param>
        /// <param name="time">时间戳</param>
        /// <returns>指定日期签到详情</returns>
        AttendanceResultModel getClockDetailByDate(int classId, int type, long time);

        /// <summary>
        /// 修改考勤详情  为正常
        /// </summary>
        /// <param name="data">data</param>
        bool changeClockNormal(AttendanceClockDetailModel[] data);
    }
}
