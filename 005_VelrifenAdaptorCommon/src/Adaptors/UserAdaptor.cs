using HttpCommon;
using Velrifen.Adaptor.Common.Controllers;
using Velrifen.Adaptor.Common.Models;
using Newtonsoft.Json;
using Utility;
using Utility.HttpSupport;

namespace Velrifen.Adaptor.Common.Adaptors
{
    /// <summary>
    /// Wraps IUserController. It uses the same ReturnData code handling as StudentMienLogAdaptor:
    /// "200" succeeds, "110" throws the server message, and anything else throws an http error.
    /// </summary>
    public class UserAdaptor
    {
        private UrlHelper urlHelper;
        private HttpMethod httpMethod = new HttpMethod();
        public UserAdaptor(string url)
        {
            this.urlHelper = new UrlHelper(url, "Controller");
        }
        /// <summary>
        ///  登录
        /// </summary>
        /// <param name="userName">帐号</param>
        /// <param name="password">密码</param>
        /// <returns>成功或失败</returns>
        public UserModel Login(string userName, string password)
        {
            // The null arguments only select Login. The credentials travel in the form body.
            string url = urlHelper.GetUrl<IUserController, UserModel>(p => p.Login(null, null, null));

            string result = httpMethod.HttpPostKvFormClassUrlDic(url, null, new
            {
                userName = userName,
                password = password,
                appType = 2
            });

            // Stays null if the server answers "200" without Data, so a successful login can still
            // return null.
            UserModel user = null;

            ReturnData rt = JsonConvert.DeserializeObject<ReturnData>(result);
            if (rt.Code == "200")
            {
                if (rt.Data != null)
                {
                    user = JsonConvert.DeserializeObject<UserModel>(rt.Data.ToString());
                }
            }
            else if (rt.Code == "110")
            {
                throw new MsgException(rt.Msg);
            }
            else
            {
                throw new MsgException(string.Format("http error:{0}", rt.Code));
            }


            // A failed sign-in surfaces as a MsgException, not as a null user.
            return user;
        }



        /// <summary>
        /// 根据imid获取用户信息
        /// </summary>
        /// <param name="imID">imID</param>
        /// <returns>用户信息</returns>
        public UserModel GetUserInfoByImId(string imID)
        {
            // The form field is named imId to match the interface parameter, because the parameter
            // name becomes the posted key.
            string url = urlHelper.GetUrl<IUserController, UserModel>(p => p.getUserInfoByImId(null));

            string result = httpMethod.HttpPostKvFormClassUrlDic(url, null, new
            {
                imId = imID
            });

            UserModel user = null;

            ReturnData rt = JsonConvert.DeserializeObject<ReturnData>(result);
            if (rt.Code == "200")
            {
                if (rt.Data != null)
                {
                    user = JsonConvert.DeserializeObject<UserModel>(rt.Data.ToString());
                }
            }
            else if (rt.Code == "110")
            {
                throw new MsgException(rt.Msg);
            }
            else
            {
                throw new MsgException(string.Format("http error:{0}", rt.Code));
            }


            // Null when the service returns "200" with no Data.
            return user;
        }



        /// <summary>
        /// Forwards to HttpMethod.Stop, which affects every call made through this adaptor.
        /// </summary>
        public void Stop()
        {
            httpMethod.Stop();
        }
    }
}
