using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using Microsoft.Practices.Prism.ViewModel;
using NAudio.CoreAudioApi;
using UIUtility;
using Velrifen.TeacherSimple.Infrastructure.Option;
using Velrifen.TeacherSimple.VoiceAssistant.Models;

namespace Velrifen.TeacherSimple.VoiceAssistant.Views
{
    /// <summary>
    /// View model of the voice assistant settings dialog: the saved options (edited in place, saved
    /// by the view on Confirm), the running assistant, and the active microphones with the saved
    /// one (else the first) selected. A new instance per dialog.
    /// </summary>
    [Export(typeof(SpeechRecognitionSettingViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class SpeechRecognitionSettingViewModel : NotificationObject
    {
        private readonly ObservableCollection<MicrophoneModel> audios = new ObservableCollection<MicrophoneModel>();

        public SpeechRecognitionSettingViewModel()
        {
            voiceAssistantOption = OptionMgr.Instance.GetSettings<VoiceAssistantOption>();
            try
            {
                foreach (MMDevice device in new MMDeviceEnumerator().EnumerateAudioEndPoints(DataFlow.Capture, DeviceState.Active))
                {
                    audios.Add(new MicrophoneModel { Name = device.FriendlyName });
                }
                SelectAudio = audios.FirstOrDefault(x => x.Name == voiceAssistantOption.MicrophoneName) ?? audios.FirstOrDefault();
            }
            catch (Exception ex)
            {
                Notification.Notify(ex.Message, string.Empty, HorizontalAlignment.Center, VerticalAlignment.Center, NotifyIcon.Error, true, 2000);
            }
        }

        private VoiceAssistantModule voiceAssistant;

        [Import]
        public VoiceAssistantModule VoiceAssistant
        {
            get { return voiceAssistant; }
            set { voiceAssistant = value; RaisePropertyChanged(() => VoiceAssistant); }
        }

        private VoiceAssistantOption voiceAssistantOption;

        public VoiceAssistantOption VoiceAssistantOption
        {
            get { return voiceAssistantOption; }
            set { voiceAssistantOption = value; RaisePropertyChanged(() => VoiceAssistantOption); }
        }

        public ObservableCollection<MicrophoneModel> Audios
        {
            get { return audios; }
        }

        private MicrophoneModel selectAudio;

        public MicrophoneModel SelectAudio
        {
            get { return selectAudio; }
            set { selectAudio = value; RaisePropertyChanged(() => SelectAudio); }
        }
    }
}
