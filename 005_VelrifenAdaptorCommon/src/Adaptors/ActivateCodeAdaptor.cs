using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using HttpCommon;
using Utility.HttpSupport;
using Utility.EncryptSupport;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Velrifen.Adaptor.Common.Models;
using Utility;
using Velrifen.Adaptor.Common.Controllers;
namespace Velrifen.Adaptor.Common.Adaptors
{
    /// <summary>
    /// 激活码相关
    /// </summary>
    public class ActivateCodeAdaptorPart1
    {
        UrlHelper urlHelper;
        HttpMethod httpMethod = new HttpMethod();
        public ActivateCodeAdaptorPart1(string url)
        {
            urlHelper = new UrlHelper(url, "Controller");
        }
        /// <summary>
        /// 上传激活成功日志
        /// </summary>
        /// <param name="registerCode"></param>
        /// <param name="ip"></param>
        /// <returns></returns>
        public bool UploadActivatedData(string registerCode, string ip, string provience,string city, long activatedTime)
        {
            bool result = false;
            string url = urlHelper.GetUrl<IActivateCodeController>(c => c.uploadActivatedData(null, null,null, null, null, null));
            string provienceValue = null;
            string cityValue = null;
            if (!string.IsNullOrEmpty(ip) && !string.IsNullOrEmpty(provience) && !string.IsNullOrEmpty(city))
            {
                provienceValue = provience;
                cityValue = city;
            }
            ReturnData returnData = JsonConvert.DeserializeObject<ReturnData>(httpMethod.HttpPostKvFormClassUrlDic(url, (Dictionary<string, object>)null,
                new { registerCode = registerCode, type = 1, provience = provienceValue, city = cityValue, activatedTime = activatedTime, ip = ip },
                "application/x-www-form-urlencoded; charset=utf-8", 100000));
            if (returnData.Code == "200")
            {
                result = true;
            }
            else if (returnData.Code == "1101")
            {
                result = true;
            } 
            else if(returnData.Code=="110")
            {
                result = false;
                throw new MsgException(returnData.Msg);
            }
            return result;
        }

        public void Stop()
        {
            httpMethod.Stop();
        }
    }

    public class ActivateCodeAdaptorPart2
    {
        UrlHelper urlHelper;
        HttpMethod httpMethod = new HttpMethod();
        public ActivateCodeAdaptorPart2(string url)
        {
            urlHelper = new UrlHelper(url, "Controller");
        }
        /// <summary>
        /// 获取激活信息
        /// </summary>
        /// <param name="registerCode"></param>
        /// <returns></returns>
        public RegisterStateModel GetActivateInfo(string registerCode)
        {
            RegisterStateModel register = null;
            string url = urlHelper.GetUrl<IActivateCodeController>(c => c.getActivateInfo(registerCode));
            ReturnData returnData = JsonConvert.DeserializeObject<ReturnData>(httpMethod.HttpPostKvFormClassUrlDic(url, (Dictionary<string, object>)null,
                new { registerCode = registerCode }, "application/x-www-form-urlencoded; charset=utf-8", 100000));
            if (returnData.Code == "200")
            {
                if (returnData.Data != null)
                {
                    register = JsonConvert.DeserializeObject<RegisterStateModel>(returnData.Data.ToString());
                }
            }
            else if (returnData.Code == "110")
            {
                throw new MsgException(returnData.Msg);
            }
            return register;
        }

        public void Stop()
        {
            httpMethod.Stop();
        }
    }
    public class AppAdaptor
    {
        UrlHelper urlHelper;
        HttpMethod httpMethod = new HttpMethod();
        public AppAdaptor(string url)
        {
            urlHelper = new UrlHelper(url, "Controller");
        }

        /// <summary>
        /// 获取最新版本信息
        /// </summary>
        /// <param name="platForm"></param>
        /// <param name="port"></param>
        /// <returns></returns>
        public VersionModel GetLatestVersion(string platForm = "win", string port = "teacher")
        {
            string retStr = null;
            try
            {
                retStr = httpMethod.HttpPostKvFormClassUrlDic(urlHelper.GetUrl<IAppController>(c => c.GetLatestVersion("", "")), (Dictionary<string, object>)null,
                    new { platForm = platForm, port = port }, "application/x-www-form-urlencoded; charset=utf-8", 100000);
            }
            catch (MsgException e)
            {
                throw new Exception(e.Message);
            }
            VersionModel dataRet = null;
            ReturnData ret = JsonConvert.DeserializeObject<ReturnData>(retStr);
            if (ret.Code == "200")
            {
                if (ret.Data != null)
                {
                    try
                    {
                        dataRet = JsonConvert.DeserializeObject<VersionModel>(ret.Data.ToString());
                    }
                    catch (Exception e)
                    {
                        throw new MsgException(e.Message);
                    }
                }
            }
            else if (ret.Code == "110")
            {
                throw new MsgException(ret.Msg);
            }
            else
            {
                throw new MsgException(string.Format("http error:{0}",ret.Code));
            }
            return dataRet;
        }
        
        public string GetLoginUrlPostfix(int tchID)
        {
            ReturnData ret =  JsonConvert.DeserializeObject<ReturnData>(httpMethod.HttpPostKvFormClassUrlDic(urlHelper.GetUrl<IPublicController>(c => c.GetTimestamp()), (Dictionary<string, object>)null,
                null, "application/x-www-form-urlencoded; charset=utf-8", 5000));
            if (ret.Code == "200")
            {
                if (ret.Data != null)
                { 
                    JObject objtemp = JsonConvert.DeserializeObject<JObject>(JsonConvert.SerializeObject(ret.Data));
                    if (objtemp["timestamp"] != null)
                    {
                        string strTimestamp = objtemp["timestamp"].ToString();
                        StringBuilder sb = new StringBuilder();
                        sb.Append("YOUR_LOGIN_TOKEN_SALT");
                        sb.Append(strTimestamp);
                        sb.Append(tchID.ToString());
                        return string.Format("/Api/Public/LoginByToken?token={0}&timestamp={1}&userId={2}", MD5Encrypt.Encrypt(sb.ToString()), strTimestamp, tchID);
                    }
                }
            }
            else if (ret.Code == "110")
            {
                throw new MsgException(ret.Msg);
            }
            else
            {
                throw new MsgException(string.Format("http error:{0}",ret.Code));
            }
            return null;
        }

        public long GetServerTime()
        {
            long result = 0;
            ReturnData ret = JsonConvert.DeserializeObject<ReturnData>(httpMethod.HttpPostKvFormClassUrlDic(urlHelper.GetUrl<IPublicController>(c => c.GetTimestamp()), (Dictionary<string, object>)null,
                null, "application/x-www-form-urlencoded; charset=utf-8", 5000));
            if (ret.Code == "200")
            {
                if (ret.Data != null)
                {
                    JObject objtemp = JsonConvert.DeserializeObject<JObject>(JsonConvert.SerializeObject(ret.Data));
                    if (objtemp["timestamp"] != null)
                    {
                        long.TryParse(objtemp["timestamp"].ToString(), out result);
                    }
                }
            }
            else if (ret.Code == "110")
            {
                throw new MsgException(ret.Msg);
            }
            else
            {
                throw new MsgException(string.Format("http error:{0}", ret.Code));
            }
            return result;
        }
        public void Stop()
        {
            httpMethod.Stop();
        }
    }
}
