/*
 * Fetches a class's appearance scoring data from a remote service: GetMienDataByClassId returns
 * one combined snapshot, and GetMienLog returns score records tied to a long dateTime value. Both
 * post form data through one HttpMethod and read the JSON envelope the same way. "200" gives the
 * payload (null if Data is missing), "110" throws MsgException with the server's message, and any
 * other code throws "http error:" with the code. Stop shuts down the shared HttpMethod.
 */
namespace Velrifen.Adaptor.Common.Adaptors
{
    using HttpCommon;
    using Velrifen.Adaptor.Common.Controllers;
    using Velrifen.Adaptor.Common.Models;
    using Newtonsoft.Json;
    using Utility;
    using Utility.HttpSupport;

    public class PCStudentMienAdaptor
    {
        /// <summary>
        /// Resolves the PC student-appearance controller methods to URLs under the base URL.
        /// </summary>
        private UrlHelper urlHelper;
        private HttpMethod httpMethod = new HttpMethod();

        public PCStudentMienAdaptor(string url)
        {
            urlHelper = new UrlHelper(url, "Controller");
        }

        /// <summary>
        /// Stops the HttpMethod used by both queries.
        /// </summary>
        public void Stop()
        {
            httpMethod.Stop();
        }

        /// <summary>
        /// 通过班级Id获取风貌评分
        /// </summary>
        /// <param name="classID"></param>
        /// <returns></returns>
        public MienSyncModel GetMienDataByClassId(int classID)
        {
            // Only classId is sent; the reply is read as a single object, not a list.
            string mienResult = httpMethod.HttpPostKvFormClassUrlDic(urlHelper.GetUrl<IPCStudentMienController,MienSyncModel>(c => c.getMienMixInfo(0)), null, new { classId = classID }, "application/x-www-form-urlencoded; charset=utf-8", 100000);
            MienSyncModel mien = null;
            ReturnData rtnData = JsonConvert.DeserializeObject<ReturnData>(mienResult);
            if (rtnData.Code == "200")
            {
                if (rtnData.Data != null)
                {
                    mien = JsonConvert.DeserializeObject<MienSyncModel>(rtnData.Data.ToString());
                }
            }
            else if (rtnData.Code == "110")
            {
                throw new MsgException(rtnData.Msg);
            }
            else
            {
                throw new MsgException(string.Format("http error:{0}", rtnData.Code));
            }

            return mien;
        }

        /// <summary>
        /// 获取学生风貌评分记录（pc端同步数据）
        /// </summary>
        /// <param name="classID"></param>
        /// <param name="dateTime"></param>
        /// <returns></returns>
        public System.Collections.Generic.List<MienLogDetailModel> GetMienLog(int classID, long dateTime)
        {
            // dateTime is passed through as a long, unchanged; this code does not interpret it.
            string mienResult = httpMethod.HttpPostKvFormClassUrlDic(urlHelper.GetUrl<IPCStudentMienController, MienLogDetailModel[]>(c => c.getScoreLogByClassId(0, 0L)), null, new { classId = classID, dateTime = dateTime }, "application/x-www-form-urlencoded; charset=utf-8", 100000);
            System.Collections.Generic.List<MienLogDetailModel> miens = null;
            ReturnData rtnData = JsonConvert.DeserializeObject<ReturnData>(mienResult);
            if (rtnData.Code == "200")
            {
                if (rtnData.Data != null)
                {
                    // Null when Data is absent; an empty JSON array gives an empty list.
                    miens = JsonConvert.DeserializeObject<System.Collections.Generic.List<MienLogDetailModel>>(rtnData.Data.ToString());
                }
            }
            else if (rtnData.Code == "110")
            {
                throw new MsgException(rtnData.Msg);
            }
            else
            {
                throw new MsgException(string.Format("http error:{0}", rtnData.Code));
            }
            return miens;
        }
    }
}
