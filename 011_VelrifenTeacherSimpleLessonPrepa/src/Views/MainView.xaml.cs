/*
 * Shows a class's subjects and, for the chosen subject, the lesson preparations shared with the
 * class, ten at a time: scrolling to the bottom appends the next page and scrolling to the top
 * reloads the first. Clicking a file saves it under Data/LessonPreparation (named by a hash of its
 * URL) and opens it with the program the system has for its type; a file already saved is opened
 * at once. Unloading stops the adaptor and the downloader.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using HttpCommon.FileDownload;
using Nelibur.ObjectMapper;
using UIUtility;
using Utility.EncryptSupport;
using Velrifen.Adaptor.Common.Adaptors;
using Velrifen.TeacherSimple.Infrastructure.Option;
using Velrifen.TeacherSimple.LessonPreparation.Models;

namespace Velrifen.TeacherSimple.LessonPreparation.Views
{
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Export(typeof(MainView))]
    public partial class MainView : UserControl
    {
        private const int PageSize = 10;

        private NetOption netOption;
        private LessonAdaptor lessonAdaptor;
        private FileDownloader fileDownloader = new FileDownloader(1, true);

        /// <summary>
        /// Files being saved, keyed by local path; each is opened when its download ends.
        /// </summary>
        private Dictionary<string, PreparationLessonFileData> downloads = new Dictionary<string, PreparationLessonFileData>();

        private int currentPage = 1;

        public MainView()
        {
            InitializeComponent();
            netOption = OptionMgr.Instance.GetSettings<NetOption>();
            lessonAdaptor = new LessonAdaptor(netOption.AdaptHttpUrl);
            fileDownloader.DownloadEvent += FileDownloader_DownloadEvent;
            this.Loaded += MainView_Loaded;
            this.Unloaded += MainView_Unloaded;
        }

        [Import]
        public MainViewModel ViewModel
        {
            get { return (MainViewModel)DataContext; }
            set { DataContext = value; }
        }

        private void MainView_Loaded(object sender, RoutedEventArgs e)
        {
            fileDownloader.Start();
            if (ViewModel.Subjects.Count == 0)
            {
                BackgroundThread.Run(ViewModel.ClassID, mainGrid, LoadBegin, LoadEnd);
            }
        }

        private void MainView_Unloaded(object sender, RoutedEventArgs e)
        {
            Release();
        }

        public void Release()
        {
            lessonAdaptor.Stop();
            fileDownloader.Stop();
            foreach (var file in downloads.Values)
            {
                file.DownLoadStatus = DownLoadStatuses.IsDownCancel;
            }
            downloads.Clear();
        }

        private object LoadBegin(object obj)
        {
            return lessonAdaptor.GetClassLessonSubject(Convert.ToInt32(obj)).Select(x => TinyMapper.Map<MySubjectInfo>(x)).ToList();
        }

        private void LoadEnd(object obj)
        {
            var subjects = obj as List<MySubjectInfo>;
            ViewModel.Subjects.Clear();
            if (subjects != null)
            {
                foreach (var subject in subjects)
                {
                    ViewModel.Subjects.Add(subject);
                }
            }
            if (ViewModel.Subjects.Count > 0)
            {
                // Selecting runs SubjectListBox_SelectionChanged, which loads the first page.
                SubjectListBox.SelectedItem = ViewModel.Subjects[0];
            }
        }

        private void SubjectListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var subject = SubjectListBox.SelectedItem as MySubjectInfo;
            if (subject != null)
            {
                ViewModel.CurrentSubject = subject;
                ViewModel.Lessons.Clear();
                Search(1, false);
            }
        }

        private void LessonListBox_FeedbackEvent(bool isTop)
        {
            if (ViewModel.CurrentSubject != null)
            {
                if (isTop)
                {
                    Search(1, false);
                }
                else
                {
                    Search(currentPage + 1, true);
                }
            }
        }

        private void Search(int page, bool append)
        {
            var refreshModel = new RefreshModel()
            {
                ClassID = ViewModel.ClassID,
                SubjectID = ViewModel.CurrentSubject.ID,
                Page = page,
                Append = append
            };
            BackgroundThread.Run(refreshModel, mainGrid, SearchBegin, SearchEnd);
        }

        private object SearchBegin(object obj)
        {
            var refreshModel = obj as RefreshModel;
            var lessons = lessonAdaptor.GetPreparations(0, refreshModel.SubjectID, refreshModel.ClassID, refreshModel.Page, PageSize);
            var list = new List<PreparationLessonData>();
            if (lessons != null)
            {
                foreach (var lesson in lessons.Select(x => TinyMapper.Map<PreparationLessonInfo>(x)))
                {
                    list.Add(new PreparationLessonData()
                    {
                        ID = lesson.ID,
                        Title = lesson.Title,
                        SubjectID = lesson.SubjectID,
                        UserID = lesson.UserID,
                        RealName = lesson.RealName,
                        Portrait = lesson.Portrait,
                        Files = lesson.Files == null ? new List<PreparationLessonFileData>()
                            : lesson.Files.Select(f => new PreparationLessonFileData() { LessonFile = f }).ToList()
                    });
                }
            }
            return new Tuple<RefreshModel, List<PreparationLessonData>>(refreshModel, list);
        }

        private void SearchEnd(object obj)
        {
            var result = obj as Tuple<RefreshModel, List<PreparationLessonData>>;
            var refreshModel = result.Item1;
            // A reply for a subject no longer chosen is dropped.
            if (ViewModel.CurrentSubject == null || ViewModel.CurrentSubject.ID != refreshModel.SubjectID)
            {
                return;
            }
            if (!refreshModel.Append)
            {
                ViewModel.Lessons.Clear();
                currentPage = 1;
            }
            if (result.Item2.Count > 0)
            {
                currentPage = refreshModel.Page;
                foreach (var lesson in result.Item2)
                {
                    ViewModel.Lessons.Add(lesson);
                }
            }
        }

        private void FileButton_Click(object sender, RoutedEventArgs e)
        {
            var file = (sender as FrameworkElement).DataContext as PreparationLessonFileData;
            if (file == null || string.IsNullOrEmpty(file.LessonFile.SavePath))
            {
                return;
            }
            string path = file.LessonFile.SavePath;
            // Relative paths are on the school server, like the homework files.
            string url = path.ToLower().StartsWith("http") ? path : string.Format("{0}/{1}", netOption.AdaptHttpUrl, path);
            string localPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "LessonPreparation",
                MD5Encrypt.Encrypt(url) + Path.GetExtension(path));
            if (File.Exists(localPath))
            {
                file.DownLoadStatus = DownLoadStatuses.IsExist;
                Open(localPath);
            }
            else if (!downloads.ContainsKey(localPath))
            {
                downloads.Add(localPath, file);
                file.DownLoadStatus = DownLoadStatuses.IsDownWaiting;
                fileDownloader.Download(localPath, url, 1);
            }
        }

        private void FileDownloader_DownloadEvent(string savePath, string url, DownLoadStatuses status, long downloadCount, long totalCount)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                PreparationLessonFileData file;
                if (!downloads.TryGetValue(savePath, out file))
                {
                    return;
                }
                file.DownLoadStatus = status;
                if (status == DownLoadStatuses.IsDownCompleted || status == DownLoadStatuses.IsExist)
                {
                    downloads.Remove(savePath);
                    Open(savePath);
                }
                else if (status == DownLoadStatuses.IsDownError || status == DownLoadStatuses.IsDownCancel)
                {
                    downloads.Remove(savePath);
                    Notification.Notify("文件下载失败", "", HorizontalAlignment.Center, VerticalAlignment.Center, NotifyIcon.Error, true, 2000);
                }
            }));
        }

        private void Open(string localPath)
        {
            try
            {
                Process.Start(localPath);
            }
            catch (Exception)
            {
                Notification.Notify("无法打开文件", "", HorizontalAlignment.Center, VerticalAlignment.Center, NotifyIcon.Error, true, 2000);
            }
        }
    }
}
