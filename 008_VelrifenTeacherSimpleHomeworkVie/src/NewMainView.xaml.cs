/*
 * Drives the class homework card list. It pages published homework from the homework service, 25
 * at a time, and caches every image, thumbnail, voice clip and subject image under the
 * application's Data/HomeWork folder. The first search and the list's pull or scroll feedback both
 * pass a RefreshModel to BackgroundThread.Run. SearchBegin fetches the page and its result goes to
 * SearchEnd, which replaces or appends cards and restarts both downloaders over the whole list.
 * Download completions come back through the downloader events, which find the saved path in the
 * images, voices and sujectImages maps and refresh the matching bindings. Unloading stops every
 * adaptor, downloader and the shared voice player, and loading again queues the downloads anew.
 */
using Velrifen.Adaptor.Common;
using Velrifen.Adaptor.Common.Adaptors;
using Velrifen.Adaptor.Common.Models;
using Velrifen.TeacherSimple.Homework.Models;
using Velrifen.TeacherSimple.Homework.MyUtility;
using Velrifen.TeacherSimple.Homework.Properties;
using Velrifen.TeacherSimple.Infrastructure.API;
using Velrifen.TeacherSimple.Infrastructure.Communication;
using Velrifen.TeacherSimple.Infrastructure.Option;
using Velrifen.TeacherSimple.UICommon;
using Velrifen.TeacherSimple.UICommon.Controls;
using Velrifen.TeacherSimple.UICommon.Models;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.ServiceLocation;
using Nelibur.ObjectMapper;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Shapes;
using Path = System.IO.Path;

using HttpCommon.FileDownload;
using UIUtility;
using Utility.Serialize;
using Utility.EncryptSupport;
using System.Windows.Controls.Primitives;

