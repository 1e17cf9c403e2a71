/*
 * Keeps a class's conduct scores in a local database, grouped by modules (categories) and items.
 * Sync rebuilds modules, items, class mappings, totals, per-item details and the server's change
 * log from a server snapshot, and empties the template cache. GetMoudles returns each student's
 * score per item and creates zero rows for any that are missing. StudentScoreDetailChanged saves
 * one edit and writes a log row through the dao the upload dal was built on. GetTemplates turns
 * each item into add and deduct phrases with pinyin variants, and a worker thread started by
 * StartUpload drives the upload.
 */
namespace Velrifen.TeacherSimple.StudentFile.Services
{
    using Velrifen.Adaptor.Common.Models;
    using Velrifen.TeacherSimple.Infrastructure.Option;
    using Velrifen.TeacherSimple.StudentFile.Dal;
    using Velrifen.TeacherSimple.StudentFile.Dao;
    using Velrifen.TeacherSimple.StudentFile.Models;
    using Pinyin4net;
    using Pinyin4net.Format;
    using PinYinCommon;
    using ServiceStack.OrmLite;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using Utility.Serialize;
    using Utility.ThreadSupport;

    /// <summary>
    /// A shared MEF part, so importers get one instance and therefore one template cache and one
    /// upload thread.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared), Export(typeof(ScoreImpl))]
    public class ScoreImpl
    {
        /// <summary>
        /// Invoked synchronously at the end of StudentScoreDetailChanged with the student ID and
        /// the score delta, after the row is saved and logged.
        /// </summary>
        public OnScoreChangedEventHander OnScoreChangedEvent;
        /// <summary>
        /// One lock object for this class's lock blocks. The constructor also hands it to every
        /// dao.
        /// </summary>
        private readonly object locker = new object();
        /// <summary>
        /// Built by the first GetTemplates call after construction or Sync. It is then returned
        /// unchanged until Sync sets it back to null.
        /// </summary>
        private List<ScoreTemplateModel> lastTemplates;
        private BaseDao<StudentScoreDetailInfo> studentScoreDetailDao;
        private StudentScoreDal studentScoreDal;
        private BaseDao<StudentScoreItemInfo> studentScoreItemDao;
        private BaseDao<StudentScoreLogInfo> studentScoreLogDao;
        private BaseDao<StudentScoreLogDetailInfo> studentScoreLogDetailDao;
        private BaseDao<StudentScoreMoudleInfo> studentScoreMoudleDao;
        private BaseDao<StudentScoreMoudleMapInfo> studentScoreMoudleMapDao;
        private BaseDao<StudentScoreTotalInfo> studentScoreTotalDao;
        private PinyinGenerator pinyinGenerator = new PinyinGenerator();
        /// <summary>
        /// Its ChangeOurWordsWithPinyin is applied to every add and deduct phrase before the pinyin
        /// variants are generated.
        /// </summary>
        private PinyinSimilarity pinyinSimilarity = new PinyinSimilarity(true, "加减");
        private HanyuPinyinOutputFormat pinyinFormat = new HanyuPinyinOutputFormat();
        private bool isStarted;
        private Thread thread;

        public ScoreImpl()
        {
            this.pinyinFormat.CaseType = HanyuPinyinCaseType.LOWERCASE;
            this.pinyinFormat.ToneType = HanyuPinyinToneType.WITH_TONE_NUMBER;
            // The database lives in a Data folder beside the executable, or in its test subfolder
            // when the network option reports test mode, so test and normal runs use separate
            // files.
            string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data");
            if (OptionMgr.Instance.GetSettings<NetOption>().IsTest())
            {
                dir = Path.Combine(dir, "test");
            }
            this.studentScoreTotalDao = new BaseDao<StudentScoreTotalInfo>(dir, this.locker);
            this.studentScoreMoudleDao = new BaseDao<StudentScoreMoudleInfo>(dir, this.locker);
            this.studentScoreDetailDao = new BaseDao<StudentScoreDetailInfo>(dir, this.locker);
            this.studentScoreLogDao = new BaseDao<StudentScoreLogInfo>(dir, this.locker);
            this.studentScoreMoudleMapDao = new BaseDao<StudentScoreMoudleMapInfo>(dir, this.locker);
            this.studentScoreItemDao = new BaseDao<StudentScoreItemInfo>(dir, this.locker);
            this.studentScoreLogDetailDao = new BaseDao<StudentScoreLogDetailInfo>(dir, this.locker);
            // The upload dal works over the same log dao that StudentScoreDetailChanged adds rows
            // to, and reads each row's item to choose the server call.
            this.studentScoreDal = new StudentScoreDal(this.studentScoreLogDao, this.studentScoreItemDao);
        }

