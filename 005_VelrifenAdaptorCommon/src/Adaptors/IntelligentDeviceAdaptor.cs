/*
 * Fetches the users for one device from the intelligent-device controller and forwards Stop to
 * this adaptor's own HttpMethod. The URL comes from UrlHelper and a lambda naming getUserList, and
 * the reply is parsed into a ReturnData envelope. Code "200" returns the user list, while "110"
 * and any other code throw MsgException.
 */
using Velrifen.Adaptor.Common.Controllers;
using Velrifen.Adaptor.Common.Models;
using Newtonsoft.Json;
using System.Collections.Generic;
using Utility;
using Utility.HttpSupport;

namespace Velrifen.Adaptor.Common.Adaptors
{
    public class IntelligentDeviceAdaptor
    {
        /// <summary>
        /// url地址
        /// </summary>
        private UrlHelper urlHelper;

        /// <summary>
        /// HTTP请求工具
        /// </summary>
        private HttpMethod httpMethod = new HttpMethod();

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="url"></param>
        public IntelligentDeviceAdaptor(string url)
        {
            urlHelper = new UrlHelper(url, "Controller");
        }


        public List<UserModel> GetUserInfoByImId(int deviceID)
        {
            // The null only selects getUserList for the URL; the device id is posted under the
            // form field name deiceId.
            string url = urlHelper.GetUrl<IIntelligentDeviceController, UserModel[]>(c => c.getUserList(null));

            string result = httpMethod.HttpPostKvFormClassUrlDic(url, null, new { deiceId = deviceID }, "application/x-www-form-urlencoded; charset=utf-8", 100000);

            List<UserModel> list = null;
            HttpCommon.ReturnData responseDataDt = JsonConvert.DeserializeObject<HttpCommon.ReturnData>(result);
            if (responseDataDt.Code == "200")
            {
                if (responseDataDt.Data != null)
                {
                    // Data is turned back into JSON text with ToString and parsed into the list. A
                    // 200 reply without Data returns null rather than an empty list.
                    list = JsonConvert.DeserializeObject<List<UserModel>>(responseDataDt.Data.ToString());
                }
            }
            else if (responseDataDt.Code == "110")
            {
                throw new MsgException(responseDataDt.Msg);
            }
            else
            {
                throw new MsgException(string.Format("http error:{0}", responseDataDt.Code));
            }
            return list;
        }

        /// <summary>
        /// 终止操作
        /// </summary>
        public void Stop()
        {
            // Stop is forwarded to the HttpMethod instance this adaptor creates in its field
            // initializer.
            httpMethod.Stop();
        }
    }
}
