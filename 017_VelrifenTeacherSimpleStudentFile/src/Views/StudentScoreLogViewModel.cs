/*
 * Holds the totals, the student and the paged log list that StudentScoreLogView fills, and plays
 * an entry's voice notes through the audio player shared in StudentFileModule. PlayVoiceCommand
 * passes the chosen voice model to PlayVoice, which toggles playback when the same recording is
 * chosen again and switches playback when another one is.
 */
using AudioUtility;
using Velrifen.TeacherSimple.Infrastructure.Events;
using Velrifen.TeacherSimple.StudentFile.Models;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.ViewModel;
using Microsoft.Practices.ServiceLocation;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Windows.Input;

namespace Velrifen.TeacherSimple.StudentFile.Views
{
    /// <summary>
    /// StudentScoreLogViewModel
    /// </summary>
    [Export(typeof(StudentScoreLogViewModel)), PartCreationPolicy(CreationPolicy.NonShared)]
    public class StudentScoreLogViewModel : NotificationObject
    {
        #region 字段
        private int totalScore;
        private int subScore;
        private int addScore;
        private MyStudentInfo student;
        /// <summary>
        /// Created once in the constructor and exposed without a setter, so bindings keep the same
        /// collection; the log view clears and refills it instead of replacing it.
        /// </summary>
        private ObservableCollection<StudentScoreLogModel> scoreDetails;
        [Import]
        private StudentFileModule studentFileModule;
        private ICommand playVoiceCommand;
        #endregion
        #region 构造方法
        public StudentScoreLogViewModel()
        {
            this.scoreDetails = new ObservableCollection<StudentScoreLogModel>();
        }
        #endregion

        public int TotalScore
        {
            get { return totalScore; }
            set { totalScore = value; RaisePropertyChanged(() => TotalScore); }
        }
        /// <summary>
        /// Set by the log view from the server's deduction total, always as a value of zero or
        /// less.
        /// </summary>
        public int SubScore
        {
            get { return subScore; }
            set { subScore = value; RaisePropertyChanged(() => SubScore); }
        }
        public int AddScore
        {
            get { return addScore; }
            set { addScore = value; RaisePropertyChanged(() => AddScore); }
        }

        public MyStudentInfo Student
        {
            get { return student; }
            set { student = value; RaisePropertyChanged(() => Student); }
        }
        public ObservableCollection<StudentScoreLogModel> ScoreDetails
        {
            get { return scoreDetails; }
        }

        public ICommand PlayVoiceCommand
        {
            get
            {
                if (playVoiceCommand == null)
                {
                    // Created on first read and reused afterwards, so every binding gets the same
                    // command instance.
                    playVoiceCommand = new DelegateCommand<StudentScoreLogVoiceModel>(PlayVoice);
                }
                return playVoiceCommand;
            }
        }

        /// <summary>
        /// When data is the argument the player last loaded, a playing player is stopped and a
        /// stopped one loads and plays it again; any other recording is loaded and played in place
        /// of the current one. The same player is stopped by the log view on unload.
        /// </summary>
        private void PlayVoice(StudentScoreLogVoiceModel data)
        {
            if (studentFileModule.AudioPlayer.LastAudioArg == data)
            {
                if (studentFileModule.AudioPlayer.Started)
                {
                    studentFileModule.AudioPlayer.Stop();
                }
                else
                {
                    studentFileModule.AudioPlayer.Load(data);
                    studentFileModule.AudioPlayer.Play();
                }
            }
            else
            {
                studentFileModule.AudioPlayer.Load(data);
                studentFileModule.AudioPlayer.Play();
            }
        }
    }
}
