/*
 * Backs one homework-detail screen: it holds the homework ID, the teacher's user name, the class,
 * a student dictionary, the exercise items and a dictionary of resource files keyed by integer. A
 * file chosen through SelectItemCommand reaches SelectItem, which first plays or stops an audio
 * clip through the shared HomeworkVoicePlayer and then raises OnSelectItem for every file type.
 * The class is exported as a non-shared MEF part, so each resolve yields its own instance and no
 * state is shared between detail screens.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using Velrifen.TeacherSimple.Homework.Models;
using Microsoft.Practices.Prism.ViewModel;
using ResourceBrowser.Models;
using Microsoft.Practices.Prism.Commands;
using System.Windows.Input;
using Velrifen.TeacherSimple.Homework.MyUtility;

namespace Velrifen.TeacherSimple.Homework.Views
{
    [Export(typeof(HomeworkDetailViewModel)), PartCreationPolicy(System.ComponentModel.Composition.CreationPolicy.NonShared)]
    public class HomeworkDetailViewModel : NotificationObject
    {
        bool isDisplay;
        /// <summary>
        /// 显示区域
        /// </summary>
        public bool IsDisplay
        {
            get { return isDisplay; }
            set
            {
                isDisplay = value;
                this.RaisePropertyChanged(() => this.IsDisplay);
            }
        }

        string userName;
        public string UserName
        {
            get { return userName; }
            set
            {
                userName = value;
                this.RaisePropertyChanged(() => this.UserName);
            }
        }

        MyClassInfo classData;
        public MyClassInfo ClassData
        {
            get { return classData; }
            set
            {
                classData = value;
                this.RaisePropertyChanged(() => this.ClassData);
            }
        }

        /// <summary>
        /// Read-only property: callers fill this dictionary in place, and no change notification is
        /// raised when they do.
        /// </summary>
        Dictionary<int, MyStudentData> students = new Dictionary<int, MyStudentData>();
        public Dictionary<int, MyStudentData> Students
        {
            get { return students; }
        }

        public HomeworkDetailViewModel()
        {
            // Items is created once here and its setter is private, so bindings always see the
            // same dictionary instance.
            Items = new Dictionary<int, ResourceFileModel>();
        }

        public Dictionary<int, ResourceFileModel> Items { get; private set; }

        /// <summary>
        /// Raised with the selected ResourceFileModel as sender, after any audio handling, whatever
        /// the file type.
        /// </summary>
        public event EventHandler OnSelectItem;

        ObservableCollection<ExerciseItem> homeworkDetails = new ObservableCollection<ExerciseItem>();
        public ObservableCollection<ExerciseItem> HomeworkDetails
        {
            get { return homeworkDetails; }
            set
            {
                homeworkDetails = value;
                RaisePropertyChanged(() => this.HomeworkDetails);
            }
        }

        int homeworkID;
        public int HomeworkID
        {
            get { return homeworkID; }
            set
            {
                homeworkID = value;
                RaisePropertyChanged(() => this.HomeworkID);
            }
        }

        ICommand selectItemCommand;
        public ICommand SelectItemCommand
        {
            get
            {
                if (selectItemCommand == null)
                {
                    // Built lazily on first read and then reused; the command parameter must be a
                    // ResourceFileModel.
                    selectItemCommand = new DelegateCommand<ResourceFileModel>(new Action<ResourceFileModel>(this.SelectItem));
                }
                return selectItemCommand;
            }
        }

        private void SelectItem(ResourceFileModel rf)
        {
            // Audio entries carry their MyHomeWorkVoiceInfo in Tag, and PlayVoice reads the local
            // file path from it.
            if (rf.FileType == ResourceFileTypes.Music)
            {
                PlayVoice(rf.Tag as MyHomeWorkVoiceInfo);
            }
            if (this.OnSelectItem != null)
            {
                this.OnSelectItem(rf, new EventArgs());
            }
        }

        private void PlayVoice(MyHomeWorkVoiceInfo myHomeWorkVoiceInfo)
        {
            // FileFullName is the save path the main view set when it queued the voice download,
            // so until that download finishes the file is absent and a two-second (2 * 1000 ms)
            // error notice is shown instead.
            if (!System.IO.File.Exists(myHomeWorkVoiceInfo.FileFullName))
            {
                UIUtility.Notification.Notify("文件不存在", "", System.Windows.HorizontalAlignment.Center, System.Windows.VerticalAlignment.Center, UIUtility.NotifyIcon.Error, true, 2 * 1000);
                return;
            }
            // Acts as a toggle: clicking the clip the player last loaded stops it while it is
            // playing, or reloads and plays it otherwise; any other clip is loaded in its place
            // and played.
            if (myHomeWorkVoiceInfo == HomeworkVoicePlayer.Instance.LastAudioArg)
            {
                if (HomeworkVoicePlayer.Instance.Started)
                {
                    HomeworkVoicePlayer.Instance.Stop();
                }
                else
                {
                    HomeworkVoicePlayer.Instance.Load(myHomeWorkVoiceInfo);
                    HomeworkVoicePlayer.Instance.Play(1f);
                }
            }
            else
            {
                HomeworkVoicePlayer.Instance.Load(myHomeWorkVoiceInfo);
                HomeworkVoicePlayer.Instance.Play(1f);
            }
        }
    }
}