        /// <summary>
        /// This start is idempotent because isStarted is checked and set under the lock. A second
        /// call while running starts no second thread.
        /// </summary>
        public void StartUpload()
        {
            lock (this.locker)
            {
                if (!this.isStarted)
                {
                    this.isStarted = true;
                    this.thread = new Thread(new ThreadStart(this.Loop));
                    this.thread.Start();
                }
            }
        }

        public void StopUpload()
        {
            lock (this.locker)
            {
                if (this.isStarted)
                {
                    // Clearing the flag first lets Loop end after its current pass. The dal is
                    // told to Stop before the thread is joined.
                    this.isStarted = false;
                    this.studentScoreDal.Stop();
                    ThreadHelper.ThreadJoin(this.thread, 0x2710);
                }
            }
        }

        private void Loop()
        {
            // Polls for uploads every 400 ms for as long as isStarted stays true.
            while (this.isStarted)
            {
                this.studentScoreDal.TryUpload();
                Thread.Sleep(400);
            }
        }

        /// <summary>
        /// Builds the templates once and then returns the same cached list object, so all callers
        /// share it. For example, a class whose mapped modules hold 3 items gets 6 templates: each
        /// item's add template followed by its deduct template.
        /// </summary>
        public List<ScoreTemplateModel> GetTemplates(int classID)
        {
            lock (this.locker)
            {
                if (this.lastTemplates == null)
                {
                    System.Data.IDbConnection connection = this.studentScoreDetailDao.OpenConnect();
                    connection.BeginTransaction();
                    SqlExpression<StudentScoreMoudleInfo> expression = OrmLiteConfig.DialectProvider.SqlExpression<StudentScoreMoudleInfo>();
                    // The left join to the map table, filtered on ClassID, keeps only the modules
                    // mapped to this class.
                    expression.LeftJoin<StudentScoreMoudleMapInfo>((x, y) => x.ID == y.MoudleID).Where<StudentScoreMoudleMapInfo>(x => (x.ClassID == classID));
                    var moudles = this.studentScoreMoudleDao.Select(expression, connection);
                    SqlExpression<StudentScoreItemInfo> itemExpression = OrmLiteConfig.DialectProvider.SqlExpression<StudentScoreItemInfo>();
                    // The first module starts the WHERE and each further module adds an OR. For
                    // modules 4 and 7 the filter becomes MoudleID = 4 OR MoudleID = 7.
                    for (int i = 0; i < moudles.Count; i++)
                    {
                        StudentScoreMoudleInfo moudleInfo = moudles[i];
                        if (i == 0)
                        {
                            itemExpression.Where<StudentScoreItemInfo>(x => (x.MoudleID == moudleInfo.ID));
                        }
                        else
                        {
                            itemExpression.Or<StudentScoreItemInfo>(x => (x.MoudleID == moudleInfo.ID));
                        }
                    }
                    // With no module mapped the expression has no WHERE, so no item is selected.
                    List<StudentScoreItemInfo> items = moudles.Count == 0 ? new List<StudentScoreItemInfo>() : this.studentScoreItemDao.Select(itemExpression, connection);
                    connection.Close();
                    connection.Dispose();
                    this.lastTemplates = new List<ScoreTemplateModel>();
                    foreach (StudentScoreItemInfo itemInfo in items)
                    {
                        string matchText = null;
                        ScoreTemplateModel addTemplate = new ScoreTemplateModel();
                        addTemplate.ItemID = itemInfo.ID;
                        addTemplate.IsAdd = true;
                        addTemplate.ModuleID = itemInfo.MoudleID;
                        // The match phrase is the item name followed by the add suffix. It goes
                        // through ChangeOurWordsWithPinyin, and CreateWidhtPolyphone with the
                        // lowercase, tone-number format then yields SimilarPinyins.
                        addTemplate.MatchName = string.Format("{0}加分", itemInfo.Name);
                        matchText = this.pinyinSimilarity.ChangeOurWordsWithPinyin(addTemplate.MatchName);
                        addTemplate.SimilarPinyins = this.pinyinGenerator.CreateWidhtPolyphone(matchText, this.pinyinFormat);
                        this.lastTemplates.Add(addTemplate);
                        // The deduct twin keeps the same ItemID and ModuleID, but has IsAdd false
                        // and the deduct suffix.
                        ScoreTemplateModel deductTemplate = new ScoreTemplateModel();
                        deductTemplate.ItemID = itemInfo.ID;
                        deductTemplate.IsAdd = false;
                        deductTemplate.ModuleID = itemInfo.MoudleID;
                        deductTemplate.MatchName = string.Format("{0}减分", itemInfo.Name);
                        matchText = this.pinyinSimilarity.ChangeOurWordsWithPinyin(deductTemplate.MatchName);
                        deductTemplate.SimilarPinyins = this.pinyinGenerator.CreateWidhtPolyphone(matchText, this.pinyinFormat);
                        this.lastTemplates.Add(deductTemplate);
                    }
                }
                return this.lastTemplates;
            }
        }

