/*
 * Scoring panel for one student: buttons switch between scoring and a lazily created log view, the
 * header drags a floating window, and spoken commands add or deduct points. Match compares
 * recognized pinyin strings first with close commands and then with the class's score templates by
 * Levenshtein similarity. OnLoaclVoice matches locally recognized text exactly by template name.
 * Both lead to OnVoiceScore, which changes the detail and reports the change through ScoreImpl.
 * They share the templates loaded on Loaded and two timestamps that block repeated recognitions.
 */
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.ServiceLocation;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Animation;
using WpfUtility.Controls;
using Velrifen.TeacherSimple.Infrastructure.Events;
using Velrifen.TeacherSimple.Infrastructure.Models;
using PinYinCommon;
using Velrifen.TeacherSimple.StudentFile.Models;

namespace Velrifen.TeacherSimple.StudentFile.Views
{
    /// <summary>
    /// StudentScoreView.xaml 的交互逻辑
    /// </summary>
    [Export(typeof(StudentScoreView))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class StudentScoreView : IPartImportsSatisfiedNotification
    {
        #region 字段
        private Storyboard loadStory = new Storyboard();
        /// <summary>
        /// Created on the first detail click and then kept, so switching back to the log reuses it
        /// with the pages it already loaded.
        /// </summary>
        private StudentScoreLogView studentScoreLogView;
        private LevenshteinDistance levenshteinDistance = new LevenshteinDistance();
        private List<ScoreTemplateModel> templates;
        #endregion

        public StudentScoreView()
        {
            InitializeComponent();
            InitStoryboard();
            Loaded += StudentScoreView_Loaded;
            Unloaded += StudentScoreView_Unloaded;
        }

        /// <summary>
        /// Builds loadStory from two 500 ms animations aimed at mainGrid by name, width 200 to 520
        /// and height 200 to 515, played once without reversing.
        /// </summary>
        private void InitStoryboard()
        {
            DoubleAnimation width = new DoubleAnimation();
            width.From = 200;
            width.To = 520;
            width.Duration = new Duration(TimeSpan.FromMilliseconds(500));

            DoubleAnimation height = new DoubleAnimation();
            height.From = 200;
            height.To = 515;
            height.Duration = new Duration(TimeSpan.FromMilliseconds(500));
            //合成各动画
            loadStory.AutoReverse = false;
            loadStory.RepeatBehavior = new RepeatBehavior(1.0);
            loadStory.Children.Add(width);
            loadStory.Children.Add(height);
            Storyboard.SetTargetName(width, this.mainGrid.Name);
            Storyboard.SetTargetProperty(width, new PropertyPath(Grid.WidthProperty));
            Storyboard.SetTargetName(height, this.mainGrid.Name);
            Storyboard.SetTargetProperty(height, new PropertyPath(Grid.HeightProperty));
        }
        private void StudentScoreView_Unloaded(object sender, RoutedEventArgs e)
        {
            // A closed view takes no more spoken scores: each ShowStudent makes a new view.
            ServiceLocator.Current.GetInstance<IEventAggregator>().GetEvent<VoiceLocalRecognitionEvent>().Unsubscribe(this.OnLoaclVoice);
        }

        private void StudentScoreView_Loaded(object sender, RoutedEventArgs e)
        {
            // Fetches the class's score templates; Match and OnLoaclVoice both read this list.
            templates = ViewModel.ScoreImpl.GetTemplates(ViewModel.Student.Student.ClassID);
        }

        /// <summary>
        /// Time of the last accepted match of either kind; Match returns false for 3000 ms after
        /// it.
        /// </summary>
        private DateTime lastRecognition = DateTime.MinValue;
        /// <summary>
        /// Time of the last score from local recognition; Match returns false for 4500 ms after it,
        /// so pinyin input right after a local score cannot score again.
        /// </summary>
        private DateTime lastLocalRecognition = DateTime.MinValue;
        private const int RepeatRecognitionMilliseconds = 3000;//重复说话保护时间
        private const int LocalRecognitionMilliseconds = 4500;//本地语音识别时间

        /// <summary>
        /// 匹配
        /// </summary>
        public bool Match(List<string> pinyins, Dictionary<string, List<string>> closeCmd)
        {
            bool result = false;
            DateTime now = DateTime.Now;
            // Both time guards return false before any matching work is done.
            if ((now - lastRecognition) < TimeSpan.FromMilliseconds(RepeatRecognitionMilliseconds))
            {
                return result;
            }
            if ((now - lastLocalRecognition) < TimeSpan.FromMilliseconds(LocalRecognitionMilliseconds))
            {
                return result;
            }
            float similarValue = 0.0f;
            ScoreTemplateModel scoreTemplateModel = null;
            #region 匹配语音关闭命令
            // Finds the best similarity of any close-command variant against any pinyin candidate;
            // a higher value is a closer match, and break leaves only the innermost loop, so the
            // other variants are still compared.
            foreach (var item in closeCmd)
            {
                foreach (var cmd in item.Value)
                {
                    foreach (var pinYin in pinyins)
                    {
                        float tempValue = levenshteinDistance.Levenshtein(cmd, pinYin);
                        if (similarValue < tempValue)
                        {
                            similarValue = tempValue;
                        }
                        if (similarValue >= 1.0f)
                        {
                            break;
                        }
                    }
                }
            }
            #endregion
            // Templates are scanned only when no close command scored above 0.6; the best value is
            // then reset so templates compete alone, and scoreTemplateModel follows the best one.
            // Example: close best 0.5, template A 0.7, template B 0.9 selects B.
            if (similarValue <= 0.6f)
            {
                similarValue = 0.0f;
                foreach (var item in templates)
                {
                    if (item.SimilarPinyins != null && item.SimilarPinyins.Count > 0)
                    {
                        foreach (var cmd in item.SimilarPinyins)
                        {
                            foreach (var pinYin in pinyins)
                            {
                                float tempValue = levenshteinDistance.Levenshtein(cmd, pinYin);
                                if (similarValue < tempValue)
                                {
                                    similarValue = tempValue;
                                    scoreTemplateModel = item;
                                }
                                if (similarValue >= 1.0f)
                                {
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            // A value above 0.6 counts as a match: a template match scores, otherwise a close
            // command won and the enclosing Popup is closed. Example: a close command at 0.7 skips
            // the templates and closes the popup, while a best of exactly 0.6 returns false.
            if (similarValue > 0.6f)
            {
                lastRecognition = now;
                result = true;
                if (scoreTemplateModel != null)
                {
                    OnVoiceScore(scoreTemplateModel);
                }
                else
                {
                    Popup parent = this.FindParentByLogical<Popup>();
                    if (parent != null)
                    {
                        parent.IsOpen = false;
                    }
                }
            }
            return result;
        }

        private void OnVoiceScore(ScoreTemplateModel data)
        {
            // Looks up the module by ModuleID, then the detail by ItemID; if either is missing
            // nothing changes and nothing is sent.
            var studentScoreMoudleData = ViewModel.Student.ScoreDetails.FirstOrDefault(x => x.Moudle.ID == data.ModuleID);
            if (studentScoreMoudleData != null)
            {
                var studentScoreDetailData = studentScoreMoudleData.Details.FirstOrDefault(x => x.Item.ID == data.ItemID);
                if (studentScoreDetailData != null)
                {
                    var selStudent = ViewModel.Student.StudentScore;
                    StudentScoreDetailInfo studentScoreDetail = studentScoreDetailData.Detail;
                        int score = 0;
                        // The item's Score is the step size and IsAdd picks its sign. Example:
                        // Score 2 with IsAdd false adds -2 to Detail.Score and TempResultScore,
                        // and -2 goes to ScoreImpl with the selected teacher's school and user and
                        // the class, the same steps the view model's Add and Reduce take.
                        if (data.IsAdd)
                        {
                            score = studentScoreDetailData.Item.Score;
                        }
                        else
                        {
                            score = -studentScoreDetailData.Item.Score;
                        }
                        studentScoreDetail.Score += score;
                        studentScoreDetailData.TempResultScore += score;
                        ViewModel.ScoreImpl.StudentScoreDetailChanged(studentScoreDetail, score, this.ViewModel.StudentFileModule.SelectedTeacher.SchoolID, this.ViewModel.StudentFileModule.SelectedTeacher.UserID, ViewModel.Student.Student.ClassID);
                }
            }
        }

        #region 属性
        [Import]
        public StudentScoreViewModel ViewModel
        {
            get { return (StudentScoreViewModel)DataContext; }
            set { DataContext = value; }
        }
        #endregion

        #region 订阅语音事件
        public void OnImportsSatisfied()
        {
            // Runs once MEF has set ViewModel; with ThreadOption.UIThread, OnLoaclVoice runs on
            // the UI thread and can change view model data directly.
            var eventAggregator = ServiceLocator.Current.GetInstance<IEventAggregator>();
            eventAggregator.GetEvent<VoiceLocalRecognitionEvent>().Subscribe(this.OnLoaclVoice, ThreadOption.UIThread);
        }

        private void OnLoaclVoice(VoiceLocalRcognitionModel voiceLocalRcognitionModel)
        {
            switch (voiceLocalRcognitionModel.VoiceType)
            {
                case VoiceLocalTypes.Score:
                    // Only Score-type results act, and only while the voice assistant is awake;
                    // the text must equal a template's MatchName exactly, and setting both
                    // timestamps makes Match ignore pinyin input for the next 4500 ms.
                    if (ViewModel.VoiceAssistant.IsAwake)
                    {
                        var selTemplate = templates.FirstOrDefault(x => x.MatchName == voiceLocalRcognitionModel.Text);
                        if (selTemplate != null)
                        {
                            DateTime now = DateTime.Now;
                            lastRecognition = now;
                            lastLocalRecognition = now;
                            OnVoiceScore(selTemplate);
                        }
                    }
                    break;
            }
        }
        #endregion
        /// <summary>
        /// 查看详情
        /// </summary>
        private void viewDetailButton_Click(object sender, RoutedEventArgs e)
        {
            // IsLog switches the panel to the log; the log view is created only once and gets the
            // student before it joins logGrid, because its Loaded handler starts a search that
            // reads the student.
            ViewModel.IsLog = true;
            if (studentScoreLogView == null)
            {
                studentScoreLogView = ServiceLocator.Current.GetInstance<StudentScoreLogView>();
                studentScoreLogView.ViewModel.Student = ViewModel.Student.Student;
                logGrid.Children.Add(studentScoreLogView);
            }
        }
        /// <summary>
        /// 个人评分
        /// </summary>
        private void personScoreButton_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.IsLog = false;
        }

        private void headerGrid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Dragging happens only while the rank list is floating, and only with the left button
            // held, which DragMove requires.
            if (e.ButtonState == MouseButtonState.Pressed && ViewModel.RankListVM.IsFloating == true)
            {
                Window window = Window.GetWindow(this);
                window.DragMove();
            }
        }
    }
}
