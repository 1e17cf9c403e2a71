/*
 * Fetches student-appearance categories for a teacher and school from a remote service and returns
 * them as a list. The request is posted as a form through this adaptor's own HttpMethod, and the
 * JSON envelope is checked: "200" gives the list (null if no Data), "110" throws MsgException with
 * the server message, and any other code throws "http error:" with the code.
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

    public class MienCategoryAdaptor
    {
        /// <summary>
        /// Resolves the endpoint URL from the controller interface method, relative to the
        /// constructor's base URL.
        /// </summary>
        private UrlHelper urlHelper;
        private HttpMethod httpMethod = new HttpMethod();

        public MienCategoryAdaptor(string url)
        {
            urlHelper = new UrlHelper(url, "Controller");
        }

        /// <summary>
        /// Stops the HttpMethod used by GetMienCategory.
        /// </summary>
        public void Stop()
        {
            httpMethod.Stop();
        }

      

        /// <summary>
        /// 获取学生风貌分类（pc端同步数据）
        /// </summary>
        /// <returns></returns>
        public List<MienCategoryModel> GetMienCategory(int teacheID, int schoolID)
        {
            // The form fields are teacherId and schoolId, taken from the two arguments.
            string mienResult = httpMethod.HttpPostKvFormClassUrlDic(urlHelper.GetUrl<IMienCategoryController, List<MienCategoryModel>>(c => c.getMien(0, 0)), null, new { teacherId = teacheID, schoolId = schoolID }, "application/x-www-form-urlencoded; charset=utf-8", 100000);
            // Left null when the envelope succeeds without Data.
            List<MienCategoryModel> mienCategories = null;
            ReturnData rtnData = JsonConvert.DeserializeObject<ReturnData>(mienResult);
            if (rtnData.Code == "200")
            {
                if (rtnData.Data != null)
                {
                    mienCategories = JsonConvert.DeserializeObject<List<MienCategoryModel>>(rtnData.Data.ToString());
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

            return mienCategories;
        }
    }
}
