/*
 * Main teacher screen: on load it fetches the teacher's classes, keeps or picks a current class,
 * then fetches that class's homework for a two-week window around today, together with the
 * students and their seat positions. Class and homework loading both go through
 * BackgroundThread.Run, each with a Begin method that queries the server and an End method that
 * applies the result to the view model. One FileDownloader is shared across loads:
 * GetHomeworkBegin restarts it and queues the first thumbnail of each homework, and GetHomeworkEnd
 * queues every full image and voice clip. Each download is saved under a path made from the
 * teacher name, the homework ID and an MD5 of the URL. ShowImage and the voice player look files
 * up at that same path.
 */
using Velrifen.Adaptor.Common.Adaptors;
using Velrifen.TeacherSimple.Homework.Models;
using Velrifen.TeacherSimple.Infrastructure.Option;
using Nelibur.ObjectMapper;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using UIUtility;
using Velrifen.TeacherSimple.Homework.MyUtility;
using Velrifen.TeacherSimple.UICommon;
using Velrifen.TeacherSimple.UICommon.Models;
using Microsoft.Practices.ServiceLocation;
using Velrifen.TeacherSimple.UICommon.Controls;
using HttpCommon.FileDownload;

namespace Velrifen.TeacherSimple.Homework.Views
{
    /// <summary>
    /// 主页面
    /// </summary>
    [Export(typeof(MainView)), PartCreationPolicy(System.ComponentModel.Composition.CreationPolicy.NonShared)]
    public partial class MainView : UserControl
    {
        #region 初始化

        private ClassAdaptor classAdaptor;
        private HomeWorkAdaptor homeWorkAdaptor;

        private StudentAdaptor studentAdaptor;

        /// <summary>
        /// 主页面
        /// </summary>
        public MainView()
        {
            InitializeComponent();

            //获取网络配置，用于请求服务器端数据
            var netOption = OptionMgr.Instance.GetSettings<NetOption>();
            // All three adaptors use the same AdaptHttpUrl base, which is also the prefix for
            // relative file paths below.
            classAdaptor = new ClassAdaptor(netOption.AdaptHttpUrl);
            homeWorkAdaptor = new HomeWorkAdaptor(netOption.AdaptHttpUrl);
            studentAdaptor = new StudentAdaptor(netOption.AdaptHttpUrl);

            // Subscribed once for the view's lifetime; the same downloader serves every class and
            // homework load.
            fileDownloader.DownloadEvent += new DownloadEventHandler(FileDownloader_DownloadEvent);

            this.Loaded += MainView_Loaded;
            this.Unloaded += MainView_Unloaded;
        }

