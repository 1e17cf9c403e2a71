/*
 * Lists one page of a class's published homework, keeps one item selected, and fills in that
 * item's pictures, voice notes and completion lists. Search fetches a page of 25 through the
 * homework adaptor and loads the class roster only once. SearchEnd wraps each entry, queues all
 * subject images and selects the first item. Selecting an item, from the list box or the up and
 * down buttons, runs DisplayHomework, which queues that homework's files and fetches its submit
 * data once per item. Two downloaders report back through handlers that run on the dispatcher and
 * match each finished save path against pending sets filled when the downloads were queued.
 * Unloading stops the adaptors, the downloaders and the voice player, and loading again re-queues
 * the downloads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Shapes;
using WpfUtility.Controls;
using System.Windows.Media.Animation;
using System.ComponentModel.Composition;
using UIUtility;
using Velrifen.TeacherSimple.Infrastructure.Option;
using Velrifen.Adaptor.Common.Adaptors;
using Velrifen.TeacherSimple.Homework.Models;
using Velrifen.TeacherSimple.UICommon;
using Velrifen.TeacherSimple.UICommon.Controls;
using Velrifen.TeacherSimple.UICommon.Models;
using Velrifen.TeacherSimple.Homework.MyUtility;
using System.Windows.Threading;
using Velrifen.Adaptor.Common.Models;
using System.IO;
using HttpCommon.FileDownload;
using Microsoft.Practices.ServiceLocation;

namespace Velrifen.TeacherSimple.Homework.Views
{
    /// <summary>
    /// ClassHomeworkView.xaml 的交互逻辑
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Export(typeof(ClassHomeworkView))]
    public partial class ClassHomeworkView : UserControl
    {
        private HomeWorkAdaptor homeWorkAdaptor;
        private StudentAdaptor studentAdaptor;
        private bool dataHasLoaded = false;
        /// <summary>
        /// The selected homework's files and the subject images use separate downloaders, so
        /// restarting one on a new selection leaves the other's queue running.
        /// </summary>
        private FileDownloader publishFileDownloader = new FileDownloader(5, true);
        private FileDownloader subjectFileDownloader = new FileDownloader(5, true);
        /// <summary>
        /// Save paths of thumbnails still awaited; an entry leaves when its download succeeds or
        /// fails.
        /// </summary>
        HashSet<string> images = new HashSet<string>();
        /// <summary>
        /// Voice notes still awaited, keyed by save path.
        /// </summary>
        Dictionary<string, MyHomeWorkVoiceInfo> voices = new Dictionary<string, MyHomeWorkVoiceInfo>();
        /// <summary>
        /// Maps a subject image save path to every homework on the page that uses it; homeworks
        /// with the same subject image URL share one entry.
        /// </summary>
        Dictionary<string, List<MyClassHomeWorkPublishData>> sujectImages = new Dictionary<string, List<MyClassHomeWorkPublishData>>();
        /// <summary>
        /// Class roster, loaded on the first search and kept for later pages, for the submit lists
        /// and for the detail view.
        /// </summary>
        List<MyStudentInfo> myStudents;
        public ClassHomeworkView()
        {
            InitializeComponent();
            NetOption netOption = OptionMgr.Instance.GetSettings<NetOption>();
            homeWorkAdaptor = new HomeWorkAdaptor(netOption.AdaptHttpUrl);
            studentAdaptor = new StudentAdaptor(netOption.AdaptHttpUrl);
            Loaded += ClassHomeworkView_Loaded;
            Unloaded += ClassHomeworkView_Unloaded;

            // The handlers are attached once, here. Release only stops the downloaders and the
            // download methods start them again, so these subscriptions last for the life of the
            // control.
            subjectFileDownloader.DownloadEvent += SubjectFileDownloader_DownloadEvent;
            publishFileDownloader.DownloadEvent += PublishFileDownloader_DownloadEvent;

            HomeworkListBox.SelectionChanged += HomeworkListBox_SelectionChanged;
        }

        /// <summary>
        /// Handles only the final IsDownCompleted and IsDownError statuses and ignores progress reports. The work
        /// is posted to the application dispatcher because it changes view-model state that the UI
        /// binds to. A failed file clears its pending entry just as a finished one does.
        /// </summary>
        void PublishFileDownloader_DownloadEvent(string savePath, string url, DownLoadStatuses status, long downloadCount, long totalCount)
        {
            if (status == DownLoadStatuses.IsDownCompleted || status == DownLoadStatuses.IsDownError)
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (images.Contains(savePath))
                    {//重新设置翻转集
                        // Assigns NetOption to itself so its setter runs again once a thumbnail is
                        // on disk or has failed. The path is removed afterwards, so a repeated
                        // event for it changes nothing.
                        ViewModel.NetOption = ViewModel.NetOption;
                        images.Remove(savePath);
                    }
                    else if (voices.ContainsKey(savePath))
                    {
                        // Voice notes only leave the pending map; their FileFullName was set when
                        // they were queued.
                        voices.Remove(savePath);
                    }
                })); 
            }
        }

        /// <summary>
        /// Handles only the final statuses, on the dispatcher, the same way as the publish handler.
        /// </summary>
        void SubjectFileDownloader_DownloadEvent(string savePath, string url, DownLoadStatuses status, long downloadCount, long totalCount)
        {
            if (status == DownLoadStatuses.IsDownCompleted || status == DownLoadStatuses.IsDownError)
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (sujectImages.ContainsKey(savePath))
                    {
                        foreach (MyClassHomeWorkPublishData m in sujectImages[savePath])
                        {
                            // Every homework that shares this file gets the path again, even
                            // though SubjectDownload set it before queueing. The entry is then
                            // removed, so a later event for the same path does nothing.
                            m.SubjectImageSavePath = savePath;
                        }
                        sujectImages.Remove(savePath);
                    }
                })); 
            }
        }


        /// <summary>
        /// Release stops both downloaders on unload; ClassHomeworkView_Loaded queues the downloads
        /// again if the control is shown again.
        /// </summary>
        void ClassHomeworkView_Unloaded(object sender, RoutedEventArgs e)
        {
            Release();
        }

        /// <summary>
        /// 释放
        /// </summary>
        public void Release()
        {
            // Stops both adaptors, both downloaders and the shared voice player. The pending sets
            // are not cleared here; the next download round clears them.
            studentAdaptor.Stop();
            subjectFileDownloader.Stop();
            homeWorkAdaptor.Stop();
            publishFileDownloader.Stop();
            HomeworkVoicePlayer.Instance.Stop();
        }

        /// <summary>
        /// The first load searches the current page. Later loads keep the current list and skip the
        /// search, only re-queuing the selected homework's files and the subject images that
        /// Release stopped.
        /// </summary>
        void ClassHomeworkView_Loaded(object sender, RoutedEventArgs e)
        {
            if (!dataHasLoaded)
            {

                Search(ViewModel.CurrentPage);
            }
            else
            {
                if (ViewModel.CurrentHomeWork != null)
                {
                    PublishDownload(ViewModel.CurrentHomeWork.HomeWorkPublish);
                }
                SubjectDownload(ViewModel.Homeworks);
            }
        }
        /// <summary>
        /// MEF supplies this value. The property is only the DataContext cast to the view model, so
        /// setting DataContext anywhere else changes what it returns.
        /// </summary>
        [Import]
        public ClassHomeworkViewModel ViewModel
        {
            get { return (ClassHomeworkViewModel)this.DataContext; }
            set { this.DataContext = value; }
        }

        /// <summary>
        /// A cleared selection passes null. That only stops the homework adaptor and leaves
        /// CurrentHomeWork as it was.
        /// </summary>
        private void HomeworkListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            MyClassHomeWorkPublishData mh = HomeworkListBox.SelectedItem as MyClassHomeWorkPublishData;
            if (mh != null)
            {
                DisplayHomework(mh);
            }
            else
            {
                DisplayHomework(null);
            }
        }

        /// <summary>
        /// The class ID and the page travel as a tuple into SearchBegin; mainGrid is passed to
        /// BackgroundThread.Run along with both handlers.
        /// </summary>
        private void Search(int page)
        {
            BackgroundThread.Run(new Tuple<int, int>(ViewModel.ClassID, page), mainGrid,
                new ProcessEventHandler(SearchBegin),
                new CompleteEventHandler(SearchEnd));
        }

        /// <summary>
        /// The roster is loaded only while myStudents is null, so paging fetches students just once
        /// per control. The adaptor is asked for 25 entries per page, the same number
        /// RightButton_Click uses to decide whether a next page can exist.
        /// </summary>
        private object SearchBegin(object obj)
        {
            Tuple<int,int> tuple=obj as Tuple<int ,int >;
            int classID = tuple.Item1;
            int page = tuple.Item2;
            if (myStudents == null)
            {
                myStudents = GetStudents(classID);
            }
            return Nelibur.ObjectMapper.TinyMapper.Map<List<Models.MyHomeWorkPublishInfo>>(homeWorkAdaptor.GetPublishListByPage(classID, page, 25));
        }

        /// <summary>
        /// A null result leaves the current list and dataHasLoaded untouched. Otherwise the list is
        /// replaced, all subject images are queued and the first item is selected, which runs
        /// DisplayHomework through SelectionChanged. An empty page clears CurrentHomeWork instead.
        /// </summary>
        private void SearchEnd(object obj)
        {
            List<Models.MyHomeWorkPublishInfo> myHP = obj as List<Models.MyHomeWorkPublishInfo>;
            if (myHP != null)
            {
                dataHasLoaded = true;
                ViewModel.Homeworks.Clear();
                foreach (Models.MyHomeWorkPublishInfo p in myHP)
                {
                    Models.MyClassHomeWorkPublishData mcp = new MyClassHomeWorkPublishData();
                    mcp.HomeWorkPublish = p;
                    ViewModel.Homeworks.Add(mcp);
                }
                SubjectDownload(ViewModel.Homeworks);
                if (ViewModel.Homeworks.Count > 0)
                {
                    HomeworkListBox.SelectedItem = ViewModel.Homeworks[0];
                }
                else
                {
                    ViewModel.CurrentHomeWork = null;
                }
            }
        }
        /// <summary>
        /// 需展示的作业-下载
        /// </summary>
        /// <param name="mh"></param>
        private void PublishDownload(MyHomeWorkPublishInfo mh)
        {
            // Stopping and clearing first means events for files of the previously shown homework
            // find no pending entry unless the same paths are queued again below.
            publishFileDownloader.Stop();
            images.Clear();
            voices.Clear();
            publishFileDownloader.Start();
            if (mh.ImagePath != null && mh.ImagePath.Length > 0)
            {
                foreach (string p in mh.ImagePath)
                {
                    string fileName = null;
                    // A path that does not start with "http" in any letter case is taken as
                    // relative to the adaptor URL: "img/a.jpg" becomes AdaptHttpUrl +
                    // "/img/a.jpg". Absolute URLs, https ones included, are used as they are.
                    if (!string.IsNullOrEmpty(p) && !p.ToLower().StartsWith("http"))
                    {
                        fileName = string.Format("{0}/{1}", ViewModel.NetOption.AdaptHttpUrl, p);
                    }
                    else
                    {
                        fileName = p;
                    }

                    string s = Utility.EncryptSupport.MD5Encrypt.Encrypt(fileName);
                    string ext = System.IO.Path.GetExtension(p);
                    // The file name is the MD5 of the full URL plus the original extension, in one
                    // folder per HomeworkID, so the same URL always lands at the same path.
                    // ShowImage builds the path the same way to find the files.
                    string savePath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "HomeWork", "HomeWorkPublish", mh.HomeworkID.ToString(), s + ext);
                    // Full-size images are queued but not tracked, so their completion triggers
                    // nothing here; ShowImage checks the disk instead.
                    publishFileDownloader.Download(savePath, fileName, 1);
                }
            }

            if (mh.ImageThumbPath != null && mh.ImageThumbPath.Length > 0)
            {
                foreach (string p in mh.ImageThumbPath)
                {
                    string fileName = null;
                    if (!string.IsNullOrEmpty(p) && !p.ToLower().StartsWith("http"))
                    {
                        fileName = string.Format("{0}/{1}", ViewModel.NetOption.AdaptHttpUrl, p);
                    }
                    else
                    {
                        fileName = p;
                    }
                    string s = Utility.EncryptSupport.MD5Encrypt.Encrypt(fileName);
                    string ext = System.IO.Path.GetExtension(p);
                    string savePath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "HomeWork", "HomeWorkPublish", mh.HomeworkID.ToString(), s + ext);
                    // The set holds each thumbnail path once even if the list repeats it, but
                    // every occurrence is still queued.
                    if (!images.Contains(savePath))
                    {
                        images.Add(savePath);
                    }

                    publishFileDownloader.Download(savePath, fileName, 1);
                }
            }

            if (mh.VoiceData != null && mh.VoiceData.Length > 0)
            {
                foreach (MyHomeWorkVoiceInfo p in mh.VoiceData)
                {
                    string fileName = null;
                    if (!string.IsNullOrEmpty(p.VoicePath) && !p.VoicePath.ToLower().StartsWith("http"))
                    {
                        fileName = string.Format("{0}/{1}", ViewModel.NetOption.AdaptHttpUrl, p.VoicePath);
                    }
                    else
                    {
                        fileName = p.VoicePath;
                    }
                    string s = Utility.EncryptSupport.MD5Encrypt.Encrypt(fileName);
                    string ext = System.IO.Path.GetExtension(p.VoicePath);
                    string savePath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "HomeWork", "HomeWorkPublish", mh.HomeworkID.ToString(), s + ext);
                    // FileFullName names the local file as soon as the note is queued, before the
                    // download finishes.
                    p.FileFullName = savePath;
                    if (!voices.ContainsKey(savePath))
                    {
                        voices.Add(savePath, p);
                    }
                    publishFileDownloader.Download(savePath, fileName, 1);
                }
            }
            
        }

        /// <summary>
        /// Subject image URLs are used exactly as given, hashed, and saved in one shared
        /// HomeWorkSubject folder rather than per homework. Homeworks without a subject image are
        /// skipped and keep their SubjectImageSavePath.
        /// </summary>
        public void SubjectDownload(IList<MyClassHomeWorkPublishData> homeworks)
        {
            subjectFileDownloader.Stop();
            sujectImages.Clear();
            subjectFileDownloader.Start();
            foreach (MyClassHomeWorkPublishData data in homeworks)
            {
                string s = null;
                if (!string.IsNullOrEmpty(data.HomeWorkPublish.SubjectImageUrl))
                {
                    s = data.HomeWorkPublish.SubjectImageUrl;
                }
                if (!string.IsNullOrEmpty(s))
                {
                    string md5 = Utility.EncryptSupport.MD5Encrypt.Encrypt(s);
                    string ext = System.IO.Path.GetExtension(s);
                    string savePath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "HomeWork", "HomeWorkPublish", "HomeWorkSubject", md5 + ext);
                    // The path is set before the file exists; the download handler sets it again
                    // when the file arrives.
                    data.SubjectImageSavePath = savePath;
                    List<MyClassHomeWorkPublishData> ls = null;
                    if (sujectImages.ContainsKey(savePath))
                    {
                        ls = sujectImages[savePath];
                    }
                    else
                    {
                        ls = new List<MyClassHomeWorkPublishData>();
                        sujectImages.Add(savePath, ls);
                    }
                    // Homeworks with the same URL share one list and one path, and Download is
                    // still called once for each of them.
                    ls.Add(data);
                    subjectFileDownloader.Download(savePath, s, 1);
                }
            }
        }

        /// <summary>
        /// Switching items unchecks the old one and checks the new one. Files are queued on every
        /// call, even when the same item is selected again, but submit data is fetched only while
        /// SubmitData is null.
        /// </summary>
        private void DisplayHomework(MyClassHomeWorkPublishData data)
       {
           if (data != null)
           {
               if (ViewModel.CurrentHomeWork != data)
               {
                   if (ViewModel.CurrentHomeWork != null)
                   {
                       ViewModel.CurrentHomeWork.IsChecked = false;
                       ViewModel.CurrentHomeWork = null;
                   }
                   data.IsChecked = true;
                   ViewModel.CurrentHomeWork = data;
               }

               PublishDownload(data.HomeWorkPublish);
               
               if (data.SubmitData == null)
               {
                   homeWorkAdaptor.Stop();
                   // Stop is called on the shared homework adaptor before each new submit request;
                   // Run also receives SubmitGrid and passes the result to GetSubmitEnd.
                   BackgroundThread.Run(data, SubmitGrid, GetSubmitBegin, GetSubmitEnd, GetSubmitException);
               }
           }
           else
           {
               homeWorkAdaptor.Stop();
           }
       }

        /// <summary>
        /// Returns the homework together with its submit list, so GetSubmitEnd writes into the item
        /// that was asked about even if the selection has changed since.
        /// </summary>
        private object GetSubmitBegin(object obj)
        {
            MyClassHomeWorkPublishData data = obj as MyClassHomeWorkPublishData;
            List<Adaptor.Common.Models.HomeWorkSubmitModel> hws = homeWorkAdaptor.GetHomeWorkSubmit(data.HomeWorkPublish.HomeworkID);
            return new Tuple<Models.MyClassHomeWorkPublishData, List<HomeWorkSubmitModel>>(data, hws);
        }

        /// <summary>
        /// SubmitData is created even when the list is null, so an item whose fetch returned
        /// nothing is not fetched again. Each userId is parsed and looked up in the roster, and IDs
        /// that do not parse or are not in the class are dropped: "12" adds student 12 if present,
        /// and "abc" is skipped.
        /// </summary>
        private void GetSubmitEnd(object obj)
        {
            Tuple<Models.MyClassHomeWorkPublishData, List<HomeWorkSubmitModel>> tuple = obj as Tuple<Models.MyClassHomeWorkPublishData, List<HomeWorkSubmitModel>>;
            Models.MyClassHomeWorkPublishData data = tuple.Item1;
            List<HomeWorkSubmitModel> hws = tuple.Item2;
            data.SubmitData = new MyClassHomeWorkSubmitData();
            if (hws != null)
            {
                Dictionary<int, Models.MyStudentInfo> dict = new Dictionary<int, MyStudentInfo>();
                foreach (Models.MyStudentInfo studentInfo in myStudents)
                {
                    // The first student with a given ID is kept and later duplicates are ignored.
                    if (!dict.ContainsKey(studentInfo.ID))
                    {
                        dict.Add(studentInfo.ID, studentInfo);
                    }
                }
                foreach (HomeWorkSubmitModel hwItem in hws)
                {
                    if (hwItem.complete != null)
                    {
                        foreach (HomeWorkSubmitStatusModel model in hwItem.complete)
                        {
                            int userID = 0;
                            if (int.TryParse(model.userId, out userID) && dict.ContainsKey(userID))
                            {
                                data.SubmitData.Completed.Add(dict[userID]);
                            }
                        }
                    }
                    if (hwItem.notComplete != null)
                    {
                        foreach (HomeWorkSubmitStatusModel model in hwItem.notComplete)
                        {
                            int userID = 0;
                            if (int.TryParse(model.userId, out userID) && dict.ContainsKey(userID))
                            {
                                data.SubmitData.NoCompleted.Add(dict[userID]);
                            }
                        }
                    }
                }
            }
        }
        private void GetSubmitException(Exception ex)
        { 
        }
        #region 搜索相关

        /// <summary>
        /// Refresh always returns to page 1 and keeps the roster already loaded.
        /// </summary>
        private void RefreshButton_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.CurrentPage = 1;
            Search(ViewModel.CurrentPage);
        }
        #endregion

        /// <summary>
        /// Moves the selection one item up. With nothing selected it picks the first item, and on
        /// the first item it does nothing; it never moves to another page.
        /// </summary>
        private void TopButton_Click(object sender, RoutedEventArgs e)
        {
            MyClassHomeWorkPublishData nextHomeworkPublishData = null;
            if (ViewModel.CurrentHomeWork == null)
            {
                if (ViewModel.Homeworks.Count > 0)
                {
                    nextHomeworkPublishData = ViewModel.Homeworks[0];
                }
            }
            else
            {
                int index = ViewModel.Homeworks.IndexOf(ViewModel.CurrentHomeWork);
                if (index > 0)
                {
                    nextHomeworkPublishData = ViewModel.Homeworks[index - 1];
                }
            }
            if (nextHomeworkPublishData != null)
            {
                HomeworkListBox.ScrollIntoView(nextHomeworkPublishData);
                HomeworkListBox.SelectedItem = nextHomeworkPublishData;
            }
        }

        /// <summary>
        /// Moves the selection one item down: from index 3 of 25 it selects index 4, and at index
        /// 24 it stays. If CurrentHomeWork is no longer in the list, IndexOf returns -1 and the
        /// first item is selected.
        /// </summary>
        private void BottomButton_Click(object sender, RoutedEventArgs e)
        {
            MyClassHomeWorkPublishData nextHomeworkPublishData = null;
            if (ViewModel.CurrentHomeWork == null)
            {
                if (ViewModel.Homeworks.Count > 0)
                {
                    nextHomeworkPublishData = ViewModel.Homeworks[0];
                }
            }
            else
            {
                int index = ViewModel.Homeworks.IndexOf(ViewModel.CurrentHomeWork);
                if (index < ViewModel.Homeworks.Count - 1)
                {
                    nextHomeworkPublishData = ViewModel.Homeworks[index + 1];
                }
            }
            if (nextHomeworkPublishData != null)
            {
                HomeworkListBox.ScrollIntoView(nextHomeworkPublishData);
                HomeworkListBox.SelectedItem = nextHomeworkPublishData;
            }
        }

        /// <summary>
        /// The detail view is added to mainGrid across both rows with the highest z-index, so it
        /// covers the list and the buttons. It receives the homework ID, the class data and the
        /// cached roster.
        /// </summary>
        private void ViewDetailButton_Click(object sender, RoutedEventArgs e)
        {
            if (ViewModel.CurrentHomeWork != null)
            {
                HomeworkDetailView hd = ServiceLocator.Current.GetInstance<HomeworkDetailView>();
                mainGrid.Children.Add(hd);
                Panel.SetZIndex(hd, int.MaxValue);
                Grid.SetRowSpan(hd, 2);
                hd.Init(ViewModel.CurrentHomeWork.HomeWorkPublish.HomeworkID,null ,ViewModel.ClassData,myStudents);
            }
        }

        /// <summary>
        /// Joins the roster with seat positions by student ID. A position whose studentId does not
        /// parse is skipped, and each coordinate that does not parse leaves that X or Y as mapped;
        /// students without a position keep both.
        /// </summary>
        private List<Models.MyStudentInfo> GetStudents(int classID)
        {
            List<StudentModel> students = studentAdaptor.GetStudentsByClassID(classID);
            List<StudentPositionModel> positions = studentAdaptor.GetStudentPostions(classID);
            List<Models.MyStudentInfo> myStudents = Nelibur.ObjectMapper.TinyMapper.Map<List<Models.MyStudentInfo>>(students);
            Dictionary<int, Models.MyStudentInfo> dictStudent = new Dictionary<int, MyStudentInfo>();
            foreach (Models.MyStudentInfo studentInfo in myStudents)
            {
                dictStudent.Add(studentInfo.ID, studentInfo);
            }
            if (positions != null && positions.Count > 0)
            {
                foreach (StudentPositionModel position in positions)
                {
                    int studentID = 0;
                    if (int.TryParse(position.studentId, out studentID))
                    {
                        if (dictStudent.ContainsKey(studentID))
                        {
                            Models.MyStudentInfo student = dictStudent[int.Parse(position.studentId)];
                            int x, y;
                            if (int.TryParse(position.posX, out x))
                                student.X = x;
                            if (int.TryParse(position.posY, out y))
                                student.Y = y;
                        }
                    }
                }
            }
            return myStudents;
        }

        /// <summary>
        /// The border's DataContext is the clicked thumbnail's path string from ImageThumbPath.
        /// Only a press with ClickCount 1 counts, so a double click opens the viewer once.
        /// </summary>
        private void ImageBorder_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            FrameworkElement fe = sender as FrameworkElement;
            if (ViewModel.CurrentHomeWork!=null && e.ClickCount == 1)
            {
                ShowImage(ViewModel.CurrentHomeWork.HomeWorkPublish, fe.DataContext as string);
            }
        }

        /// <summary>
        /// Finds the clicked thumbnail's position and opens the viewer on all full-size images at
        /// that position. With thumbnails [a, b, c] and b clicked, i is 1 and InitData receives 2.
        /// With no match, i ends at the last thumbnail's index; with no thumbnail list, i stays -1
        /// and is raised to 0.
        /// </summary>
        private void ShowImage(MyHomeWorkPublishInfo homeWorkPublishInfo,string imageUrl)
        {
            if (homeWorkPublishInfo != null)
            {
                List<ImageDescription> ids = new List<ImageDescription>();
                if (homeWorkPublishInfo.ImagePath != null)
                {
                   
                    int i = -1;
                    if (homeWorkPublishInfo.ImageThumbPath != null)
                    {
                        foreach (string image in homeWorkPublishInfo.ImageThumbPath)
                        {
                            i = i + 1;
                            if (image == imageUrl)
                            {//重新计算下标 判断有没有缩略图 
                                break;
                            }
                        }
                    }
                    if (i < 0)
                    {
                        i = 0;
                    }

                    foreach (string image in homeWorkPublishInfo.ImagePath)
                    {
                        ImageDescription id = new ImageDescription();
                        string fileName = null;
                        if (!string.IsNullOrEmpty(image) && !image.ToLower().StartsWith("http"))
                        {
                            fileName = string.Format("{0}/{1}", ViewModel.NetOption.AdaptHttpUrl, image);
                        }
                        else
                        {
                            fileName = image;
                        }
                        string md5 = Utility.EncryptSupport.MD5Encrypt.Encrypt(fileName);
                        string ext = System.IO.Path.GetExtension(image);
                        string savePath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "HomeWork", "HomeWorkPublish", homeWorkPublishInfo.HomeworkID.ToString(), md5 + ext);
                        id.Name = savePath;
                        // If any full-size image is not on disk yet, the user is notified and
                        // nothing opens, so a partial set is never shown.
                        if (File.Exists(savePath))
                        {
                            ids.Add(id);
                        }
                        else
                        {
                            Notification.Notify("文件未下载完成");
                            return;
                        }
                    }


                    PictureView pictureView = new UICommon.Controls.PictureView();
                    pictureView.InitData(ids, i + 1);
                    PictureViewHelper.ShowPicture(pictureView, Window.GetWindow(this), String.Empty);
                }
            }
        }

        /// <summary>
        /// The page number never drops below 1.
        /// </summary>
        private void LeftButton_Click(object sender, RoutedEventArgs e)
        {
            if (ViewModel.CurrentPage > 1)
            {
                ViewModel.CurrentPage--;
                Search(ViewModel.CurrentPage);
            }
        }

        /// <summary>
        /// A page with fewer than 25 items is treated as the last one. A full page always allows
        /// the next request, which can come back empty and clear the selection.
        /// </summary>
        private void RightButton_Click(object sender, RoutedEventArgs e)
        {
            if (ViewModel.Homeworks.Count >= 25)
            {
                ViewModel.CurrentPage++;
                Search(ViewModel.CurrentPage);
            }
        }
    }
}
