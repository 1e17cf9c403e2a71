/*
 * Polls the state of a QR code and registers a new one with a remote service, sending the code as
 * a form field through a shared HttpMethod. GetQrcodeStatus never throws for a response code: it
 * returns a user and sets the refresh flag from the code instead. UploadQrcode treats "220" as
 * success and throws MsgException for anything else.
 */
using HttpCommon;
using Velrifen.Adaptor.Common.Controllers;
using Velrifen.Adaptor.Common.Models;
using Newtonsoft.Json;
using Utility;
using Utility.HttpSupport;

namespace Velrifen.Adaptor.Common.Adaptors
{
    public class QrcodeAdaptor
    {
        private UrlHelper urlHelper;
        private HttpMethod httpMethod = new HttpMethod();

        public QrcodeAdaptor(string url)
        {
            urlHelper = new UrlHelper(url, "Controller");
        }

        /// <summary>
        /// 获取二维码状态.
        /// </summary>
        /// <param name="qrcode"></param>
        /// <returns></returns>
        public UserModel GetQrcodeStatus(string qrcode, out bool refresh)
        {
            // Set before the request so the out parameter has a value even if the call throws.
            refresh = false;
            // Non-success replies return this empty UserModel rather than null, so callers can't
            // tell a failure from an empty user by null.
            UserModel user = new UserModel();
            ReturnData rtnData = JsonConvert.DeserializeObject<ReturnData>(httpMethod.HttpPostKvFormClassUrlDic(urlHelper.GetUrl<IQrcodeController>(c => c.GetQrcodeStatus("")), null, new { code = qrcode }, "application/x-www-form-urlencoded; charset=utf-8", 10000));
            // refresh is false only for "200" and "1101"; every other code, "110" included, sets
            // it to true.
            if (rtnData.Code == "200")
            {
                if (rtnData.Data != null)
                {
                    user = JsonConvert.DeserializeObject<UserModel>(rtnData.Data.ToString());
                }
            }
            else if (rtnData.Code == "1101")//过期
            {
                refresh = false;
            }
            else if (rtnData.Code == "1102")//未使用
            {
                refresh = true;
            }
            else if (rtnData.Code == "110")
            {
                refresh = true;
            }
            else
            {
                refresh = true;
            }

            return user;
        }

        public bool UploadQrcode(string qrcode)
        {
            bool result = false;

            ReturnData rtnData = JsonConvert.DeserializeObject<ReturnData>(httpMethod.HttpPostKvFormClassUrlDic(urlHelper.GetUrl<IQrcodeController>(c => c.UploadQrcode("")), null, new { code = qrcode }, "application/x-www-form-urlencoded; charset=utf-8", 10000));

            // Success here is "220", not the "200" used elsewhere, so the method returns true or
            // throws and never returns false.
            if (rtnData.Code == "220")
            {
                result = true;
            }
            else if (rtnData.Code == "110")
            {
                throw new MsgException(rtnData.Msg);
            }

            else
            {
                throw new MsgException(string.Format("http error:{0}", rtnData.Code));
            }

            return result;
        }

        /// <summary>
        /// Stops the HttpMethod shared by both calls.
        /// </summary>
        public void Stop()
        {
            httpMethod.Stop();
        }
    }
}
