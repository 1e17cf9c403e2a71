/*
 * Talks to the class-brand controller on the server. It binds and unbinds a brand device to a
 * class, reads the class info for a device, the live list and head-teacher notices for a class, a
 * demo user, and attendance clock settings and details, and posts attendance entries to be made
 * normal. Every method follows one path: UrlHelper builds the URL from a lambda naming the
 * controller method, HttpMethod posts the values as a url-encoded form, and the reply is parsed
 * into a ReturnData envelope. Code "200" is success, "110" throws MsgException with the server's
 * Msg, and any other code throws MsgException with "http error:" and the code.
 */
using Velrifen.Adaptor.Common.Controllers;
using Velrifen.Adaptor.Common.Models;
using Newtonsoft.Json;
using System.Collections.Generic;
using Utility;
using Utility.HttpSupport;

namespace Velrifen.Adaptor.Common.Adaptors
{
    public class ClassBrandAdaptor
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
        public ClassBrandAdaptor(string url)
        {
            // The base url and "Controller" are given to the UrlHelper that every method below
            // uses to build its URL.
            urlHelper = new UrlHelper(url, "Controller");
        }

        /// <summary>
        /// 终止操作
        /// </summary>
        public void Stop()
        {
            // Stop is forwarded to the HttpMethod instance this adaptor creates in its field
            // initializer; each other adaptor holds its own instance.
            httpMethod.Stop();
        }

        /// <summary>
        /// 绑定班牌与班级关系
        /// </summary>
        /// <param name="classID">班级id</param>
        /// <param name="userID">用户id</param>
        /// <param name="brandDeviceID">班牌设备id</param>
        /// <param name="osVersion">系统版本信息</param>
        /// <param name="version">版本信息</param>
        /// <param name="mac">mac地址</param>
        /// <param name="cpuName">cpu 名称</param>
        /// <param name="cpuSpeed">cpu 速度</param>
        /// <param name="cpuCount">cpu 核数</param>
        /// <param name="osName">系统名称</param>
        /// <param name="diskSize">磁盘大小</param>
        /// <param name="memorize">内存大小</param>
        /// <returns>返回对象</returns>
        public bool BindBrandDevice(int classID, int userID, string brandDeviceID, string osVersion, string version, string mac, string cpuName, string cpuSpeed, int cpuCount, string osName, long diskSize, long memorize)
        {
            // ret only becomes true on code "200", and the other two branches throw. A value
            // returned from this method is therefore always true, and failures arrive as
            // MsgException.
            bool ret = false;
            // The thirteen nulls only name the controller method; the thirteen values actually
            // posted, including the fixed deviceId of 2, are in the anonymous object below.
            string url = urlHelper.GetUrl<IClassBrandController, bool>(c => c.bindBrandDevice(null, null, null, null, null, null, null, null, null, null, null, null, null));
            //发送请求
            string result = httpMethod.HttpPostKvFormClassUrlDic(url, null, new { classId = classID, userId = userID, deviceId = 2, brandDeviceId = brandDeviceID, osVersion = osVersion, version = version, mac = mac, cpuName = cpuName, cpuSpeed = cpuSpeed, cpuCount = cpuCount, osName = osName, diskSize = diskSize, memorize = memorize }, "application/x-www-form-urlencoded; charset=utf-8", 100000);

            // Only Code and Msg of the envelope are read here; Data is ignored.
            HttpCommon.ReturnData responseDataDt = JsonConvert.DeserializeObject<HttpCommon.ReturnData>(result);
            if (responseDataDt.Code == "200")
            {
                ret = true;
            }
            else if (responseDataDt.Code == "110")
            {
                throw new MsgException(responseDataDt.Msg);
            }
            else
            {
                throw new MsgException(string.Format("http error:{0}", responseDataDt.Code));
            }
            return ret;
        }

        /// <summary>
        /// 解绑班牌与班级的关系
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="brandDeviceID"></param>
        /// <returns></returns>
        public bool UnbindBrandDevice(int userID, string brandDeviceID)
        {
            bool ret = false;
            // Unbinding posts no class id: only the user, the brand device id and the same fixed
            // deviceId of 2 that the bind call sends.
            string url = urlHelper.GetUrl<IClassBrandController, bool>(c => c.unbindBrandDevice(null, null, null));
            string result = httpMethod.HttpPostKvFormClassUrlDic(url, null, new { userId = userID, brandDeviceId = brandDeviceID, deviceId = 2 }, "application/x-www-form-urlencoded; charset=utf-8", 100000);

            HttpCommon.ReturnData responseDataDt = JsonConvert.DeserializeObject<HttpCommon.ReturnData>(result);
            if (responseDataDt.Code == "200")
            {
                ret = true;
            }
            else if (responseDataDt.Code == "110")
            {
                throw new MsgException(responseDataDt.Msg);
            }
            else
            {
                throw new MsgException(string.Format("http error:{0}", responseDataDt.Code));
            }

            // As in BindBrandDevice, false is never returned; any non-200 code throws instead.
            return ret;
        }

