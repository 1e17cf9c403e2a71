using Velrifen.Adaptor.Common.Models;

namespace Velrifen.Adaptor.Common.Controllers
{
    /// <summary>
    /// Looks up a class's subject teachers and head teacher by device id.
    /// </summary>
    public interface IIntelligentDeviceController
    {
        /// <summary>
        /// 获取班级任课老师、班主任
        /// </summary>
        /// <param name="deviceId">设备ID</param>
        /// <returns>返回班级任课老师、班主任</returns>
        UserModel[] getUserList(string deviceId);
    }
}
