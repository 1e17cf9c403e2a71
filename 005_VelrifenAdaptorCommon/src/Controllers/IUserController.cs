using Velrifen.Adaptor.Common.Models;

namespace Velrifen.Adaptor.Common.Controllers
{
    /// <summary>
    /// User sign-in and lookup by im id.
    /// </summary>
    public interface IUserController
    {
        /// <summary>
        /// 登录
        /// </summary>
        /// <param name="userName">帐号</param>
        /// <param name="password">密码</param>
        /// <param name="appType">app类型</param>
        /// <returns>用户信息</returns>
        UserModel Login(string userName, string password, string appType);

        /// <summary>
        /// 根据userimid获取用户资料
        /// </summary>
        /// <param name="imId">userimid</param>
        /// <returns>用户信息</returns>
        UserModel getUserInfoByImId(string imId);
    }
}