        /// <summary>
        /// 获取班牌信息
        /// </summary>
        /// <param name="brandDeviceID"></param>
        /// <returns></returns>
        public ClassImUserModel GetClassInfoByBrandDevice(string brandDeviceID)
        {
            // ret is assigned only on code "200"; the other codes throw rather than return null.
            ClassImUserModel ret = null;
            string url = urlHelper.GetUrl<IClassBrandController, ClassImUserModel>(c => c.getClassInfoByBrandDevice(null, null));
            string result = null;

            // Any exception from the post is rethrown as a plain System.Exception with the same
            // message, and the original is kept as InnerException. Callers therefore see a
            // non-MsgException type for transport failures and MsgException for server-reported
            // codes.
            try
            {
                result = httpMethod.HttpPostKvFormClassUrlDic(url, null, new { brandDeviceId = brandDeviceID, deviceId = 2 }, "application/x-www-form-urlencoded; charset=utf-8", 100000);
            }
            catch (System.Exception ex)
            {
                throw new System.Exception(ex.Message, ex);
            }

            HttpCommon.ReturnData responseDataDt = JsonConvert.DeserializeObject<HttpCommon.ReturnData>(result);
            if (responseDataDt.Code == "200")
            {
                // Deserialization failures, including a 200 reply whose Data is null so that
                // ToString throws, become MsgException carrying only the original message. The
                // original exception object is not attached.
                try
                {
                    ret = JsonConvert.DeserializeObject<ClassImUserModel>(responseDataDt.Data.ToString());
                }
                catch (System.Exception ex)
                {
                    throw new MsgException(ex.Message);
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
            return ret;
        }

        /// <summary>
        /// 获取直播列表
        /// </summary>
        /// <param name="classID"></param>
        /// <param name="brandDeviceID"></param>
        /// <returns></returns>
        public List<NoticeLiveModel> GetLiveList(int classID, string brandDeviceID)
        {
            List<NoticeLiveModel> ret = null;
            //发送请求
            string url = urlHelper.GetUrl<IClassBrandController, List<NoticeLiveModel>>(c => c.getLiveList(null, null, null, null));
            // Only the first page, with pageSize 25, is requested, and no further pages are
            // fetched. A class with more entries receives only what the server returns for page 1.
            string result = httpMethod.HttpPostKvFormClassUrlDic(url, null, new { classId = classID, brandDeviceId = brandDeviceID, pageNow = 1, pageSize = 25 }, "application/x-www-form-urlencoded; charset=utf-8", 100000);

            HttpCommon.ReturnData responseDataDt = JsonConvert.DeserializeObject<HttpCommon.ReturnData>(result);
            if (responseDataDt.Code == "200")
            {
                // A 200 response with no data leaves the list null.
                if (responseDataDt.Data != null)
                    ret = JsonConvert.DeserializeObject<List<NoticeLiveModel>>(responseDataDt.Data.ToString());
            }
            else if (responseDataDt.Code == "110")
            {
                throw new MsgException(responseDataDt.Msg);
            }
            else
            {
                throw new MsgException(string.Format("http error:{0}", responseDataDt.Code));
            }
            return ret;
        }

        /// <summary>
        /// 获取班主任公告列表
        /// </summary>
        /// <param name="classID"></param>
        /// <param name="brandDeviceID"></param>
        /// <returns></returns>
        public List<NoticeHeadTeacherModel> GetHeadTeacherList(int classID, string brandDeviceID)
        {
            List<NoticeHeadTeacherModel> ret = null;

            string url = urlHelper.GetUrl<IClassBrandController, List<NoticeHeadTeacherModel>>(c => c.teacherNoticeList(null, null, null, null));
            // Same fixed paging as GetLiveList, pageNow 1 and pageSize 25, together with the class
            // and brand device ids.
            string result = httpMethod.HttpPostKvFormClassUrlDic(url, null, new { classId = classID, brandDeviceId = brandDeviceID, pageNow = 1, pageSize = 25 }, "application/x-www-form-urlencoded; charset=utf-8", 100000);

            HttpCommon.ReturnData responseDataDt = JsonConvert.DeserializeObject<HttpCommon.ReturnData>(result);
            if (responseDataDt.Code == "200")
            {
                // A 200 reply without Data returns null rather than an empty list.
                if (responseDataDt.Data != null)
                    ret = JsonConvert.DeserializeObject<List<NoticeHeadTeacherModel>>(responseDataDt.Data.ToString());
            }
            else if (responseDataDt.Code == "110")
            {
                throw new MsgException(responseDataDt.Msg);
            }
            else
            {
                throw new MsgException(string.Format("http error:{0}", responseDataDt.Code));
            }
            return ret;
        }

        /// <summary>
        /// 获取班牌演示账号
        /// </summary>
        /// <returns></returns>
        public ClassBrandDemoModel GetDemoUser()
        {
            ClassBrandDemoModel ret = null;

            string url = urlHelper.GetUrl<IClassBrandController, ClassBrandDemoModel>(c => c.getDemoUser());
            // No form values are sent; null is passed where the other methods pass their anonymous
            // object.
            string result = httpMethod.HttpPostKvFormClassUrlDic(url, null, null, "application/x-www-form-urlencoded; charset=utf-8", 100000);

            HttpCommon.ReturnData responseDataDt = JsonConvert.DeserializeObject<HttpCommon.ReturnData>(result);
            if (responseDataDt.Code == "200")
            {
                // The whole Data payload is parsed as one ClassBrandDemoModel, not a list.
                ret = JsonConvert.DeserializeObject<ClassBrandDemoModel>(responseDataDt.Data.ToString());
            }
            else if (responseDataDt.Code == "110")
            {
                throw new MsgException(responseDataDt.Msg);
            }
            else
            {
                throw new MsgException(string.Format("http error:{0}", responseDataDt.Code));
            }
            return ret;
        }

        /// <summary>
        /// 获取考勤时刻
        /// </summary>
        /// <param name="classID"></param>
        /// <returns></returns>
        public AllAttendanceMomentModel GetAttendanceMoments(int classID)
        {
            AllAttendanceMomentModel ret = null;

            // Here the lambda is given classID itself rather than a placeholder, while the posted
            // form still carries classId and the fixed deviceId of 2.
            string url = urlHelper.GetUrl<IClassBrandController, AllAttendanceMomentModel>(c => c.getClockSetting(classID));
            string result = httpMethod.HttpPostKvFormClassUrlDic(url, null, new { classId = classID, deviceId = 2 }, "application/x-www-form-urlencoded; charset=utf-8", 100000);

            HttpCommon.ReturnData responseDataDt = JsonConvert.DeserializeObject<HttpCommon.ReturnData>(result);
            if (responseDataDt.Code == "200")
            {
                // Data's JSON text is parsed into a single AllAttendanceMomentModel.
                ret = JsonConvert.DeserializeObject<AllAttendanceMomentModel>(responseDataDt.Data.ToString());
            }
            else if (responseDataDt.Code == "110")
            {
                throw new MsgException(responseDataDt.Msg);
            }
            else
            {
                throw new MsgException(string.Format("http error:{0}", responseDataDt.Code));
            }
            return ret;
        }

        /// <summary>
        /// 获取考勤详情
        /// </summary>
        /// <param name="classID"></param>
        /// <param name="type"></param>
        /// <param name="time"></param>
        /// <returns></returns>
        public AttendanceResultModel GetAttendanceDetail(int classID, int type, long time)
        {
            AttendanceResultModel ret = null;

            // type and time are passed through unchanged; no conversion is done here, unlike
            // HomeWorkAdaptor, which turns DateTime values into longs first.
            string url = urlHelper.GetUrl<IClassBrandController, AttendanceResultModel>(c => c.getClockDetailByDate(classID, type, time));
            // No deviceId is posted here, whereas GetAttendanceMoments posts one.
            string result = httpMethod.HttpPostKvFormClassUrlDic(url, null, new { classId = classID, type = type, time = time }, "application/x-www-form-urlencoded; charset=utf-8", 100000);

            HttpCommon.ReturnData responseDataDt = JsonConvert.DeserializeObject<HttpCommon.ReturnData>(result);
            if (responseDataDt.Code == "200")
            {
                ret = JsonConvert.DeserializeObject<AttendanceResultModel>(responseDataDt.Data.ToString());
            }
            else if (responseDataDt.Code == "110")
            {
                throw new MsgException(responseDataDt.Msg);
            }
            else
            {
                throw new MsgException(string.Format("http error:{0}", responseDataDt.Code));
            }
            return ret;
        }

        /// <summary>
        /// 正常化考勤
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public bool ChangeClockNormal(AttendanceClockDetailModel[] data)
        {
            bool ret = false;
            // The whole array is serialized to one JSON string and posted as the single form field
            // data. An empty array becomes [], and a null array becomes the text null.
            string json = JsonConvert.SerializeObject(data);
            // The lambda receives the array itself; the server receives it through the JSON form
            // field below.
            string url = urlHelper.GetUrl<IClassBrandController, bool>(c => c.changeClockNormal(data));
            string result = httpMethod.HttpPostKvFormClassUrlDic(url, null, new { data = json }, "application/x-www-form-urlencoded; charset=utf-8", 100000);

            HttpCommon.ReturnData responseDataDt = JsonConvert.DeserializeObject<HttpCommon.ReturnData>(result);
            if (responseDataDt.Code == "200")
            {
                ret = true;
            }
            else if (responseDataDt.Code == "110")
            {
                throw new MsgException(responseDataDt.Msg);
            }
            else
            {
                throw new MsgException(string.Format("http error:{0}", responseDataDt.Code));
            }

            // As with binding, a returned value is always true, because every non-200 code throws.
            return ret;
        }
    }
}
