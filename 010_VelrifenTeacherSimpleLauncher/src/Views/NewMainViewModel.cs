/*
 * Backs the launcher's main screen with a window title, observable notice and user lists, a clock
 * value, option objects and module references that MEF fills in when matching exports exist. Each
 * setter raises a change notification, so bound views follow reassignments, including recomposed
 * imports. OnClickCommand branches on a clicked notice's MsgType: it toggles the shared audio
 * player, starts the video manager, passes the message text to Process.Start, or opens all image
 * notices whose files exist in a picture viewer. Views get notice row heights from
 * GetItemHeightEvent, which measures plain-text notices and caches the result on the notice.
 */
using AudioUtility;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Media;
using Velrifen.TeacherSimple.Launcher.Models;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using Velrifen.TeacherSimple.Launcher.Helper;
using System.Windows.Input;
using Velrifen.TeacherSimple.Launcher.MyUtility;
using Velrifen.TeacherSimple.Infrastructure.Option;
using Velrifen.TeacherSimple.Infrastructure.Modules;
using System.Collections.ObjectModel;
using UIUtility;
using WpfUtility.Controls;

namespace Velrifen.TeacherSimple.Launcher.Views
{
    /// <summary>
    /// NonShared creation gives every importer its own instance, so the notice and user lists are
    /// not shared between views.
    /// </summary>
    [Export(typeof(NewMainViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class NewMainViewModel : NotificationObject
    {
        #region 字段

        private string title;

        private ObservableCollection<NoticeData> notices;

        private ObservableCollection<UserInfo> users;

        /// <summary>
        /// Set only through Init or the protected setter, so outside code cannot replace it without
        /// going through Init.
        /// </summary>
        private NoticeManager teacherNotice;

        private DateTime currentTime;

        private EbookOption ebookOption;

        private DoubleClassroomOption doubleClassroomOption;

        private VideoOption videoOption;

        private ILessonPreparationModule lessonPreparation;

        private IHomeworkModule homework;

        private IFloatingModule floating;

        private IVideoPlayerModule videoPlayer;

        private LauncherModule launcher;

        private IStudentFileModule studentFile;

        private IVoiceAssistantModule voiceAssistant;

        private ICommand onClickCommand;
        
        #endregion

        #region 构造函数

        /// <summary>
        /// The collections are created here and never replaced, so views can bind once to Notices
        /// and Users and rely only on collection change events.
        /// </summary>
        public NewMainViewModel()
        {
            this.notices = new ObservableCollection<NoticeData>();
            this.users = new ObservableCollection<UserInfo>();

            // The prefix is added only when the logo setting is on; otherwise title is still null,
            // and `+=` on null yields just the suffix, so the title is never null after
            // construction.
            if (OptionMgr.Instance.GetSettings<LogoOption>().ShowLogo)
            {
                this.title = "示例";
            }
            this.title += "课堂助手";
            // The suffix goes last, so with both settings on the title reads prefix, main text,
            // then "Test".
            if (OptionMgr.Instance.GetSettings<NetOption>().IsTest())
            {
                this.title += "Test";
            }
        }

        #endregion

        #region 属性

        public string Title
        {
            get { return title; }
            set
            {
                title = value;
                RaisePropertyChanged(() => this.Title);
            }
        }

        /// <summary>
        /// Public pass-through to the protected RaisePropertyChanged, so code holding this object
        /// can refresh bindings by property name, for example after changing a member inside one of
        /// the option objects.
        /// </summary>
        public void OnRaisePropertyChanged(string propertyName)
        {
            this.RaisePropertyChanged(propertyName);
        }

        public ObservableCollection<NoticeData> Notices
        {
            get { return notices; }
        }

        public ObservableCollection<UserInfo> Users
        {
            get { return users; }
        }

        /// <summary>
        /// Public entry point for the notice manager; it goes through the property so the view is
        /// notified of the new value.
        /// </summary>
        public void Init(NoticeManager noticeManager)
        {
            this.TeacherNotice = noticeManager;
        }

        public NoticeManager TeacherNotice
        {
            get { return this.teacherNotice; }
            protected set
            {
                this.teacherNotice = value;
                RaisePropertyChanged(() => this.TeacherNotice);
            }
        }

        public DateTime CurrentTime
        {
            get { return this.currentTime; }
            set
            {
                this.currentTime = value;
                RaisePropertyChanged(() => this.CurrentTime);
            }
        }

        public EbookOption EbookOption
        {
            get
            {
                return ebookOption;
            }
            set
            {
                ebookOption = value;
                RaisePropertyChanged(() => EbookOption);
            }
        }

        public DoubleClassroomOption DoubleClassroomOption
        {
            get
            {
                return doubleClassroomOption;
            }
            set
            {
                doubleClassroomOption = value;
                RaisePropertyChanged(() => DoubleClassroomOption);
            }
        }

        public VideoOption VideoOption
        {
            get
            {
                return videoOption;
            }
            set
            {
                videoOption = value;
                RaisePropertyChanged(() => VideoOption);
            }
        }
        /// <summary>
        /// AllowDefault leaves the property null when no export is found, so callers must check
        /// before use; AllowRecomposition lets MEF set it again later, and the setter's
        /// notification updates bindings when that happens.
        /// </summary>
        [Import(AllowDefault = true, AllowRecomposition = true)]
        public ILessonPreparationModule LessonPreparation
        {
            get
            {
                return lessonPreparation;
            }
            set
            {
                lessonPreparation = value;
                RaisePropertyChanged(() => LessonPreparation);
            }
        }

        [Import(AllowDefault = true, AllowRecomposition = true)]
        public IHomeworkModule Homework
        {
            get
            {
                return homework;
            }
            set
            {
                homework = value;
                RaisePropertyChanged(() => Homework);
            }
        }

        [Import(AllowDefault = true, AllowRecomposition = true)]
        public IFloatingModule Floating
        {
            get
            {
                return floating;
            }
            set
            {
                floating = value;
                RaisePropertyChanged(() => Floating);
            }
        }

        [Import(AllowDefault = true, AllowRecomposition = true)]
        public IVideoPlayerModule VideoPlayer
        {
            get
            {
                return videoPlayer;
            }
            set
            {
                videoPlayer = value;
                RaisePropertyChanged(() => VideoPlayer);
            }
        }

        [Import(AllowDefault = true, AllowRecomposition = true)]
        public LauncherModule Launcher
        {
            get
            {
                return launcher;
            }
            set
            {
                launcher = value;
                RaisePropertyChanged(() => Launcher);
            }
        }

        [Import(AllowDefault = true, AllowRecomposition = true)]
        public IStudentFileModule StudentFile
        {
            get
            {
                return studentFile;
            }
            set
            {
                studentFile = value;
                RaisePropertyChanged(() => StudentFile);
            }
        }

        [Import(AllowDefault = true, AllowRecomposition = true)]
        public IVoiceAssistantModule VoiceAssistant
        {
            get
            {
                return voiceAssistant;
            }
            set
            {
                voiceAssistant = value;
                RaisePropertyChanged(() => VoiceAssistant);
            }
        }

        #endregion

        #region 方法

        /// <summary>
        /// The command is created on first read and reused afterward, so every binding shares one
        /// instance.
        /// </summary>
        public ICommand OnClickCommand
        {
            get
            {
                if (onClickCommand == null)
                {
                    onClickCommand = new DelegateCommand<NoticeData>(OnClick);
                }
                return onClickCommand;
            }
        }
        private void OnClick(NoticeData data)
        {
            if (null != data)
            {
                // Only MsgType values 4, 2, 5 and 1 are handled; a notice with any other type does
                // nothing when clicked.
                if (data.Notice.MsgType == 4)
                {
                    // LastAudioArg is compared by reference with the clicked notice. Clicking the
                    // notice that is already loaded stops it if it is playing and restarts it if
                    // not, while clicking a different notice always loads and plays that one.
                    if (MyClassAudioPlayer.Instance.LastAudioArg == data)
                    {
                        if (MyClassAudioPlayer.Instance.Started)
                        {
                            MyClassAudioPlayer.Instance.Stop();
                        }
                        else
                        {
                            MyClassAudioPlayer.Instance.Load(data);
                            MyClassAudioPlayer.Instance.Play(1.0f);
                        }
                    }
                    else
                    {
                        MyClassAudioPlayer.Instance.Load(data);
                        MyClassAudioPlayer.Instance.Play(1.0f);
                    }
                }
                else if (data.Notice.MsgType == 2)
                {
                    UICommon.SimpleVideoMgr.Instance.Start(data.Notice.Msg);
                }
                else if (data.Notice.MsgType == 5)
                {
                    // Process.Start on the message text fails if no file or handler matches; the
                    // exception text is shown for two seconds and does not leave this method.
                    try
                    {
                        System.Diagnostics.Process.Start(data.Notice.Msg);
                    }
                    catch(Exception ex)
                    {
                        Notification.Notify(ex.Message, "", System.Windows.HorizontalAlignment.Center, System.Windows.VerticalAlignment.Center, NotifyIcon.Information, true, 2000);
                    }
                }
                else if (data.Notice.MsgType == 1)
                {
                    // Builds the viewer list from every image notice in the current list, in list
                    // order, not just the clicked one, so the viewer can move between them.
                    int index = -1;
                    var imageDescriptons = new List<UICommon.Models.ImageDescription>();
                    int defaultIndex = 0;
                    foreach (var n in this.Notices)
                    {
                        if (n.Notice.MsgType == 1)
                        {
                            var imageDesc = new UICommon.Models.ImageDescription();
                            imageDesc.Name = n.Notice.Msg;
                            // Notices whose file is missing are skipped and do not advance index,
                            // so positions count only images that will actually be shown.
                            if (System.IO.File.Exists(imageDesc.Name))
                            {
                                index++;
                                imageDescriptons.Add(imageDesc);
                                if (n == data)
                                {
                                    // Stores the clicked image's position plus one. If the clicked
                                    // notice is the third existing image, index is 2 and
                                    // defaultIndex is 3; if its file is missing, defaultIndex
                                    // keeps its starting value of 0.
                                    defaultIndex = index + 1;
                                }
                            }
                        }
                    }

                    var picture = new UICommon.Controls.PictureView();
                    picture.InitData(imageDescriptons, defaultIndex);
                    UICommon.PictureViewHelper.ShowPicture(picture, null, "");
                }
            }
        }

        #endregion

        #region GetHieghtItem

        /// <summary>
        /// A new delegate is created on each read, but they all point to the same handler and share
        /// the per-notice cache.
        /// </summary>
        public GetItemHeightEventHandler GetItemHeightEvent
        {
            get { return new GetItemHeightEventHandler(OnGetItemHeightEvent); }
        }

        /// <summary>
        /// Measures wrapped text height at a given width and caches both the height and the width
        /// on the notice, so later calls at the same width skip the layout pass.
        /// </summary>
        private double MeasureTextHeight(NoticeData noticeData,
        double fontSize,
        string fontFamily,
        double lineHeight,
        double width)
        {
            // The comparison and the cache use the width after this cut, so a caller passing 672
            // measures and stores 652.
            width -= 20;
            double itemHeight = 0;
            // Any change in container width invalidates the cached height, so rows are measured
            // again after a resize.
            if (noticeData.ContainerWidth != width)
            {
                // The TextBlock is never added to the visual tree; it exists only so Measure and
                // Arrange can compute the wrapped height.
                System.Windows.Controls.TextBlock block = new System.Windows.Controls.TextBlock()
                {
                    FontSize = fontSize,
                    FontFamily = new FontFamily(fontFamily),
                    Text = noticeData.Notice.Msg,
                    TextWrapping = TextWrapping.Wrap,
                    LineHeight = lineHeight,
                };
                Size constraint = new Size(width, 0);
                block.Measure(constraint);
                block.Arrange(new Rect(constraint));
                itemHeight = block.ActualHeight;
                noticeData.ItemHeight = itemHeight;
                noticeData.ContainerWidth = width;
            }
            else
            {
                itemHeight = noticeData.ItemHeight;
            }
            return itemHeight;
        }

        /// <summary>
        /// 设置公告项的高度
        /// </summary>
        /// <param name="itemsControl"></param>
        /// <param name="obj"></param>
        /// <returns></returns>
        private double OnGetItemHeightEvent(System.Windows.Controls.ItemsControl itemsControl, object obj)
        {
            var item = obj as NoticeData;
            // A notice whose type is not listed below keeps this default of 105.
            var height = 105d;
            switch (item.Notice.MsgType)
            {
                case 1:
                case 2:
                    height = 130d;
                    break;
                // 70 is below the floor at the end, so type 4 rows also end up at 105.
                case 4:
                    height = 70d;
                    break;
                // Plain-text notices are measured only after the list has been laid out; while
                // ActualWidth is still 0 they keep the default 105.
                case 0:
                    if (itemsControl.ActualWidth > 0)
                    {
                        // Subtracts 328 from the list width before MeasureTextHeight removes 20
                        // more. With a 1000-pixel list the text is measured at 652; if it comes
                        // out 100 high, the row is 100 + 30 + 10 = 140.
                        height = MeasureTextHeight(item, 22, "微软雅黑", 5, itemsControl.ActualWidth - 18 - 207 - 23 - 20 - 60) + 30;
                        height += 10;
                    }
                    break;
                default:
                    break;
            }
            // Floor for every type: a single short line measuring 50 gives 90, which is raised to
            // 105 here.
            if (height < 105d)
            {
                height = 105d;
            }
            return height;
        }

        #endregion

    }
}
