/*
 * Loads a student's score log from the server ten entries per page, fills the view model's list
 * with it and queues each entry's voice recordings for download. Search and the list's feedback
 * handler each build a tuple of the student ID, the first teacher in studentFileModule.Teachers
 * and a RefreshModel. They hand it to UIUtility.BackgroundThread.Run together with SearchBegin,
 * SearchEnd and SearchException. SearchBegin fetches and converts the rows, and SearchEnd applies
 * totals and rows to the view model and restarts downloads. The isSearching flag and currentPage
 * are shared by all of these, so only one request runs at a time.
 */
using Velrifen.Adaptor.Common.Adaptors;
using Velrifen.Adaptor.Common.Models;
using Velrifen.TeacherSimple.Infrastructure.Option;
using Velrifen.TeacherSimple.StudentFile.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Windows;
using WpfUtility.Controls;

namespace Velrifen.TeacherSimple.StudentFile.Views
{
    /// <summary>
    /// StudentScoreLogView.xaml 的交互逻辑
    /// </summary>
    [Export(typeof(StudentScoreLogView))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class StudentScoreLogView
    {
        #region 字段

        /// <summary>
        /// Built from the network option's AdaptHttpUrl in the constructor and stopped when the
        /// view is unloaded.
        /// </summary>
        private StudentMienLogAdaptor studentMienLogAdaptor;
        /// <summary>
        /// Last page that returned rows; only SearchEnd moves it forward, and the next bottom
        /// scroll asks for currentPage + 1.
        /// </summary>
        private int currentPage = 1;
        [Import]
        private StudentFileModule studentFileModule;

        #endregion

        public StudentScoreLogView()
        {
            InitializeComponent();
            Unloaded += StudentScoreLogView_Unloaded;
            var netSetting = Velrifen.TeacherSimple.Infrastructure.Option.OptionMgr.Instance.GetSettings<Velrifen.TeacherSimple.Infrastructure.Option.NetOption>();
            studentMienLogAdaptor = new StudentMienLogAdaptor(netSetting.AdaptHttpUrl);
            Loaded += StudentScoreLogView_Loaded;
        }

        private void StudentScoreLogView_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded starts the first search, which reads ViewModel.Student, so the student must
            // be set before the view joins the visual tree.
            Search();
        }

        private void StudentScoreLogView_Unloaded(object sender, RoutedEventArgs e)
        {
            // Stops the adaptor and the module's shared audio player and downloader, so no
            // playback or download keeps running after the view leaves the tree.
            studentMienLogAdaptor.Stop();
            studentFileModule.AudioPlayer.Stop();
            studentFileModule.FileDownloader.Stop();
        }

        [Import]
        public StudentScoreLogViewModel ViewModel
        {
            get { return (StudentScoreLogViewModel)DataContext; }
            set { DataContext = value; }
        }

        #region 查询
        /// <summary>
        /// Set before a request starts and cleared in SearchEnd or SearchException; while it is
        /// set, Search and the paging handler ignore calls, so a scroll during loading is dropped
        /// rather than queued.
        /// </summary>
        private bool isSearching = false;
        public void Search()
        {
            if (!isSearching)
            {
                isSearching = true;
                // A fresh search always restarts at page 1 with Append false, so SearchEnd
                // replaces the list instead of adding to it.
                currentPage = 1;
                RefreshModel refreshModel = new RefreshModel();
                refreshModel.Page = currentPage;
                refreshModel.Append = false;
                refreshModel.ClassID = ViewModel.Student.ClassID;
                var SelTeacher = studentFileModule.Teachers[0];
                Tuple<int, TeacherInfo, RefreshModel> obj = new Tuple<int, TeacherInfo, RefreshModel>(ViewModel.Student.ID, SelTeacher, refreshModel);
                UIUtility.BackgroundThread.Run(obj, this.mainGrid, SearchBegin, SearchEnd, SearchException);
            }
        }
        private object SearchBegin(object values)
        {
            Tuple<int, TeacherInfo, RefreshModel> obj = values as Tuple<int, TeacherInfo, RefreshModel>;
            int studentID = obj.Item1;
            TeacherInfo SelTeacher = obj.Item2;
            RefreshModel refreshModel = obj.Item3;
            // Asks for page refreshModel.Page with page size 10, for the first teacher's user and
            // school, the class and the student.
            MienLogResultModel modelResult = studentMienLogAdaptor.GetLog(refreshModel.Page, 10, SelTeacher.UserID, SelTeacher.SchoolID, refreshModel.ClassID, studentID);
            List<StudentScoreLogModel> detailResult = new List<StudentScoreLogModel>();
            if (modelResult != null&& modelResult.detail != null)
            {
                foreach (var item in modelResult.detail)
                {
                    StudentScoreLogModel model = new StudentScoreLogModel();
                    model.CategoryName = item.categoryName;
                    model.Content = item.content;
                    // Server fields arrive as strings; all numeric fields but the score are parsed
                    // with no fallback, while a null or empty score becomes 0.
                    model.CreateTime = long.Parse(item.createTime);
                    model.DataType = int.Parse(item.dataType);
                    model.ID = int.Parse(item.id);
                    model.MienName = item.mienName;
                    model.Pic=item.pic;
                    model.Score = string.IsNullOrEmpty(item.score)?0: int.Parse(item.score);
                    model.TeacherID = int.Parse(item.teacherId);
                    model.TeacherName = item.teacherName;
                    if(item.voice != null && item.voice.Length>0)
                    {
                        List<StudentScoreLogVoiceModel> voiceList = new List<StudentScoreLogVoiceModel>();
                        foreach(var voice in item.voice)
                        {
                            StudentScoreLogVoiceModel voiceModel = new StudentScoreLogVoiceModel();
                            voiceModel.Url = voice.voicePath;
                            string apendName = null;
                            string extension = null;
                            if (!string.IsNullOrEmpty(voice.voicePath))
                            {
                                // The hash is taken only for a non-empty path; the local name is
                                // the MD5 of the URL plus the URL's own extension, so one URL
                                // always maps to one file under BaseDirectory\Data\Mien and later
                                // loads point at the same file.
                                apendName = Utility.EncryptSupport.MD5Encrypt.Encrypt(voice.voicePath);
                                extension = Path.GetExtension(voice.voicePath);
                            }
                            voiceModel.FileFullName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "Mien", apendName + extension);
                            voiceModel.Time = voice.time;
                            voiceList.Add(voiceModel);
                            model.Voice = voiceList.ToArray();
                        }
                    }
                    detailResult.Add(model);
                }
            }
            // SearchEnd casts its input to exactly this tuple type, and the RefreshModel travels
            // along so the end step knows which page and mode were requested.
            return new Tuple<MienLogResultModel, RefreshModel, List<StudentScoreLogModel>>(modelResult, refreshModel, detailResult);
        }

