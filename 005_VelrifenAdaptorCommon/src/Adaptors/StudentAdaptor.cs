/*
 * Fetches a class's student roster and its students' positions from a remote service. Both calls
 * post classId through one shared HttpMethod and read a JSON envelope: "200" yields data, "110"
 * throws MsgException with the server message, and other codes throw "http error:" with the code.
 * The roster comes back as a list of groups; it is used only when there is exactly one group, and
 * duplicate userIds in it are then removed. Stop shuts down the shared HttpMethod.
 */
namespace Velrifen.Adaptor.Common.Adaptors
{
    using System;
    using System.Collections.Generic;
    using HttpCommon;
    using Velrifen.Adaptor.Common.Controllers;
    using Velrifen.Adaptor.Common.Models;
    using Newtonsoft.Json;
    using Utility;
    using Utility.HttpSupport;

    public class StudentAdaptor
    {
        /// <summary>
        /// Resolves class controller methods to URLs under the constructor's base URL.
        /// </summary>
        private UrlHelper urlHelper;
        private HttpMethod httpMethod = new HttpMethod();

        public StudentAdaptor(string url)
        {
            urlHelper = new UrlHelper(url, "Controller");
        }

        /// <summary>
        /// 获取学生列表.
        /// </summary>
        /// <param name="classID"></param>
        /// <returns></returns>
        public List<StudentModel> GetStudentsByClassID(int classID)
        {
            string studentResult = httpMethod.HttpPostKvFormClassUrlDic(urlHelper.GetUrl<IClassController, StudentModel[]>(c => c.GetStudentByClassId(null)), null, new { classId = classID }, "application/x-www-form-urlencoded; charset=utf-8", 100000);
            List<StudentModel> students = null;
            ReturnData rtnData = JsonConvert.DeserializeObject<ReturnData>(studentResult);
            if (rtnData.Code == "200")
            {
                if (rtnData.Data != null)
                {
                    // Data is expected to be a list of student lists.
                    List<List<StudentModel>> groups = JsonConvert.DeserializeObject<List<List<StudentModel>>>(rtnData.Data.ToString());
                    // With zero groups or more than one, students stays null, even though the
                    // envelope reported success.
                    if (groups != null && groups.Count == 1)
                    {
                        students = groups[0];
                        //去重
                        Dictionary<string, StudentModel> userIDs = new Dictionary<string, StudentModel>();
                        // i moves forward only when a student is kept, because RemoveAt shifts the
                        // next item into slot i. For example, users u1, u2, u1 end as u1, u2: the
                        // third is removed and the loop stops at count 2.
                        int i = 0;
                        while (i < students.Count)
                        {
                            StudentModel s = students[i];
                            // The first occurrence of each userId wins; later duplicates are
                            // dropped in place from the returned list.
                            if (!userIDs.ContainsKey(s.userId))
                            {
                                userIDs.Add(s.userId, s);
                                i++;
                            }
                            else
                            {
                                students.RemoveAt(i);
                            }
                        }

                    }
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

            return students;
        }

        /// <summary>
        /// Stops the HttpMethod used by both queries.
        /// </summary>
        public void Stop()
        {
            httpMethod.Stop();
        }
        /// <summary>
        /// 获取学生位置
        /// </summary>
        /// <param name="classID"></param>
        /// <returns></returns>
        public List<StudentPositionModel> GetStudentPostions(int classID)
        {
            // Only classId is sent.
            string studentPositionResult = httpMethod.HttpPostKvFormClassUrlDic(urlHelper.GetUrl<IClassController, StudentPositionModel[]>(c => c.GetStudentPosition(null, null)), null, new { classId = classID }, "application/x-www-form-urlencoded; charset=utf-8", 100000);
            List<StudentPositionModel> students = null;
            ReturnData rtnData = JsonConvert.DeserializeObject<ReturnData>(studentPositionResult);
            if (rtnData.Code == "200")
            {
                if (rtnData.Data != null)
                {
                    // Read as a flat list, unlike the grouped roster reply above.
                    students = JsonConvert.DeserializeObject<List<StudentPositionModel>>(rtnData.Data.ToString());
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

            return students;
        }
      
    }
}