        private void FileDownloader_DownloadEvent(string savePath, string url, DownLoadStatuses status, long downloadCount, long totalCount)
        {
            // IsExist is handled the same as IsDownCompleted, so a thumbnail already on disk from an
            // earlier run counts as ready.
            if (status == DownLoadStatuses.IsDownCompleted || status == DownLoadStatuses.IsExist)
            {
                // The downloader reports from its own context, so the view model is only touched
                // on the UI dispatcher; thumbImages is locked because GetHomeworkBegin fills it on
                // the worker thread.
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    lock (thumbImages)
                    if (thumbImages.Contains(savePath))
                    {
                        // Reassigns NetOption to its own value, so any logic in that setter runs
                        // again. Because the path is removed next, this happens once per tracked
                        // thumbnail; full images and voice clips are not in thumbImages and never
                        // trigger it.
                        ViewModel.NetOption = ViewModel.NetOption;
                        //移除
                        thumbImages.Remove(savePath);
                    }
                }));
            }
        }

        /// <summary>
        /// Set on unload, cleared on load, and polled by GetHomeworkBegin's queuing loops so they
        /// stop adding downloads once the view is gone.
        /// </summary>
        bool closed = false;

        private void MainView_Unloaded(object sender, RoutedEventArgs e)
        {
            closed = true;
            fileDownloader.Stop();
            HomeworkVoicePlayer.Instance.Stop();
        }

        private void MainView_Loaded(object sender, RoutedEventArgs e)
        {
            closed = false;
            // Passes the teacher ID to LoadBegin, and LoadEnd casts its argument to the
            // List<MyClassInfo> that LoadBegin returns.
            BackgroundThread.Run(ViewModel.LoginStatus.TeacherID, mainGrid, LoadBegin, LoadEnd);
        }

        private object LoadBegin(object obj)
        {
            var teacherID = Convert.ToInt32(obj);
            //查询班级
            var classInfos = classAdaptor.GetClassList(teacherID);
            return TinyMapper.Map<List<MyClassInfo>>(classInfos);
        }

        private void LoadEnd(object obj)
        {
            var result = obj as List<MyClassInfo>;

            //此时，班级选择，刚刚被选中
            if (ViewModel.InitClassID != 0)
            {
                //还没有当前班级,这里只是为了界面的效果
                if (ViewModel.CurrentClass == null)
                {
                    var myClassInfo = result.FirstOrDefault(x => x.ID == ViewModel.InitClassID);
                    if (myClassInfo != null)
                    {
                        ViewModel.CurrentClass = new MyClassData();
                        ViewModel.CurrentClass.ClassData = myClassInfo;
                    }
                }
                ViewModel.InitClassID = 0;
            }

            if (ViewModel.CurrentClass != null)
            {
                //如果查询结果在没有当前班级，则加到结果里面    
                var me = result.FirstOrDefault(x => x.ID == ViewModel.CurrentClass.ClassData.ID);
                // Keeps the current class listed even when the server no longer returns it, by
                // appending its existing ClassData.
                if (me == null)
                {
                    me = ViewModel.CurrentClass.ClassData;
                    result.Add(me);
                }
            }
            else
            {
                //打开班级选择
                ClassPopup.IsOpen = true;
            }

            //清除Class集合，让刷新出来的班级就用新的对象
            ViewModel.Classes.Clear();
            //加载班级
            foreach (var myClass in result.ToList())
            {
                // Fresh wrappers are made on every load, so CurrentClass is swapped for the new
                // wrapper with the same ID. SelectClassButton_Click compares by reference and
                // relies on that swap.
                var item = new MyClassData()
                {
                    ClassData = myClass
                };
                ViewModel.Classes.Add(item);
                if (ViewModel.CurrentClass != null && ViewModel.CurrentClass.ClassData.ID == myClass.ID)
                {
                    ViewModel.CurrentClass = item;
                    item.IsSelected = true;
                }
            }

            //如果当前班级不为空
            if (ViewModel.CurrentClass != null)
            {
                //获取选中班级的作业
                BackgroundThread.Run(new Tuple<int, string, int>(ViewModel.LoginStatus.TeacherID, ViewModel.LoginStatus.TeacherUserName, ViewModel.CurrentClass.ClassData.ID), mainGrid, GetHomeworkBegin, GetHomeworkEnd);
            }
        }

        /// <summary>
        /// Stored only as the DataContext; the getter yields null whenever the DataContext is not a
        /// MainViewModel.
        /// </summary>
        [Import]
        public MainViewModel ViewModel
        {
            get { return this.DataContext as MainViewModel; }
            set { this.DataContext = value; }
        }
        #endregion

        #region 切换班级相关
        /// <summary>
        /// 切换班级
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ClassChangeButton_Click(object sender, RoutedEventArgs e)
        {
            //打开班级选择
            this.ClassPopup.IsOpen = true;
        }

        /// <summary>
        /// 选择某班级
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SelectClassButton_Click(object sender, RoutedEventArgs e)
        {
            //关闭班级选择框
            this.ClassPopup.IsOpen = false;

            //选中的班级
            var selectClasss = (sender as FrameworkElement).DataContext as MyClassData;

            //判断是否重复操作
            if (ViewModel.CurrentClass != selectClasss)
            {

                // Only the clicked wrapper stays selected; every other entry in Classes is
                // cleared, then homework for the new class is loaded.
                ViewModel.CurrentClass = selectClasss;
                selectClasss.IsSelected = true;

                foreach (var classModel in ViewModel.Classes)
                {
                    if (classModel != selectClasss)
                    {
                        //把其它状态重置
                        classModel.IsSelected = false;
                    }
                }

                //异步加载数据
                BackgroundThread.Run(new Tuple<int, string, int>(ViewModel.LoginStatus.TeacherID, ViewModel.LoginStatus.TeacherUserName, ViewModel.CurrentClass.ClassData.ID), mainGrid, GetHomeworkBegin, GetHomeworkEnd);
            }
        }
        #endregion

        #region 加载作业

        /// <summary>
        /// Save paths of the thumbnails queued by the latest homework load; entries leave as their
        /// downloads complete or are found to exist.
        /// </summary>
        HashSet<string> thumbImages = new HashSet<string>();

        private object GetHomeworkBegin(object obj)
        {
            // Stopping, clearing and restarting drops anything still queued for the previous class
            // before the new class's thumbnails are added.
            fileDownloader.Stop();
            lock (thumbImages) thumbImages.Clear();

            //下载作业缩略图队列
            fileDownloader.Start();

            // Tuple layout is teacher ID, teacher user name, class ID, matching what both callers
            // build.
            var result = obj as Tuple<int, string, int>;
            var teacherID = result.Item1;
            var teacherName = result.Item2;
            // The window runs from midnight seven days before today to midnight seven days after;
            // at 10:00 on day D that is D−7 00:00 to D+7 00:00.
            var classID = result.Item3;

            //查询作业发布
            var homeWorkPublishInfos = homeWorkAdaptor.GetPublishList(teacherID, classID,DateTime.Now.AddDays(-7).Date, DateTime.Now.AddDays(7).Date);

            //学生信息
            var students = GetStudents(classID);

            //将下载路径放入下载队列
            var netOption = OptionMgr.Instance.GetSettings<NetOption>();
            foreach (var model in homeWorkPublishInfos)
            {
                if (closed)
                {
                    break;
                }
                if (model.imageThumbPath != null && model.imageThumbPath.Length > 0)
                {
                    foreach (var thumbImagePath in model.imageThumbPath)
                    {
                        if (closed)
                        {
                            break;
                        }
                        //ImagePath中元素为存储器相对路径，需要用AdaptHttpUrl为前缀
                        string url = null;
                        // Paths that start with http in any case are used as-is; others get the
                        // base prefixed with a slash, so base B and path a/b.jpg give B/a/b.jpg.
                        // Null or empty paths also pass through unchanged.
                        if (!string.IsNullOrEmpty(thumbImagePath) && !thumbImagePath.ToLower().StartsWith("http"))
                        {
                            url = string.Format("{0}/{1}", netOption.AdaptHttpUrl, thumbImagePath);
                        }
                        else
                        {
                            url = thumbImagePath;
                        }
                        //取前一个网址的MD5码作为文件名
                        var fileName = Utility.EncryptSupport.MD5Encrypt.Encrypt(url);

                        //文件后缀
                        var exName = System.IO.Path.GetExtension(thumbImagePath);

                        // Layout: base directory, Data, teacher user name, HomeWork, homework ID,
                        // HomeWorkPublish, then the hash and extension. GetHomeworkEnd and
                        // ShowImage build the same layout and must stay in step with it.
                        var savePath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", teacherName, "HomeWork", model.homeworkId, "HomeWorkPublish",
                            string.Format("{0}{1}", fileName, exName));

                        lock (thumbImages) thumbImages.Add(savePath);

                        fileDownloader.Download(savePath, url, 1);

                        // Only the first thumbnail of each homework is queued; the loop exits
                        // after one pass.
                        break;
                    }
                }
            }

            // Returns the mapped homework list and students together, which GetHomeworkEnd unpacks
            // as Item1 and Item2.
            return new Tuple<List<MyHomeWorkPublishInfo>, List<MyStudentInfo>>(TinyMapper.Map<List<MyHomeWorkPublishInfo>>(homeWorkPublishInfos), students);
        }

        List<MyStudentInfo> myStudents;

        private void GetHomeworkEnd(object obj)
        {
            // A result that arrives after the view is hidden is dropped, leaving the list and
            // myStudents as they were.
            if (!IsVisible)
            {
                return;
            }

            var arg = obj as Tuple<List<MyHomeWorkPublishInfo>, List<MyStudentInfo>>;
            var homeWorkPublishInfos = arg.Item1;

            // Kept for ViewHomeWorkButton_Click, which passes these students to the detail view.
            myStudents = arg.Item2;

            ViewModel.HomeWorkPublishs.Clear();
            if (homeWorkPublishInfos != null && homeWorkPublishInfos.Count > 0)
            {
                ViewModel.HasData = true;
                // Listed newest first by CreateTime; each item's full images and voice clips are
                // queued as it is added.
                foreach (var homeWorkPublishInfo in homeWorkPublishInfos.OrderByDescending(x => x.CreateTime))
                {
                    ViewModel.HomeWorkPublishs.Add(homeWorkPublishInfo);

                    //图片下载网络路径及保存路径
                    if (homeWorkPublishInfo.ImagePath != null && homeWorkPublishInfo.ImagePath.Length > 0)
                    {
                        foreach (var imagePath in homeWorkPublishInfo.ImagePath)
                        {
                            //ImagePath中元素为存储器相对路径，需要用AdaptHttpUrl为前缀
                            string url = null;
                            if (!string.IsNullOrEmpty(imagePath) && !imagePath.ToLower().StartsWith("http"))
                            {
                                url = string.Format("{0}/{1}", ViewModel.NetOption.AdaptHttpUrl, imagePath);
                            }
                            else
                            {
                                url = imagePath;
                            }
                            //取前一个网址的MD5码作为文件名
                            var fileName = Utility.EncryptSupport.MD5Encrypt.Encrypt(url);

                            //文件后缀
                            var exName = System.IO.Path.GetExtension(imagePath);

                            var savePath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", ViewModel.LoginStatus.TeacherUserName, "HomeWork", homeWorkPublishInfo.HomeworkID.ToString(), "HomeWorkPublish",
                                string.Format("{0}{1}", fileName, exName));

                            fileDownloader.Download(savePath, url, 1);
                        }
                    }

                    if (homeWorkPublishInfo.VoiceData != null && homeWorkPublishInfo.VoiceData.Length > 0)
                    {
                        foreach (var voiceInfo in homeWorkPublishInfo.VoiceData)
                        {
                            //VoicePath中元素为存储器相对路径，需要用AdaptHttpUrl为前缀
                            string url = null;
                            if (!string.IsNullOrEmpty(voiceInfo.VoicePath) && !voiceInfo.VoicePath.ToLower().StartsWith("http"))
                            {
                                url = string.Format("{0}/{1}", ViewModel.NetOption.AdaptHttpUrl, voiceInfo.VoicePath);
                            }
                            else
                            {
                                url = voiceInfo.VoicePath;
                            }
                            //取前一个网址的MD5码作为文件名
                            var fileName = Utility.EncryptSupport.MD5Encrypt.Encrypt(url);

                            //文件后缀
                            var exName = System.IO.Path.GetExtension(voiceInfo.VoicePath);

                            var savePath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", ViewModel.LoginStatus.TeacherUserName, "HomeWork", homeWorkPublishInfo.HomeworkID.ToString(), "HomeWorkPublish",
                                string.Format("{0}{1}", fileName, exName));

                            // Records the local path on the voice info so PlayVoice can check
                            // whether the clip has arrived before playing it.
                            voiceInfo.FileFullName = savePath;

                            fileDownloader.Download(savePath, url, 1);
                        }
                    }
                }
            }
            else
            {

                // An empty or null result leaves HomeWorkPublishs empty and sets HasData to false.
                ViewModel.HasData = false;
            }
        }
        #endregion

        private void ThumbImageButton_Click(object sender, RoutedEventArgs e)
        {
            var homeWorkPublishInfo = (sender as FrameworkElement).DataContext as MyHomeWorkPublishInfo;
            ShowImage(homeWorkPublishInfo);
        }

        private void ShowImage(MyHomeWorkPublishInfo homeWorkPublishInfo)
        {
            if (homeWorkPublishInfo != null)
            {
                // All-or-nothing: if any image file is not on disk yet, a two-second notice is
                // shown and no picture view opens.
                List<ImageDescription> imageDescriptions = new List<ImageDescription>();
                foreach (var imagePath in homeWorkPublishInfo.ImagePath)
                {
                    var image = new ImageDescription();

                    string url = null;
                    if (!string.IsNullOrEmpty(imagePath) && !imagePath.ToLower().StartsWith("http"))
                    {
                        url = string.Format("{0}/{1}", ViewModel.NetOption.AdaptHttpUrl, imagePath);
                    }
                    else
                    {
                        url = imagePath;
                    }
                    //取前一个网址的MD5码作为文件名
                    var fileName = Utility.EncryptSupport.MD5Encrypt.Encrypt(url);

                    //文件后缀
                    var exName = System.IO.Path.GetExtension(imagePath);

                    // This must match the save path GetHomeworkEnd used for the same image, or
                    // finished downloads would not be found.
                    var savePath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", ViewModel.LoginStatus.TeacherUserName, "HomeWork", homeWorkPublishInfo.HomeworkID.ToString(), "HomeWorkPublish",
                        string.Format("{0}{1}", fileName, exName));

                    image.Name = savePath;
                    if (System.IO.File.Exists(savePath))
                    {
                        imageDescriptions.Add(image);
                    }
                    else
                    {
                        UIUtility.Notification.Notify("文件未下载完成", "", System.Windows.HorizontalAlignment.Center, System.Windows.VerticalAlignment.Center, UIUtility.NotifyIcon.Error, true, 2 * 1000);
                        return;
                    }
                }

                var pictureView = new PictureView();
                pictureView.InitData(imageDescriptions, 1);
                PictureViewHelper.ShowPicture(pictureView, Window.GetWindow(this), "");
            }
        }

        private void ViewHomeWorkButton_Click(object sender, RoutedEventArgs e)
        {
            var homeWorkPublishInfo = (sender as FrameworkElement).DataContext as MyHomeWorkPublishInfo;

            // Each click resolves a new detail view and adds it on top of the list with the
            // highest z-index. Nothing here removes it from contentGrid.
            var homeworkDetailView = ServiceLocator.Current.GetInstance<HomeworkDetailView>();
            this.contentGrid.Children.Add(homeworkDetailView);
            Panel.SetZIndex(homeworkDetailView, int.MaxValue);
            // The students are the ones cached by the last homework load, so positions reflect
            // when that load ran.
            homeworkDetailView.Init(homeWorkPublishInfo.HomeworkID, ViewModel.LoginStatus.TeacherUserName, ViewModel.CurrentClass.ClassData, myStudents);
        }

        /// <summary>
        /// 通过班级id查询学生数据
        /// </summary>
        /// <param name="classID"></param>
        /// <returns></returns>
        private List<MyStudentInfo> GetStudents(int classID)
        {
            // Student entries are matched to positions through a dictionary keyed by ID, and
            // dic.Add requires the mapped IDs to be unique.
            var studentModels = studentAdaptor.GetStudentsByClassID(classID);//说明：GetStudents接口只能通过班级“id”查询，

            var studentPostions = studentAdaptor.GetStudentPostions(classID);

            var myStudentInfos = TinyMapper.Map<List<MyStudentInfo>>(studentModels);
            var dic = new Dictionary<int, MyStudentInfo>();
            foreach (var item in myStudentInfos)
            {
                dic.Add(item.ID, item);
            }
            if (studentPostions != null && studentPostions.Count > 0)
            {
                foreach (var postion in studentPostions)
                {
                    var id = 0;
                    // Positions whose student ID is not an integer or not in the class are
                    // skipped.
                    if (int.TryParse(postion.studentId, out id))
                    {
                        if (dic.ContainsKey(id))
                        {
                            var item = dic[int.Parse(postion.studentId)];
                            var x = 0;
                            var y = 0;
                            // Each coordinate is parsed on its own. For example, posX "3" with
                            // posY "x" sets X to 3 and leaves Y at its mapped value.
                            if (int.TryParse(postion.posX, out x))
                            {
                                item.X = x;
                            }
                            if (int.TryParse(postion.posY, out y))
                            {
                                item.Y = y;
                            }
                        }
                    }
                }
            }

            // The list holds the same objects the dictionary updated, so the positions are already
            // applied.
            return myStudentInfos;
        }

        /// <summary>
        /// 刷新查询列表
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RefreshButton_Click(object sender, RoutedEventArgs e)
        {
            // Refresh reruns the full class load, not only the homework fetch; the current class
            // survives and is reselected by LoadEnd.
            BackgroundThread.Run(ViewModel.LoginStatus.TeacherID, mainGrid, LoadBegin, LoadEnd);
        }

        /// <summary>
        /// One downloader for the view's lifetime. It is restarted on every homework load and
        /// stopped on unload.
        /// </summary>
        HttpCommon.FileDownload.FileDownloader fileDownloader = new HttpCommon.FileDownload.FileDownloader(5, true);
    }
}
