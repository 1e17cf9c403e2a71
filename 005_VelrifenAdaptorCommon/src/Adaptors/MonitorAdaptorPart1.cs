/*
 * Loads the monitoring back end's hierarchy of schools, campuses, grades and classes, one
 * form-encoded request per level. A caller normally takes ids from one level to query the next:
 * schoolID from GetSchoolList feeds GetSchoolZoneList and GetGradeList, and GetClassList adds
 * gradeID. All four share one HttpMethod and UrlHelper, and each returns null rather than throwing
 * when Data is missing or, in three of them, when it can't be parsed. Code "110" always throws
 * MsgException with the server message, but only GetClassList also throws on other codes; the rest
 * return null.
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

    public class MonitorAdaptorPart1
    {
        /// <summary>
        /// Maps monitor controller methods to URLs under the constructor's base URL.
        /// </summary>
        private UrlHelper urlHelper;
        /// <summary>
        /// Shared by all four queries; Stop shuts it down.
        /// </summary>
        private HttpMethod httpMethod = new HttpMethod();

        public MonitorAdaptorPart1(string url)
        {
            urlHelper = new UrlHelper(url, "Controller");
        }

        #region 班级监控后台

        /// <summary>
        /// 获取教育机构列表
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        public List<SchoolModel> GetSchoolList(int userID)
        {
            List<SchoolModel> schools = null;
            // The form key is userID with this exact casing, unlike the camel-case schoolId used
            // by the campus query.
            string result = httpMethod.HttpPostKvFormClassUrlDic(urlHelper.GetUrl<IMonitorController>(c => c.getSchoolList()), null, new { userID = userID }, "application/x-www-form-urlencoded; charset=utf-8", 100000);

            ReturnData rtnData = JsonConvert.DeserializeObject<ReturnData>(result);

            // Codes other than "200" and "110" fall through without an error and return null.
            if (rtnData.Code == "200")
            {
                if (rtnData.Data != null)
                {
                    string json = rtnData.Data.ToString();
                    // An empty string form of Data is treated like no Data, and the result stays
                    // null.
                    if (!string.IsNullOrEmpty(json))
                    {
                        schools = JsonConvert.DeserializeObject<List<SchoolModel>>(json);
                    }
                }
            }
            else if (rtnData.Code == "110")
            {
                throw new MsgException(rtnData.Msg);
            }

            return schools;
        }

        /// <summary>
        /// 获取机构校区列表
        /// </summary>
        /// <param name="schoolID"></param>
        /// <returns></returns>
        public List<SchoolZoneModel> GetSchoolZoneList(int schoolID)
        {
            List<SchoolZoneModel> schoolZones = null;
            string result = httpMethod.HttpPostKvFormClassUrlDic(urlHelper.GetUrl<IMonitorController>(c => c.getSchoolZoneList(null)), null, new { schoolId = schoolID }, "application/x-www-form-urlencoded; charset=utf-8", 100000);

            ReturnData rtnData = JsonConvert.DeserializeObject<ReturnData>(result);

            if (rtnData.Code == "200")
            {
                if (rtnData.Data != null)
                {
                    // A Data payload that won't parse as a list is swallowed, and the method
                    // returns null as if there were no data.
                    try
                    {
                        schoolZones = JsonConvert.DeserializeObject<List<SchoolZoneModel>>(rtnData.Data.ToString());
                    }
                    catch{}
                }
            }
            else if (rtnData.Code == "110")
            {
                throw new MsgException(rtnData.Msg);
            }

            return schoolZones;
        }

        /// <summary>
        /// 获取年级列表
        /// </summary>
        /// <param name="schoolID"></param>
        /// <param name="schoolZoneID"></param>
        /// <returns></returns>
        public List<GradeModel> GetGradeList(int schoolID, int schoolZoneID)
        {
            List<GradeModel> grades = null;
            string result = httpMethod.HttpPostKvFormClassUrlDic(urlHelper.GetUrl<IMonitorController>(c => c.getGradeList(null, null)), null, new { schoolID = schoolID, schoolZoneID = schoolZoneID }, "application/x-www-form-urlencoded; charset=utf-8", 100000);

            ReturnData rtnData = JsonConvert.DeserializeObject<ReturnData>(result);

            if (rtnData.Code == "200")
            {
                if (rtnData.Data != null)
                {
                    try
                    {
                        grades = JsonConvert.DeserializeObject<List<GradeModel>>(rtnData.Data.ToString());
                    }
                    catch
                    { }
                    // A grade with no campus gets "0", so grades that are not tied to a campus
                    // carry a value instead of null or "".
                    if (grades != null && grades.Count > 0)
                    {
                        foreach (var g in grades)
                        {
                            if (string.IsNullOrEmpty(g.schoolZoneId))
                            {
                                g.schoolZoneId = "0";
                            }
                        }
                    }
                }

            }
            else if (rtnData.Code == "110")
            {
                throw new MsgException(rtnData.Msg);
            }

            return grades;
        }

        /// <summary>
        /// 获取班级列表
        /// </summary>
        /// <param name="schoolID"></param>
        /// <param name="schoolZoneID"></param>
        /// <param name="gradeID"></param>
        /// <returns></returns>
        public List<ClassModel> GetClassList(int schoolID,int schoolZoneID,int gradeID)
        {
            List<ClassModel> classes = null;
            // Sends all three ids; the service decides how to filter by them.
            string result = httpMethod.HttpPostKvFormClassUrlDic(urlHelper.GetUrl<IMonitorController>(c => c.getClassList(null,null,null)), null, new { schoolID = schoolID, schoolZoneID = schoolZoneID, gradeID = gradeID }, "application/x-www-form-urlencoded; charset=utf-8", 100000);

            ReturnData rtnData = JsonConvert.DeserializeObject<ReturnData>(result);

            // Unlike the other three queries, any code besides "200" and "110" throws here.
            if (rtnData.Code == "200")
            {
                if (rtnData.Data != null)
                {
                    try
                    {
                        classes = JsonConvert.DeserializeObject<List<ClassModel>>(rtnData.Data.ToString());
                    }
                    catch
                    { }
                }

            }
            else if (rtnData.Code == "110")
            {
                throw new MsgException(rtnData.Msg);
            }
            else
            {
                throw new MsgException(string.Format("http error:{0}",rtnData.Code));
            }

            return classes;
        }

        #endregion
        /// <summary>
        /// Stops the HttpMethod shared by every query in this adaptor.
        /// </summary>
        public void Stop()
        {
            httpMethod.Stop();
        }
    }
}
