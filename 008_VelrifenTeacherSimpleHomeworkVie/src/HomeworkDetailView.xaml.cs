/*
 * Shows one homework's submissions. Init registers the class's students, queues their portraits
 * for download, lays them out as a seating grid, and then fetches the submission details in a
 * background step that turns each student's voice notes, text and images into list items. Each
 * displayable item gets a running number that keys ViewModel.Items, and Previous, Next and Display
 * use that number to step through the items. Voice files, images and portraits are saved under the
 * application's Data folder, named by a hash of their URL. When a download ends, the matching
 * model property is re-set on the UI thread. Unloading the view stops the downloader and the
 * shared voice player.
 */
using Velrifen.Adaptor.Common.Adaptors;
using Velrifen.TeacherSimple.Homework.MyUtility;
using Velrifen.TeacherSimple.Homework.Models;
using Velrifen.TeacherSimple.Infrastructure.Option;
using ResourceBrowser;
using ResourceBrowser.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using UIUtility;
using WpfUtility.Controls;
using HttpCommon.FileDownload;
using System.ComponentModel;
using Microsoft.Practices.ServiceLocation;
using Utility.EncryptSupport;
using System.IO;
using System.Collections.ObjectModel;
using Nelibur.ObjectMapper;

namespace Velrifen.TeacherSimple.Homework.Views
{
    /// <summary>
    /// HomeworkDetailView.xaml 的交互逻辑
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Export(typeof(HomeworkDetailView))]
    public partial class HomeworkDetailView : UserControl, IHomeworkDetailHandler, IBrowseHandler, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// Built in the constructor from the AdaptHttpUrl network setting; GetHomeworkDetailBegin
        /// uses it to fetch the submissions.
        /// </summary>
        private HomeWorkAdaptor homeWorkAdaptor;
        /// <summary>
        /// Creates the viewer for the selected item; this view is passed to it as the
        /// IBrowseHandler.
        /// </summary>
        private BrowseFactory browseFactory;
        /// <summary>
        /// Pending resource downloads, keyed by save path and mapped to the model whose
        /// FileFullName is re-set when the download ends. An entry is removed once its download
        /// finishes or fails, and only the first model registered for a path is kept.
        /// </summary>
        private Dictionary<string, ResourceFileModel> resourceFiles = new Dictionary<string, ResourceFileModel>();
        /// <summary>
        /// Maps a portrait save path to every student who uses that portrait, so one download
        /// updates all of them.
        /// </summary>
        private Dictionary<string, List<MyStudentInfo>> studentPortraits = new Dictionary<string, List<MyStudentInfo>>();
        /// <summary>
        /// A single downloader serves both resources and portraits; Init starts it and the Unloaded
        /// handler stops it.
        /// </summary>
        private FileDownloader fileDownloader = new FileDownloader(5, false);
        //下载

        //页面布局
        private Dictionary<int, StudentBlockView> studentViews = new Dictionary<int, StudentBlockView>();
        /// <summary>
        /// Blank seat blocks for empty grid cells, kept in the order they were created.
        /// </summary>
        private Queue<StudentBlockView> undistributedViews = new Queue<StudentBlockView>();
        private bool refreshed;//确保static方法下刷新位置方法只会执行一次


        public HomeworkDetailView()
        {
            InitializeComponent();
            browseFactory = new BrowseFactory(this, HomeworkVoicePlayer.Instance);

            NetOption netOption = OptionMgr.Instance.GetSettings<NetOption>();
            homeWorkAdaptor = new HomeWorkAdaptor(netOption.AdaptHttpUrl);
            // These subscriptions are made once, here: a resize rescales the seating grid, and
            // Unloaded stops downloads and playback.
            this.SizeChanged += HomeworkDetailView_SizeChanged;
            fileDownloader.DownloadEvent += FileDownloader_DownloadEvent;
            this.Unloaded += HomeworkDetailView_Unloaded;//释放Window对象
        }

        void HomeworkDetailView_Unloaded(object sender, RoutedEventArgs e)
        {
            // This pairs with Start in Init, so a view removed by ExitButton_Click stops its
            // downloads and any note still playing.
            fileDownloader.Stop();
            HomeworkVoicePlayer.Instance.Stop();
        }

        void FileDownloader_DownloadEvent(string savePath, string url, DownLoadStatuses status, long downloadCount, long totalCount)
        {
            // Progress events are ignored. A failed download is handled like a finished one, so
            // the UI reads whatever is at the path.
            if (status == DownLoadStatuses.IsDownCompleted || status == DownLoadStatuses.IsDownError)
            {
                //SelectItem是资源,否则是头像Portrait
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // Runs through the dispatcher because the models are bound to the UI.
                    // Resources are checked before portraits, so a path registered in both is
                    // handled only as a resource.
                    if (resourceFiles.ContainsKey(savePath))
                    {
                        resourceFiles[savePath].FileFullName = savePath;//有这个说明要通知绑定的UI更新
                        resourceFiles.Remove(savePath);
                    }
                    else if (studentPortraits.ContainsKey(savePath))
                    {
                        foreach (MyStudentInfo stu in studentPortraits[savePath])
                        {
                            // Assigning the property to itself runs its setter again for every
                            // student who shares this portrait.
                            stu.Portrait = stu.Portrait;
                        }
                        studentPortraits.Remove(savePath);
                    }

                }));
            }
        }

        #region 获取数据方法**************************************************
        object GetHomeworkDetailBegin(object obj)
        {
            // Passed to BackgroundThread.Run as the begin step. The argument is the homework ID
            // from Init, and the mapped list is returned for the end step.
            int homeworkID = Convert.ToInt32(obj);
            return TinyMapper.Map<List<MyHomeworkSubmitDetailInfo>>(homeWorkAdaptor.GetHomeWork(homeworkID));
        }

        void GetHomeworkDetailEnd(object obj)
        {
            // If the view was closed or hidden before the fetch returned, the result is dropped
            // and nothing is added.
            if (!IsVisible)//不可见不再刷新
            {
                return;
            }
            var homeworkSubmitDetailInfos = obj as List<MyHomeworkSubmitDetailInfo>;

            // A null or empty result adds nothing.
            if (homeworkSubmitDetailInfos != null && homeworkSubmitDetailInfos.Count > 0)
            {
                // Numbers run across all students, starting at 1, so Next can step from one
                // student's last item to the next student's first. For example, a first student
                // with two voice notes, text and one image gets 1 and 2 (voices), 3 (text) and 4
                // (image), and the next student starts at 5.
                int number = 1;
                foreach (MyHomeworkSubmitDetailInfo homeworkSubmitDetailInfo in homeworkSubmitDetailInfos)
                {
                    // Submissions from students that Init did not register are skipped and take no
                    // numbers.
                    if (ViewModel.Students.ContainsKey(homeworkSubmitDetailInfo.StuID))
                    {
                        // Reset for each student. The first item built for a student is marked
                        // IsFirst and the last one IsLast, so a student with only text has both
                        // flags on the same item.
                        bool isFirst = false;//是否是第一条练习
                        ExerciseItem previousExerciseItem = null;
                        MyStudentData stu = ViewModel.Students[homeworkSubmitDetailInfo.StuID];
                        // Students who have a submission are flagged IsSelected.
                        stu.IsSelected = true;
                        // All of a student's voice notes share one list item, whose Tag is the
                        // collection of their models, but each note still gets its own number.
                        if (homeworkSubmitDetailInfo.Voice != null && homeworkSubmitDetailInfo.Voice.Length > 0)
                        {
                            ExerciseItem exerciseItem = new ExerciseItem();
                            exerciseItem.Student = stu.Student;
                            if (!isFirst)
                            {
                                exerciseItem.IsFirst = true;
                                isFirst = true;
                            }
                            exerciseItem.ResourceFileType = ResourceFileTypes.Music;
                            ObservableCollection<ResourceFileModel> voices = new ObservableCollection<ResourceFileModel>();
                            exerciseItem.Tag = voices;

                            foreach (MyHomeWorkVoiceInfo voiceInfo in homeworkSubmitDetailInfo.Voice)
                            {
                                ResourceFileModel resourceFileModel = new ResourceFileModel();

                                // The file name is the URL's hash plus the URL's extension, so the
                                // same URL always maps to the same file inside this user's and
                                // this homework's folder.
                                string md5String = MD5Encrypt.Encrypt(voiceInfo.VoicePath);
                                string fileExtension = System.IO.Path.GetExtension(voiceInfo.VoicePath);
                                string savePath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", ViewModel.UserName, "HomeWork", ViewModel.HomeworkID.ToString(), "HomeWorkSubmit", md5String + fileExtension);
                                resourceFileModel.FileType = ResourceFileTypes.Music;
                                resourceFileModel.FileFullName = savePath;
                                resourceFileModel.Number = number;
                                resourceFileModel.Tag = voiceInfo;
                                // The voice info gets the same local path, so code that plays this
                                // note finds the local file through it.
                                voiceInfo.FileFullName = savePath;
                                // Each key is used only once, because number only grows.
                                ViewModel.Items.Add(number, resourceFileModel);
                                voices.Add(resourceFileModel);
                                number++;

                                // When two items share a save path, only the first model is
                                // tracked for the download event, but a download is still
                                // requested for each item.
                                if (!resourceFiles.ContainsKey(savePath))
                                {
                                    resourceFiles.Add(savePath, resourceFileModel);
                                }
                                fileDownloader.Download(savePath, voiceInfo.VoicePath, 1);
                            }
                            ViewModel.HomeworkDetails.Add(exerciseItem);

                            previousExerciseItem = exerciseItem;
                        }

                        // Text needs no download; its model carries the content itself in Tag.
                        if (!String.IsNullOrEmpty(homeworkSubmitDetailInfo.Content))
                        {
                            ExerciseItem exerciseItem = new ExerciseItem();
                            exerciseItem.Student = stu.Student;
                            if (!isFirst)
                            {
                                exerciseItem.IsFirst = true;
                                isFirst = true;
                            }
                            exerciseItem.ResourceFileType = ResourceFileTypes.Text;
                            ResourceFileModel resourceFileModel = new ResourceFileModel();
                            exerciseItem.Tag = resourceFileModel;
                            resourceFileModel.FileType = ResourceFileTypes.Text;
                            resourceFileModel.Tag = homeworkSubmitDetailInfo.Content;
                            resourceFileModel.Number = number;
                            ViewModel.Items.Add(number, resourceFileModel);
                            number++;
                            ViewModel.HomeworkDetails.Add(exerciseItem);
                            previousExerciseItem = exerciseItem;
                        }
                        if (homeworkSubmitDetailInfo.ImagePath != null && homeworkSubmitDetailInfo.ImagePath.Length > 0)
                        {
                            // Each image model holds in Tag its 1-based position among this
                            // student's images, which is separate from the global Number.
                            int previousPictureItemNumber = 1;
                            foreach (var path in homeworkSubmitDetailInfo.ImagePath)
                            {

                                ExerciseItem exerciseItem = new ExerciseItem();
                                exerciseItem.Student = stu.Student;
                                if (!isFirst)
                                {
                                    exerciseItem.IsFirst = true;
                                    isFirst = true;
                                }
                                exerciseItem.ResourceFileType = ResourceFileTypes.Picture;
                                string tagPath = path;
                                ResourceFileModel resourceFileModel = new ResourceFileModel();
                                exerciseItem.Tag = resourceFileModel;
                                resourceFileModel.Tag = previousPictureItemNumber;
                                previousPictureItemNumber++;
                                resourceFileModel.FileType = ResourceFileTypes.Picture;
                                // DisplayName holds the student's name, not a file name.
                                resourceFileModel.DisplayName = stu.Student.Name;//复用
                                string md5String = MD5Encrypt.Encrypt(path);
                                string fileExtension = System.IO.Path.GetExtension(path);
                                string savePath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", ViewModel.UserName, "HomeWork", ViewModel.HomeworkID.ToString(), "HomeWorkSubmit", md5String + fileExtension);
                                resourceFileModel.FileFullName = savePath;
                                resourceFileModel.Number = number;
                                ViewModel.Items.Add(number, resourceFileModel);
                                number++;
                                if (!resourceFiles.ContainsKey(savePath))
                                {
                                    resourceFiles.Add(savePath, resourceFileModel);
                                }
                                fileDownloader.Download(savePath, tagPath, 1);
                                ViewModel.HomeworkDetails.Add(exerciseItem);
                                previousExerciseItem = exerciseItem;
                            }
                        }
                        // This runs only when the student produced at least one item.
                        if (previousExerciseItem != null)
                        {
                            previousExerciseItem.IsLast = true;//最后一个设置为true
                        }
                    }
                }
            }
        }

        #endregion

        void HomeworkDetailView_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            //布局重新调整宽高
            if (ViewModel.ClassData != null)
            {
                // ClassData is null until Init, so any resize before then is ignored. RefreshSize
                // only rescales; it never moves students.
                RefreshSize(ViewModel.ClassData.RowCount, ViewModel.ClassData.ColumnCount);
            }
        }

        /// <summary>
        /// MEF sets this through the Import. The view model lives in DataContext, so the XAML
        /// bindings, such as HomeworkDetails, and the code here share one instance.
        /// </summary>
        [Import]
        public HomeworkDetailViewModel ViewModel
        {
            get
            {
                return (HomeworkDetailViewModel)DataContext;
            }
            set
            {
                DataContext = value;
            }
        }

        public void Init(int homeworkID, string userName, MyClassInfo myClassInfo, List<MyStudentInfo> students)
        {
            // Stops any note left playing from another screen before this homework is shown.
            HomeworkVoicePlayer.Instance.Stop();
            // Paired with Stop in the Unloaded handler.
            fileDownloader.Start();

            // The user name is a folder in every save path, and Path.Combine throws on null.
            userName = userName ?? "";//绝对不能是空

            ViewModel.ClassData = myClassInfo;
            ViewModel.HomeworkID = homeworkID;
            ViewModel.UserName = userName;

            foreach (var stu in students)
            {
                var myStudentData = new MyStudentData() { Student = stu };
                // Students is keyed by ID, so a duplicate ID in the list throws here.
                ViewModel.Students.Add(myStudentData.Student.ID, myStudentData);

                //下载头像
                if (!String.IsNullOrEmpty(myStudentData.Student.Portrait))
                {
                    string md5String = MD5Encrypt.Encrypt(myStudentData.Student.Portrait);
                    string fileExtension = System.IO.Path.GetExtension(myStudentData.Student.Portrait);
                    // Portraits are stored per user but not per homework, so other homeworks reuse
                    // the same files.
                    string savePath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", userName, "HomeWork", "HomeWorkStudentPortrait", md5String + fileExtension);
                    List<MyStudentInfo> stuforPortraitPath = null;
                    if (studentPortraits.ContainsKey(savePath))//多个学生用一张头像
                    {
                        stuforPortraitPath = studentPortraits[savePath];
                    }
                    else
                    {
                        stuforPortraitPath = new List<MyStudentInfo>();
                        studentPortraits.Add(savePath, stuforPortraitPath);
                    }
                    stuforPortraitPath.Add(myStudentData.Student);

                    // A download is requested for every student, even when several students share
                    // one path.
                    fileDownloader.Download(savePath, myStudentData.Student.Portrait, 1);
                }
            }
            // Seats are laid out before any submission data arrives; the details only flag
            // students and fill the list.
            RefreshStudents(ViewModel.ClassData, ViewModel.Students.Values.ToList());

            // The fetch runs in the background; mainGrid and the two callbacks are handed to
            // BackgroundThread.Run.
            BackgroundThread.Run(homeworkID, mainGrid, GetHomeworkDetailBegin, GetHomeworkDetailEnd, null, null);
        }

        private void ExitButton_Click(object sender, RoutedEventArgs e)
        {
            // The view can sit inside one of three hosts. It removes itself from the first one it
            // finds, which also raises Unloaded.
            NewMainView newmain = this.FindParentByVisual<NewMainView>();
            if (newmain != null)
            {
                newmain.mainGrid.Children.Remove(this);
                return;
            }

            MainView main = this.FindParentByVisual<MainView>();
            if (main != null)
            {
                main.contentGrid.Children.Remove(this);
                return;
            }
            // Reached only when neither of the other two hosts is an ancestor.
            this.FindParentByVisual<ClassHomeworkView>().mainGrid.Children.Remove(this);//旧方法
        }


        /// <summary>
        /// 刷新学生布局
        /// </summary>
        /// <param name="myClassInfo"></param>
        /// <param name="students"></param>
        public void RefreshStudents(MyClassInfo myClassInfo, IList<MyStudentData> students)
        {
            // refreshed is cleared here and set only at the end, so within this method every block
            // passes the !refreshed checks and is added to studentsGrid.
            this.refreshed = false;

            //先清空容器
            studentViews.Clear();
            undistributedViews.Clear();
            foreach (StudentBlockView studentBlockView in studentsGrid.Children)
            {
                studentBlockView.ViewModel.Student = null;
            }
            studentsGrid.Children.Clear();

            // A negative size becomes 1; a size of 0 is left as it is.
            if (myClassInfo.ColumnCount < 0)
            {
                myClassInfo.ColumnCount = 1;
            }
            if (myClassInfo.RowCount < 0)
            {
                myClassInfo.RowCount = 1;
            }

            // When there are too few seats, the grid is first widened to at least 10 columns and
            // only then lengthened. For example, 3 rows by 8 columns for 45 students: columns
            // become 10, 30 seats are still too few, so rows become ceil(45 / 10) = 5.
            if (myClassInfo.ColumnCount * myClassInfo.RowCount < students.Count)
            {
                //先考虑扩充行数,尽量满足空间

                if (myClassInfo.ColumnCount < 10)
                {
                    myClassInfo.ColumnCount = 10;
                }

                if (myClassInfo.ColumnCount * myClassInfo.RowCount < students.Count)
                {
                    int rowCount = (int)Math.Ceiling((double)students.Count / (double)myClassInfo.ColumnCount);
                    myClassInfo.RowCount = rowCount;
                }
            }
            // Every column and row gets the same fixed size, computed from mainGrid's current
            // size.
            Size size = CalculateWithHeight(myClassInfo.RowCount, myClassInfo.ColumnCount);
            //重设定义行列定义,以便满足激励配置界面的立体效果
            studentsGrid.RowDefinitions.Clear();
            studentsGrid.ColumnDefinitions.Clear();
            for (int c = 0; c < myClassInfo.ColumnCount; c++)
            {
                ColumnDefinition columnDefinition = new ColumnDefinition();
                columnDefinition.Width = new GridLength(size.Width);
                studentsGrid.ColumnDefinitions.Add(columnDefinition);
            }
            for (int c = 0; c < myClassInfo.RowCount; c++)
            {
                RowDefinition rowDefinition = new RowDefinition();
                rowDefinition.Height = new GridLength(size.Height);
                studentsGrid.RowDefinitions.Add(rowDefinition);
            }

            var undistribeds = new List<MyStudentData>();

            var distributed = new HashSet<Point>();//已经确定了位置的
            var newUpdated = new List<MyStudentData>();

            //先看哪些学生已经安排了位置
            foreach (var student in students)
            {
                // X and Y are the 1-based column and row; a value of 0 or less means the student
                // has no seat yet.
                if (student.Student.X > 0 && student.Student.Y > 0)
                {
                    //可能会超出
                    if (student.Student.X > myClassInfo.ColumnCount || student.Student.Y > myClassInfo.RowCount)
                    {
                        if (student.Student.X > myClassInfo.ColumnCount)
                        {
                            student.Student.X = myClassInfo.ColumnCount;
                        }
                        if (student.Student.Y > myClassInfo.RowCount)
                        {
                            student.Student.Y = myClassInfo.RowCount;
                        }
                        newUpdated.Add(student);//需要更新存储
                    }

                    Point point = new Point(student.Student.X, student.Student.Y);
                    // The first student to claim a point keeps it; a later student with the same
                    // point joins the unseated ones.
                    if (distributed.Add(point))
                    {
                        StudentBlockView studentBlockView = null;
                        if (studentViews.ContainsKey(student.Student.ID))
                        {
                            studentBlockView = studentViews[student.Student.ID];
                        }
                        else
                        {
                            studentBlockView = ServiceLocator.Current.GetInstance<StudentBlockView>();
                            studentBlockView.HomeworkDetailHandler = this;
                            studentViews.Add(student.Student.ID, studentBlockView);
                        }
                        // The block's X and Y are 0-based grid indices, one less than the stored
                        // seat.
                        studentBlockView.ViewModel.X = student.Student.X - 1;
                        studentBlockView.ViewModel.Y = student.Student.Y - 1;
                        studentBlockView.ViewModel.Student = student;

                        Grid.SetColumn(studentBlockView, student.Student.X - 1);//编号从0开始
                        Grid.SetRow(studentBlockView, student.Student.Y - 1);//编号从0开始
                        if (!refreshed)
                        {
                            studentsGrid.Children.Add(studentBlockView);
                        }
                    }
                    else//占据Point的Student和从未安排好位置的
                    {
                        undistribeds.Add(student);
                    }
                }
                else//还没有安排好位置
                {
                    undistribeds.Add(student);
                }
            }


            //按照行列遍历,找出为分配的空位置,安排没有位置的学生
            for (int row = 0; row < myClassInfo.RowCount; row++)
            {
                for (int col = 0; col < myClassInfo.ColumnCount; col++)
                {
                    // Free cells are filled row by row, left to right, with the unseated students
                    // in list order. Each student gets a new 1-based seat written back and is
                    // added to newUpdated.
                    Point point = new Point(col + 1, row + 1);
                    if (!distributed.Contains(point))
                    {
                        StudentBlockView studentBlockView = null;
                        if (undistribeds.Count > 0)
                        {
                            //从未安排好学生的里面拿出第一个，并删除
                            var studentData = undistribeds[0];//从头开始

                            //出列的替换
                            studentData.Student.X = col + 1;
                            studentData.Student.Y = row + 1;

                            undistribeds.RemoveAt(0);//从头开始

                            newUpdated.Add(studentData);

                            if (studentViews.ContainsKey(studentData.Student.ID))
                            {
                                studentBlockView = studentViews[studentData.Student.ID];
                            }
                            else
                            {
                                studentBlockView = ServiceLocator.Current.GetInstance<StudentBlockView>();
                                studentBlockView.HomeworkDetailHandler = this;
                                studentViews.Add(studentData.Student.ID, studentBlockView);
                            }
                            studentBlockView.ViewModel.Student = studentData;
                        }
                        else//空位
                        {
                            if (refreshed)//位置刷新了，元素也只能那么多，需要出列
                            {
                                studentBlockView = undistributedViews.Dequeue();
                                studentBlockView.ViewModel.Student = null;
                                undistributedViews.Enqueue(studentBlockView);
                            }
                            else
                            {
                                // A cell with no one left to seat gets a blank block with no
                                // student, kept in undistributedViews.
                                studentBlockView = ServiceLocator.Current.GetInstance<StudentBlockView>();
                                studentBlockView.HomeworkDetailHandler = this;
                                undistributedViews.Enqueue(studentBlockView);
                            }
                        }

                        studentBlockView.ViewModel.X = col;//x和y仅仅是索引
                        studentBlockView.ViewModel.Y = row;

                        Grid.SetRow(studentBlockView, row);
                        Grid.SetColumn(studentBlockView, col);
                        if (!refreshed)
                        {
                            studentsGrid.Children.Add(studentBlockView);
                        }
                    }
                }
            }

            refreshed = true;

        }

        /// <summary>
        /// 当父容器大小改变时,刷新所有子容器的大小
        /// </summary>
        public void RefreshSize(int rowCount, int columnCount)
        {
            // Only rescales the existing rows, columns and blocks; changing the grid's shape needs
            // RefreshStudents.
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                Size size = CalculateWithHeight(rowCount, columnCount);

                foreach (ColumnDefinition columnDefinition in studentsGrid.ColumnDefinitions)
                {
                    columnDefinition.Width = new GridLength(size.Width);
                }
                foreach (RowDefinition rowDefinition in studentsGrid.RowDefinitions)
                {
                    rowDefinition.Height = new GridLength(size.Height);
                }

                foreach (StudentBlockView studentBlockView in studentsGrid.Children)
                {
                    studentBlockView.Width = size.Width;
                    studentBlockView.Height = size.Height;
                }
            }
        }

        /// <summary>
        /// 保持宽高比布局
        /// </summary>
        /// <param name="rowCount"></param>
        /// <param name="columnCount"></param>
        /// <returns></returns>
        private Size CalculateWithHeight(int rowCount, int columnCount)
        {
            double itemWidth = 0;
            double itemHeight = 0;

            //角色容器离上下边距的距离各为mainGrid高度的1/6,而且总距离最多不能超过1/3
            itemWidth = mainGrid.ActualWidth * 2 / 3 / columnCount;
            itemHeight = mainGrid.ActualHeight * 2 / 3 / rowCount;

            // Whichever side is too large for a 1.77 width-to-height ratio is shrunk to match it.
            // For example, mainGrid at 1200 by 600 with 10 columns and 5 rows gives 80 by 80; 80 ×
            // 1.77 > 80, so height becomes 80 / 1.77 ≈ 45.2, which the floor below raises to 60,
            // giving 80 by 60.
            double whRate = 1.77;//严格宽高比是1:1.77

            if (itemHeight * whRate > itemWidth)
            {
                itemHeight = itemWidth / whRate;
            }
            else if (itemHeight * whRate < itemWidth)
            {
                itemWidth = itemHeight * whRate;
            }

            //过大过小的格子
            if (itemWidth > 150)
            {
                // Width is capped at 150 with height 85. The floor of 60 on height is applied
                // after the ratio, so small cells end up taller than the ratio allows.
                itemWidth = 150;
                itemHeight = 85;
            }
            if (itemHeight < 60)
            {
                itemHeight = 60;
            }



            return new Size(itemWidth, itemHeight);
        }

        public void ScrollToStu(int stuID)
        {
            //查找
            var exerciseItem = ViewModel.HomeworkDetails.FirstOrDefault(x => x.Student.ID == stuID);
            // Because GetHomeworkDetailEnd adds each student's items together, the match is that
            // student's IsFirst item. A student with no submission has no item, and nothing
            // scrolls.
            if (exerciseItem != null)
            {
                HomeworkDetailListBox.ScrollIntoView(exerciseItem);
            }
        }

        public void Close()
        {
            // Only hides the display area; the shown item keeps IsSelected.
            ViewModel.IsDisplay = false;
        }

        public void Previous(ResourceFileModel current)
        {
            // Numbers are consecutive from 1, so stepping past either end finds no key and does
            // nothing.
            int number = current.Number - 1;
            if (ViewModel.Items.ContainsKey(number))
            {
                Display(ViewModel.Items[number]);
            }
        }

        public void Next(ResourceFileModel current)
        {
            int number = current.Number + 1;
            if (ViewModel.Items.ContainsKey(number))
            {
                Display(ViewModel.Items[number]);
            }
        }

        //监听外部独立ViewModel的属性(基于Import)
        public void OnImportsSatisfied()
        {
            // Subscribed here and not in the constructor, because ViewModel is set only once MEF
            // has satisfied the import.
            ViewModel.OnSelectItem += ViewModel_OnSelectItem;
        }

        private void ViewModel_OnSelectItem(object sender, EventArgs e)
        {
            // The selected model arrives as the event sender.
            var item = sender as ResourceFileModel;
            Display(item);
        }

        //根据点击的不同资源类型进行展示
        private void Display(ResourceFileModel rf)
        {
            ViewModel.IsDisplay = true;
            //设置选中状态
            FrameworkElement frameworkElement = browseFactory.Create(rf, ViewModel.Items.Count) as FrameworkElement;
            rf.IsSelected = true;
            // Exactly one item ends up selected, so the list highlight follows Previous and Next.
            foreach (ResourceFileModel resourceFile in ViewModel.Items.Values)
            {
                if (resourceFile != rf)
                {
                    resourceFile.IsSelected = false;
                }
            }
            // Only one viewer is shown at a time; the previous one is removed.
            displayGrid.Children.Clear();
            displayGrid.Children.Add(frameworkElement);
        }
    }
}
