/*
 * Fetches the students listed under one appearance category for a given user and school. A single
 * form post through this adaptor's own HttpMethod returns a JSON envelope: "200" gives the list
 * (null if no Data), "110" throws MsgException with the server's message, and any other code
 * throws "http error:" with the code.
 */
namespace Velrifen.Adaptor.Common.Adaptors
{
    using System.Collections.Generic;
    using HttpCommon;
    using Velrifen.Adaptor.Common.Controllers;
    using Velrifen.Adaptor.Common.Models;
    using Newtonsoft.Json;
    using Utility;
    using Utility.HttpSupport;

    public class StudentMienAdaptor
    {
        /// <summary>
        /// Resolves the student-appearance controller method to its URL under the base URL.
        /// </summary>
        private UrlHelper urlHelper;
        private HttpMethod httpMethod = new HttpMethod();

        public StudentMienAdaptor(string url)
        {
            urlHelper = new UrlHelper(url, "Controller");
        }

        /// <summary>
        /// Stops the HttpMethod used by GetStudentMienDetail.
        /// </summary>
        public void Stop()
        {
            httpMethod.Stop();
        }

        /// <summary>
        /// 获取风貌分类学生列表.
        /// </summary>
        /// <returns></returns>
        public List<MienModel> GetStudentMienDetail(int userID, int schoolID,int categoryID)
        {
            // Sends userId, schoolId and categoryId from the three arguments.
            string mienResult = httpMethod.HttpPostKvFormClassUrlDic(urlHelper.GetUrl<IStudentMienController, List<MienModel>>(c => c.getMien(0, 0, 0)), null, new { userId = userID, schoolId = schoolID, categoryId = categoryID }, "application/x-www-form-urlencoded; charset=utf-8", 100000);

            // Stays null when a successful reply has no Data.
            List<MienModel> mienList = null;
            ReturnData rtnData = JsonConvert.DeserializeObject<ReturnData>(mienResult);
            if (rtnData.Code == "200")
            {
                if (rtnData.Data != null)
                {
                    mienList = JsonConvert.DeserializeObject<List<MienModel>>(rtnData.Data.ToString());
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

            return mienList;
        }
    }
}
