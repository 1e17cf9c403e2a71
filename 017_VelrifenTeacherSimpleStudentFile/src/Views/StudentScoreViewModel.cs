/*
 * View model for the scoring panel: it carries the student's score data, the rank list state and
 * the MEF-supplied score service, voice assistant and module, and flips IsLog between scoring and
 * log modes. AddCommand and ReduceCommand take a StudentScoreDetailData, move the detail's score
 * by the item's step and report the signed change to ScoreImpl. That report carries the selected
 * teacher's school and user IDs and the student's class.
 */
using Velrifen.TeacherSimple.Infrastructure.Modules;
using Velrifen.TeacherSimple.StudentFile.Models;
using Velrifen.TeacherSimple.StudentFile.Services;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using System.ComponentModel.Composition;
using System.Windows.Input;

namespace Velrifen.TeacherSimple.StudentFile.Views
{
    /// <summary>
    /// StudentScoreViewModel
    /// </summary>
    [Export(typeof(StudentScoreViewModel)), PartCreationPolicy(CreationPolicy.NonShared)]
    public class StudentScoreViewModel : NotificationObject
    {
        #region 字段
        /// <summary>
        /// Assigned from outside; the view reads its IsFloating flag to decide whether dragging the
        /// header moves the window.
        /// </summary>
        private RankListViewModel rankListVM;
        /// <summary>
        /// Assigned from outside; the view and the commands read the student, its class, the module
        /// and detail scores and the StudentScore entry from it.
        /// </summary>
        private MyStudentData student;
        private ScoreImpl scoreImpl;
        private IVoiceAssistantModule voiceAssistant;
        private StudentFileModule studentFileModule;
        private bool isLog = false;
        private ICommand reduceCommand;
        private ICommand addCommand;
        #endregion

        #region 属性
        public RankListViewModel RankListVM
        {
            get { return rankListVM; }
            set
            {
                rankListVM = value;
                RaisePropertyChanged(() => RankListVM);
            }
        }
        public MyStudentData Student
        {
            get { return student; }
            set
            {
                student = value;
                RaisePropertyChanged(() => Student);
            }
        }
        /// <summary>
        /// AllowDefault lets composition succeed with no export and leaves null; AllowRecomposition
        /// lets MEF replace the value later, and the setter raises change notification when that
        /// happens. The same holds for the two imports below.
        /// </summary>
        [Import(AllowDefault = true, AllowRecomposition = true)]
        public ScoreImpl ScoreImpl
        {
            get { return scoreImpl; }
            set { scoreImpl = value; RaisePropertyChanged(() => ScoreImpl); }
        }
        [Import(AllowDefault = true, AllowRecomposition = true)]
        public IVoiceAssistantModule VoiceAssistant
        {
            get { return voiceAssistant; }
            set { voiceAssistant = value; RaisePropertyChanged(() => VoiceAssistant); }
        }
        [Import(AllowDefault = true, AllowRecomposition = true)]
        public StudentFileModule StudentFileModule
        {
            get { return studentFileModule; }
            set { studentFileModule = value; RaisePropertyChanged(() => StudentFileModule); }
        }

        /// <summary>
        /// True shows the log view and false the scoring controls; the view's two buttons set it.
        /// </summary>
        public bool IsLog
        {
            get { return isLog; }
            set { isLog = value; RaisePropertyChanged(() => IsLog); }
        }
        #endregion

        #region 命令
        public ICommand ReduceCommand
        {
            get
            {
                if (reduceCommand == null)
                {
                    // Created on first read and reused, like AddCommand below.
                    reduceCommand = new DelegateCommand<StudentScoreDetailData>(Reduce);
                }
                return reduceCommand;
            }
        }

        /// <summary>
        /// Lowers the detail's Score and the running TempResultScore by the item's step, then sends
        /// the negative step to ScoreImpl. Example: step 3 with a detail score of 10 leaves 7 and
        /// sends -3. Both local values change before the service is called.
        /// </summary>
        private void Reduce(StudentScoreDetailData data)
        {
            var selStudent = Student.StudentScore;
            var selStudentDetail = data.Detail;
                //更改服务器评分值
                selStudentDetail.Score -= data.Item.Score;
                data.TempResultScore -= data.Item.Score;
                ScoreImpl.StudentScoreDetailChanged(selStudentDetail, -data.Item.Score, this.StudentFileModule.SelectedTeacher.SchoolID, this.StudentFileModule.SelectedTeacher.UserID, Student.Student.ClassID);
        }

        public ICommand AddCommand
        {
            get
            {
                if (addCommand == null)
                {
                    addCommand = new DelegateCommand<StudentScoreDetailData>(Add);
                }
                return addCommand;
            }
        }

        /// <summary>
        /// Mirror of Reduce with a positive step. Example: step 3 on a detail score of 10 gives 13,
        /// TempResultScore also rises by 3, and 3 is sent with the selected teacher's school and
        /// user IDs and the class.
        /// </summary>
        private void Add(StudentScoreDetailData data)
        {
            var selStudent = Student.StudentScore;
            var selStudentDetail = data.Detail;
                //更改服务器评分值
                selStudentDetail.Score += data.Item.Score;
                data.TempResultScore += data.Item.Score;
                ScoreImpl.StudentScoreDetailChanged(selStudentDetail, data.Item.Score, this.StudentFileModule.SelectedTeacher.SchoolID, this.StudentFileModule.SelectedTeacher.UserID, Student.Student.ClassID);
        }
        #endregion
    }
}
