/*
 * Fetches lesson-preparation courseware and class subjects from a remote service by posting
 * form-encoded requests and unpacking a JSON envelope whose Code picks the outcome. Every call
 * goes through one HttpMethod instance and a UrlHelper built from the base URL. For each
 * preparation record whose comma-separated fileIds are all integers, GetPreparations makes one
 * extra detail request and copies that record's file onto the item. Code "200" means success,
 * "110" raises MsgException with the server's Msg, and any other code raises MsgException with
 * "http error:" and the code. Stop should be called to shut down the shared HttpMethod.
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

    /// <summary>
    /// 课件
    /// </summary>
    public class LessonAdaptor
    {
        /// <summary>
        /// Builds each endpoint URL from a method on a controller interface, relative to the base
        /// URL given to the constructor.
        /// </summary>
        private UrlHelper urlHelper;
        /// <summary>
        /// Owned by this adaptor alone: every request in this class goes through it, and Stop shuts
        /// it down.
        /// </summary>
        private HttpMethod httpMethod = new HttpMethod();
        public LessonAdaptor(string url)
        {
            urlHelper = new UrlHelper(url, "Controller");
        }
        /// <summary>
        /// 获取备课课件
        /// </summary>
        /// <param name="teacherID"></param>
        /// <param name="subjectID"></param>
        /// <param name="classID"></param>
        /// <param name="page"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        public List<PreparationLessonModel> GetPreparations(int teacherID, int subjectID, int classID, int page, int pageSize)
        {
            // Stays null when the envelope succeeds but carries no Data.
            List<PreparationLessonModel> preparationLessons = null;

            object data = null;
            // A teacherID of 0 leaves teacherId out of the form entirely, so the service gets no
            // teacher filter rather than teacher 0.
            if (teacherID == 0)
            {
                data = new { subjectId = subjectID, classId = classID, page = page, pageSize = pageSize };
            }
            else
            {
                data = new { teacherId = teacherID, subjectId = subjectID, classId = classID, page = page, pageSize = pageSize };
            }
            string preResult = httpMethod.HttpPostKvFormClassUrlDic(urlHelper.GetUrl<ILessonController, PreparationLessonModel[]>(c => c.GetPreLessonList(0, 0, 0, 0, 0)), null,data, "application/x-www-form-urlencoded; charset=utf-8", 100000);

            ReturnData rtnData = JsonConvert.DeserializeObject<ReturnData>(preResult);
            if (rtnData.Code == "200")
            {
                if (rtnData.Data != null)
                {
                    // Data is read through its string form here, while the detail call below
                    // re-serializes Data; both expect a JSON payload.
                    preparationLessons = JsonConvert.DeserializeObject<List<PreparationLessonModel>>(rtnData.Data.ToString());

                    if (preparationLessons != null && preparationLessons.Count > 0)
                    {
                        foreach (PreparationLessonModel item in preparationLessons)
                        {
                            // Records with null or empty fileIds are left untouched and get no
                            // detail request.
                            if (item.fileIds != null && item.fileIds.Length > 0)
                            {
                                string[] fileIds = item.fileIds.Split(',');

                                bool IsError = false;

                                // Every segment must parse as an int: "12,34" passes, while
                                // "12,,34" fails on the empty segment and stops the check at once.
                                foreach (string fileId in fileIds)
                                {
                                    int fileInt = 0;
                                    if (!int.TryParse(fileId, out fileInt))
                                    {
                                        IsError = true;
                                        break;
                                    }
                                }
                                if (!IsError)
                                {
                                    // One request per qualifying record, sent in list order;
                                    // rtnData is overwritten here, which only matters inside this
                                    // loop.
                                    rtnData = JsonConvert.DeserializeObject<ReturnData>(httpMethod.HttpPostKvFormClassUrlDic(urlHelper.GetUrl<ILessonController, PreparationLessonModel[]>(c => c.GetPreLessonDetail(0, 0)), null, new { userId = item.userId, preId = item.id }, "application/x-www-form-urlencoded; charset=utf-8", 100000));

                                    if (rtnData.Code == "200")
                                    {
                                        // Only file is copied from the detail; all other fields of
                                        // the list record are kept.
                                        PreparationLessonModel itemRtn = JsonConvert.DeserializeObject<PreparationLessonModel>(JsonConvert.SerializeObject(rtnData.Data));

                                        if (itemRtn != null)
                                        {
                                            item.file = itemRtn.file;
                                        }
                                    }
                                    else if (rtnData.Code == "110")
                                    {
                                        // Any failed detail request throws out of the whole
                                        // method, so no partially filled list is returned.
                                        throw new MsgException(rtnData.Msg);
                                    }
                                    else
                                    {
                                        throw new MsgException(string.Format("http error:{0}", rtnData.Code));
                                    }
                                }
                                else
                                {
                                    // Clearing fileIds marks a record whose id list did not parse,
                                    // and it gets no file.
                                    item.fileIds = null;
                                }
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

            // Null if Data was absent; otherwise the list, which may be empty.
            return preparationLessons;
        }

        public List<ClassSubjectModel> GetClassLessonSubject(int classID)
        {
            // Starts empty, so a success with no Data returns an empty list rather than null.
            List<ClassSubjectModel> classSubjects = new List<ClassSubjectModel>();
            
            // Edition is always sent as "V1"; only the class id varies.
            string classResult = httpMethod.HttpPostKvFormClassUrlDic(urlHelper.GetUrl<ILessonController, ClassSubjectModel[]>(c => c.getClassLessonSubject(0, null)), null, new { classId = classID, edition = "V1" }, "application/x-www-form-urlencoded; charset=utf-8", 100000);

            ReturnData rtnData = JsonConvert.DeserializeObject<ReturnData>(classResult);

            if (rtnData.Code == "200")
            {
                if (rtnData.Data != null)
                {
                    classSubjects = JsonConvert.DeserializeObject<List<ClassSubjectModel>>(JsonConvert.SerializeObject(rtnData.Data));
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

            return classSubjects;
        }



        /// <summary>
        /// Stops the HttpMethod that all calls in this adaptor share.
        /// </summary>
        public void Stop()
        {
            httpMethod.Stop();
        }
    }
}