        /// <summary>
        /// Returns the totals rows for one class, as written by the last Sync or
        /// StudentScoreChanged. Unlike the other readers here, it does not take the locker.
        /// </summary>
        public List<StudentScoreTotalInfo> GetAllStudentScores(int classID)
        {
            SqlExpression<StudentScoreTotalInfo> expression = OrmLiteConfig.DialectProvider.SqlExpression<StudentScoreTotalInfo>();
            expression.Where(x => (x.ClassID == classID));
            return this.studentScoreTotalDao.Select(expression, null);
        }

        /// <summary>
        /// Returns, for each requested student, one entry per mapped module, each listing that
        /// module's items with the student's detail row. Missing detail rows are created with Score
        /// 0 inside the same transaction. For example, take students 7 and 9 and one module with
        /// items 1 and 2, where only the row for 7/item 1 exists. Student 7 gets that row plus a
        /// new zero row for item 2, and student 9 gets two new zero rows.
        /// </summary>
        public Dictionary<int, List<StudentScoreMoudleData>> GetMoudles(int classID, List<int> studentIds)
        {
            lock (this.locker)
            {
                Dictionary<int, List<StudentScoreMoudleData>> modulesByStudent = new Dictionary<int, List<StudentScoreMoudleData>>();
                System.Data.IDbConnection connection = this.studentScoreDetailDao.OpenConnect();
                System.Data.IDbTransaction transaction = connection.BeginTransaction();
                SqlExpression<StudentScoreMoudleInfo> expression = OrmLiteConfig.DialectProvider.SqlExpression<StudentScoreMoudleInfo>();
                // Selects the class's modules the same way GetTemplates does.
                expression.LeftJoin<StudentScoreMoudleMapInfo>((x, y) => x.ID == y.MoudleID).Where<StudentScoreMoudleMapInfo>(x => (x.ClassID == classID));
                var moudles = this.studentScoreMoudleDao.Select(expression, connection);
                SqlExpression<StudentScoreItemInfo> itemExpression = OrmLiteConfig.DialectProvider.SqlExpression<StudentScoreItemInfo>();
                for (int j = 0; j < moudles.Count; j++)
                {
                    StudentScoreMoudleInfo moudleInfo = moudles[j];
                    if (j == 0)
                    {
                        itemExpression.Where<StudentScoreItemInfo>(x => (x.MoudleID == moudleInfo.ID));
                    }
                    else
                    {
                        itemExpression.Or<StudentScoreItemInfo>(x => (x.MoudleID == moudleInfo.ID));
                    }
                }
                List<StudentScoreItemInfo> items = this.studentScoreItemDao.Select(itemExpression, connection);
                SqlExpression<StudentScoreDetailInfo> detailExpression = OrmLiteConfig.DialectProvider.SqlExpression<StudentScoreDetailInfo>();
                // Adds one WHERE/OR term per student ID, so only these students' detail rows are
                // read.
                for (int i = 0; i < studentIds.Count; i++)
                {
                    if (i == 0)
                    {
                        detailExpression.Where<StudentScoreDetailInfo>(x => (x.StudentID == studentIds[i]));
                    }
                    else
                    {
                        detailExpression.Or<StudentScoreDetailInfo>(x => (x.StudentID == studentIds[i]));
                    }
                }
                List<StudentScoreDetailInfo> details = this.studentScoreDetailDao.Select(detailExpression, connection);
                foreach (int studentID in studentIds)
                {
                    List<StudentScoreMoudleData> studentModules = new List<StudentScoreMoudleData>();
                    // The nesting of module, then item with a matching MoudleID, fixes the order
                    // of the result: modules in query order, and items in query order within each
                    // module.
                    for (int k = 0; k < moudles.Count; k++)
                    {
                        StudentScoreMoudleInfo moudleInfo = moudles[k];
                        StudentScoreMoudleData moduleData = new StudentScoreMoudleData();
                        moduleData.Moudle = moudleInfo;
                        moduleData.Details = new List<StudentScoreDetailData>();
                        for (int m = 0; m < items.Count; m++)
                        {
                            StudentScoreItemInfo studentScoreItemInfo = items[m];
                            if (studentScoreItemInfo.MoudleID == moudleInfo.ID)
                            {
                                StudentScoreDetailData data = new StudentScoreDetailData();
                                data.Item = studentScoreItemInfo;
                                // Each student/item pair is visited once, so a matched row is
                                // removed from details. Later searches then scan fewer rows.
                                data.Detail = Enumerable.FirstOrDefault<StudentScoreDetailInfo>(details, x => (x.StudentID == studentID) && (x.ItemID == studentScoreItemInfo.ID));
                                moduleData.Details.Add(data);
                                if (data.Detail != null)
                                {
                                    details.Remove(data.Detail);
                                }
                                else
                                {
                                    // A zero row is added for the missing pair. The ID returned by
                                    // Add is stored on it, so a later StudentScoreDetailChanged
                                    // call updates this new row.
                                    StudentScoreDetailInfo zeroDetail = new StudentScoreDetailInfo();
                                    zeroDetail.ItemID = data.Item.ID;
                                    zeroDetail.MoudleID = data.Item.MoudleID;
                                    zeroDetail.StudentID = studentID;
                                    zeroDetail.Score = 0;
                                    zeroDetail.ID = (int)studentScoreDetailDao.Add(zeroDetail, connection);
                                    data.Detail = zeroDetail;
                                }
                            }
                        }
                        studentModules.Add(moduleData);
                    }
                    // Each student ID becomes a dictionary key, so a duplicate in studentIds makes
                    // Add throw ArgumentException before the commit.
                    modulesByStudent.Add(studentID, studentModules);
                }
                // The commit makes the zero rows inserted above permanent.
                transaction.Commit();
                connection.Close();
                connection.Dispose();
                return modulesByStudent;
            }
        }

