/*
 * Two view models for the launcher's views, each raising property-change notifications when its
 * collection or item is replaced so bound views refresh. ClassNotifyViewModel holds one notice
 * (NoticeData) together with the full list it belongs to (Notices), and a lazily built click
 * command that dispatches on the notice's MsgType to the shared audio player, a started process,
 * the shared video manager or a picture viewer. FriendTeacherViewModel only exposes a replaceable
 * list of users.
 */
using Velrifen.TeacherSimple.Launcher.Helper;
using Velrifen.TeacherSimple.Launcher.Models;
using Velrifen.TeacherSimple.Launcher.Views;
using Velrifen.TeacherSimple.UICommon;
using Velrifen.TeacherSimple.UICommon.Controls;
using Velrifen.TeacherSimple.UICommon.Models;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Windows.Input;

namespace Velrifen.TeacherSimple.Launcher.Views
{
    /// <summary>
    /// NonShared makes MEF create a fresh instance for each import, so every notice view gets its
    /// own NoticeData and Notices.
    /// </summary>
    [System.ComponentModel.Composition.Export(typeof(ClassNotifyViewModel))]
    [System.ComponentModel.Composition.PartCreationPolicy(System.ComponentModel.Composition.CreationPolicy.NonShared)]
    public class ClassNotifyViewModel : NotificationObject
    {
        private NoticeData noticeData;

        public NoticeData NoticeData { get { return this.noticeData; } set { this.noticeData = value; this.RaisePropertyChanged(() => this.NoticeData); } }
        private ICommand onClickCommand;

        public ICommand OnClickCommand
        {
            get
            {
                // Built on first read and cached, so bindings that read the property repeatedly
                // get the same command.
                if (onClickCommand == null)
                    onClickCommand = new DelegateCommand(this.OnClick);
                return onClickCommand;
            }
        }

        private void OnClick()
        {
            var obj = this.noticeData;
            if (obj != null)
            {
                if (obj.Notice.MsgType == 4)
                {
                    // Clicking the notice the shared player last loaded toggles it: stop if
                    // playing, otherwise reload and replay. Any other notice replaces what the
                    // player holds.
                    if (MyClassAudioPlayer.Instance.LastAudioArg == obj)
                    {
                        if (MyClassAudioPlayer.Instance.Started)
                        {
                            MyClassAudioPlayer.Instance.Stop();
                        }
                        else
                        {
                            MyClassAudioPlayer.Instance.Load(obj);
                            MyClassAudioPlayer.Instance.Play(1);
                        }
                    }
                    else
                    {
                        MyClassAudioPlayer.Instance.Load(obj);
                        MyClassAudioPlayer.Instance.Play(1);
                    }
                }
                else if (obj.Notice.MsgType == 5)
                {
                    try
                    {
                        // Msg is passed straight to Process.Start. A failure is caught here and
                        // shown as an error notification with the exception message.
                        Process.Start(obj.Notice.Msg);
                    }
                    catch (Exception ex)
                    {
                        UIUtility.Notification.Notify(ex.Message, "", System.Windows.HorizontalAlignment.Center, System.Windows.VerticalAlignment.Center, UIUtility.NotifyIcon.Error, true, 2000);
                    }
                }
                else if (obj.Notice.MsgType == 2)
                {
                    SimpleVideoMgr.Instance.Start(obj.Notice.Msg);
                }
                else if (obj.Notice.MsgType == 1)
                {
                    // Notices must already be assigned before a type-1 click, because the loop
                    // below enumerates it to build the gallery.
                    int sel = -1;
                    List<ImageDescription> tmps = new List<ImageDescription>();
                    int idx = 0;
                    foreach (var one in this.Notices)
                    {
                        if (one.Notice.MsgType == 1)
                        {
                            ImageDescription des = new ImageDescription();
                            des.Name = one.Notice.Msg;
                            // Only image notices whose file exists join the gallery, so sel counts
                            // the existing files seen so far, starting from -1.
                            if (File.Exists(des.Name))
                            {
                                sel++;
                                tmps.Add(des);
                                // idx becomes the clicked image's one-based position among
                                // existing files. For example, if the clicked notice is the second
                                // existing image, then sel is 1 and idx is 2. If the clicked file
                                // is missing, idx stays 0.
                                if (one == obj)
                                    idx = sel + 1;
                            }
                        }

                    }
                    PictureView pv = new PictureView();
                    pv.InitData(tmps, idx);
                    PictureViewHelper.ShowPicture(pv, null, "");
                }
            }
        }

        private ObservableCollection<NoticeData> notices;

        public ObservableCollection<NoticeData> Notices { get { return this.notices; } set { this.notices = value; this.RaisePropertyChanged(() => this.Notices); } }
    }

    [System.ComponentModel.Composition.Export(typeof(FriendTeacherViewModel))]
    [System.ComponentModel.Composition.PartCreationPolicy(System.ComponentModel.Composition.CreationPolicy.NonShared)]
    public class FriendTeacherViewModel : NotificationObject
    {
        ObservableCollection<UserInfo> users;

        /// <summary>
        /// Replacing the whole collection raises a change for Users. Edits inside the
        /// ObservableCollection notify through the collection itself.
        /// </summary>
        public ObservableCollection<UserInfo> Users
        {
            get { return users; }
            set { users = value; this.RaisePropertyChanged(() => this.Users); }
        }

    }
}
