/*
 * Runs the teacher launcher screen: button clicks and voice commands both lead to the same helper
 * methods, which look up Prism modules through the service locator and either show them in
 * ContentGrid or start external programs. Text from the voice recognition event is queued in a
 * message pool, converted to pinyin and scored against a precomputed pinyin table of menu names; a
 * strong enough match opens that menu. Locally recognized commands skip the scoring and name the
 * menu directly. Option changes, a one-second clock tick and the notice list's long-press delete
 * popup all update the view model, which is also the DataContext. OnImportsSatisfied must run
 * before Loaded, because Loaded subscribes through the event aggregator that it stores.
 */
using Velrifen.TeacherSimple.Infrastructure.Events;
using Velrifen.TeacherSimple.Infrastructure.Models;
using Velrifen.TeacherSimple.Infrastructure.Modules;
using Velrifen.TeacherSimple.Infrastructure.Option;
using Velrifen.TeacherSimple.Launcher.Helper;
using Velrifen.TeacherSimple.Launcher.Models;
using Velrifen.TeacherSimple.UICommon.Controls;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.ServiceLocation;
using Pinyin4net.Format;
using PinYinCommon;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;
using UIUtility;
using Utility.ThreadSupport;
using WpfUtility.Controls;

namespace Velrifen.TeacherSimple.Launcher.Views
{
    /// <summary>
    /// NewMainView.xaml 的交互逻辑
    /// </summary>
    [Export(typeof(NewMainView))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class NewMainView : UserControl, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// Maps each menu name to every pinyin spelling of it, one per reading of its polyphonic
        /// characters, so a spoken phrase can match any reading; filled once in OnImportsSatisfied
        /// and only read afterwards by DoMatch.
        /// </summary>
        private Dictionary<string, List<string>> menuPinyins = new Dictionary<string, List<string>>();

        private PinyinGenerator pinyinGenerator = new PinyinGenerator();
        /// <summary>
        /// Used on both menu names and spoken text, so the two sides are compared in the same
        /// homophone-normalized form before any scoring.
        /// </summary>
        private PinyinSimilarity pinyinSimilarity = new PinyinSimilarity(true, "加减");
        private LevenshteinDistance levenshteinDistance = new LevenshteinDistance();
        /// <summary>
        /// Shared by menu table building and matching; the constructor fixes it to uppercase with
        /// tone numbers, so both sides are spelled the same way.
        /// </summary>
        private HanyuPinyinOutputFormat pinyinFormat = new HanyuPinyinOutputFormat();

        public NewMainView()
        {
            InitializeComponent();

            this.pinyinFormat.CaseType = Pinyin4net.Format.HanyuPinyinCaseType.UPPERCASE;
            this.pinyinFormat.ToneType = Pinyin4net.Format.HanyuPinyinToneType.WITH_TONE_NUMBER;

            // Lets placePopup compute the position itself, so any child put into CenterPopup
            // appears centered over the whole grid.
            this.CenterPopup.CustomPopupPlacementCallback = new CustomPopupPlacementCallback(this.placePopup);

            // Each notice row takes the height the view model gives for it, again when the list's
            // width changes.
            this.NoticeListBox.ItemContainerGenerator.StatusChanged += NoticeListBox_ItemHeightChanged;
            this.NoticeListBox.SizeChanged += NoticeListBox_ItemHeightChanged;

            // The pool's handler is wired once, here, while the pool is started and disposed with
            // Loaded and Unloaded.
            this.voicePools.ProcessDataEvent += VoicePools_ProcessDataEvent;

            this.Loaded += NewMainView_Loaded;
            this.Unloaded += NewMainView_Unloaded;

            // Drives the clock shown by the view model, refreshed once per second only while the
            // view is loaded.
            this.dispatcherTimer = new DispatcherTimer();
            this.dispatcherTimer.Interval = TimeSpan.FromSeconds(1);
            this.dispatcherTimer.Tick += DispatcherTimer_Tick;

            // Subscribed for the control's whole lifetime, not tied to Loaded and Unloaded like
            // the voice subscriptions.
            OptionMgr.Instance.OptionChangedEvent += OnOptionChangedEvent;
        }

        /// <summary>
        /// The sender is the changed option object itself; only the e-book, double classroom and
        /// video option types are copied into the view model, and any other type is ignored.
        /// </summary>
        private void OnOptionChangedEvent(object sender, EventArgs e)
        {
            if (sender is EbookOption)
            {
                var ebookOption = sender as EbookOption;
                // Queued onto the application dispatcher, so the view model is updated on the UI
                // thread whichever thread raised the event.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    this.ViewModel.EbookOption = ebookOption;
                }));
            }
            else if (sender is DoubleClassroomOption)
            {
                var dbClassroomOption = sender as DoubleClassroomOption;
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    this.ViewModel.DoubleClassroomOption = dbClassroomOption;
                }));
            }
            else if (sender is VideoOption)
            {
                var videoOption = sender as VideoOption;
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    this.ViewModel.VideoOption = videoOption;
                }));
            }

        }

        private void NoticeListBox_ItemHeightChanged(object sender, EventArgs e)
        {
            var getItemHeight = this.ViewModel.GetItemHeightEvent;
            foreach (var item in this.NoticeListBox.Items)
            {
                var container = this.NoticeListBox.ItemContainerGenerator.ContainerFromItem(item) as FrameworkElement;
                if (container != null)
                {
                    container.Height = getItemHeight(this.NoticeListBox, item);
                }
            }
        }

        private void DispatcherTimer_Tick(object sender, EventArgs e)
        {
            this.ViewModel.CurrentTime = DateTime.Now;
        }

        /// <summary>
        /// Drops stale recognitions when a backlog forms: with more than 3 items waiting, only text
        /// recognized less than 100 ms ago is matched. For example, with 5 queued items, one
        /// recognized 250 ms earlier is skipped, while with 2 queued it would still be matched.
        /// </summary>
        private void VoicePools_ProcessDataEvent(VoiceRecognitionModel t)
        {
            if (voicePools.GetCount() > 3)
            {
                if ((DateTime.Now - t.Time).TotalMilliseconds < 100.0)
                {
                    this.DoMatch(t.Content);
                }
            }
            else
            {
                this.DoMatch(t.Content);
            }
        }

        //拼音匹配 
        private void DoMatch(string str)
        {
            // Runs synchronously on the UI thread because it reads popup state and view-model
            // flags; the pool's caller waits until matching and any menu opening are done.
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                // Matching runs only when the launcher is visible, or when it is in the tray while
                // the floating module is started; while a class is unbound or the center popup is
                // open, speech is ignored.
                if (!this.ViewModel.Launcher.IsTray || (this.ViewModel.Launcher.IsTray && this.ViewModel.Floating.IsStarted))
                {
                    if (this.ViewModel.Launcher.ClassBound && !this.CenterPopup.IsOpen)
                    {
                        //同音词转换 
                        str = this.pinyinSimilarity.ChangeOurWordsWithPinyin(str);
                        // Produces one uppercase, tone-numbered spelling per reading of the
                        // normalized text, mirroring how InitMenuPinyin built the table.
                        var inputPinYins = this.pinyinGenerator.CreateWidhtPolyphone(str, this.pinyinFormat);
                        // poz holds the best score seen so far and menuName its menu; higher
                        // scores mean closer spellings, and only a strictly higher score replaces
                        // the leader, so on a tie the menu met first wins.
                        float poz = 0;
                        string menuName = null;
                        foreach (var menu in this.menuPinyins)
                        {
                            foreach (var menuPinyin in menu.Value)
                            {
                                foreach (var inputPinYin in inputPinYins)
                                {
                                    float per = this.levenshteinDistance.Levenshtein(menuPinyin, inputPinYin);
                                    if (per > poz)
                                    {
                                        poz = per;
                                        menuName = menu.Key;
                                    }
                                    // A score of 1 counts as a full match, so scanning the
                                    // remaining spoken spellings for this menu spelling stops
                                    // there.
                                    if (poz >= 1) { break; }
                                }
                            }
                        }
                        // Scores of 0.6 or lower open nothing. For example, a best score of 0.75
                        // for the homework menu opens it, while a best of 0.55 leaves the screen
                        // unchanged.
                        if (poz > 0.6)
                        {
                            this.ShowMenu(menuName);
                        }
                    }
                }
            }));
        }
        
        //显示菜单 
        private void ShowMenu(string menuName)
        {
            // Voice paths pass true to the onlyStart methods, so a spoken command only ever opens
            // a module and never toggles an open one closed; names that match no constant do
            // nothing.
            if (menuName == MenuNames.Ebook)
            {
                this.Ebook();
            }
            else if (menuName == MenuNames.Homework)
            {
                this.Homework(true);
            }
            else if (menuName == MenuNames.VelrifenTV)
            {
                this.TV();
            }
            else if (menuName == MenuNames.MyClass)
            {
                this.MyClass(true);
            }
            else if (menuName == MenuNames.StudentFile)
            {
                this.StudentFile(true);
            }
            else if (menuName == MenuNames.Teachingresource)
            {
                this.Teachingresource(true);
            }
            else if (menuName == MenuNames.TeachingTool)
            {
                this.TeachingTool(true);
            }
            else if (menuName == MenuNames.DoubleClassroom)
            {
                this.DoubleClassroom();
            }
        }

        /// <summary>
        /// Buffers recognition results off the event thread; Start and Dispose are tied to Loaded
        /// and Unloaded, and its handler decides which items are matched.
        /// </summary>
        private MessagePool<VoiceRecognitionModel> voicePools = new MessagePool<VoiceRecognitionModel>();

        /// <summary>
        /// Undoes exactly what Loaded set up, so a hidden view neither reacts to speech nor ticks
        /// the clock.
        /// </summary>
        private void NewMainView_Unloaded(object sender, RoutedEventArgs e)
        {
            this.voicePools.Dispose();
            this.eventAggregator.GetEvent<VoiceRecognitionEvent>().Unsubscribe(OnVoiceRecognitionEvent);
            this.dispatcherTimer.Stop();
        }

        private void NewMainView_Loaded(object sender, RoutedEventArgs e)
        {
            this.voicePools.Start();
            this.eventAggregator.GetEvent<VoiceRecognitionEvent>().Subscribe(OnVoiceRecognitionEvent);
            this.dispatcherTimer.Start();
        }

        /// <summary>
        /// Only queues the result; the pool hands it back through VoicePools_ProcessDataEvent,
        /// where stale items are filtered.
        /// </summary>
        private void OnVoiceRecognitionEvent(VoiceRecognitionModel voiceRecognition)
        {
            this.voicePools.Add(voiceRecognition);
        }

        /// <summary>
        /// Stored as the DataContext, so XAML bindings such as the notice list's ItemsSource read
        /// the same instance this code updates.
        /// </summary>
        [Import]
        public NewMainViewModel ViewModel
        {
            get { return (NewMainViewModel)this.DataContext; }
            set { this.DataContext = value; }
        }

        private DispatcherTimer dispatcherTimer;
        private IEventAggregator eventAggregator;

        /// <summary>
        /// The popup of the most recently long-pressed notice; shared by the long-press, release
        /// and scroll handlers so only that one popup is closed or reopened.
        /// </summary>
        private Popup deletePopup;
        /// <summary>
        /// Ensures the scroll handler is attached to the notice list's ScrollViewer at most once,
        /// however many long presses occur.
        /// </summary>
        private bool scrollEventBinding;

        /// <summary>
        /// Called by MEF after ViewModel is imported, so the view model is usable here; builds the
        /// menu pinyin table, wires local voice commands and copies the current options into the
        /// view model.
        /// </summary>
        public void OnImportsSatisfied()
        {
            ServiceLocator.Current.GetInstance<IModuleManager>().LoadModule(typeof(IVideoPlayerModule).FullName);

            // Loaded depends on this field being set here first, because it subscribes to the
            // voice recognition event through it.
            this.eventAggregator = ServiceLocator.Current.GetInstance<IEventAggregator>();

            // This list is the single source of voice-reachable menus: it fills the pinyin table
            // and is handed to the voice assistant, and ShowMenu has a branch for each entry.
            List<string> menoNames = new List<string>();
            menoNames.Add(MenuNames.Ebook);
            menoNames.Add(MenuNames.Homework);
            menoNames.Add(MenuNames.VelrifenTV);
            menoNames.Add(MenuNames.MyClass);
            menoNames.Add(MenuNames.StudentFile);
            menoNames.Add(MenuNames.Teachingresource);
            menoNames.Add(MenuNames.TeachingTool);
            menoNames.Add(MenuNames.DoubleClassroom);
            foreach (var menuName in menoNames)
            {
                InitMenuPinyin(menuName, this.menuPinyins);
            }
            this.ViewModel.VoiceAssistant.InitMenus(menoNames.ToArray());

            // Delivered on the UI thread by Prism, so OnLoaclVoice can read CenterPopup without
            // marshalling.
            this.eventAggregator.GetEvent<VoiceLocalRecognitionEvent>()
                .Subscribe(OnLoaclVoice, ThreadOption.UIThread);

            // Seeds the view model with the current settings; OnOptionChangedEvent keeps them up
            // to date afterwards.
            this.ViewModel.EbookOption = OptionMgr.Instance.GetSettings<EbookOption>();
            this.ViewModel.DoubleClassroomOption = OptionMgr.Instance.GetSettings<DoubleClassroomOption>();
            this.ViewModel.VideoOption = OptionMgr.Instance.GetSettings<VideoOption>();
        }

        private void OnLoaclVoice(VoiceLocalRcognitionModel voiceLocalRcognitionModel)
        {
            // Local recognition gives the menu name itself, so no pinyin scoring is done; it acts
            // only for custom commands while the assistant is awake and the center popup is
            // closed.
            if (voiceLocalRcognitionModel.VoiceType == VoiceLocalTypes.Menu &&
                this.ViewModel.VoiceAssistant.IsAwake &&
                !this.CenterPopup.IsOpen)
            {
                this.ShowMenu(voiceLocalRcognitionModel.Text);
            }
        }

        private void InitMenuPinyin(string name, Dictionary<string, List<string>> menuPinyins)
        {
            // A name already in the table keeps its first entry instead of Dictionary.Add throwing
            // on a duplicate key.
            if (!menuPinyins.ContainsKey(name))
            {
                string pinyinChangedStr = this.pinyinSimilarity.ChangeOurWordsWithPinyin(name);
                var menuPinYins = this.pinyinGenerator.CreateWidhtPolyphone(pinyinChangedStr, this.pinyinFormat);
                menuPinyins.Add(name, menuPinYins);
            }
        }

        public void InitQrCode()
        {
            // Uses DeviceName, falling back to ClassName when it is null or empty.
            var name = this.ViewModel.TeacherNotice.ClassBinding.DeviceName;
            if (string.IsNullOrEmpty(name)) name = this.ViewModel.TeacherNotice.ClassBinding.ClassName;
            // The code text is "#!", the Base64 of the UTF-8 device ID string, "@", then the
            // Base64 of the chosen name; Base64 keeps any characters in the name from clashing
            // with the separators.
            this.deviceQrCodeNet.Text = string.Format("#!" +
                                                      Convert.ToBase64String(
                                                          Encoding.UTF8.GetBytes(
                                                              this.ViewModel.TeacherNotice.ClassBinding.DeviceID.ToString())) +
                                                      "@" +
                                                      Convert.ToBase64String(Encoding.UTF8.GetBytes(name)));
        }

        public CustomPopupPlacement[] placePopup(Size popupSize, Size targetSize, Point offset)
        {
            CustomPopupPlacement cpp;
            // The child is whatever was last put into CenterPopup; the size passed in by WPF is
            // not used, the child's actual size is.
            FrameworkElement dialog = this.CenterPopup.Child as FrameworkElement;

            Point point = new Point();
            // Without a child element the popup lands at (0,0). For example, a 1920×1080 grid and
            // a 600×400 dialog give the point (660, 340).
            if (dialog != null)
            {
                //点在遮罩层（全屏）中心
                point.X = (MainGrid.ActualWidth - dialog.ActualWidth) / 2;
                point.Y = (MainGrid.ActualHeight - dialog.ActualHeight) / 2;
            }

            cpp = new CustomPopupPlacement(point, PopupPrimaryAxis.Horizontal);

            return new CustomPopupPlacement[] { cpp };
        }

        /// <summary>
        /// 双击最大化窗口，按住拖动窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HeaderGrid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The second click of a double-click maximizes the window; a single press starts a
            // drag, and DragMove is only called while the left button is still down, as it
            // requires.
            if (e.ClickCount == 2)
            {
                Window.GetWindow(this).WindowState = WindowState.Maximized;
            }
            else if (e.ButtonState == MouseButtonState.Pressed)
            {
                Window.GetWindow(this).DragMove();
            }
        }

        /// <summary>
        /// 绑定班级
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ClassBindingButton_Click(object sender, RoutedEventArgs e)
        {
            ServiceLocator.Current.GetInstance<ILoginStatusModule>().TryClassBingding(this.MainGrid);
        }

        /// <summary>
        /// 关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            // The nullable result closes the window only when it is true; false or null
            // (dismissed) keeps it open.
            bool? result = UIUtility.MessageBoxWrap.Show("确定退出?", "提示");
            if (result != null && (bool)result == true)
            {
                Window.GetWindow(this).Close();
            }
        }

        /// <summary>
        /// 教学工具
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TeachingToolButton_Click(object sender, RoutedEventArgs e)
        {
            this.TeachingTool(false);
        }

        /// <summary>
        /// With onlyStart false (button) a running floating module is closed, so the button
        /// toggles; with true (voice) it is shown again even when already started.
        /// </summary>
        private void TeachingTool(bool onlyStart)
        {
            var floatingModule = ServiceLocator.Current.GetInstance<IFloatingModule>();
            if (floatingModule.IsStarted && !onlyStart)
            {
                floatingModule.Close();
                return;
            }

            // Positions are taken from the primary screen size; on 1920×1080 this gives top 1080 −
            // 135 − 480 = 465 and left 1920 − 295 = 1625.
            double top = 0, left = 0;
            top = SystemParameters.PrimaryScreenHeight - 135 - 480;
            left = SystemParameters.PrimaryScreenWidth - 295;
            floatingModule.Show(top, left);
        }

        /// <summary>
        /// TV
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TVButton_Click(object sender, RoutedEventArgs e)
        {
            this.TV();
        }

        private void TV()
        {
            // The module is loaded before the class check, so it is available even when the
            // unbound notice is shown.
            ServiceLocator.Current.GetInstance<IModuleManager>().LoadModule(typeof(IVideoPlayerModule).FullName);

            if (this.ViewModel.Launcher.ClassBound)
            {
                ServiceLocator.Current.GetInstance<IVideoPlayerModule>().Show();
            }
            else
            {
                UIUtility.Notification.Notify("班级未绑定", string.Empty,
                HorizontalAlignment.Center, VerticalAlignment.Center,
                UIUtility.NotifyIcon.Error, true, 2000);
            }
        }

        /// <summary>
        /// 备课
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TeachingresourceButton_Click(object sender, RoutedEventArgs e)
        {
            this.Teachingresource(false);
        }

        /// <summary>
        /// Shares its pattern with Homework and StudentFile: load the module, toggle it off when
        /// clicked while running, otherwise require a bound class, clear other modules and present
        /// into ContentGrid.
        /// </summary>
        private void Teachingresource(bool onlyStart)
        {
            ServiceLocator.Current.GetInstance<IModuleManager>().LoadModule(typeof(ILessonPreparationModule).FullName);

            var lessonPreparationModule = ServiceLocator.Current.GetInstance<ILessonPreparationModule>();
            // Only a button click (onlyStart false) closes a running module; a voice command falls
            // through and leaves it open.
            if (lessonPreparationModule.IsStarted && !onlyStart)
            {
                lessonPreparationModule.UnPresent();
                return;
            }

            if (this.ViewModel.Launcher.ClassBound)
            {
                // Voice commands can arrive while the launcher is in the tray or a video is
                // playing, so the video player is closed if present and the window is restored
                // before presenting.
                if (onlyStart)
                {
                    var item = ServiceLocator.Current.GetAllInstances<IVideoPlayerModule>().FirstOrDefault();
                    if (item != null) item.Close();
                    this.ViewModel.Launcher.UnTray();
                    Window.GetWindow(this).Show();
                }
                // Skipping Present when already running avoids presenting the module into
                // ContentGrid twice.
                if (!lessonPreparationModule.IsStarted)
                {
                    this.UnPresentAll();

                    lessonPreparationModule.Present(this.ContentGrid,
                        this.ViewModel.TeacherNotice.ClassBinding.ClassID);
                }
            }
            else
            {
                UIUtility.Notification.Notify("班级未绑定", string.Empty,
                HorizontalAlignment.Center, VerticalAlignment.Center,
                UIUtility.NotifyIcon.Error, true, 2000);
            }


        }

        /// <summary>
        /// 布置作业
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HomeworkButton_Click(object sender, RoutedEventArgs e)
        {
            this.Homework(false);
        }

        private void Homework(bool onlyStart)
        {
            ServiceLocator.Current.GetInstance<IModuleManager>().LoadModule(typeof(IHomeworkModule).FullName);

            var homeworkModule = ServiceLocator.Current.GetInstance<IHomeworkModule>();
            if (homeworkModule.IsStarted && !onlyStart)
            {
                homeworkModule.UnPresent();
                return;
            }

            if (this.ViewModel.Launcher.ClassBound)
            {
                if (onlyStart)
                {
                    var item = ServiceLocator.Current.GetAllInstances<IVideoPlayerModule>().FirstOrDefault();
                    if (item != null) item.Close();
                    this.ViewModel.Launcher.UnTray();
                    Window.GetWindow(this).Show();
                }
                if (!homeworkModule.IsStarted)
                {
                    this.UnPresentAll();

                    // Unlike the other modules, homework also receives the class's row and column
                    // counts from the class binding.
                    homeworkModule.Present(this.ContentGrid,
                        this.ViewModel.TeacherNotice.ClassBinding.ClassID,
                        this.ViewModel.TeacherNotice.ClassBinding.RowNum,
                        this.ViewModel.TeacherNotice.ClassBinding.ColumnNum);
                }
            }
            else
            {
                UIUtility.Notification.Notify("班级未绑定", string.Empty,
                HorizontalAlignment.Center, VerticalAlignment.Center,
                UIUtility.NotifyIcon.Error, true, 2000);
            }
        }

        /// <summary>
        /// 我的班级
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MyClassButton_Click(object sender, RoutedEventArgs e)
        {
            this.MyClass(false);
        }

        /// <summary>
        /// Has no module of its own: it clears the other modules so ContentGrid shows its own
        /// content, restores the window for voice commands and resets the red-dot counter to 0; it
        /// does nothing while no class is bound.
        /// </summary>
        private void MyClass(bool onlyStart)
        {
            if (this.ViewModel.Launcher.ClassBound)
            {
                this.UnPresentAll();
                if (onlyStart)
                {
                    var item = ServiceLocator.Current.GetAllInstances<IVideoPlayerModule>().FirstOrDefault();
                    if (item != null) item.Close();
                    this.ViewModel.Launcher.UnTray();
                    Window.GetWindow(this).Show();
                }
                this.ViewModel.Launcher.RedDot = 0;
            }
        }

        /// <summary>
        /// 电子书
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EbookButton_Click(object sender, RoutedEventArgs e)
        {
            this.Ebook();
        }

        private void Ebook()
        {
            // Reads the saved option each time rather than the view model copy, so a path set
            // moments ago in settings is used.
            var option = OptionMgr.Instance.GetSettings<EbookOption>();
            // A missing or unset book path opens the general settings instead of failing; this
            // caller passes true as the second flag, while the double classroom passes true as the
            // third.
            if (!File.Exists(option.BookPath))
            {
                ServiceLocator.Current.GetInstance<IGeneralSettingModule>().Show(false, true, false);
            }
            else
            {
                try
                {
                    // Process.Start with a file path lets the shell open it with its associated
                    // program; any failure is reported as a notification rather than thrown.
                    Process.Start(option.BookPath);
                }
                catch (Exception ex)
                {
                    UIUtility.Notification.Notify(ex.Message, string.Empty,
                    HorizontalAlignment.Center, VerticalAlignment.Center,
                    UIUtility.NotifyIcon.Error, true, 2000);
                }
            }
        }

        /// <summary>
        /// 学生文件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void StudentFileButton_Click(object sender, RoutedEventArgs e)
        {
            this.StudentFile(false);
        }

        private void StudentFile(bool onlyStart)
        {
            ServiceLocator.Current.GetInstance<IModuleManager>().LoadModule(typeof(IStudentFileModule).FullName);

            var studentFileModule = ServiceLocator.Current.GetInstance<IStudentFileModule>();
            if (studentFileModule.IsStarted && !onlyStart)
            {
                studentFileModule.UnPresent();
                return;
            }

            if (this.ViewModel.Launcher.ClassBound)
            {
                if (onlyStart)
                {
                    var item = ServiceLocator.Current.GetAllInstances<IVideoPlayerModule>().FirstOrDefault();
                    if (item != null) item.Close();
                    this.ViewModel.Launcher.UnTray();
                    Window.GetWindow(this).Show();
                }
                if (!studentFileModule.IsStarted)
                {
                    this.UnPresentAll();
                    studentFileModule.Present(this.ContentGrid,
                        this.ViewModel.TeacherNotice.ClassBinding.ClassID);
                }
            }
            else
            {
                UIUtility.Notification.Notify("班级未绑定", string.Empty,
                    HorizontalAlignment.Center, VerticalAlignment.Center,
                    UIUtility.NotifyIcon.Error, true, 2000);
            }
        }

        private void MinButton_Click(object sender, RoutedEventArgs e)
        {
            // Moves the launcher to the tray; while there, DoMatch ignores speech unless the
            // floating module is started.
            this.ViewModel.Launcher.Tray();
        }

        private void SettingButton_Click(object sender, RoutedEventArgs e)
        {
            this.SettingPopup.IsOpen = true;
        }

        private void FriendMoreButton_Click(object sender, RoutedEventArgs e)
        {
            // The friend list is copied from this view model before the view is shown centered in
            // CenterPopup.
            FriendTeacherView friendTeacherView = ServiceLocator.Current.GetInstance<FriendTeacherView>();
            friendTeacherView.ViewModel.Users = this.ViewModel.Users;
            this.CenterPopup.Child = friendTeacherView;
            this.CenterPopup.IsOpen = true;
        }

        private void UnBindingButton_Click(object sender, RoutedEventArgs e)
        {
            this.ViewModel.Launcher.UnBound();
        }

        private void SettingDetailButton_Click(object sender, RoutedEventArgs e)
        {
            ServiceLocator.Current.GetInstance<IGeneralSettingModule>().Show(false, false, false);
        }

        private void RegisterButton_Click(object sender, RoutedEventArgs e)
        {
            ServiceLocator.Current.GetInstance<IRegisterModule>().Show();
        }

        private void DownButton_Click(object sender, RoutedEventArgs e)
        {
            // The settings popup is closed first so only the centered download view remains on
            // screen.
            this.SettingPopup.IsOpen = false;
            ILoginStatusModule viewModel = ServiceLocator.Current.GetInstance<ILoginStatusModule>();
            this.CenterPopup.Child = viewModel.GetDownload();
            this.CenterPopup.IsOpen = true;
        }

        private void UpdateCheckButton_Click(object sender, RoutedEventArgs e)
        {
            this.SettingPopup.IsOpen = false;
            this.ViewModel.Launcher.VersionCheckBegin(true);
        }

        private void FeedbackButton_Click(object sender, RoutedEventArgs e)
        {
            var loginStatusModule = ServiceLocator.Current.GetInstance<ILoginStatusModule>();
            TucaoHelper tucao = new TucaoHelper();
            // Builds the feedback page content from the class binding's BrandDeviceID and this
            // program's version.
            var sb = tucao.Create(
                this.ViewModel.TeacherNotice.ClassBinding.BrandDeviceID,
                VersionChecker.CurrentVersion);

            byte[] data = Encoding.UTF8.GetBytes(sb.ToString());

            // A single ".html" file in the temp folder is reused on every click, and the shell
            // opens it in the default browser.
            string tempPath = Path.Combine(Path.GetTempPath(), "TeacherSimpleFeedback.html");

            FileStream fs = File.Create(tempPath);
            fs.Write(data, 0, data.Length);
            fs.Close();

            try
            {
                Process.Start(tempPath);
            }
            catch (Exception ex)
            {
                UIUtility.Notification.Notify(ex.Message, string.Empty,
                    HorizontalAlignment.Center, VerticalAlignment.Center,
                    UIUtility.NotifyIcon.Error, true, 2000);
            }
        }

        /// <summary>
        /// Hides every presented module so only one occupies ContentGrid; GetAllInstances with
        /// FirstOrDefault returns nothing instead of failing when a module is not available, and
        /// the center popup is closed as well.
        /// </summary>
        public void UnPresentAll()
        {
            var lessonPreparationModule = ServiceLocator.Current.GetAllInstances<ILessonPreparationModule>().FirstOrDefault();
            if (lessonPreparationModule != null) lessonPreparationModule.UnPresent();

            var studentFileModule = ServiceLocator.Current.GetAllInstances<IStudentFileModule>().FirstOrDefault();
            if (studentFileModule != null) studentFileModule.UnPresent();

            var homeworkModule = ServiceLocator.Current.GetAllInstances<IHomeworkModule>().FirstOrDefault();
            if (homeworkModule != null) homeworkModule.UnPresent();

            this.CenterPopup.IsOpen = false;
        }

        private void VoiceAssistantButton_Click(object sender, RoutedEventArgs e)
        {
            // Loading the module first ensures the locator can resolve it, even if the voice
            // button has never been used.
            ServiceLocator.Current.GetInstance<IModuleManager>().LoadModule(typeof(IVoiceAssistantModule).FullName);

            var voiceAssistantModule = ServiceLocator.Current.GetInstance<IVoiceAssistantModule>();

            voiceAssistantModule.ShowSetting();
        }

        /// <summary>
        /// Starts the voice assistant if needed and then toggles it between awake and asleep. For
        /// example, when not started and StartDefault succeeds, the same click also wakes it; when
        /// it was already awake, the click puts it to sleep.
        /// </summary>
        private void CortanaButton_Click(object sender, RoutedEventArgs e)
        {
            if (this.ViewModel.Launcher.ClassBound)
            {

                ServiceLocator.Current.GetInstance<IModuleManager>().LoadModule(typeof(IVoiceAssistantModule).FullName);
                var voiceAssistantModule = ServiceLocator.Current.GetInstance<IVoiceAssistantModule>();
                // StartDefault returns false with a message on failure; that message is shown and
                // IsStarted stays false, so no awake toggling follows.
                if (!voiceAssistantModule.IsStarted)
                {
                    string message = null;
                    if (voiceAssistantModule.StartDefault(out message))
                    {
                        UIUtility.Notification.Notify("语音助手启动成功", string.Empty,
                            HorizontalAlignment.Center, VerticalAlignment.Center,
                            UIUtility.NotifyIcon.Success, true, 2000);
                    }
                    else
                    {
                        UIUtility.Notification.Notify(message, string.Empty,
                          HorizontalAlignment.Center, VerticalAlignment.Center,
                          UIUtility.NotifyIcon.Error, true, 2000);
                    }
                }

                if (voiceAssistantModule.IsStarted)
                {
                    if (!voiceAssistantModule.IsAwake)
                    {
                        voiceAssistantModule.Awake();
                    }
                    else
                    {
                        voiceAssistantModule.Sleep();
                    }
                }
            }
            else
            {
                UIUtility.Notification.Notify("班级未绑定", string.Empty,
                HorizontalAlignment.Center, VerticalAlignment.Center,
                UIUtility.NotifyIcon.Error, true, 2000);
            }
        }

        private void DoubleClassroomButton_Click(object sender, RoutedEventArgs e)
        {
            this.DoubleClassroom();
        }

        private void DoubleClassroom()
        {
            // Same flow as Ebook: a missing program path opens the settings with its third flag
            // set, an existing one is started through the shell.
            var option = OptionMgr.Instance.GetSettings<DoubleClassroomOption>();
            if (!File.Exists(option.Path))
            {
                ServiceLocator.Current.GetInstance<IGeneralSettingModule>().Show(false, false, true);
            }
            else
            {
                try
                {
                    Process.Start(option.Path);
                }
                catch (Exception ex)
                {
                    UIUtility.Notification.Notify(ex.Message, string.Empty,
                    HorizontalAlignment.Center, VerticalAlignment.Center,
                    UIUtility.NotifyIcon.Error, true, 2000);
                }
            }
        }

        private void DotButton_LongPressed(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The ScrollViewer can be null until the list's template is applied, so attaching is
            // retried on each long press until it succeeds once.
            if (this.NoticeListBox.ScrollViewer != null && !this.scrollEventBinding)
            {
                this.scrollEventBinding = true;
                this.NoticeListBox.ScrollViewer.ScrollChanged += ScrollViewer_ScrollChanged;
            }
            // Each notice row's LongPressButton carries its own DeletePopup in Tag, so the popup
            // for that row is remembered and opened.
            var dotButton = sender as Button;
            this.deletePopup = dotButton.Tag as Popup;

            this.deletePopup.IsOpen = true;
        }

        /// <summary>
        /// A popup stays put on screen while its row scrolls away, so any scroll closes the open
        /// delete popup.
        /// </summary>
        private void ScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (this.deletePopup != null && this.deletePopup.IsOpen)
            {
                this.deletePopup.IsOpen = false;
            }
        }

        private void DeleteNoticeButton_Click(object sender, RoutedEventArgs e)
        {
            // The button's DataContext is the row's NoticeData; the item is removed from the bound
            // list and deleted from storage by its notice ID.
            var notice = (sender as Button).DataContext as NoticeData;
            this.ViewModel.Notices.Remove(notice);
            ViewModel.Launcher.NoticeDao.Delete(notice.Notice.ID);
            // The change notice makes the list box rebind Notices so the removed row disappears
            // from the screen.
            this.ViewModel.OnRaisePropertyChanged("Notices");
        }

        /// <summary>
        /// Closing and reopening re-shows the remembered delete popup when the press is released;
        /// it does nothing before any long press has set deletePopup.
        /// </summary>
        private void DotButton_ReleasePressed(object sender, RoutedEventArgs e) {
            if (this.deletePopup != null)
            {
                this.deletePopup.IsOpen = false;
                this.deletePopup.IsOpen = true;
            }
        }

    }
}