        /// <summary>
        /// Saves the detail row as passed in and logs changedScore separately. The caller therefore
        /// sets the new Score on the row and passes only the difference. For a move from 3 to 5,
        /// the row holds 5 and the log holds 2. The log's CategoryID is the detail's MoudleID. The
        /// event fires only after both writes.
        /// </summary>
        public void StudentScoreDetailChanged(StudentScoreDetailInfo studentScoreDetailInfo, int changedScore, int schoolID, int teacherID, int classID)
        {
            // The log time comes from TimeHelper.DateTimeToUtcS applied to the current local time.
            long logTime = TimeHelper.DateTimeToUtcS(DateTime.Now);
            this.studentScoreDetailDao.Update(studentScoreDetailInfo, null);
            StudentScoreLogInfo info = new StudentScoreLogInfo();
            info.Score = changedScore;
            info.StudentID = studentScoreDetailInfo.StudentID;
            info.Time = logTime;
            info.SchoolID = schoolID;
            info.TeacherID = teacherID;
            info.ItemID = studentScoreDetailInfo.ItemID;
            info.CategoryID = studentScoreDetailInfo.MoudleID;
            info.ClassID = classID;
            this.studentScoreLogDao.Add(info, null);
            if (this.OnScoreChangedEvent != null)
            {
                this.OnScoreChangedEvent(studentScoreDetailInfo.StudentID, changedScore);
            }
        }

