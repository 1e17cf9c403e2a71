using System.Collections.Generic;
using HttpCommon;
using Velrifen.Adaptor.Common.Controllers;
using Velrifen.Adaptor.Common.Models;
using Newtonsoft.Json;
using Utility;
using Utility.HttpSupport;

namespace Velrifen.Adaptor.Common.Adaptors
{
    /// <summary>
    /// Wraps the behaviour score log endpoints of IStudentMienLogController. Each call posts a form
    /// and reads a ReturnData envelope. Code "200" is success, "110" carries a server message, and
    /// any other code is raised as an http error.
    /// </summary>
    public class StudentMienLogAdaptor
    {
        private UrlHelper urlHelper;
        private HttpMethod httpMethod = new HttpMethod();
        public StudentMienLogAdaptor(string url)
        {
            // Endpoint URLs are built from the controller interface name with the "Controller"
            // suffix handled by UrlHelper, so renaming an interface or method changes the URL.
            this.urlHelper = new UrlHelper(url, "Controller");
        }


        /// <summary>
        /// Forwards to HttpMethod.Stop. The same HttpMethod instance serves every call on this
        /// adaptor.
        /// </summary>
        public void Stop()
        {
            httpMethod.Stop();
        }


        public List<MienStudentModel> GetStudent(int userID, int schoolID, int classID)
        {
            // The lambda only names the endpoint, so its argument values are placeholders. The
            // real values go in the form body below.
            string url = urlHelper.GetUrl<IStudentMienLogController, List<MienStudentModel>>(p => p.getStudent(0, 0, 0, 2));

            // appType is always sent as 2 here.
            string result = httpMethod.HttpPostKvFormClassUrlDic(url, null, new
            {
                userID = userID,
                schoolID = schoolID,
                classID = classID,
                appType = 2
            });

            List<MienStudentModel> res = new List<MienStudentModel>();

            // A null or non-JSON response makes rt null or throws, and the Code check then fails.
            ReturnData rt = JsonConvert.DeserializeObject<ReturnData>(result);
            if (rt.Code == "200")
            {
                if (rt.Data != null)
                {
                    // Data is expected as a JSON object whose property values are student arrays.
                    // The property names are ignored, and all the arrays are merged into one list.
                    Newtonsoft.Json.Linq.JObject jarr = JsonConvert.DeserializeObject<Newtonsoft.Json.Linq.JObject>(rt.Data.ToString());
                    foreach (Newtonsoft.Json.Linq.JToken jt in jarr.Children())
                    {
                        // A property whose value does not deserialize as a student list is skipped
                        // silently, so a bad group drops out instead of failing the whole call.
                        try
                        {
                            List<MienStudentModel> stus = JsonConvert.DeserializeObject<List<MienStudentModel>>(JsonConvert.SerializeObject(jt.First));
                            res.AddRange(stus);
                        }
                        catch
                        {

                        }
                    }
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

            // On "200" with null Data this is an empty list, never null.
            return res;
        }

        /// <summary>
        /// 获取学生精神日志详情
        /// </summary>
        /// <param name="page">页码</param>
        /// <param name="pageSize">每页数量</param>
        /// <param name="userID"></param>
        /// <param name="schoolID"></param>
        /// <param name="classID"></param>
        /// <param name="studentID"></param>
        /// <returns></returns>
        public MienLogResultModel GetLog(int page, int pageSize, int userID, int schoolID, int classID, int studentID)
        {
            // The placeholder arguments only select getScoreLog. The posted values decide the
            // query.
            string url = urlHelper.GetUrl<IStudentMienLogController, MienLogResultModel>(p => p.getScoreLog(0, 0, 0, 2, 0, 0, 0));

            string result = httpMethod.HttpPostKvFormClassUrlDic(url, null, new
            {
                userID = userID,
                schoolID = schoolID,
                classID = classID,
                studentID = studentID,
                timeType = 4,
                p = page,
                size = pageSize
            });
            // Stays null when the call succeeds but Data is null, so callers must handle a null
            // result.
            MienLogResultModel res = null;
            ReturnData rt = JsonConvert.DeserializeObject<ReturnData>(result);
            if (rt.Code == "200")
            {
                if (rt.Data != null)
                {
                    res = JsonConvert.DeserializeObject<MienLogResultModel>(rt.Data.ToString());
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

            return res;
        }

        /// <summary>
        /// Posts the six ids to addScore. The int the interface returns is not read, and success is
        /// judged only by Code "200".
        /// </summary>
        public void AddScore(int userID, int schoolID, int categoryID, int classID, int mienID, int studentID)
        {
            string url = urlHelper.GetUrl<IStudentMienLogController, int>(p => p.addScore(0, 0, 0, 0, 0, 0));

            string result = httpMethod.HttpPostKvFormClassUrlDic(url, null, new
            {
                userID = userID,
                schoolID = schoolID,
                categoryID = categoryID,
                classID = classID,
                mienID = mienID,
                studentID = studentID
            });
            ReturnData rt = JsonConvert.DeserializeObject<ReturnData>(result);
            if (rt.Code == "200")
            {
            }
            else if (rt.Code == "110")
            {
                throw new MsgException(rt.Msg);
            }
            else
            {
                throw new MsgException(string.Format("http error:{0}", rt.Code));
            }
        }


        /// <summary>
        /// Mirrors AddScore against subScore, with the same ids and the same error handling.
        /// </summary>
        public void SubScore(int userID, int schoolID, int categoryID, int classID, int mienID, int studentID)
        {
            string url = urlHelper.GetUrl<IStudentMienLogController, int>(p => p.subScore(0, 0, 0, 0, 0, 0));

            string result = httpMethod.HttpPostKvFormClassUrlDic(url, null, new
            {
                userID = userID,
                schoolID = schoolID,
                categoryID = categoryID,
                classID = classID,
                mienID = mienID,
                studentID = studentID
            });
            ReturnData rt = JsonConvert.DeserializeObject<ReturnData>(result);
            if (rt.Code == "200")
            {
            }
            else if (rt.Code == "110")
            {
                throw new MsgException(rt.Msg);
            }
            else
            {
                throw new MsgException(string.Format("http error:{0}", rt.Code));
            }
        }
    }
}
