/*
 * Drives a class screen where a teacher picks students by click or by voice to change their points
 * and marks attendance for a check-in period. On load it fetches students, teachers and scores on
 * a background thread. It then fills the student tiles and the day and total rankings, hands the
 * names to the voice assistant, and downloads photos. Speech is converted to pinyin variants and
 * fuzzy-matched against each student's name variants; while a score view is open, speech goes to
 * that view instead. Attendance mode loads the check-in periods and each student's state, lets
 * buttons restate checked students, and saves only the states that changed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using HttpCommon.FileDownload;
using Velrifen.Adaptor.Common.Adaptors;
using Velrifen.Adaptor.Common.Models;
using Velrifen.TeacherSimple.Infrastructure.Events;
using Velrifen.TeacherSimple.Infrastructure.Models;
using Velrifen.TeacherSimple.Infrastructure.Modules;
using Velrifen.TeacherSimple.Infrastructure.Option;
using Velrifen.TeacherSimple.StudentFile.Models;
using Velrifen.TeacherSimple.StudentFile.Services;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.ServiceLocation;
using Nelibur.ObjectMapper;
using Pinyin4net;
using Pinyin4net.Format;
using PinYinCommon;
using UIUtility;
using Utility.EncryptSupport;
using Utility.PropertySupport;
using Utility.Serialize;
using Utility.ThreadSupport;
using WpfUtility.Controls;

namespace Velrifen.TeacherSimple.StudentFile.Views
{
    /// <summary>
    /// MainView.xaml 的交互逻辑
    /// </summary>
    [Export(typeof(MainView))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class MainView : UserControl, IPartImportsSatisfiedNotification
    {
        #region 成员

        /// <summary>
        /// Set while a background load runs; it blocks a second load and the floating scoreboard
        /// until SearchEnd or SearchException clears it.
        /// </summary>
        bool dataLoading;
        FileDownloader fileDownloader = new FileDownloader(5, true);
        /// <summary>
        /// Maps a local photo path to every student whose portrait URL saves there, so one finished
        /// download refreshes them all; entries are removed once their download ends.
        /// </summary>
        Dictionary<String, List<MyStudentInfo>> studentPortraits = new Dictionary<String, List<MyStudentInfo>>();
        HanyuPinyinOutputFormat pinyinFormat = new HanyuPinyinOutputFormat();
        PinyinGenerator pinyinGenerator = new PinyinGenerator();
        /// <summary>
        /// Converts recognized text into pinyin-friendly words; the same converter is used for
        /// spoken text and for student names, so both sides of a match go through identical rules.
        /// </summary>
        PinyinSimilarity pinyinSimilarity = new PinyinSimilarity(true, "加减");
        IEventAggregator eventAggregator;
        /// <summary>
        /// True while a student's score view is open; voice input then goes to that view rather
        /// than to name matching, and clicks by voice on other students are ignored.
        /// </summary>
        bool isScored;
        ScoreImpl scoreImpl;
        StudentScoreView currentStudentScoreView;
        ClassBrandAdaptor classBrandAdaptor;
        StudentAdaptor studentAdaptor;
        ClassAdaptor classAdaptor;
        PCStudentMienAdaptor pcStudentMienAdaptor;
        /// <summary>
        /// Queue of remote recognition results; its handler drops stale items when the queue backs
        /// up.
        /// </summary>
        MessagePool<VoiceRecognitionModel> voicePools = new MessagePool<VoiceRecognitionModel>();
        /// <summary>
        /// Keys are the close and exit words; values are their pinyin variants, passed to the score
        /// view so it can recognize a spoken close command.
        /// </summary>
        Dictionary<string, List<string>> closeStudents = new Dictionary<string, List<string>>();
        LevenshteinDistance levenshteinDistance = new LevenshteinDistance();
        /// <summary>
        /// Start of the day used for the day ranking; score changes are counted from this time, and
        /// opening the rank drop-down resets it when the date has changed.
        /// </summary>
        DateTime rankTime = DateTime.Now;
        ScoreboardView scoreboardView;
        /// <summary>
        /// Guards the one-time voice setup in MainView_Loaded; Release clears it so a later load
        /// subscribes again.
        /// </summary>
        bool started;
        /// <summary>
        /// Re-entry guard for AttendanceComboBox_SelectionChanged, which can set the selection
        /// itself and so raise the same event again.
        /// </summary>
        bool isChanged;
        /// <summary>
        /// The floating scoreboard window; null whenever it is not open, so the float button knows
        /// to build a new one.
        /// </summary>
        Window scoreboardW;
        #endregion

        #region 构造
        /// <summary>
        /// 构造
        /// </summary>
        public MainView()
        {
            // The pinyin format asks for lowercase text with tone numbers, so names and speech
            // produce comparable strings such as "zhang1".
            InitializeComponent();
            pinyinFormat.CaseType = HanyuPinyinCaseType.LOWERCASE;
            pinyinFormat.ToneType = HanyuPinyinToneType.WITH_TONE_NUMBER;
            // All four adaptors share the one service URL from the network settings.
            var option = OptionMgr.Instance.GetSettings<NetOption>();
            studentAdaptor = new StudentAdaptor(option.AdaptHttpUrl);
            classBrandAdaptor = new ClassBrandAdaptor(option.AdaptHttpUrl);
            classAdaptor = new ClassAdaptor(option.AdaptHttpUrl);
            pcStudentMienAdaptor = new PCStudentMienAdaptor(option.AdaptHttpUrl);
            this.Loaded += new RoutedEventHandler(MainView_Loaded);
            this.Unloaded += new RoutedEventHandler(MainView_Unloaded);
            fileDownloader.DownloadEvent += FileDownloader_DownloadEvent;
            voicePools.ProcessDataEvent += VoicePools_ProcessDataEvent;

            // Pinyin variants of the close and exit words are computed once here, using the same
            // conversion that DoMatch applies to speech.
            var closeStudent = "关闭";
            var exitStudent = "退出";
            var closeStudentPinyin = pinyinSimilarity.ChangeOurWordsWithPinyin(closeStudent);
            var exitStudentPinyin = pinyinSimilarity.ChangeOurWordsWithPinyin(exitStudent);
            closeStudents.Add(closeStudent, pinyinGenerator.CreateWidhtPolyphone(closeStudentPinyin, pinyinFormat));
            closeStudents.Add(exitStudent, pinyinGenerator.CreateWidhtPolyphone(exitStudentPinyin, pinyinFormat));
        }

        /// <summary>
        /// When more than three results are queued, only results younger than 100 ms are matched,
        /// so a backlog of old speech is skipped. For example, with five queued, one recognized 300
        /// ms ago is dropped and one from 50 ms ago is matched. With three or fewer queued, every
        /// result is matched.
        /// </summary>
        void VoicePools_ProcessDataEvent(VoiceRecognitionModel t)
        {
            if (voicePools.GetCount() > 3)
            {
                if ((DateTime.Now - t.Time).TotalMilliseconds < 100)
                {
                    DoMatch(t.Content);
                }
            }
            else
            {
                DoMatch(t.Content);
            }
        }


        /// <summary>
        /// Progress events are ignored; only the end of a download, successful or not, matters. The
        /// work is marshalled to the UI dispatcher because studentPortraits and the student objects
        /// are bound to the UI.
        /// </summary>
        void FileDownloader_DownloadEvent(string savePath, string url, HttpCommon.FileDownload.DownLoadStatuses status, long downloadCount, long totalCount)
        {
            if (status == HttpCommon.FileDownload.DownLoadStatuses.IsDownError || status == HttpCommon.FileDownload.DownLoadStatuses.IsDownCompleted)
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (studentPortraits.ContainsKey(savePath))
                        {
                            foreach (var item in studentPortraits[savePath])
                            {
                                // Assigning Portrait its own value runs its setter again now that
                                // the file exists on disk, so bound images can reload.
                                item.Portrait = item.Portrait;
                            }

                            // Removing the path means any later event for the same file does
                            // nothing.
                            studentPortraits.Remove(savePath);
                        }
                    }));
            }
        }

        /// <summary>
        /// Unloading tears down voice handling, downloads and the floating scoreboard through
        /// Release.
        /// </summary>
        void MainView_Unloaded(object sender, RoutedEventArgs e)
        {
            Release();
        }

        void MainView_Loaded(object sender, RoutedEventArgs e)
        {
            // Voice setup happens once per Release cycle: load the voice assistant module, listen
            // for local and remote recognition, and start the result queue.
            if (!started)
            {
                started = true;
                var module = ServiceLocator.Current.GetInstance<IModuleManager>();
                module.LoadModule(typeof(IVoiceAssistantModule).FullName);
                // Local recognition is delivered on the UI thread because the handler opens or
                // closes views directly.
                eventAggregator.GetEvent<VoiceLocalRecognitionEvent>().Subscribe(OnLoaclVoice, ThreadOption.UIThread);
                eventAggregator.GetEvent<VoiceRecognitionEvent>().Subscribe(OnVoiceRecognitionEvent);
                voicePools.Start();
            }

            // The background load gets the class ID, the cached students and teachers, and the
            // voice assistant. Null lists tell SearchBegin to fetch them from the server.
            if (!dataLoading)
            {
                dataLoading = true;

                BackgroundThread.Run(new Tuple<int, List<MyStudentData>, List<TeacherInfo>, IVoiceAssistantModule>(ViewModel.ClassID, ViewModel.StudentFile.Students, ViewModel.StudentFile.Teachers, ViewModel.VoiceAssistant),
                    mainGrid,
                    this.SearchBegin,
                    this.SearchEnd,
                    this.SearchException
                    );
            }
        }

        /// <summary>
        /// Handles commands from the local recognizer, but only while the assistant is awake and
        /// the student file is started. A Student command opens the student whose
        /// punctuation-free name equals the text exactly. A CloseStudent command closes the popup
        /// that hosts the open score view, if one is found.
        /// </summary>
        private void OnLoaclVoice(VoiceLocalRcognitionModel voiceLocalRcognitionModel)
        {
            if (ViewModel.VoiceAssistant.IsAwake && ViewModel.StudentFile.IsStarted)
            {
                if (voiceLocalRcognitionModel.VoiceType == VoiceLocalTypes.Student)
                {
                    if (!isScored)
                    {
                        var studentItem = ViewModel.StudentItems.FirstOrDefault(x => x.ViewModel.StudentData.StudentNameWithoutMark == voiceLocalRcognitionModel.Text);
                        if (studentItem != null)
                        {
                            ShowStudent(studentItem.ViewModel.StudentData);
                        }
                    }
                }
                else if (voiceLocalRcognitionModel.VoiceType == VoiceLocalTypes.CloseStudent)
                {
                    if (isScored)
                    {
                        if (currentStudentScoreView != null)
                        {
                            var popup = currentStudentScoreView.FindParentByLogical<Popup>();
                            if (popup != null)
                            {
                                popup.IsOpen = false;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Applies the same stale-backlog filter as VoicePools_ProcessDataEvent to results that
        /// arrive by event.
        /// </summary>
        private void OnVoiceRecognitionEvent(VoiceRecognitionModel t)
        {
            if (voicePools.GetCount() > 3)
            {
                if ((DateTime.Now - t.Time).TotalMilliseconds < 100)
                {
                    DoMatch(t.Content);
                }
            }
            else
            {
                DoMatch(t.Content);
            }
        }

        /// <summary>
        /// Runs synchronously on the UI dispatcher, so the caller waits until matching and any view
        /// change finish. Nothing happens while the launcher is in the tray or the student file is
        /// not started. The text is turned into a list of pinyin readings covering polyphonic
        /// characters. That list goes either to the open score view, together with the close words,
        /// or to StudentMatch to pick a student.
        /// </summary>
        void DoMatch(String str)
        {
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                if (!ViewModel.Launcher.IsTray && ViewModel.StudentFile.IsStarted)
                {
                    str = pinyinSimilarity.ChangeOurWordsWithPinyin(str);
                    var pinyins = pinyinGenerator.CreateWidhtPolyphone(str, pinyinFormat);
                    if (isScored)
                    {
                        if (currentStudentScoreView != null)
                        {
                            currentStudentScoreView.Match(pinyins, this.closeStudents);
                        }
                    }
                    else
                    {
                        var student = StudentMatch(pinyins);
                        if (student != null)
                        {
                            ShowStudent(student);
                        }
                    }
                }
            }));
        }

        /// <summary>
        /// Keeps the single best similarity between any of a student's name readings and any spoken
        /// reading. A higher value means closer, and 1 is treated as identical. The comparison is
        /// strict, so on a tie the first student in list order keeps the match. Only a best score
        /// of at least 0.7 returns a student: 0.75 opens that student, 0.65 returns null.
        /// </summary>
        MyStudentData StudentMatch(List<String> pinyins)
        {
            float socre = 0;
            MyStudentData student = null;
            foreach (var studentItem in ViewModel.StudentItems)
            {
                var data = studentItem.ViewModel.StudentData;
                if (data.SimilarPinyin != null && data.SimilarPinyin.Count > 0)
                {
                    foreach (var pinyin in data.SimilarPinyin)
                    {
                        foreach (var str in pinyins)
                        {
                            var similar = levenshteinDistance.Levenshtein(pinyin, str);
                            if (similar > socre)
                            {
                                socre = similar;
                                student = data;
                            }

                            // Once a perfect score is reached, the remaining spoken readings for
                            // this name reading are not compared.
                            if (socre >= 1)
                            {
                                break;
                            }
                        }
                    }
                }
            }

            if (socre >= 0.7)
            {
                return student;
            }

            return null;
        }

        /// <summary>
        /// Builds both rankings from the same student list. The day list holds each student's
        /// change since rankTime, taken from ScoreImpl and keyed by student ID; students without an
        /// entry are marked unchanged. The total list wraps the student data itself, so it reflects
        /// TotalScore at the moment of sorting.
        /// </summary>
        Tuple<List<RankDayModel>, List<RankTotalModel>> GetDayRankList(DateTime rankTime, List<MyStudentData> students)
        {
            var changedDic = scoreImpl.GetScoreChanged(rankTime);
            List<RankDayModel> dayRankList = new List<RankDayModel>();
            List<RankTotalModel> totalRankList = new List<RankTotalModel>();
            foreach (var item in students)
            {
                RankDayModel rankDayModel = new RankDayModel();
                rankDayModel.Student = item.Student;
                if (changedDic.ContainsKey(rankDayModel.Student.ID))
                {
                    rankDayModel.ChangedScore = changedDic[rankDayModel.Student.ID];
                    rankDayModel.Changed = true;
                }
                else
                {
                    rankDayModel.Changed = false;
                }

                dayRankList.Add(rankDayModel);

                RankTotalModel rankTotalModel = new RankTotalModel();
                rankTotalModel.StudentData = item;
                totalRankList.Add(rankTotalModel);
            }

            // Higher day change comes first. Among equal changes, students with any recorded
            // change come before unchanged ones. LINQ ordering is stable, so remaining ties keep
            // the incoming first-letter order.
            dayRankList = dayRankList.OrderByDescending(x => x.ChangedScore).ThenByDescending(x => x.Changed).ToList();
            totalRankList = totalRankList.OrderByDescending(x => x.StudentData.StudentScore.TotalScore).ToList();

            return new Tuple<List<RankDayModel>, List<RankTotalModel>>(dayRankList, totalRankList);
        }

        /// <summary>
        /// Rebuilds the rankings when the date has rolled over since rankTime. For example, with
        /// data loaded at 23:50 and the drop-down opened at 00:05 the next day, day changes restart
        /// from now. The rebuild is skipped while DayRankList is empty, that is, before the first
        /// load has filled it.
        /// </summary>
        private void RankComboBox_DropDownOpened(object sender, EventArgs e)
        {
            var date = DateTime.Now;
            if (date.Date != rankTime.Date)
            {
                rankTime = date;
                if (ViewModel.RankListVM.DayRankList.Count > 0)
                {
                    var rankTuple = GetDayRankList(rankTime, ViewModel.StudentFile.Students);
                    var dayRankList = rankTuple.Item1;
                    var totalRankList = rankTuple.Item2;

                    ViewModel.RankListVM.TotalRankList.Clear();
                    foreach (var item in totalRankList)
                    {
                        ViewModel.RankListVM.TotalRankList.Add(item);
                    }

                    ViewModel.RankListVM.DayRankList.Clear();
                    foreach (var item in dayRankList)
                    {
                        ViewModel.RankListVM.DayRankList.Add(item);
                    }

                    ViewModel.RankListVM.OnDayRankInit();
                    ViewModel.RankListVM.OnTotalRankInit();
                }
            }
        }

        #endregion

        #region 属性

        /// <summary>
        /// The imported view model becomes the DataContext, so every binding in the XAML and every
        /// ViewModel use here refer to the same instance.
        /// </summary>
        [Import]
        public MainViewModel ViewModel
        {
            get
            {
                return (MainViewModel)this.DataContext;
            }
            set { this.DataContext = value; }
        }

        #endregion

        #region 公开方法

        /// <summary>
        /// Runs only if voice setup was done. It clears started so the next Loaded event sets voice
        /// up again. It stops the queue, local and remote recognition, the adaptors and the
        /// downloader, forgets pending portrait refreshes, and closes the floating scoreboard.
        /// </summary>
        public void Release()
        {
            if (started)
            {
                started = false;
                // Stopped, not disposed: the next Loaded starts the same pool again.
                this.voicePools.Stop(1000);
                eventAggregator.GetEvent<VoiceLocalRecognitionEvent>().Unsubscribe(OnLoaclVoice);
                eventAggregator.GetEvent<VoiceRecognitionEvent>().Unsubscribe(OnVoiceRecognitionEvent);
                classBrandAdaptor.Stop();
                studentAdaptor.Stop();
                fileDownloader.Stop();
                pcStudentMienAdaptor.Stop();
                classAdaptor.Stop();
                studentPortraits.Clear();
                if (scoreboardW != null)
                {
                    this.scoreboardW.Close();
                }
            }
        }
        #endregion

        #region 保护方法
        /// <summary>
        /// In Score mode a click opens that student's score view. In attendance mode it toggles the
        /// student's check mark. Either way the select-all box is then brought in line with the
        /// marks.
        /// </summary>
        private void StudentButton_Click(object sender, RoutedEventArgs e)
        {
            if (this.ViewModel.Operation == StudentOperation.Score)
            {
                var studentItem = (sender as FrameworkElement).DataContext as StudentItemView;
                ShowStudent(studentItem.ViewModel.StudentData);
            }
            else
            {
                var studentItem = (sender as FrameworkElement).DataContext as StudentItemView;
                studentItem.ViewModel.StudentData.IsChecked = !studentItem.ViewModel.StudentData.IsChecked;
            }

            InitAllCheckState();
        }

        /// <summary>
        /// 设置是否全选
        /// </summary>
        public void InitAllCheckState()
        {
            // Maps the check marks onto the three-state select-all box: all checked gives true,
            // some checked gives null (indeterminate), none gives false. An empty list leaves all
            // as true, so the box shows checked.
            bool selected = false;
            bool all = true;
            foreach (var studentItem in ViewModel.StudentItems)
            {
                if (studentItem.ViewModel.StudentData.IsChecked)
                {
                    selected = true;
                }
                else
                {
                    all = false;
                }
            }

            if (all)
            {
                ViewModel.AllChecked = true;
            }
            else if (selected)
            {
                ViewModel.AllChecked = null;
            }
            else
            {
                ViewModel.AllChecked = false;
            }
        }

        /// <summary>
        /// 显示学生
        /// </summary>
        /// <param name="data"></param>
        public void ShowStudent(MyStudentData data)
        {
            // Set first so voice input is routed to the score view from now on;
            // StudentScoreView_Unloaded clears it.
            isScored = true;
            var launcher = ServiceLocator.Current.GetInstance<ILauncherModule>();
            // Each score item starts the session with no pending change and remembers its stored
            // score, so the unload handler can sum only what changed in this session.
            foreach (var item in data.ScoreDetails)
            {
                foreach (var detail in item.Details)
                {
                    detail.TempResultScore = 0;
                    detail.TempOriginalScore = detail.Detail.Score;
                }
            }

            currentStudentScoreView = ServiceLocator.Current.GetInstance<StudentScoreView>();
            currentStudentScoreView.Unloaded += StudentScoreView_Unloaded;
            currentStudentScoreView.ViewModel.Student = data;
            currentStudentScoreView.ViewModel.RankListVM = this.ViewModel.RankListVM;
            // With the scoreboard floating, the score view goes into the scoreboard's popup,
            // centered on the primary screen. For example, a 1920 by 1080 screen and a 600 by 400
            // view give offsets of 660 and 340. Otherwise the launcher shows the view as a layer.
            if (ViewModel.RankListVM.IsFloating)
            {
                if (scoreboardView != null)
                {
                    double height = SystemParameters.PrimaryScreenHeight;
                    double width = SystemParameters.PrimaryScreenWidth;

                    scoreboardView.scorePopup.Child = currentStudentScoreView;
                    scoreboardView.scorePopup.HorizontalOffset = (width - currentStudentScoreView.Width) / 2;
                    scoreboardView.scorePopup.VerticalOffset = (height - currentStudentScoreView.Height) / 2;
                    scoreboardView.scorePopup.IsOpen = true;
                }
            }
            else
            {
                launcher.ShowLayer(currentStudentScoreView);
            }
        }

        /// <summary>
        /// Commits the session when the score view goes away. Pending changes are summed and reset,
        /// so +2 and −1 give a net 1. A nonzero net is added to the total, saved through ScoreImpl,
        /// animated on the student's tile and pushed to the total ranking. A net of zero saves
        /// nothing. Clearing isScored and the current view returns voice input to name matching.
        /// </summary>
        void StudentScoreView_Unloaded(object sender, RoutedEventArgs e)
        {
            var studentScoreView = sender as StudentScoreView;
            StudentItemView studentItem = ViewModel.StudentItems.FirstOrDefault(x => x.ViewModel.StudentData.Student.ID == studentScoreView.ViewModel.Student.Student.ID);
            var scoreTotal = studentScoreView.ViewModel.Student.StudentScore;
            int changedScore = 0;
            foreach (var item in studentScoreView.ViewModel.Student.ScoreDetails)
            {
                foreach (var detail in item.Details)
                {
                    changedScore += detail.TempResultScore;
                    detail.TempResultScore = 0;
                }
            }

            if (changedScore != 0)
            {
                scoreTotal.TotalScore += changedScore;
                scoreImpl.StudentScoreChanged(scoreTotal);
                if (studentItem != null)
                {
                    studentItem.ShowAnimation(changedScore);
                }
                ViewModel.RankListVM.OnTotalRankInit();
            }


            isScored = false;
            currentStudentScoreView = null;
        }

        /// <summary>
        /// Runs after MEF has set ViewModel, which is why the scoreboard can share the rank view
        /// model here. It must also come before Loaded, which uses eventAggregator. Score change
        /// events from ScoreImpl update the rankings through OnScoreChanged.
        /// </summary>
        public void OnImportsSatisfied()
        {
            eventAggregator = ServiceLocator.Current.GetInstance<IEventAggregator>();
            scoreImpl = ServiceLocator.Current.GetInstance<ScoreImpl>();
            scoreImpl.OnScoreChangedEvent += OnScoreChanged;
            scoreboardView = ServiceLocator.Current.GetInstance<ScoreboardView>();
            scoreboardView.ViewModel.RankListVM = ViewModel.RankListVM;
            scoreboardView.MainView = this;
        }

        /// <summary>
        /// Switching Operation to Attendance swaps the bottom panels in the XAML. The class's
        /// check-in periods are then fetched in the background.
        /// </summary>
        private void AttendanceButton_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.Operation = StudentOperation.Attendance;

            BackgroundThread.Run(ViewModel.ClassID,
                mainGrid,
                this.GetAttendanceMomentBegin,
                this.GetAttendanceMomentEnd);
        }

        /// <summary>
        /// Runs off the UI thread. Each of the up to four periods the server returns is mapped and
        /// given a sort order. The order comes from the display attributes of AttendanceMode, keyed
        /// by the period type. A type without an entry keeps its default Order. With no response
        /// the list is empty.
        /// </summary>
        private object GetAttendanceMomentBegin(object values)
        {
            int classID = Convert.ToInt32(values);

            var model = classBrandAdaptor.GetAttendanceMoments(classID);
            List<AttendanceMomentInfo> attendanceMoments = new List<AttendanceMomentInfo>();
            var dic = EnumHelper.GetDisplay<Int32>(typeof(AttendanceMode));
            if (model != null)
            {
                if (model.morning != null)
                {
                    var moment = TinyMapper.Map<AttendanceMomentInfo>(model.morning);
                    if (dic.ContainsKey(moment.Type))
                    {
                        var display = dic[moment.Type];
                        if (display != null)
                        {
                            moment.Order = display.Order;
                        }
                    }

                    attendanceMoments.Add(moment);
                }

                if (model.night != null)
                {
                    var moment = TinyMapper.Map<AttendanceMomentInfo>(model.night);
                    if (dic.ContainsKey(moment.Type))
                    {
                        var display = dic[moment.Type];
                        if (display != null)
                        {
                            moment.Order = display.Order;
                        }
                    }
                    attendanceMoments.Add(moment);
                }

                if (model.afternoonIn != null)
                {
                    var moment = TinyMapper.Map<AttendanceMomentInfo>(model.afternoonIn);
                    if (dic.ContainsKey(moment.Type))
                    {
                        var display = dic[moment.Type];
                        if (display != null)
                        {
                            moment.Order = display.Order;
                        }
                    }
                    attendanceMoments.Add(moment);
                }

                if (model.afternoonOut != null)
                {
                    var moment = TinyMapper.Map<AttendanceMomentInfo>(model.afternoonOut);
                    if (dic.ContainsKey(moment.Type))
                    {
                        var display = dic[moment.Type];
                        if (display != null)
                        {
                            moment.Order = display.Order;
                        }
                    }
                    attendanceMoments.Add(moment);
                }
            }

            return attendanceMoments;
        }

        /// <summary>
        /// Refills the period list in Order and picks a default. First choice is the first period
        /// whose time of day, moved onto today's date, contains the current moment. For example, at
        /// 13:30 a 13:00–14:00 period wins over 07:00–08:00. Next choice is the last period whose
        /// stored EndTime is before now in UTC seconds, then the first period. An empty list
        /// selects null.
        /// </summary>
        private void GetAttendanceMomentEnd(object values)
        {
            ViewModel.AttendanceMoments.Clear();
            var attendanceMoments = values as List<AttendanceMomentInfo>;
            var dateTime = DateTime.Now;
            var dtScale = dateTime.DateTimeToUtcS();
            AttendanceMomentInfo showAttendanceMoment = null;
            foreach (var item in attendanceMoments.OrderBy(x => x.Order))
            {
                var start = item.StartTime.UTCToDateTimeS();
                var end = item.EndTime.UTCToDateTimeS();

                start = new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, start.Hour, start.Minute, start.Second);
                end = new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, end.Hour, end.Minute, end.Second);
                if (showAttendanceMoment == null)
                {
                    if (dateTime > start && dateTime < end)
                    {
                        showAttendanceMoment = item;
                    }
                }

                ViewModel.AttendanceMoments.Add(item);
            }

            if (showAttendanceMoment == null)
            {
                showAttendanceMoment = ViewModel.AttendanceMoments.LastOrDefault(x => x.EndTime < dtScale);
            }

            if (showAttendanceMoment == null)
            {
                showAttendanceMoment = ViewModel.AttendanceMoments.FirstOrDefault();
            }

            // Setting the selection triggers AttendanceComboBox_SelectionChanged, which loads each
            // student's state for that period.
            ViewModel.SelectedAttendanceMoment = showAttendanceMoment;
        }

        /// <summary>
        /// Leaves attendance mode without saving; edited states stay on the student data until the
        /// next period load overwrites them.
        /// </summary>
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.Operation = StudentOperation.Score;
        }

        /// <summary>
        /// Returns to score mode at once, then saves if a period is selected. The header carries
        /// the current time, the period type and the class. A detail is added only for students
        /// whose edited state differs from the state loaded from the server. No difference means no
        /// request.
        /// </summary>
        private void ConfirmButton_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.Operation = StudentOperation.Score;
            if (ViewModel.SelectedAttendanceMoment != null)
            {
                var dtScale = DateTime.Now.DateTimeToUtcS();
                AttendanceClockInfo attendanceClock = new AttendanceClockInfo();
                attendanceClock.Time = dtScale;
                attendanceClock.Type = ViewModel.SelectedAttendanceMoment.Type;
                attendanceClock.ClassID = ViewModel.ClassID;

                List<AttendanceClockDetailInfo> clockDetails = new List<AttendanceClockDetailInfo>();
                foreach (var studentItem in ViewModel.StudentItems)
                {
                    AttendanceClockDetailInfo clockDetail = new AttendanceClockDetailInfo();
                    clockDetail.DstNormal = studentItem.ViewModel.StudentData.AttendanceState;
                    clockDetail.SrcNormal = studentItem.ViewModel.StudentData.QueryAttendanceState;
                    clockDetail.StuID = studentItem.ViewModel.StudentData.Student.ID;
                    if (clockDetail.DstNormal != clockDetail.SrcNormal)
                    {
                        clockDetails.Add(clockDetail);
                    }
                }

                if (clockDetails.Count > 0)
                {
                    BackgroundThread.Run(new Tuple<AttendanceClockInfo, List<AttendanceClockDetailInfo>>(attendanceClock, clockDetails),
                        mainGrid,
                        this.SaveAttendanceBegin,
                        this.SaveAttendanceEnd);
                }
            }
        }

        /// <summary>
        /// Runs off the UI thread and hands the header and changed details to the module's
        /// attendance service.
        /// </summary>
        private object SaveAttendanceBegin(object values)
        {
            var tuple = values as Tuple<AttendanceClockInfo, List<AttendanceClockDetailInfo>>;
            var attendanceClock = tuple.Item1;
            var clockDetails = tuple.Item2;
            ServiceLocator.Current.GetInstance<StudentFileModule>().AttendanceService.Add(attendanceClock, clockDetails.ToArray());

            return null;
        }

        private void SaveAttendanceEnd(object values)
        {
        }

        /// <summary>
        /// 选择全部
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ChooseAllClassCheckBox_Click(object sender, RoutedEventArgs e)
        {
            // In a three-state box a click can land on the indeterminate state; it is treated like
            // checked. AllChecked is then set explicitly, so after a click the box is never left
            // indeterminate.
            var bChecked = (sender as CheckBox).IsChecked;
            if (bChecked == true || bChecked == null)
            {
                foreach (var item in ViewModel.StudentItems)
                {
                    item.ViewModel.StudentData.IsChecked = true;
                }

                ViewModel.AllChecked = true;
            }
            else
            {
                foreach (var item in ViewModel.StudentItems)
                {
                    item.ViewModel.StudentData.IsChecked = false;
                }

                ViewModel.AllChecked = false;
            }
        }
        private void AttendenceLogButton_Click(object sender, RoutedEventArgs e)
        {
            // The log view gets the class's students keyed by ID; if an ID appears twice, the
            // first student is kept. The dialog is modal and owned by the main window.
            var attendenceLogView = ServiceLocator.Current.GetInstance<AttendanceLogView>();
            attendenceLogView.ViewModel.ClassID = ViewModel.ClassID;
            attendenceLogView.ViewModel.Students = new Dictionary<int, MyStudentData>();
            foreach (var item in ViewModel.StudentFile.Students)
            {
                if (!attendenceLogView.ViewModel.Students.ContainsKey(item.Student.ID))
                {
                    attendenceLogView.ViewModel.Students.Add(item.Student.ID, item);
                }
            }
            var w = WindowFactory.CreateDialogNoCorner(attendenceLogView, "考勤日志");
            w.ResizeMode = ResizeMode.NoResize;
            w.Owner = Application.Current.MainWindow;
            w.ShowDialog();
        }
        private void AttendanceComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The guard keeps the revert below from re-entering this handler.
            if (!isChanged)
            {
                isChanged = true;
                bool hasHandle = false;
                // A move to a period whose stored start time is still in the future is undone by
                // restoring the previous period, and the event is marked handled. Any other change
                // loads student states for the selected period in the background.
                if (e.RemovedItems.Count > 0 && e.AddedItems.Count > 0)
                {
                    var itemDsr = e.RemovedItems[0] as AttendanceMomentInfo;
                    var itemSrc = e.AddedItems[0] as AttendanceMomentInfo;
                    if (itemSrc.StartTime.UTCToDateTimeS() > DateTime.Now)
                    {
                        hasHandle = true;
                        ViewModel.SelectedAttendanceMoment = itemDsr;
                    }
                }

                if (!hasHandle)
                {
                    if (ViewModel.SelectedAttendanceMoment != null)
                    {
                        BackgroundThread.Run(new Tuple<int, int>(ViewModel.ClassID, ViewModel.SelectedAttendanceMoment.Type),
                            mainGrid,
                            this.GetAttendanceDetailBegin,
                            this.GetAttendanceDetailEnd);
                    }
                }
                else
                {
                    e.Handled = true;
                }

                isChanged = false;
            }
        }

        /// <summary>
        /// Runs off the UI thread and asks the server for the class's states for the given period
        /// type as of now. Each returned user is mapped; a missing response or list gives an empty
        /// result.
        /// </summary>
        private object GetAttendanceDetailBegin(object values)
        {
            var tuple = values as Tuple<int, int>;
            var classID = tuple.Item1;
            var attendanceType = tuple.Item2;
            long timeScale = DateTime.Now.DateTimeToUtcS();
            var model = classBrandAdaptor.GetAttendanceDetail(classID, attendanceType, timeScale);
            List<AttendanceResultUserInfo> attendanceResultUsers = new List<AttendanceResultUserInfo>();
            if (model != null && model.list != null)
            {
                foreach (var item in model.list)
                {
                    var attendanceResultUser = TinyMapper.Map<AttendanceResultUserInfo>(item);
                    attendanceResultUsers.Add(attendanceResultUser);
                }
            }
            return attendanceResultUsers;
        }

        /// <summary>
        /// For each student with a server entry for the selected period type, both the edited and
        /// the loaded state are set, the check mark is cleared and FirstChanged is set. An Unsigned
        /// state is shown as Normal while the loaded state stays Unsigned. As a result, Confirm
        /// sends Normal for such students unless they are changed. Students without an entry keep
        /// their previous states.
        /// </summary>
        private void GetAttendanceDetailEnd(object values)
        {
            var attendanceResultUsers = values as List<AttendanceResultUserInfo>;
            var attendanceType = this.ViewModel.SelectedAttendanceMoment.Type;
            foreach (var studentItem in ViewModel.StudentItems)
            {
                AttendanceResultUserInfo attendanceResultUser = attendanceResultUsers.FirstOrDefault(x => x.UserID == studentItem.ViewModel.StudentData.Student.ID);
                if (attendanceResultUser != null && attendanceResultUser.Detail != null)
                {
                    var detail = attendanceResultUser.Detail.FirstOrDefault(x => x.Type == attendanceType);
                    if (detail != null)
                    {
                        studentItem.ViewModel.StudentData.AttendanceState = detail.Normal;
                        studentItem.ViewModel.StudentData.QueryAttendanceState = detail.Normal;
                        studentItem.ViewModel.StudentData.IsChecked = false;
                        studentItem.ViewModel.StudentData.FirstChanged = true;
                        if (detail.Normal == (int)AttendanceStatus.Unsigned)
                        {
                            studentItem.ViewModel.StudentData.AttendanceState = (int)AttendanceStatus.Normal;
                        }
                    }
                }
            }

            this.InitAllCheckState();
        }

        /// <summary>
        /// Marks every checked student Normal and unchecks them, but Absent students keep their
        /// state. With none checked, a prompt appears and the select-all box is left as it was.
        /// FirstChanged is cleared on any student that was changed.
        /// </summary>
        private void NormalButton_Click(object sender, RoutedEventArgs e)
        {
            var has = false;
            foreach (var studentItem in ViewModel.StudentItems)
            {
                if (studentItem.ViewModel.StudentData.IsChecked)
                {
                    has = true;
                    studentItem.ViewModel.StudentData.IsChecked = false;
                    if (studentItem.ViewModel.StudentData.AttendanceState != (int)AttendanceStatus.Absent)
                    {
                        studentItem.ViewModel.StudentData.AttendanceState = (int)AttendanceStatus.Normal;
                        studentItem.ViewModel.StudentData.FirstChanged = false;
                    }
                }
            }

            if (!has)
            {
                Notification.Notify("请选择学生", "", HorizontalAlignment.Center, VerticalAlignment.Center);
                return;
            }

            InitAllCheckState();
        }

        private void LateButton_Click(object sender, RoutedEventArgs e)
        {
            var has = false;
            var attendStatus = AttendanceStatus.EarlyOut;
            // The chosen state depends on the period: morning and afternoonIn periods record
            // Late, and the others record EarlyOut. Absent students are unchecked but not changed.
            if (ViewModel.SelectedAttendanceMoment.Type == (int)AttendanceMode.afternoonIn || ViewModel.SelectedAttendanceMoment.Type == (int)AttendanceMode.morning)
            {
                attendStatus = AttendanceStatus.Late;
            }
            foreach (var studentItem in ViewModel.StudentItems)
            {
                if (studentItem.ViewModel.StudentData.IsChecked)
                {
                    has = true;
                    studentItem.ViewModel.StudentData.IsChecked = false;
                    if (studentItem.ViewModel.StudentData.AttendanceState != (int)AttendanceStatus.Absent)
                    {
                        studentItem.ViewModel.StudentData.AttendanceState = (int)attendStatus;
                        studentItem.ViewModel.StudentData.FirstChanged = false;
                    }
                }
            }

            if (!has)
            {
                Notification.Notify("请选择学生", "", HorizontalAlignment.Center, VerticalAlignment.Center);
                return;
            }

            InitAllCheckState();
        }

        /// <summary>
        /// Same pattern as Normal but records LackCard; Absent students keep their state.
        /// </summary>
        private void LackCardButton_Click(object sender, RoutedEventArgs e)
        {
            var has = false;
            foreach (var studentItem in ViewModel.StudentItems)
            {
                if (studentItem.ViewModel.StudentData.IsChecked)
                {
                    has = true;
                    studentItem.ViewModel.StudentData.IsChecked = false;
                    if (studentItem.ViewModel.StudentData.AttendanceState != (int)AttendanceStatus.Absent)
                    {
                        studentItem.ViewModel.StudentData.AttendanceState = (int)AttendanceStatus.LackCard;
                        studentItem.ViewModel.StudentData.FirstChanged = false;
                    }
                }
            }

            if (!has)
            {
                Notification.Notify("请选择学生", "", HorizontalAlignment.Center, VerticalAlignment.Center);
                return;
            }

            InitAllCheckState();
        }

        /// <summary>
        /// Unlike the other state buttons, the guard here compares with Leave, so every checked
        /// student ends as Leave; an Absent student is changed to Leave too.
        /// </summary>
        private void LeaveButton_Click(object sender, RoutedEventArgs e)
        {
            var has = false;
            foreach (var studentItem in ViewModel.StudentItems)
            {
                if (studentItem.ViewModel.StudentData.IsChecked)
                {
                    has = true;
                    studentItem.ViewModel.StudentData.IsChecked = false;
                    if (studentItem.ViewModel.StudentData.AttendanceState != (int)AttendanceStatus.Leave)
                    {
                        studentItem.ViewModel.StudentData.AttendanceState = (int)AttendanceStatus.Leave;
                        studentItem.ViewModel.StudentData.FirstChanged = false;
                    }
                }
            }

            if (!has)
            {
                Notification.Notify("请选择学生", "", HorizontalAlignment.Center, VerticalAlignment.Center);
                return;
            }

            InitAllCheckState();
        }

        /// <summary>
        /// Ignored while data is loading. The window is built once per opening and placed just
        /// below the button. PointToScreen gives device pixels, while Left and Top are in
        /// device-independent units. So at scale 1.5 a point of (1500, 90) becomes (1000, 60), and
        /// the window goes to (994, 63). Setting IsFloating makes ShowStudent use the scoreboard's
        /// popup.
        /// </summary>
        private void rankFloatButton_Click(object sender, RoutedEventArgs e)
        {
            if (dataLoading)
            {
                return;
            }

            if (scoreboardW == null)
            {
                scoreboardW = WindowFactory.CreateDialog(scoreboardView, "积分榜");
                scoreboardW.ResizeMode = System.Windows.ResizeMode.NoResize;
                scoreboardW.WindowStartupLocation = System.Windows.WindowStartupLocation.Manual;
                var pt = rankFloatButton.PointToScreen(new Point());
                pt.X = pt.X / UIDpi.Instance.Scale;
                pt.Y = pt.Y / UIDpi.Instance.Scale;

                scoreboardW.Left = pt.X - 6;
                scoreboardW.Top = pt.Y + 3;
                scoreboardW.Topmost = true;
                scoreboardW.SizeToContent = SizeToContent.Width;
                scoreboardW.Height = this.ActualHeight - 2;
                scoreboardW.WindowStyle = System.Windows.WindowStyle.None;
                scoreboardW.AllowsTransparency = true;
                scoreboardW.Closing += ScoreboardW_Closing;
            }
            scoreboardView.ViewModel.RankListVM.IsFloating = true;
            scoreboardW.Show();
        }

        /// <summary>
        /// Clears IsFloating so score views go back to the launcher. It detaches the shared
        /// scoreboard view so a later window can host it again, and drops the window so the next
        /// click builds a fresh one.
        /// </summary>
        void ScoreboardW_Closing(object sender, CancelEventArgs e)
        {
            scoreboardView.ViewModel.RankListVM.IsFloating = false;
            scoreboardW.Content = null;
            scoreboardW = null;
        }

        /// <summary>
        /// Called by ScoreImpl when a student's score changes; the day ranking is rebuilt after the
        /// change is applied.
        /// </summary>
        private void OnScoreChanged(int stuID, int score)
        {
            ViewModel.RankListVM.OnScoreChanged(stuID, score);
            ViewModel.RankListVM.OnDayRankInit();
        }

        /// <summary>
        /// Runs off the UI thread. It fetches teachers if none are cached and syncs ScoreImpl with
        /// the class's data and the log since rankTime. Students are fetched and prepared only if
        /// none are cached. Then every student gets its total and per-item scores. Students without
        /// a stored total get a new record for this class and student ID. The rankings are built
        /// last, so they see the loaded totals.
        /// </summary>
        private object SearchBegin(object obj)
        {
            var info = obj as Tuple<int, List<MyStudentData>, List<TeacherInfo>, IVoiceAssistantModule>;
            var classID = info.Item1;
            var students = info.Item2;
            var teachers = info.Item3;
            var voiceAssistant = info.Item4;
            rankTime = DateTime.Now;
            if (teachers == null)
            {
                teachers = TinyMapper.Map<List<TeacherInfo>>(classAdaptor.GetTeacherList(classID));
            }

            var mienSync = pcStudentMienAdaptor.GetMienDataByClassId(classID);
            var mienLog = pcStudentMienAdaptor.GetMienLog(classID, rankTime.DateTimeToUtcS());
            this.scoreImpl.Sync(mienSync, classID, mienLog);

            List<RankDayModel> rankDayModel;
            List<RankTotalModel> rankTotalModel;
            if (students == null)
            {
                var infos = TinyMapper.Map<List<MyStudentInfo>>(studentAdaptor.GetStudentsByClassID(classID));
                students = new List<MyStudentData>();

                foreach (var item in infos)
                {
                    var student = new MyStudentData();
                    student.Student = item;
                    // A student with an empty name keeps no first letter, no pinyin readings and
                    // no punctuation-free name, so voice can never match that student.
                    if (!string.IsNullOrEmpty(item.Name))
                    {
                        student.FirstLetter = this.GetFirstLetter(item.Name);
                        var str = pinyinSimilarity.ChangeOurWordsWithPinyin(item.Name);
                        student.SimilarPinyin = pinyinGenerator.CreateWidhtPolyphone(str, pinyinFormat);
                        StringBuilder studentNameSB = new StringBuilder();
                        foreach (var charItem in item.Name)
                        {
                            if (!Char.IsPunctuation(charItem))
                            {
                                studentNameSB.Append(charItem);
                            }
                        }

                        student.StudentNameWithoutMark = studentNameSB.ToString();
                    }

                    students.Add(student);
                }
            }

            if (students != null)
            {
                // Tiles and tie-breaks in the rankings follow this first-letter order.
                students = students.OrderBy(x => x.FirstLetter).ToList();
            }

            var totalFull = scoreImpl.GetAllStudentScores(classID);
            List<int> studentIDs = new List<int>();
            foreach (var item in students)
            {
                studentIDs.Add(item.Student.ID);
            }

            var scoreFull = scoreImpl.GetMoudles(classID, studentIDs);

            foreach (var data in students)
            {
                var total = totalFull.FirstOrDefault(x => x.UserID == data.Student.ID);
                if (total == null)
                {
                    total = new StudentScoreTotalInfo();
                    total.ClassID = classID;
                    total.UserID = data.Student.ID;
                }

                data.StudentScore = total;
                data.ScoreDetails = scoreFull[data.Student.ID];
            }

            var rankTuple = GetDayRankList(rankTime, students);
            rankDayModel = rankTuple.Item1;
            rankTotalModel = rankTuple.Item2;
            return new Tuple<List<MyStudentData>, List<RankDayModel>, List<RankTotalModel>, List<TeacherInfo>>(students, rankDayModel, rankTotalModel, teachers);
        }

        /// <summary>
        /// Drops punctuation and returns the first letter of the first pinyin reading of the first
        /// remaining character. If that lookup throws, the character itself is returned. A name
        /// made only of punctuation gives '\0', which sorts before any letter.
        /// </summary>
        private Char GetFirstLetter(String strInput)
        {
            StringBuilder strInputWithoutMark = new StringBuilder();
            foreach (var item in strInput.ToCharArray())
            {
                if (!Char.IsPunctuation(item))
                {
                    strInputWithoutMark.Append(item);
                }
            }

            if (strInputWithoutMark.Length > 0)
            {
                try
                {
                    var pinyin = PinyinHelper.ToHanyuPinyinStringArray(strInputWithoutMark[0])[0][0];
                    return pinyin;
                }
                catch
                {
                    return strInputWithoutMark[0];
                }
            }

            return '\0';
        }

        /// <summary>
        /// Clears the loading flag so the next Loaded event can try again.
        /// </summary>
        private void SearchException(Exception ex)
        {
            dataLoading = false;
        }
        /// <summary>
        /// Teachers and students are stored, and tiles created, only on the first load. Later loads
        /// refresh scores and rankings only. Distinct punctuation-free names and the close words
        /// are handed to the voice assistant, so duplicate names are registered once. Score item
        /// names from the class templates are handed over every time.
        /// </summary>
        private void SearchEnd(object obj)
        {
            this.dataLoading = false;
            var values = obj as Tuple<List<MyStudentData>, List<RankDayModel>, List<RankTotalModel>, List<TeacherInfo>>;
            var students = values.Item1;
            var dayRankList = values.Item2;
            var totalRankList = values.Item3;
            var teachers = values.Item4;
            if (ViewModel.StudentFile.Teachers == null)
            {
                ViewModel.StudentFile.Teachers = teachers;
                if (teachers != null && teachers.Count > 0)
                {
                    ViewModel.StudentFile.SelectedTeacher = teachers[0];
                }
            }

            if (ViewModel.StudentFile.Students == null)
            {
                HashSet<string> studentSet = new HashSet<string>();
                ViewModel.StudentFile.Students = students;
                foreach (var item in students)
                {
                    if (!string.IsNullOrEmpty(item.StudentNameWithoutMark))
                    {
                        studentSet.Add(item.StudentNameWithoutMark);
                    }

                    var itemView = ServiceLocator.Current.GetInstance<StudentItemView>();
                    itemView.ViewModel.StudentData = item;
                    ViewModel.StudentItems.Add(itemView);
                }

                ViewModel.VoiceAssistant.InitStudents(studentSet.ToArray(), closeStudents.Keys.ToArray());
                ViewModel.StudentCount = students.Count;
            }

            List<string> scoreItems = new List<string>();
            foreach (var item in this.scoreImpl.GetTemplates(ViewModel.ClassID))
            {
                scoreItems.Add(item.MatchName);
            }

            ViewModel.VoiceAssistant.InitScoreItems(scoreItems.ToArray());

            ViewModel.RankListVM.DayRankList.Clear();
            foreach (var item in dayRankList)
            {
                ViewModel.RankListVM.DayRankList.Add(item);
            }

            ViewModel.RankListVM.TotalRankList.Clear();
            foreach (var item in totalRankList)
            {
                ViewModel.RankListVM.TotalRankList.Add(item);
            }

            ViewModel.RankListVM.OnDayRankInit();
            ViewModel.RankListVM.OnTotalRankInit();
            
            //下载头像
            fileDownloader.Start();
            if (ViewModel.StudentItems.Count > 0)
            {
                var classID = ViewModel.ClassID;
                foreach (var item in ViewModel.StudentItems)
                {
                    var studentData = item.ViewModel.StudentData;
                    if (!string.IsNullOrEmpty(studentData.Student.Portrait))
                    {
                        // The file name is the MD5 of the portrait URL plus its extension, stored
                        // per class. Students sharing a URL share one file and one path entry in
                        // studentPortraits.
                        string fileName = MD5Encrypt.Encrypt(studentData.Student.Portrait);
                        string extention = Path.GetExtension(studentData.Student.Portrait);
                        var path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "StudentFilePortrait", classID.ToString(), fileName + extention);
                        List<MyStudentInfo> myStudentInfos = null;
                        if (studentPortraits.ContainsKey(path))
                        {
                            myStudentInfos = studentPortraits[path];
                        }
                        else
                        {
                            myStudentInfos = new List<MyStudentInfo>();
                            studentPortraits.Add(path, myStudentInfos);
                        }

                        myStudentInfos.Add(studentData.Student);
                        fileDownloader.Download(path, studentData.Student.Portrait, 1);
                    }
                }
            }
        }

        #endregion
    }
}
