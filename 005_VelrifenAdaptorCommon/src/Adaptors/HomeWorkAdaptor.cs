/*
 * Reads homework data from the homework controller: a teacher's published homework for a date
 * range or by page, each student's completion status for one homework, and the submitted work
 * itself. Each method posts a url-encoded form to a URL that UrlHelper builds from a lambda naming
 * the controller method, then parses the ReturnData envelope. "200" counts as success, "110" is
 * thrown as MsgException with the server's Msg, and other codes become "http error:"
 * MsgExceptions. GetHomeWork chains calls: it asks StudentStatus for the students of a homework,
 * then calls GetCompleteHomework once per completed entry and flattens every answer into one list.
 * Payloads are read by serializing Data back to JSON and deserializing it into the model type.
 */
using Velrifen.Adaptor.Common.Controllers;
using Velrifen.Adaptor.Common.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using Utility;
using Utility.HttpSupport;
using Utility.Serialize;

namespace Velrifen.Adaptor.Common.Adaptors
{
    public class HomeWorkAdaptor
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
        public HomeWorkAdaptor(string url)
        {
            urlHelper = new UrlHelper(url, "Controller");
        }

        /// <summary>
        /// 获取作业布置列表
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="classID"></param>
        /// <param name="beginDate"></param>
        /// <param name="endDate"></param>
        /// <returns></returns>
        public List<HomeWorkPublishModel> GetPublishList(int userID, int classID, DateTime beginDate, DateTime endDate)
        {
            // Both dates are cut to midnight with .Date before conversion, so the time of day is
            // dropped. A begin value in the afternoon is sent as the start of that same day, and
            // the end value likewise as the start of its own day.
            long beginLongTime = TimeHelper.DateTimeToUtcS(beginDate.Date);
            long endLongTime = TimeHelper.DateTimeToUtcS(endDate.Date);
            List<HomeWorkPublishModel> ret = null;
            // The four zeros only name GetTeacherHomework for the URL; userId, classId and the two
            // converted times are posted in the form.
            string url = urlHelper.GetUrl<IHomeworkController, List<HomeWorkPublishModel>>(c => c.GetTeacherHomework(0, 0, 0, 0));
            string result = httpMethod.HttpPostKvFormClassUrlDic(url, null, new { userId = userID, classId = classID, beginTime = beginLongTime, endTime = endLongTime }, "application/x-www-form-urlencoded; charset=utf-8", 100000);

            HttpCommon.ReturnData responseDataDt = JsonConvert.DeserializeObject<HttpCommon.ReturnData>(result);
            if (responseDataDt.Code == "200")
            {
                if (responseDataDt.Data != null)
                {
                    // Data is re-serialized to JSON and parsed again into the list; a 200 reply
                    // without Data returns null.
                    ret = JsonConvert.DeserializeObject<List<HomeWorkPublishModel>>(JsonConvert.SerializeObject(responseDataDt.Data));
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
        /// 获取作业布置列表--分页
        /// </summary>
        /// <param name="classID"></param>
        /// <param name="page"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        public List<HomeWorkPublishModel> GetPublishListByPage(int classID, int page, int pageSize)
        {
            List<HomeWorkPublishModel> ret = null;
            // Same GetTeacherHomework URL as GetPublishList, but the form carries page, pageSize
            // and classId instead of a user id and a time range.
            string url = urlHelper.GetUrl<IHomeworkController, List<HomeWorkPublishModel>>(c => c.GetTeacherHomework(0, 0, 0, 0));
            string result = httpMethod.HttpPostKvFormClassUrlDic(url, null, new { page = page, pageSize = pageSize, classId = classID }, "application/x-www-form-urlencoded; charset=utf-8", 100000);

            HttpCommon.ReturnData responseDataDt = JsonConvert.DeserializeObject<HttpCommon.ReturnData>(result);
            if (responseDataDt.Code == "200")
            {
                if (responseDataDt.Data != null)
                {
                    ret = JsonConvert.DeserializeObject<List<HomeWorkPublishModel>>(JsonConvert.SerializeObject(responseDataDt.Data));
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
        /// 获取作业
        /// </summary>
        /// <param name="homeworkID"></param>
        /// <returns></returns>
        public List<HomeworkSubmitDetailModel> GetHomeWork(int homeworkID)
        {
            // The result starts as an empty list, so the method returns an empty list, not null,
            // when there are no students or no completed entries.
            List<HomeworkSubmitDetailModel> ret = new List<HomeworkSubmitDetailModel>();
            // The first request asks StudentStatus for homeWorkId; its reply lists the students,
            // each with an optional complete array of status entries.
            string url = urlHelper.GetUrl<IHomeworkController, HomeWorkSubmitModel>(c => c.StudentStatus(0));
            string result = httpMethod.HttpPostKvFormClassUrlDic(url, null, new { homeWorkId = homeworkID }, "application/x-www-form-urlencoded; charset=utf-8", 100000);

            HttpCommon.ReturnData responseDataDt = JsonConvert.DeserializeObject<HttpCommon.ReturnData>(result);
            if (responseDataDt.Code == "200")
            {
                if (responseDataDt.Data != null)
                {
                    List<HomeWorkSubmitModel> studentModelList = JsonConvert.DeserializeObject<List<HomeWorkSubmitModel>>(JsonConvert.SerializeObject(responseDataDt.Data));
                    if (studentModelList != null && studentModelList.Count > 0)
                    {
                        foreach (HomeWorkSubmitModel stuMode in studentModelList)
                        {
                            // Students whose complete is null are skipped without any further
                            // request.
                            if (stuMode.complete != null)
                            {
                                foreach (HomeWorkSubmitStatusModel statusModel in stuMode.complete)
                                {

                                    // One extra request is made per status entry, using its incId
                                    // as id. For example, two students with three and one complete
                                    // entries cost one StudentStatus call plus four
                                    // GetCompleteHomework calls. Reusing responseDataDt does not
                                    // affect the outer branch, whose Code test was evaluated
                                    // before the loop.
                                    responseDataDt = JsonConvert.DeserializeObject<HttpCommon.ReturnData>(httpMethod.HttpPostKvFormClassUrlDic(urlHelper.GetUrl<IHomeworkController, HomeworkSubmitDetailModel>(c => c.GetCompleteHomework(0)), null, new { id = statusModel.incId }, "application/x-www-form-urlencoded; charset=utf-8", 100000));
                                    // A failing per-entry request throws, using the same error-code
                                    // handling as the first StudentStatus response.
                                    if (responseDataDt.Code == "110")
                                    {
                                        // A throw here ends the whole method, so details already
                                        // added to ret for earlier entries are not returned.
                                        throw new MsgException(responseDataDt.Msg);
                                    }
                                    else if (responseDataDt.Code != "200")
                                    {
                                        throw new MsgException(string.Format("http error:{0}", responseDataDt.Code));
                                    }
                                    if (responseDataDt.Code == "200" && responseDataDt.Data != null)
                                    {
                                        // One entry's reply can hold several details; all of them
                                        // are appended, in student order and then in entry order.
                                        List<HomeworkSubmitDetailModel> sumitDetailList = JsonConvert.DeserializeObject<List<HomeworkSubmitDetailModel>>(JsonConvert.SerializeObject(responseDataDt.Data));
                                        if (sumitDetailList != null && sumitDetailList.Count > 0)
                                        {
                                            foreach (HomeworkSubmitDetailModel sumitDetail in sumitDetailList)
                                            {
                                                // A null or empty userId is replaced by the text
                                                // "0", so each returned detail carries a non-empty
                                                // userId.
                                                if (string.IsNullOrEmpty(sumitDetail.userId))
                                                {
                                                    sumitDetail.userId = "0";
                                                }
                                                if (sumitDetail.voice != null && sumitDetail.voice.Length > 0)
                                                {
                                                    foreach (HomeWorkVoiceModel voiceModel in sumitDetail.voice)
                                                    {
                                                        // Each voice item with a null or empty voiceRealTime
                                                        // likewise gets "0"; a voice array that is null or
                                                        // empty is left as it is.
                                                        if (string.IsNullOrEmpty(voiceModel.voiceRealTime))
                                                        {
                                                            voiceModel.voiceRealTime = "0";
                                                        }
                                                    }
                                                }
                                                ret.Add(sumitDetail);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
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
        /// 获取作业完成情况
        /// </summary>
        /// <param name="homeworkID"></param>
        /// <returns></returns>
        public List<HomeWorkSubmitModel> GetHomeWorkSubmit(int homeworkID)
        {
            // ret starts as an empty list and keeps that value when Data is null, unlike
            // GetPublishList, which returns null in that case.
            List<HomeWorkSubmitModel> ret = new List<HomeWorkSubmitModel>();
            string url = urlHelper.GetUrl<IHomeworkController, HomeWorkSubmitModel>(c => c.StudentStatus(0));
            string result = httpMethod.HttpPostKvFormClassUrlDic(url, null, new { homeWorkId = homeworkID }, "application/x-www-form-urlencoded; charset=utf-8", 100000);

            HttpCommon.ReturnData responseDataDt = JsonConvert.DeserializeObject<HttpCommon.ReturnData>(result);
            if (responseDataDt.Code == "200")
            {
                if (responseDataDt.Data != null)
                {
                    // Only the status list is returned here; no per-entry requests are made, in
                    // contrast to GetHomeWork.
                    ret = JsonConvert.DeserializeObject<List<HomeWorkSubmitModel>>(JsonConvert.SerializeObject(responseDataDt.Data));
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
        /// 终止操作
        /// </summary>
        public void Stop()
        {
            // Stop reaches this adaptor's HttpMethod, the same instance through which GetHomeWork
            // sends its many requests.
            httpMethod.Stop();
        }
    }
}
