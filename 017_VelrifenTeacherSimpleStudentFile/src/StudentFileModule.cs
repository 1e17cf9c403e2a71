/*
 * Hosts the student-records main view inside a grid the caller supplies, and switches the
 * attendance and score uploads on and off. Present attaches the view only while no grid is held.
 * UnPresent detaches it, stops audio and downloads, and clears the grid so that Present can run
 * again. The view is kept between presentations and rebuilt only when the class changes.
 * Initialize must run before Start or Stop, because only Initialize sets the score service those
 * two methods call.
 */
using Velrifen.TeacherSimple.Infrastructure.Modules;
using Velrifen.TeacherSimple.StudentFile.Models;
using Velrifen.TeacherSimple.StudentFile.Services;
using UIUtility;
using Microsoft.Practices.Prism.ViewModel;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.ServiceLocation;
using System;
using System.Collections.Generic;
using HttpCommon.FileDownload;
using System.ComponentModel.Composition;
using System.Windows.Controls;
using Velrifen.TeacherSimple.Infrastructure.ViewModels;

namespace Velrifen.TeacherSimple.StudentFile
{
    /// <summary>
    /// With the Shared policy the container gives out a single instance, so code that resolves
    /// StudentFileModule, such as the attendance log view, reaches this same AttendanceService.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    [Export(typeof(IStudentFileModule))]
    [Export(typeof(StudentFileModule))]
    [ModuleExExport(typeof(IStudentFileModule), typeof(StudentFileModule))]
    public class StudentFileModule : NotificationObject, IStudentFileModule, IModule
    {
        /// <summary>
        /// Kept after UnPresent, so the next Present for the same class reuses it.
        /// </summary>
        private Velrifen.TeacherSimple.StudentFile.Views.MainView mainView;
        /// <summary>
        /// Non-null exactly while the view is shown; it turns repeated Present or UnPresent calls
        /// into no-ops.
        /// </summary>
        private Grid currentGrid = null;
        private ScoreImpl scoreImpl = null;
        private bool isStarted = false;

        public StudentFileModule()
        {
            // Attendance data is kept in a Data folder under the application's base directory.
            this.AttendanceService = new AttendanceImpl(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data"));
            this.AudioPlayer = new AudioUtility.AudioConvertPlayer();
            this.FileDownloader = new FileDownloader(5, true);
        }

        public bool IsStarted
        {
            get
            {
                return isStarted;
            }
            set
            {
                isStarted = value;
                RaisePropertyChanged(() => IsStarted);
            }
        }

        #region Property|IStudentFileModule

        public List<MyStudentData> Students { get; set; }

        public List<TeacherInfo> Teachers { get; set; }

        public TeacherInfo SelectedTeacher { get; set; }

        #endregion

        #region Property

        public AttendanceImpl AttendanceService { get; private set; }

        public AudioUtility.AudioConvertPlayer AudioPlayer { get; private set; }

        public FileDownloader FileDownloader { get; private set; }

        #endregion

        #region Method


        public void Present(System.Windows.Controls.Grid grid, int classID)
        {
            if (currentGrid == null)
            {
                currentGrid = grid;

                if (mainView != null)
                {
                    // Switching to a different class drops the cached view and the student and
                    // teacher lists, so nothing from the old class carries over.
                    if (mainView.ViewModel.ClassID != classID)
                    { 
                        mainView = null; 
                        this.Students = null;
                        this.Teachers = null;
                        this.SelectedTeacher = null;
                    }
                }

                if (mainView == null)
                {
                    mainView = ServiceLocator.Current.GetInstance<Velrifen.TeacherSimple.StudentFile.Views.MainView>();


                    mainView.ViewModel.ClassID = classID;
                   
                }

                currentGrid.Children.Add(mainView);

                IsStarted = true;
            }
        }

        public void UnPresent()
        {
            if (currentGrid != null)
            {
                mainView.Release();

                this.AudioPlayer.Stop();

                this.FileDownloader.Stop();

                currentGrid.Children.Remove(mainView);

                currentGrid = null;

                IsStarted = false;
            }
        }

        public void Start()
        {
            this.AttendanceService.StartUpload();
            // scoreImpl is set only in Initialize, so calling Start or Stop before Initialize
            // throws a NullReferenceException.
            this.scoreImpl.StartUpload();
        }

        public void Stop()
        {
            this.AttendanceService.StopUpload();
            this.scoreImpl.StopUpload();
        }

        public void Initialize()
        { 
            Helper.MapHelper.CreateBing();

            this.scoreImpl = ServiceLocator.Current.GetInstance<ScoreImpl>();

        }
        #endregion
    }
}
