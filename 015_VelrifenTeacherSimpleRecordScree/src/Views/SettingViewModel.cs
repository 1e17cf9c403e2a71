/*
 * View model for the recording settings. The constructor lists active capture and render audio
 * endpoints into bindable entries headed by a "None" choice, then loads saved recordings. Loading
 * keeps only the first five .jpg entries and deletes each remaining .jpg together with its
 * matching .mp4. Commands built on first access toggle the camera through the imported
 * record-screen module and open the system sound settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.ViewModel;
using Velrifen.TeacherSimple.Infrastructure.Modules;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using NAudio.Wave;
using NAudio.CoreAudioApi;
using UIUtility;
using System.Windows;
using Velrifen.TeacherSimple.RecordScreen.Models;
using System.Collections.ObjectModel;
using Microsoft.Win32;
using System.Diagnostics;
using System.IO;

namespace Velrifen.TeacherSimple.RecordScreen.Views
{
    /// <summary>
    /// NonShared gives each importer its own instance, so each gets a fresh device and recording
    /// list.
    /// </summary>
    [Export(typeof(SettingViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class SettingViewModel : NotificationObject
    {
        private IRecordScreenModule recordScreen;

        /// <summary>
        /// AllowDefault lets composition succeed without an exported module, leaving this property
        /// null.
        /// </summary>
        [Import(AllowDefault = true, AllowRecomposition = true)]
        public IRecordScreenModule RecordScreen
        {
            get { return recordScreen; }
            set
            {
                recordScreen = value;
                RaisePropertyChanged(() => this.RecordScreen);
            }
        }

        /// <summary>
        /// Capture endpoints come first, then render endpoints; each list position is the Key of
        /// the matching entry in Audios.
        /// </summary>
        public List<MMDevice> Devices { get; private set; }

        private bool result;
        public bool Result
        {
            get { return result; }
            set
            {
                result = value;
                RaisePropertyChanged(() => this.Result);
            }
        }

        private ObservableCollection<DeviceDescription> audios;
        public ObservableCollection<DeviceDescription> Audios
        {
            get { return audios; }
        }

        private DeviceDescription selectAudio;
        public DeviceDescription SelectAudio
        {
            get { return selectAudio; }
            set
            {
                selectAudio = value;
                RaisePropertyChanged(() => this.SelectAudio);
            }
        }

        private ObservableCollection<SavedVideoModel> videos;
        public ObservableCollection<SavedVideoModel> Videos
        {
            get { return videos; }
        }

        private SavedVideoModel selectVideo;
        public SavedVideoModel SelectVideo
        {
            get { return selectVideo; }
            set
            {
                selectVideo = value;
                RaisePropertyChanged(() => this.SelectVideo);
            }
        }

        public SettingViewModel()
        {
            audios = new System.Collections.ObjectModel.ObservableCollection<DeviceDescription>();
            videos = new System.Collections.ObjectModel.ObservableCollection<SavedVideoModel>();
            try
            {
                MMDeviceEnumerator enumerate = new MMDeviceEnumerator();
                // If enumeration throws, Devices is not assigned and the error is shown as a
                // notification, but loading the recordings below still runs.
                this.Devices = enumerate.EnumerateAudioEndPoints(DataFlow.Capture, DeviceState.Active).ToList();
                this.Devices.AddRange(enumerate.EnumerateAudioEndPoints(DataFlow.Render, DeviceState.Active));

                // The "None" entry sits at position 0, so Audios[i + 1] has Key i: with two
                // capture and one render device, the Keys are -1, 0, 1, 2.
                DeviceDescription none = new DeviceDescription();
                none.Key = -1;
                none.Name = "None";
                audios.Add(none);

                for (int i = 0; i < this.Devices.Count; i++)
                {
                    MMDevice device = Devices[i];
                    DeviceDescription description = new DeviceDescription();
                    description.Key = i;
                    description.Name = device.FriendlyName;
                    audios.Add(description);
                }

                // Selection starts on "None"; after an early failure that leaves the list empty,
                // it is null.
                this.SelectAudio = audios.FirstOrDefault();
            }
            catch (Exception ex)
            {
                Notification.Notify(ex.Message, string.Empty, HorizontalAlignment.Center, VerticalAlignment.Center, NotifyIcon.Information, true, 2000);
            }
            InitRecordVideos();
        }

        /// <summary>
        /// Rebuilds Videos from disk. An entry is added while the count is 0 to 4, so at most five
        /// are kept; with seven .jpg files, the last two in list order are deleted along with their
        /// .mp4. Delete failures are ignored, and the file stays on disk.
        /// </summary>
        public void InitRecordVideos()
        {
            Videos.Clear();
            var list = GetRecordVideos();
            if (list != null && list.Count > 0)
            {
                foreach (var video in list)
                {
                    if (Videos.Count <= 4)
                    {
                        Videos.Add(video);
                    }
                    else
                    {
                        try
                        {
                            string dir = Path.GetDirectoryName(video.FullName);
                            string fileName = Path.GetFileNameWithoutExtension(video.FullName);
                            string mp4File = Path.Combine(dir, fileName + ".mp4");
                            if (File.Exists(mp4File))
                            {
                                File.Delete(mp4File);
                            }
                            if (File.Exists(video.FullName))
                            {
                                File.Delete(video.FullName);
                            }
                        }
                        catch { }
                    }
                }
            }
        }

        /// <summary>
        /// Reads the SimpleRecord\RecordScreen folder under the application's base directory. A
        /// missing folder gives an empty list.
        /// </summary>
        private List<SavedVideoModel> GetRecordVideos()
        {
            List<SavedVideoModel> listVideo = new List<SavedVideoModel>();
            string videosDir = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SimpleRecord", "RecordScreen");
            DirectoryInfo directory = new DirectoryInfo(videosDir);
            if (directory.Exists)
            {
                foreach (var file in directory.GetFiles())
                {
                    SavedVideoModel model = new SavedVideoModel();
                    // Exact, case-sensitive compare, so ".JPG" files are skipped.
                    if (System.IO.Path.GetExtension(file.Name) == ".jpg")
                    {
                        model.DisplayName = Path.GetFileNameWithoutExtension(file.Name);
                        model.FullName = file.FullName;
                        // Inserting at the front reverses the order the files came back in, which
                        // decides which five entries InitRecordVideos keeps.
                        listVideo.Insert(0, model);
                    }
                }
            }
            return listVideo;
        }

        private void OpenVideo()
        {

        }

        /// <summary>
        /// Each command is created on first access and reused after that.
        /// </summary>
        private ICommand cameraCommand;
        public ICommand CameraCommand
        {
            get
            {
                if (cameraCommand == null)
                {
                    cameraCommand = new DelegateCommand(Camera);
                }
                return cameraCommand;
            }
        }

        private ICommand openCommand;
        public ICommand OpenCommand
        {
            get
            {
                if (openCommand == null)
                {
                    openCommand = new DelegateCommand(OpenVideo);
                }
                return openCommand;
            }
        }

        /// <summary>
        /// Toggles the module's camera according to the CameraDisplayed flag it reports.
        /// </summary>
        private void Camera()
        {
            if (!recordScreen.CameraDisplayed)
            {
                recordScreen.ShowCamera();
            }
            else
            {
                recordScreen.HideCamera();
            }
        }
        private ICommand audioCheckCommand;
        public ICommand AudioCheckCommand
        {
            get
            {
                if (audioCheckCommand == null)
                {
                    audioCheckCommand = new DelegateCommand(AudioCheck);
                }
                return audioCheckCommand;
            }
        }

        /// <summary>
        /// Opens the Windows Sound control panel; if the process cannot start, the exception is
        /// ignored and nothing is shown.
        /// </summary>
        private void AudioCheck()
        {
            try
            {
                Process.Start("mmsys.cpl");
            }
            catch { }
        }
    }
}
