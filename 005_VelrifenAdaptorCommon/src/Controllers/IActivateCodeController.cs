using Velrifen.Adaptor.Common.Models;

namespace Velrifen.Adaptor.Common.Controllers
{
    /// <summary>
    /// Endpoints for uploading and querying activation state by register code. All of the values
    /// are passed as strings.
    /// </summary>
    public interface IActivateCodeController
    {
        /// <summary>
        /// 用户上传移教云激活状态
        /// </summary>
        /// <param name="registerCode">激活码</param>
        /// <param name="status">状态</param>
        /// <param name="provience">省份</param>
        /// <param name="city">城市</param>
        /// <param name="activatedTime">激活时间</param>
        /// <param name="ip">ip</param>
        void uploadActivatedData(string registerCode, string status, string provience, string city, string activatedTime, string ip);

        /// <summary>
        /// 获取移教云激活状态
        /// </summary>
        /// <param name="registerCode">激活码</param>
        /// <returns>激活信息</returns>
        RegisterStateModel getActivateInfo(string registerCode);
    }
}