        private void SearchEnd(object values)
        {
            isSearching = false;
            Tuple<MienLogResultModel, RefreshModel, List<StudentScoreLogModel>> obj = values as Tuple<MienLogResultModel, RefreshModel, List<StudentScoreLogModel>>;
            var modelResult = obj.Item1;
            var refreshModel = obj.Item2;
            var detailResult = obj.Item3;
            // Totals are taken from the server on every page, not summed locally; SubScore is
            // forced non-positive, so both "5" and "-5" show as -5.
            if (modelResult != null)
            {
                ViewModel.TotalScore = int.Parse(modelResult.totalScore.totalScore);
                ViewModel.SubScore = -Math.Abs(int.Parse(modelResult.totalScore.subScore));
                ViewModel.AddScore = int.Parse(modelResult.totalScore.addScore);
            }
            // Page 1 always clears, and a non-append request clears again once rows arrive; a
            // request that returns no rows leaves currentPage unchanged. Example: currentPage is 2
            // and page 3 comes back empty, so currentPage stays 2 and the next bottom scroll asks
            // for page 3 again.
            if (refreshModel.Page == 1)
            {
                ViewModel.ScoreDetails.Clear();
            }
            if (detailResult != null)
            {
                if (detailResult.Count > 0)
                {
                    currentPage = refreshModel.Page;
                    if(!refreshModel.Append)
                    {
                        ViewModel.ScoreDetails.Clear();
                    }
                    foreach (var item in detailResult)
                    {
                        ViewModel.ScoreDetails.Add(item);
                    }
                }
                // The downloader is restarted and every voice in the whole list is queued,
                // including those of earlier pages, not only the new rows; entries without a URL
                // are skipped.
                studentFileModule.FileDownloader.Stop();
                studentFileModule.FileDownloader.Start();
                foreach (var item in ViewModel.ScoreDetails)
                {
                    if(item.Voice!=null&& item.Voice.Length>0)
                    {
                        foreach(var voice in item.Voice)
                        {
                            if(!string.IsNullOrEmpty(voice.Url))
                                studentFileModule.FileDownloader.Download(voice.FileFullName, voice.Url, 1);
                        }
                    }
                }
            }
        }

        private void SearchException(Exception ex)
        {
            // Clears the flag so later searches can run, then passes the exception on.
            isSearching = false;
            throw ex;
        }
        #endregion

        /// <summary>
        /// isTop true reloads from page 1; otherwise the page after currentPage is loaded and
        /// appended, under the same isSearching guard as Search.
        /// </summary>
        private void scoreDetailListBox_FeedbackEvent(bool isTop)
        {
            if (isTop)
            {
                Search();
            }
            else
            {
                if (!isSearching)
                {
                    isSearching = true;
                    RefreshModel refreshModel = new RefreshModel();
                    refreshModel.Page = currentPage + 1;
                    refreshModel.Append = true;
                    refreshModel.ClassID = ViewModel.Student.ClassID;
                    var SelTeacher = studentFileModule.Teachers[0];
                    Tuple<int, TeacherInfo, RefreshModel> obj = new Tuple<int, TeacherInfo, RefreshModel>(ViewModel.Student.ID, SelTeacher, refreshModel);
                    UIUtility.BackgroundThread.Run(obj, this.mainGrid, SearchBegin, SearchEnd, SearchException);
                }
            }
        }
    }
}
