/*
 * Provides the single-instance REST User service that the kernel module hosts under /api/User, on
 * the same port as the Assistant service. Login answers every request with a JSON ReturnData of
 * code "200" and never reads the request body.
 */
using HttpCommon;
using HttpCommon.Helper;
using HttpCommon.Properties;
using Newtonsoft.Json;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;

namespace Link.Kernel.WcfServices
{
    /// <summary>
    /// 用户服务实现
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class UserWcfService : IUserWcfService
    {

        /// <summary>
        /// 登录
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        public Message Login(Stream stream)
        {
            ReturnData returnData = new ReturnData() { Code = "200" };

            // The reply carries only the "200" code, with no Data or Msg.
            return JsonResponseHelper.GetJsonStream(returnData);
        }
    }
}