        /// <summary>
        /// Sums Score per student over the log-detail rows loaded by Sync whose CreateTime falls on
        /// dt's calendar day, both ends included. Edits logged by StudentScoreDetailChanged go to a
        /// different table, so they are not counted here. For example, rows of +2 and -1 for
        /// student 5 and +3 for student 8 give {5: 1, 8: 3}. Students with no rows are absent from
        /// the result.
        /// </summary>
        public Dictionary<int, int> GetScoreChanged(DateTime dt)
        {
            long begin = TimeHelper.DateTimeToUtcS(dt.Date);
            // The end is the day's last millisecond, so the inclusive range does not reach into
            // the next day.
            long end = TimeHelper.DateTimeToUtcS(dt.Date.AddDays(1.0).AddMilliseconds(-1.0));
            SqlExpression<StudentScoreLogDetailInfo> expression = OrmLiteConfig.DialectProvider.SqlExpression<StudentScoreLogDetailInfo>();
            expression.Where<StudentScoreLogDetailInfo>(x => (x.CreateTime >= begin)).And<StudentScoreLogDetailInfo>(x => (x.CreateTime <= end));
            List<StudentScoreLogDetailInfo> logDetails = this.studentScoreLogDetailDao.Select(expression, null);
            Dictionary<int, int> scoreByStudent = new Dictionary<int, int>();
            foreach (StudentScoreLogDetailInfo logDetail in logDetails)
            {
                // The first row for a student adds the key, and each later row adds its Score to
                // it.
                if (scoreByStudent.ContainsKey(logDetail.StudentID))
                {
                    scoreByStudent[logDetail.StudentID] += logDetail.Score;
                }
                else
                {
                    scoreByStudent.Add(logDetail.StudentID, logDetail.Score);
                }
            }
            return scoreByStudent;
        }

        /// <summary>
        /// Overwrites the totals row as given, or adds it when the student has none yet. Unlike a
        /// detail edit, it adds no log row and raises no event.
        /// </summary>
        public void StudentScoreChanged(StudentScoreTotalInfo studentScoreInfo)
        {
            if (this.studentScoreTotalDao.Update(studentScoreInfo, null) == 0)
            {
                this.studentScoreTotalDao.Add(studentScoreInfo, null);
            }
        }

