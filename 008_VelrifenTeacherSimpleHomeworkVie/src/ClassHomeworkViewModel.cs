/*
 * Backs a class's homework list. It holds the selected class, its ID, the current page, a
 * show-completed flag and the published homeworks, and it exposes a command that plays one
 * homework voice note. Playback goes through the single HomeworkVoicePlayer.Instance, which is the
 * same player the detail view stops when it opens and when it unloads.
 */
using Velrifen.TeacherSimple.Homework.MyUtility;
using Velrifen.TeacherSimple.Homework.Models;
using Velrifen.TeacherSimple.Infrastructure.Option;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using System.ComponentModel.Composition;
using System.Collections.ObjectModel;
using System.Windows.Input;
using AudioUtility;
using System.IO;
using UIUtility;
using System.Windows;

namespace Velrifen.TeacherSimple.Homework.Views
{
    /// <summary>
    /// NonShared makes every import get its own instance, so paging and selection are never shared
    /// between two views.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Export(typeof(ClassHomeworkViewModel))]
    public class ClassHomeworkViewModel : NotificationObject
    {
        private MyClassInfo classData;
        private bool isShowCompleted;
        private NetOption netOption;
        private int classID;
        /// <summary>
        /// Pages are counted from 1.
        /// </summary>
        private int currentPage = 1;//当前页数
        private ObservableCollection<MyClassHomeWorkPublishData> homeworks;
        private MyClassHomeWorkPublishData currentHomeWork;
        private ICommand playVoiceCommand;


        public ClassHomeworkViewModel()
        {
            // The collection is created once and has no setter, so callers change its contents
            // instead of replacing it, and bindings to Homeworks stay attached.
            this.homeworks = new ObservableCollection<MyClassHomeWorkPublishData>();
            // Network settings are read once, when the object is built; later changes reach this
            // object only through the NetOption setter.
            netOption = Velrifen.TeacherSimple.Infrastructure.Option.OptionMgr.Instance.GetSettings<NetOption>();
        }
        public MyClassInfo ClassData
        {
            get { return classData; }
            set
            {
                classData = value;
                RaisePropertyChanged(() => ClassData);
            }
        }
        public bool IsShowCompleted
        {
            get { return isShowCompleted; }
            set
            {
                isShowCompleted = value;
                RaisePropertyChanged(() => IsShowCompleted);
            }
        }
        public NetOption NetOption
        {
            get { return netOption; }
            set
            {
                netOption = value;
                RaisePropertyChanged(() => NetOption);
            }
        }
        public int ClassID
        {
            get { return classID; }
            set
            {
                classID = value;
                RaisePropertyChanged(() => ClassID);
            }
        }
        public ObservableCollection<MyClassHomeWorkPublishData> Homeworks
        {
            get { return homeworks; }
        }
        public MyClassHomeWorkPublishData CurrentHomeWork
        {
            get { return currentHomeWork; }
            set
            {
                currentHomeWork = value;
                RaisePropertyChanged(() => CurrentHomeWork);
            }
        }

        public ICommand PlayVoiceCommand
        {
            get
            {
                // The command is created on the first read and reused after that, so every binding
                // gets the same command instance.
                if (playVoiceCommand == null)
                {
                    playVoiceCommand = new DelegateCommand<MyHomeWorkVoiceInfo>(PlayVoice);
                }
                return playVoiceCommand;
            }
        }

        void PlayVoice(MyHomeWorkVoiceInfo myHomeWorkVoiceInfo)
        {
            // If the note's file is not on disk, a centered notice shows for 2000 ms and nothing
            // plays.
            if (!File.Exists(myHomeWorkVoiceInfo.FileFullName))
            {
                Notification.Notify("文件不存在", "", HorizontalAlignment.Center, VerticalAlignment.Center, NotifyIcon.Information, true, 2000);
                return;
            }

            //判断播放点击是同一个真正停止


            if (HomeworkVoicePlayer.Instance.LastAudioArg == myHomeWorkVoiceInfo)
            {
                // Clicking the note that was last loaded toggles it: a running note stops, and a
                // stopped one is loaded again and played.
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
                // Any other note replaces whatever was loaded and is played with the same 1f
                // argument as the toggle branch.
                HomeworkVoicePlayer.Instance.Load(myHomeWorkVoiceInfo);
                HomeworkVoicePlayer.Instance.Play(1f);
            }
        }

        public int CurrentPage
        {
            get { return currentPage; }
            set { this.currentPage = value; RaisePropertyChanged(() => CurrentPage); }
        }
    }
}
