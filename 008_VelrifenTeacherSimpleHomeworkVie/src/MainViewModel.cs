/*
 * Holds the bindable state for a class homework list: the selected class, the class list, the
 * published homework entries and a has-data flag, each settable one raising PropertyChanged. It
 * also gives the view two helpers. One estimates row height by adding fixed blocks for text,
 * thumbnails and voice clips. The other is a play command that toggles the shared voice player for
 * a clip already downloaded to its FileFullName. NetOption is read from the option manager once,
 * at construction.
 */
using System;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using System.Windows.Input;
using System.Collections.ObjectModel;
using AudioUtility;
using System.Windows.Media;
using Velrifen.TeacherSimple.Homework.Models;
using System.Windows.Controls;
using System.Windows;
using Velrifen.TeacherSimple.Homework.MyUtility;
using WpfUtility.Controls;
using System.ComponentModel.Composition;
using Velrifen.TeacherSimple.Infrastructure.Modules;
using Velrifen.TeacherSimple.Infrastructure.Option;
using UIUtility;

namespace Velrifen.TeacherSimple.Homework.Views
{  
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Export(typeof(MainViewModel))]
    public class MainViewModel : NotificationObject
    {
        private ILoginStatusModule loginStatus;      
        private NetOption netOption;
        private MyClassData currentClass; //当前班级        
        private ObservableCollection<MyClassData> classes;  //班级列表      
        private ObservableCollection<MyHomeWorkPublishInfo> homeWorkPublishs; //作业列表        
        //是否有数据   
        private bool hasData;

        public MainViewModel()
        {
            classes = new ObservableCollection<MyClassData>();
            homeWorkPublishs = new ObservableCollection<MyHomeWorkPublishInfo>();
            // Settings are read once here; assigning NetOption later only raises the change
            // notification and does not reload them.
            netOption = OptionMgr.Instance.GetSettings<NetOption>();
        }

        public int InitClassID { get; set; }

        
        /// <summary>
        /// 登录模块
        /// </summary>
        [Import(AllowDefault = true, AllowRecomposition=true)]
        public ILoginStatusModule LoginStatus
        {
            get
            {
                return loginStatus;
            }
            set
            {
                loginStatus = value;
                RaisePropertyChanged(() => LoginStatus);
            }
        }

        /// <summary>
        /// 统一配置
        /// </summary>
        public NetOption NetOption
        {
            get
            {
                return netOption;
            }
            set
            {
                netOption = value;
                RaisePropertyChanged(() => NetOption);
            }
        }                 

        /// <summary>
        /// 当前班级
        /// </summary>
        public MyClassData CurrentClass
        {
            get
            {
                return currentClass;
            }
            set
            {
                currentClass = value;
                RaisePropertyChanged(() => CurrentClass);
            }
        }

        /// <summary>
        /// 班级列表
        /// </summary>
        public ObservableCollection<MyClassData> Classes
        {
            get
            {
                return classes;
            }
        }

        /// <summary>
        /// 发布作业列表
        /// </summary>
        public ObservableCollection<MyHomeWorkPublishInfo> HomeWorkPublishs
        {
            get
            {
                return homeWorkPublishs;
            }
        }     

        /// <summary>
        /// 是否有数据
        /// </summary>
        public bool HasData
        {
            get
            {
                return hasData;
            }
            set
            {
                hasData = value;
                RaisePropertyChanged(() => HasData);
            }
        }   

        /// <summary>
        /// 获取高度计算
        /// </summary>
        public GetItemHeightEventHandler GetItemHeightEvent
        {
            // A new delegate is built on every read; it only wraps OnGetItemHeightEvent, so no
            // state carries between calls.
            get
            {
                return new GetItemHeightEventHandler(OnGetItemHeightEvent);
            }
        }
        /// <summary>
        /// 获取图片详情高度
        /// </summary>
        /// <param name="itemsControl"></param>
        /// <param name="obj"></param>
        /// <returns></returns>
        private double OnGetItemHeightEvent(ItemsControl itemsControl, object obj)
        {
            // The height starts from a fixed 110 and adds one block per kind of content. Example:
            // no text, some thumbnails and four voice clips gives 110 + 214 + ceil(4/3)*45 + 14 =
            // 428. obj must be a MyHomeWorkPublishInfo; any other item leaves item null and the
            // property reads throw.
            var item = obj as MyHomeWorkPublishInfo;
            var height = 110D;
            if (!string.IsNullOrEmpty(item.Content))
            {
                // Text is measured at size 18 and width 340, the same values the card templates
                // use, plus 14 for spacing.
                height +=MeasureTextHeight(item.Content, 18D, "Microsoft YaHei", 340D) + 14.0D;
            }
            if(item.ImageThumbPath!=null && item.ImageThumbPath.Length>0)
            {
                // All thumbnails share one fixed 214 block, however many there are.
                height += 214D;
            }
            if (item.VoiceData != null && item.VoiceData.Length > 0)
            {
                // Voice clips sit three to a row at 45 each, so 1 to 3 clips take one row and 4 to
                // 6 take two.
                height += Math.Ceiling(item.VoiceData.Length / 3D) * 45D + 14D;
            }
            return height;
        }
        //计算文本高度
        private double MeasureTextHeight(string text, double fontSize,string fontFamily, double width)
        {
            // A detached TextBlock with wrapping lays the text out off-screen; after Measure and
            // Arrange at the given width, its ActualHeight holds the wrapped height.
            TextBlock tb = new TextBlock();
            tb.Width = width;
            tb.FontSize = fontSize;
            tb.FontFamily = new FontFamily(fontFamily);
            tb.Text = text;
            tb.TextWrapping = TextWrapping.Wrap;
            Size size = new Size(width, 0);
            tb.Measure(size);
            tb.Arrange(new Rect(size));
            return tb.ActualHeight;
        }

        //绑定
        private ICommand playVoiceCommand;
        public ICommand PlayVoiceCommand
        {
            get
            {
                // Created on first read and reused after that, so every binding shares one
                // command.
                if (playVoiceCommand == null)
                {
                    playVoiceCommand = new DelegateCommand<MyHomeWorkVoiceInfo>(PlayVoice);
                }
                return playVoiceCommand;
            }
        }

        /// <summary>
        /// 音频播放
        /// </summary>
        /// <param name="myHomeWorkVoiceInfo"></param>
        private void PlayVoice(MyHomeWorkVoiceInfo myHomeWorkVoiceInfo)
        {
            // FileFullName is the local path that NewMainView.PublishDownload assigns; until that
            // download finishes the file is absent and only a notice is shown.
            if (!System.IO.File.Exists(myHomeWorkVoiceInfo.FileFullName)){
                Notification.Notify("文件不存在", "", HorizontalAlignment.Center, VerticalAlignment.Center, NotifyIcon.Information, true, 2000);
                return;
            }
           
            // For the same clip as last time, a click while playing stops it and a click while
            // stopped reloads and plays it. A different clip is loaded and played, replacing
            // whatever the shared player held.
            if (HomeworkVoicePlayer.Instance.LastAudioArg == myHomeWorkVoiceInfo)
            {
                if (HomeworkVoicePlayer.Instance.Started)
                {
                    HomeworkVoicePlayer.Instance.Stop();
                }
                else
                {
                    HomeworkVoicePlayer.Instance.Load(myHomeWorkVoiceInfo);
                    HomeworkVoicePlayer.Instance.Play();
                }
            }
            else
            {
                HomeworkVoicePlayer.Instance.Load(myHomeWorkVoiceInfo);
                HomeworkVoicePlayer.Instance.Play();
            }
        }


    }   
}