        /// <summary>
        /// Replaces local score data with a server snapshot in one transaction under the locker.
        /// Modules and items are inserted or updated by ID, and the class's module mappings are
        /// reconciled. The totals, details and log-detail tables are then recreated and filled only
        /// from this snapshot.
        /// </summary>
        public void Sync(MienSyncModel mienSyncModel, int classID, List<MienLogDetailModel> logs)
        {
            lock (this.locker)
            {
                // Emptying the cache first makes the next GetTemplates call rebuild the templates
                // from the synced items.
                this.lastTemplates = null;
                System.Data.IDbConnection connection = this.studentScoreItemDao.OpenConnect();
                System.Data.IDbTransaction transaction = connection.BeginTransaction();
                Dictionary<int, StudentScoreMoudleInfo> syncedModules = new Dictionary<int, StudentScoreMoudleInfo>();
                foreach (MienCategoryModel categoryModel in mienSyncModel.categoryList)
                {
                    // Each category has its own try, so one whose id fails int.Parse is skipped
                    // without stopping the sync. syncedModules collects the module IDs that were
                    // saved.
                    try
                    {
                        StudentScoreMoudleInfo moudleInfo = new StudentScoreMoudleInfo();
                        moudleInfo.ID = int.Parse(categoryModel.id);
                        moudleInfo.Name = categoryModel.name;
                        // Inserts the row when no row has this ID, otherwise overwrites it.
                        if (this.studentScoreMoudleDao.SingleById(moudleInfo.ID, connection) == null)
                        {
                            this.studentScoreMoudleDao.Add(moudleInfo, connection);
                        }
                        else
                        {
                            this.studentScoreMoudleDao.Update(moudleInfo, connection);
                        }
                        syncedModules.Add(moudleInfo.ID, moudleInfo);
                    }
                    catch
                    {
                    }
                }
                Dictionary<int, StudentScoreItemInfo> syncedItems = new Dictionary<int, StudentScoreItemInfo>();
                foreach (MienModel mienModel in mienSyncModel.mienList)
                {
                    // If categoryId, id, sort or score fails int.Parse, only this item is skipped.
                    try
                    {
                        StudentScoreItemInfo itemInfo = new StudentScoreItemInfo();
                        itemInfo.MoudleID = int.Parse(mienModel.categoryId);
                        itemInfo.ID = int.Parse(mienModel.id);
                        itemInfo.Name = mienModel.name;
                        itemInfo.Pic = mienModel.pic;
                        itemInfo.Sort = int.Parse(mienModel.sort);
                        itemInfo.Score = int.Parse(mienModel.score);
                        if (this.studentScoreItemDao.SingleById(itemInfo.ID, connection) == null)
                        {
                            this.studentScoreItemDao.Add(itemInfo, connection);
                        }
                        else
                        {
                            this.studentScoreItemDao.Update(itemInfo, connection);
                        }
                        // syncedItems lets the detail loop below find each item's module from its
                        // ID.
                        syncedItems.Add(itemInfo.ID, itemInfo);
                    }
                    catch
                    {
                    }
                }
                SqlExpression<StudentScoreMoudleMapInfo> expression = OrmLiteConfig.DialectProvider.SqlExpression<StudentScoreMoudleMapInfo>();
                expression.Where<StudentScoreMoudleMapInfo>(x => (x.ClassID == classID));
                var classMaps = this.studentScoreMoudleMapDao.Select(expression, connection);
                // Existing mappings whose module is in the snapshot are kept and crossed off,
                // mappings for other modules are deleted, and the modules left over get new
                // mappings. For example, existing modules {1, 2} and synced modules {2, 3} delete
                // the map for 1, keep 2 and add 3.
                foreach (StudentScoreMoudleMapInfo mapInfo in classMaps)
                {
                    if (syncedModules.ContainsKey(mapInfo.MoudleID))
                    {
                        syncedModules.Remove(mapInfo.MoudleID);
                    }
                    else
                    {
                        this.studentScoreMoudleMapDao.DeleteById(mapInfo.ID, connection);
                    }
                }
                foreach (var keyValuePair in syncedModules)
                {
                    StudentScoreMoudleMapInfo newMap = new StudentScoreMoudleMapInfo();
                    newMap.MoudleID = keyValuePair.Key;
                    newMap.ClassID = classID;
                    this.studentScoreMoudleMapDao.Add(newMap, connection);
                }
                // Both tables are recreated and then filled only from studentList, so nothing from
                // earlier totals or details is carried over.
                this.studentScoreTotalDao.RecreateTable(connection);
                this.studentScoreDetailDao.RecreateTable(connection);
                foreach (MienStudentModel studentModel in mienSyncModel.studentList)
                {
                    try
                    {
                        // All fields are parsed before the totals Add. A bad classId, totalScore
                        // or userId therefore skips this student and all of their scores.
                        StudentScoreTotalInfo totalInfo = new StudentScoreTotalInfo();
                        totalInfo.ClassID = int.Parse(studentModel.classId);
                        totalInfo.Portrait = studentModel.portrait;
                        totalInfo.RealName = studentModel.realName;
                        totalInfo.TotalScore = int.Parse(studentModel.totalScore);
                        totalInfo.UserID = int.Parse(studentModel.userId);
                        this.studentScoreTotalDao.Add(totalInfo, connection);
                        foreach (MienScoreModel scoreModel in studentModel.mienScore)
                        {
                            try
                            {
                                StudentScoreDetailInfo detailInfo = new StudentScoreDetailInfo();
                                detailInfo.ItemID = int.Parse(scoreModel.mienId);
                                detailInfo.Score = int.Parse(scoreModel.score);
                                detailInfo.StudentID = totalInfo.UserID;
                                // An item ID missing from syncedItems (not sent, or dropped
                                // because it failed to parse) throws KeyNotFoundException. The
                                // catch below then skips only that score.
                                detailInfo.MoudleID = syncedItems[detailInfo.ItemID].MoudleID;
                                this.studentScoreDetailDao.Add(detailInfo, connection);
                            }
                            catch
                            {
                            }
                        }
                    }
                    catch
                    {
                    }
                }
                // The server change log is rebuilt from logs. GetScoreChanged reads this table.
                this.studentScoreLogDetailDao.RecreateTable(connection);
                foreach (MienLogDetailModel logDetailModel in logs)
                {
                    try
                    {
                        StudentScoreLogDetailInfo logDetailInfo = new StudentScoreLogDetailInfo();
                        logDetailInfo.CreateTime = long.Parse(logDetailModel.createTime);
                        logDetailInfo.StudentID = int.Parse(logDetailModel.studentId);
                        logDetailInfo.ItemName = logDetailModel.mienName;
                        logDetailInfo.ModuleName = logDetailModel.categoryName;
                        logDetailInfo.Pic = logDetailModel.pic;
                        logDetailInfo.Score = int.Parse(logDetailModel.score);
                        logDetailInfo.TeacherID = int.Parse(logDetailModel.teacherId);
                        logDetailInfo.TeacherName = logDetailModel.teacherName;
                        // Entries with a zero score are not stored, so they never show up in the
                        // daily sums.
                        if (logDetailInfo.Score != 0)
                        {
                            this.studentScoreLogDetailDao.Add(logDetailInfo, connection);
                        }
                    }
                    catch
                    {
                    }
                }
                // Every insert, update, delete and recreate above takes effect together at this
                // commit.
                transaction.Commit();
                connection.Close();
                connection.Dispose();
            }
        }
    }
}
