/*
 * Wraps two class-related server calls: one fetches the classes for a teacher and the other
 * fetches the teachers of a class. Each call builds its URL through UrlHelper from a lambda naming
 * a controller method, posts its values as a url-encoded form, and parses the reply into a
 * ReturnData envelope. Code "200" yields the deserialized list, or null when Data is null. "110"
 * throws MsgException carrying the server's Msg, and any other code throws MsgException with "http
 * error:" followed by the code.
 */
using Velrifen.Adaptor.Common.Controllers;
using Velrifen.Adaptor.Common.Models;
using Newtonsoft.Json;
using System.Collections.Generic;
using Utility;
using Utility.HttpSupport;

namespace Velrifen.Adaptor.Common.Adaptors
{
    public class ClassAdaptor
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
        public ClassAdaptor(string url)
        {
            // The base url and "Controller" are handed to the UrlHelper that both request methods
            // use to build their URLs.
            urlHelper = new UrlHelper(url, "Controller");
        }

        public List<ClassModel> GetClassList(int tchID)
        {
            // The null in the lambda only selects the controller method; tchID is supplied
            // separately in the anonymous object on the next line.
            string url = urlHelper.GetUrl<IClassController, ClassModel[]>(c => c.GetClassList(null));
            string result = httpMethod.HttpPostKvFormClassUrlDic(url, null, new { tchID }, "application/x-www-form-urlencoded; charset=utf-8", 100000);

            List<ClassModel> list = null;
            HttpCommon.ReturnData responseDataDt = JsonConvert.DeserializeObject<HttpCommon.ReturnData>(result);
            if (responseDataDt.Code == "200")
            {
                if (responseDataDt.Data != null)
                {
                    // Data is turned back into JSON text with ToString and parsed again into the
                    // model list.
                    list = JsonConvert.DeserializeObject<List<ClassModel>>(responseDataDt.Data.ToString());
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
            // Every non-200 code throws, so a null result means the server answered 200 without
            // Data.
            return list;
        }

        /// <summary>
        /// 获取班级老师列表
        /// </summary>
        /// <param name="classID"></param>
        /// <returns></returns>
        public List<UserModel> GetTeacherList(int classID)
        {
            string url = urlHelper.GetUrl<IClassController, UserModel[]>(c => c.getTeacherByClassId(null));
            // The value is posted under the name classId, not under the parameter's spelling
            // classID.
            string result = httpMethod.HttpPostKvFormClassUrlDic(url, null, new { classId = classID }, "application/x-www-form-urlencoded; charset=utf-8", 100000);
            List<UserModel> list = null;

            HttpCommon.ReturnData responseDataDt = JsonConvert.DeserializeObject<HttpCommon.ReturnData>(result);
            if (responseDataDt.Code == "200")
            {
                if (responseDataDt.Data != null)
                {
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