namespace Velrifen.TeacherSimple.Homework.Views
{
    /// <summary>
    /// NewMainView.xaml 的交互逻辑
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Export(typeof(NewMainView))]
    public partial class NewMainView : UserControl
    {
        //通信
        private HomeWorkAdaptor homeWorkAdaptor; //作业适配器     
        private StudentAdaptor studentAdaptor;//学生适配器
      

        //下载
        private FileDownloader publishFileDownloader = new FileDownloader(1, true);
        /// <summary>
        /// Publish files and subject images use separate downloaders, so restarting one set of
        /// files does not cancel the other; each is stopped, cleared and restarted as a whole.
        /// </summary>
        private FileDownloader subjectFileDownloader = new FileDownloader(1, true);

        /// <summary>
        /// Local paths of thumbnails still awaited; a completed path found here triggers a binding
        /// refresh and is then removed. Full-size images are not tracked.
        /// </summary>
        private HashSet<string> images = new HashSet<string>();
        /// <summary>
        /// Voice files still awaited, keyed by local path.
        /// </summary>
        private Dictionary<string, MyHomeWorkVoiceInfo> voices = new Dictionary<string, MyHomeWorkVoiceInfo>();      
        /// <summary>
        /// Maps a subject image's local path to every homework that uses it, because several
        /// homeworks can share one subject URL and so one file.
        /// </summary>
        private Dictionary<string, List<MyHomeWorkPublishInfo>> sujectImages = new Dictionary<string, List<MyHomeWorkPublishInfo>>();

        /// <summary>
        /// Set once a non-empty page arrives; after that, Loaded only queues the downloads again
        /// instead of searching.
        /// </summary>
        private bool dataHasLoaded; //是否已经有数据了
        /// <summary>
        /// Fetched on the first search and reused after that, both for the sample card's TotalNum
        /// and for the detail view.
        /// </summary>
        private List<MyStudentInfo> myStudents; //学生     

        //当前页码
        private int currentPage = 1;
        /// <summary>
        /// 构造函数
        /// </summary>
        public NewMainView()
        {
            InitializeComponent();
            NetOption netOption = OptionMgr.Instance.GetSettings<NetOption>();
            this.homeWorkAdaptor = new HomeWorkAdaptor(netOption.AdaptHttpUrl);            
            this.studentAdaptor = new StudentAdaptor(netOption.AdaptHttpUrl);
            // Loaded and Unloaded can fire many times as the view is shown and hidden; Unloaded
            // stops everything through Release, and Loaded starts the work again.
            this.Loaded += new RoutedEventHandler(ClassHomeworkView_Loaded);
            this.Unloaded += new RoutedEventHandler(ClassHomeworkView_Unloaded);
            subjectFileDownloader.DownloadEvent += new DownloadEventHandler(SubjectFileDownloader_DownloadEvent);
            publishFileDownloader.DownloadEvent += new DownloadEventHandler(PublishFileDownloader_DownloadEvent);
          
        }

        /// <summary>
        /// 控件加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ClassHomeworkView_Loaded(object sender, RoutedEventArgs e)
        {
            // The first display loads page 1. Later displays only restart the downloads that
            // Release stopped, keeping the current cards and currentPage.
            if (!this.dataHasLoaded)
            {
                this.Search();
            }
            else
            {
                this.PublishDownload(this.ViewModel.Homeworks);
                this.SubjectDownload(this.ViewModel.Homeworks);
            }
        }
        /// <summary>
        /// 搜索信息
        /// </summary>
        private void Search()
        {
            // Resets paging, so the next scroll-down asks for page 2.
            currentPage = 1;
            //参数
            var refreshModel = new RefreshModel()
            {
                ClassID = this.ViewModel.ClassData.ID,
                Page = currentPage,
                Append = false
            };
            // The object SearchBegin returns is what SearchEnd receives, so both must agree on the
            // Tuple<RefreshModel, List<MyHomeWorkPublishInfo>> shape.
            BackgroundThread.Run(refreshModel, this.mainGrid, this.SearchBegin, this.SearchEnd);
        }
        /// <summary>
        /// 开始
        /// </summary>
        /// <param name="obj"></param>
        private object SearchBegin(object obj)
        {
            var refreshModel = obj as RefreshModel;
            //发布
            if (myStudents == null)
            {
                // Students are loaded before the first page because SearchEnd's sample card reads
                // myStudents.Count.
                myStudents = this.GetStudents(refreshModel.ClassID);
            }
            // The page size is fixed at 25.
            var homeworkPublishList = this.homeWorkAdaptor.GetPublishListByPage(refreshModel.ClassID, refreshModel.Page, 25);
            var list = TinyMapper.Map<List<MyHomeWorkPublishInfo>>(homeworkPublishList);
            return new Tuple<RefreshModel, List<MyHomeWorkPublishInfo>>(refreshModel, list);
        }
        /// <summary>
        /// 搜索结束
        /// </summary>
        /// <param name="obj"></param>
        private void SearchEnd(object obj)
        {
            var objs = obj as Tuple<RefreshModel, List<MyHomeWorkPublishInfo>>;
            var list = objs.Item2;
            var refeshModel = objs.Item1;
            // Page 1 always clears, so a refresh that returns an empty list still removes the old
            // cards before the sample card is added.
            if (refeshModel.Page == 1)
            {
                this.ViewModel.Homeworks.Clear();
            }

            //加载
            if (list != null)
            {               
                if (list.Count > 0)
                {
                    // currentPage moves only when the requested page had rows, so after an empty
                    // next page the next scroll asks for that same page again.
                    this.currentPage = refeshModel.Page;
                    if (!refeshModel.Append)
                    {
                        this.ViewModel.Homeworks.Clear();
                    }                  
                    this.dataHasLoaded = true;                   
                    foreach (var item in list)
                    {
                        var homeWorkPublishData = new MyClassHomeWorkPublishData();
                        homeWorkPublishData.HomeWorkPublish = item;
                        this.ViewModel.Homeworks.Add(homeWorkPublishData);
                    }
                    // Downloads restart over the whole list, not only the new page, because
                    // PublishDownload and SubjectDownload first stop their downloader and clear
                    // the pending maps.
                    this.PublishDownload(this.ViewModel.Homeworks);
                    this.SubjectDownload(this.ViewModel.Homeworks);
                }
                else if (refeshModel.Page == 1) // 第一个的无数据进行提示  
                {
                    // Only an empty first page gets the sample card. Its HomeworkID of 0 makes
                    // ViewHomeWorkButton_Click ignore it, and both of its timestamps are the
                    // current time.
                    var time = TimeHelper.DateTimeToUtcS(DateTime.Now);
                    //加入虚拟数据进行提示
                    var homeWorkPublishData = new MyClassHomeWorkPublishData();
                    homeWorkPublishData.HomeWorkPublish = new MyHomeWorkPublishInfo();
                    var homeWorkPublish = homeWorkPublishData.HomeWorkPublish ;
                    homeWorkPublish.CompleteNum = 0;
                    homeWorkPublish.Content = "本班教师通过乐教助手APP下发作业后，以卡片形式展示到本页面。同学们可以随时查看作业内容详情，教师可以查看学生们的提交完成情况。";
                    homeWorkPublish.CreateTime = time;
                    homeWorkPublish.EndTimestamp = time;
                    homeWorkPublish.HomeworkID = 0;
                    homeWorkPublish.PublisherName = "星光课堂";
                    homeWorkPublish.TotalNum = myStudents.Count;
                    this.ViewModel.Homeworks.Add(homeWorkPublishData);
                   
                }
                // HasData is recomputed only when a list came back; the sample card counts as a
                // card, so an empty first page still sets it true.
                if (this.ViewModel.Homeworks.Count > 0)
                {
                    this.ViewModel.HasData = true;
                }
                else
                {
                    this.ViewModel.HasData = false;
                }                
            }           
        }

        /// <summary>
        /// 作业文件下载
        /// </summary>
        /// <param name="list"></param>
        private void PublishDownload(IList<MyClassHomeWorkPublishData> list)
        {
            //停止下载
            publishFileDownloader.Stop();
            //新建下载项
            this.images.Clear();
            // images and voices hold only what this pass queues; a completion for a file from an
            // earlier pass no longer matches and changes nothing.
            this.voices.Clear();
            //开始下载
            publishFileDownloader.Start();
            foreach (var homework in list)
            {
                MyHomeWorkPublishInfo item = homework.HomeWorkPublish;
                //图片                   
                if (item.ImagePath != null && item.ImagePath.Length > 0)
                {
                    // Full-size images are queued but not added to images, so finishing them
                    // changes nothing on screen; ShowImage checks for these files directly.
                    foreach (var urlTmp in item.ImagePath)
                    {
                        if (!string.IsNullOrEmpty(urlTmp))
                        {
                            string fullImageUrl = null;
                            // Relative paths are joined to AdaptHttpUrl, and anything starting
                            // with http, in any letter case, is used as is. Example: "a/b.jpg"
                            // becomes AdaptHttpUrl + "/a/b.jpg" and is saved as the MD5 of that
                            // full URL plus ".jpg" under the homework's ID folder.
                            if (!string.IsNullOrEmpty(urlTmp) && !urlTmp.ToLower().StartsWith("http"))
                            {
                                fullImageUrl = string.Format("{0}/{1}", this.ViewModel.NetOption.AdaptHttpUrl, urlTmp);
                            }
                            else
                            {
                                fullImageUrl = urlTmp;
                            }
                            var filepath = MD5Encrypt.Encrypt(fullImageUrl);
                            var ext = Path.GetExtension(urlTmp);
                            // This path scheme must stay the same as in ShowImage, which rebuilds
                            // it to find the downloaded file.
                            var imagePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "HomeWork", "HomeWorkPublish", item.HomeworkID.ToString(), filepath + ext);
                            publishFileDownloader.Download(imagePath, fullImageUrl, 1);
                        }
                    }
                }
                //缩图                   
                if (item.ImageThumbPath != null && item.ImageThumbPath.Length > 0)
                {
                    foreach (var urlTmp in item.ImageThumbPath)
                    {
                        if (!string.IsNullOrEmpty(urlTmp))
                        {
                            string fullImageUrl = null;
                            if (!string.IsNullOrEmpty(urlTmp) && !urlTmp.ToLower().StartsWith("http"))
                            {
                                fullImageUrl = string.Format("{0}/{1}", this.ViewModel.NetOption.AdaptHttpUrl, urlTmp);
                            }
                            else
                            {
                                fullImageUrl = urlTmp;
                            }
                            var filepath = MD5Encrypt.Encrypt(fullImageUrl);
                            var ext = Path.GetExtension(urlTmp);
                            var imagePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data",
                                "HomeWork", "HomeWorkPublish", item.HomeworkID.ToString(), filepath + ext);
                            // A thumbnail listed twice is queued twice but tracked once.
                            if (!images.Contains(imagePath))
                            {
                                images.Add(imagePath);
                            }
                            publishFileDownloader.Download(imagePath, fullImageUrl, 1);
                        }
                    }
                }
                //音频                   
                if (item.VoiceData != null && item.VoiceData.Length > 0)
                {
                    foreach (var voice in item.VoiceData)
                    {
                        if (!string.IsNullOrEmpty(voice.VoicePath))
                        {
                            string fullVoiceUrl = null;
                            if (!string.IsNullOrEmpty(voice.VoicePath) && !voice.VoicePath.ToLower().StartsWith("http"))
                            {
                                fullVoiceUrl = string.Format("{0}/{1}", this.ViewModel.NetOption.AdaptHttpUrl, voice.VoicePath);
                            }
                            else
                            {
                                fullVoiceUrl = voice.VoicePath;
                            }
                            var filepath = MD5Encrypt.Encrypt(fullVoiceUrl);
                            var ext = Path.GetExtension(voice.VoicePath);
                            var voiceFullPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data",
                                "HomeWork", "HomeWorkPublish", item.HomeworkID.ToString(), filepath + ext);
                            // Storing the local path on the voice object is what lets PlayVoice
                            // find the file.
                            voice.FileFullName = voiceFullPath;
                            // Dictionary.Add would throw on a repeated path, so the guard keeps
                            // the first voice object for a duplicate.
                            if (!voices.ContainsKey(voiceFullPath))
                            {
                                voices.Add(voiceFullPath, voice);
                            }
                            publishFileDownloader.Download(voiceFullPath, fullVoiceUrl, 1);
                        }
                    }
                }
            }
            
        }

        /// <summary>
        /// 作业主题图片下载
        /// </summary>
        /// <param name="homeworks"></param>
        public void SubjectDownload(IList<MyClassHomeWorkPublishData> homeworks)
        {
            subjectFileDownloader.Stop();
            sujectImages.Clear();
            subjectFileDownloader.Start();
            foreach (var homework in homeworks)
            {
                MyHomeWorkPublishInfo item = homework.HomeWorkPublish;
                if (!string.IsNullOrEmpty(item.SubjectImageUrl))
                {
                    // Subject images go to one shared HomeWorkSubject folder rather than a folder
                    // per homework, and their URL is used without the AdaptHttpUrl prefix.
                    var imageUrl = item.SubjectImageUrl;
                    var filepath = MD5Encrypt.Encrypt(imageUrl);
                    var ext = Path.GetExtension(imageUrl);
                    var imagePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data",
                        "HomeWork", "HomeWorkPublish", "HomeWorkSubject", filepath + ext);
                    List<MyHomeWorkPublishInfo> itemList = null;
                    // Homeworks sharing a URL map to one path; each homework is added to that
                    // path's list, and the file is queued once per homework.
                    if (sujectImages.ContainsKey(imagePath))
                    {
                        itemList = sujectImages[imagePath];
                    }
                    else
                    {
                        itemList = new List<MyHomeWorkPublishInfo>();
                        sujectImages.Add(imagePath, itemList);
                    }
                    itemList.Add(item);
                    subjectFileDownloader.Download(imagePath, imageUrl, 1);
                }
            }
        }

        /// <summary>
        /// 下载事件
        /// </summary>
        /// <param name="savePath"></param>
        /// <param name="url"></param>
        /// <param name="status"></param>
        /// <param name="downloadCount"></param>
        /// <param name="totalCount"></param>
        private void PublishFileDownloader_DownloadEvent(string savePath, string url, DownLoadStatuses status, long downloadCount, long totalCount)
        {
            if (status == DownLoadStatuses.IsDownCompleted || status == DownLoadStatuses.IsExist)
            {
                // IsDownCompleted and IsExist both mean the file is on disk. The map lookups and
                // view-model writes are queued onto the UI dispatcher, the same thread where the
                // maps are filled.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (this.images.Contains(savePath))
                    {
                        // Reassigns NetOption to its own value so its setter runs again; any
                        // change notification it raises lets bindings that depend on NetOption
                        // re-read and pick up the thumbnail now on disk.
                        this.ViewModel.NetOption = this.ViewModel.NetOption;
                        this.images.Remove(savePath);
                    }
                    else if (this.voices.ContainsKey(savePath))
                    {
                        // A finished voice file only leaves the pending map; PlayVoice checks
                        // File.Exists when the clip is clicked.
                        this.voices.Remove(savePath);
                    }
                }));
            }
        }

        /// <summary>
        /// 下载事件
        /// </summary>
        /// <param name="savePath"></param>
        /// <param name="url"></param>
        /// <param name="status"></param>
        /// <param name="downloadCount"></param>
        /// <param name="totalCount"></param>
        private void SubjectFileDownloader_DownloadEvent(string savePath, string url, DownLoadStatuses status, long downloadCount, long totalCount)
        {
            if (status == DownLoadStatuses.IsDownCompleted || status == DownLoadStatuses.IsExist)
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (this.sujectImages.ContainsKey(savePath))
                    {
                        // Assigning SubjectImageUrl to itself runs the setter again for each
                        // homework sharing this file, so their bindings can load the local image.
                        foreach (var item in this.sujectImages[savePath])
                        {
                            var imageTmp = item.SubjectImageUrl;
                            item.SubjectImageUrl = imageTmp;
                        }
                        this.sujectImages.Remove(savePath);
                    }
                }));
            }
        }

        /// <summary>
        /// 控件卸载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ClassHomeworkView_Unloaded(object sender, RoutedEventArgs e)
        {
            this.Release();
        }

        /// <summary>
        /// 绑定
        /// </summary>
        [Import]
        public NewMainViewModel ViewModel
        {
            get
            {
                // The view model is the DataContext itself, so the MEF import sets both at once
                // and every XAML binding resolves against it.
                return (NewMainViewModel)this.DataContext;
            }
            set
            {
                this.DataContext = value;
            }
        }

        /// <summary>
        /// 释放资料
        /// </summary>
        public void Release()
        {
            //适配器
            studentAdaptor.Stop();
            // Stops both adaptors, both downloaders and the process-wide voice player; nothing is
            // disposed, so Loaded can start the downloaders again.
            subjectFileDownloader.Stop();
            homeWorkAdaptor.Stop();
            publishFileDownloader.Stop();
            //关闭音频
            HomeworkVoicePlayer.Instance.Stop();
        }


        /// <summary>
        /// 获取学生列表
        /// </summary>
        /// <returns></returns>
        private List<MyStudentInfo> GetStudents(int classID)
        {
            // Two calls are made, one for the class roster and one for seat positions; positions
            // arrive as strings and are merged in by student ID.
            var studentResult = studentAdaptor.GetStudentsByClassID(classID);
            var studentPosResult = studentAdaptor.GetStudentPostions(classID);
            var students = TinyMapper.Map<List<MyStudentInfo>>(studentResult);
            var studentsDic  = new Dictionary<int, MyStudentInfo>();
            foreach (var myStudent in students)
            {
                // Student IDs must be unique, because Dictionary.Add throws on a repeated key.
                studentsDic.Add(myStudent.ID, myStudent);
            }          
            if (studentPosResult != null && studentPosResult.Count > 0)
            {
                foreach (StudentPositionModel posModel in studentPosResult)
                {
                    var id = 0;
                    // Entries with a non-numeric or unknown student ID are skipped, and a
                    // coordinate that does not parse leaves X or Y at its earlier value.
                    if(int.TryParse(posModel.studentId, out id)){
                        if (studentsDic.ContainsKey(id))
                        {
                            MyStudentInfo myStudent = studentsDic[int.Parse(posModel.studentId)];
                            int posx = 0;
                            int posy = 0;
                            if (int.TryParse(posModel.posX, out posx))
                            {
                                myStudent.X = posx;
                            }
                            if (int.TryParse(posModel.posY, out posy))
                            {
                                myStudent.Y = posy;
                            }
                        }
                    }
                }
            }
            return students;
        }

        //显示大图
        private void ThumbImageButton_Click(object sender, RoutedEventArgs e)
        {
            // The button's DataContext is the card's MyClassHomeWorkPublishData; passing no URL
            // opens the viewer at the first image.
            var homeworkData = (sender as FrameworkElement).DataContext as MyClassHomeWorkPublishData;
            ShowImage(homeworkData.HomeWorkPublish, null);
        }

        public void MoreThumbImageButton_Click(object sender, MouseButtonEventArgs e)
        {
            // Here the DataContext is a thumbnail URL string, and the homework is the card shown
            // in the overlay.
            var imageUrl = (sender as FrameworkElement).DataContext as string;
           
            ShowImage(this.ViewModel.CurrentHomeWork.HomeWorkPublish, imageUrl);
        }


        private void ShowImage(MyHomeWorkPublishInfo homeWorkPublishInfo, string imageUrl)
        {           
            if (homeWorkPublishInfo != null)
            {
                var pictures = new List<ImageDescription>();
                if (homeWorkPublishInfo.ImagePath != null)
                {
                    // The index is the thumbnail's place in ImageThumbPath and is then used on the
                    // list built from ImagePath, so both arrays are expected in the same order.
                    // Example: with thumbnails [t0, t1, t2], imageUrl t1 stops at 1 and InitData
                    // gets 2. With no URL the index stays -1, becomes 0, and InitData gets 1.
                    var currentImageIndex = -1;
                    if (homeWorkPublishInfo.ImageThumbPath != null && !string.IsNullOrEmpty(imageUrl))
                    {
                        foreach (var item in homeWorkPublishInfo.ImageThumbPath)
                        {
                            currentImageIndex += 1;
                            if (item == imageUrl)
                            {
                                break;
                            }
                        }
                    }
                    if (currentImageIndex < 0)
                    {
                        currentImageIndex = 0;
                    }
                    foreach (var urlTmp in homeWorkPublishInfo.ImagePath)
                    {
                        var image = new ImageDescription();
                        string fullImageUrl = null;
                        if (!string.IsNullOrEmpty(urlTmp) && !urlTmp.ToLower().StartsWith("http"))
                        {
                            fullImageUrl = string.Format("{0}/{1}", this.ViewModel.NetOption.AdaptHttpUrl, urlTmp);
                        }
                        else
                        {
                            fullImageUrl = urlTmp;
                        }
                        var filepath = MD5Encrypt.Encrypt(fullImageUrl);
                        var ext = Path.GetExtension(urlTmp);
                        var imagePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
                            "Data", "HomeWork", "HomeWorkPublish", homeWorkPublishInfo.HomeworkID.ToString(),
                            filepath + ext);
                        image.Name = imagePath;

                        // Every full image must already be on disk; the first missing one shows a
                        // notice and the viewer does not open.
                        if (File.Exists(imagePath))
                        {
                            pictures.Add(image);
                        }
                        else
                        {
                            Notification.Notify("文件未下载完成", "", HorizontalAlignment.Center, VerticalAlignment.Center, NotifyIcon.Information, true, 2000);
                            return;
                        }
                    }
                    var pictureView = new PictureView();
                    pictureView.InitData(pictures, currentImageIndex + 1);
                    PictureViewHelper.ShowPicture(pictureView, Window.GetWindow(this), "");
                }
            }
        }

        /// <summary>
        /// 下来刷新事件
        /// </summary>
        /// <param name="isTop"></param>
        private void homeWorkList_FeedbackEvent(bool isTop)
        {
            // isTop reloads page 1 and replaces the list; otherwise the next page is appended.
            // Example: with currentPage 3 a scroll asks for page 4, and at 200 no more pages load
            // and a notice is shown.
            var refreshModel = new RefreshModel();
            refreshModel.ClassID = this.ViewModel.ClassData.ID;
            refreshModel.Page = currentPage;
            if (isTop)
            {
                refreshModel.Page = 1;
                refreshModel.Append = false;
            }
            else
            {
                if (currentPage >= 200)
                {
                    Notification.Notify("不能加载更多的数据", "", HorizontalAlignment.Center, VerticalAlignment.Center, NotifyIcon.Warning, true, 2000);
                    return;
                }
                else
                {
                    refreshModel.Page = currentPage + 1;
                    refreshModel.Append = true;
                }
            }
            BackgroundThread.Run(refreshModel, this.mainGrid, this.SearchBegin, this.SearchEnd);
        }

        //查看作业
        private void ViewHomeWorkButton_Click(object sender, RoutedEventArgs e)
        {
            var homeworkData = (sender as FrameworkElement).DataContext as MyClassHomeWorkPublishData;
            if (homeworkData.HomeWorkPublish.HomeworkID != 0)
            {
                // Each click gets a detail view from the service locator and puts it over the
                // whole grid, spanning both rows at the top Z order. HomeworkID 0 marks the sample
                // card, which has no detail.
                var homeworkDetailView = ServiceLocator.Current.GetInstance<HomeworkDetailView>();
                this.mainGrid.Children.Add(homeworkDetailView);

                Panel.SetZIndex(homeworkDetailView, int.MaxValue);
                Grid.SetRowSpan(homeworkDetailView, 2);
                homeworkDetailView.Init(homeworkData.HomeWorkPublish.HomeworkID, null, this.ViewModel.ClassData, myStudents);
            }
        }

        //查看更多
        public void MoreButton_Click(object sender, RoutedEventArgs e)
        {
            var homeworkData = (sender as FrameworkElement).DataContext as MyClassHomeWorkPublishData;
            // The homework is set before the overlay is shown, so the overlay's ContentControl
            // already has its content when it becomes visible.
            this.ViewModel.CurrentHomeWork = homeworkData;
            this.ViewModel.IsShowMore = true;
        }
        //图层遮罩
        private void LayerGrid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Any click on the dimmed layer closes the overlay.
            this.ViewModel.IsShowMore = false;
        }
        //边框
        private void Bd_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Marking the click handled stops it bubbling up to LayerGrid, so a click inside the
            // card does not close the overlay.
            e.Handled = true;
        }
    }

 
}
