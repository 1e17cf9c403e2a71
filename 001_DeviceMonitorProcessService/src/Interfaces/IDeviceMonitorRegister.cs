using System.ServiceModel;

namespace DeviceMonitorProcessService.Interfaces
{
    /// <summary>
    /// 设备和用户数据更改
    /// </summary>
    [ServiceContract(SessionMode = SessionMode.Required)]
    public interface IDeviceMonitorRegister
    {
        /// <summary>
        /// 更改设备信息
        /// </summary>
        [OperationContract]
        void ChangeDeviceInfo(int userID, int schoolID, int schoolZoneID, int gradeID, int classID, string name);        
    }
}
