/*
 * Holds the screen-level state for one class's student records and hands it to bindings: the
 * class, the chosen student operation, the overall check state, the student tiles, attendance
 * moments and a leaderboard view model. Every settable property raises a change notification.
 * StudentItems and AttendanceMoments are get-only, so bound views always keep the same collection
 * instances and are updated only by changing their contents. The three module references come from
 * MEF imports rather than from the constructor.
 */
using System.Collections.ObjectModel;
using Microsoft.Practices.Prism.ViewModel;
using System.ComponentModel.Composition;
using Velrifen.TeacherSimple.StudentFile.Models;

namespace Velrifen.TeacherSimple.StudentFile.Views
{
    /// <summary>
    /// NonShared makes MEF create a new instance for each import, so every consumer gets its own
    /// view model and its own leaderboard.
    /// </summary>
    [Export(typeof(MainViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class MainViewModel : NotificationObject
    {
        //class ID
        private int classID;
        //student file module
        private StudentFileModule studentFile;
        //voice assistant
        private Infrastructure.Modules.IVoiceAssistantModule voiceAssistant;
        //launcher
        private Infrastructure.Modules.ILauncherModule launcher;
        //current student operation
        private StudentOperation operation;
        //check state of all students
        private bool? allChecked;
        //student items
        private ObservableCollection<StudentItemView> studentItems;
        //scoreboard ranklist
        private RankListViewModel rankListVM;
        //student count
        private int studentCount;
        //attendance moments
        private ObservableCollection<AttendanceMomentInfo> attendanceMoments;
        //selected attendance moment
        private AttendanceMomentInfo selectedAttendanceMoment;

        /// <summary>
        /// Creates both collections and the leaderboard once, up front, so bindings never see a
        /// null collection; the screen starts in the Score operation.
        /// </summary>
        public MainViewModel()
        {
            studentItems = new ObservableCollection<StudentItemView>();
            attendanceMoments = new ObservableCollection<AttendanceMomentInfo>();
            operation = StudentOperation.Score;
            rankListVM = new RankListViewModel();
        }

        public int ClassID
        {
            get
            {
                return classID;
            }

            set
            {
                classID = value;
                this.RaisePropertyChanged(() => this.ClassID);
            }
        }

        /// <summary>
        /// AllowDefault lets composition succeed when no StudentFileModule export exists, leaving
        /// this null. AllowRecomposition lets MEF replace it later, and the setter notifies the
        /// view when that happens.
        /// </summary>
        [Import(AllowDefault = true, AllowRecomposition = true)]
        public StudentFileModule StudentFile
        {
            get
            {
                return studentFile;
            }

            set
            {
                studentFile = value;
                this.RaisePropertyChanged(() => this.StudentFile);
            }
        }

        /// <summary>
        /// Same import rules as StudentFile: it may stay null if nothing is exported and may be
        /// swapped on recomposition, so callers need a null check.
        /// </summary>
        [Import(AllowDefault = true, AllowRecomposition = true)]
        public Infrastructure.Modules.IVoiceAssistantModule VoiceAssistant
        {
            get
            {
                return voiceAssistant;
            }

            set
            {
                voiceAssistant = value;
                this.RaisePropertyChanged(() => this.VoiceAssistant);
            }
        }

        /// <summary>
        /// Same import rules as StudentFile: it may be null or replaced during recomposition.
        /// </summary>
        [Import(AllowDefault = true, AllowRecomposition = true)]
        public Infrastructure.Modules.ILauncherModule Launcher
        {
            get
            {
                return launcher;
            }

            set
            {
                launcher = value;
                this.RaisePropertyChanged(() => this.Launcher);
            }
        }

        public StudentOperation Operation
        {
            get
            {
                return operation;
            }

            set
            {
                operation = value;
                this.RaisePropertyChanged(() => this.Operation);
            }
        }

        /// <summary>
        /// Nullable, so besides true and false it can hold null, as a three-state check box value
        /// does.
        /// </summary>
        public bool? AllChecked
        {
            get
            {
                return allChecked;
            }

            set
            {
                allChecked = value;
                this.RaisePropertyChanged(() => this.AllChecked);
            }
        }

        public ObservableCollection<StudentItemView> StudentItems
        {
            get { return studentItems; }
        }

        /// <summary>
        /// Settable, so another leaderboard instance can replace the one the constructor built; the
        /// notification rebinds views to the new one.
        /// </summary>
        public RankListViewModel RankListVM
        {
            get
            {
                return rankListVM;
            }

            set
            {
                rankListVM = value;
                this.RaisePropertyChanged(() => this.RankListVM);
            }
        }

        /// <summary>
        /// Stored separately from StudentItems.Count, so it changes only when assigned and is not
        /// kept in step with the collection here.
        /// </summary>
        public int StudentCount
        {
            get
            {
                return studentCount;
            }

            set
            {
                studentCount = value;
                this.RaisePropertyChanged(() => this.StudentCount);
            }
        }

        public ObservableCollection<AttendanceMomentInfo> AttendanceMoments
        {
            get { return attendanceMoments; }
        }

        public AttendanceMomentInfo SelectedAttendanceMoment
        {
            get
            {
                return selectedAttendanceMoment;
            }

            set
            {
                selectedAttendanceMoment = value;
                this.RaisePropertyChanged(() => this.SelectedAttendanceMoment);
            }
        }
    }
}
