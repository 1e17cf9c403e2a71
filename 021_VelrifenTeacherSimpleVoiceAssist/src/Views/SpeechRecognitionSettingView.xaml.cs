/*
 * The settings dialog's code-behind remembers the silence threshold when it loads and pushes every
 * threshold change to the running microphone detector straight away. Cancel puts both the option
 * and the detector back to the remembered value and then closes the window. Confirm stores the
 * selected device's name as the microphone and saves the option. The view model is imported and
 * kept as the DataContext.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Prism.Events;
using Velrifen.TeacherSimple.VoiceAssistant.MyUtility;
using NAudio.Wave;
using NAudio.CoreAudioApi;
using System.Windows.Threading;
using Velrifen.TeacherSimple.VoiceAssistant.Properties;
using Velrifen.TeacherSimple.Infrastructure.Option;
using Microsoft.Practices.ServiceLocation;
using UIUtility;

namespace Velrifen.TeacherSimple.VoiceAssistant.Views
{
    /// <summary>
    /// 语音助手设置窗口
    /// </summary>
    [Export(typeof(SpeechRecognitionSettingView))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class SpeechRecognitionSettingView : UserControl
    {
        /// <summary>
        /// Snapshot that Cancel uses to undo threshold changes made while the dialog was open.
        /// </summary>
        private float oldtSilenceThreshold;

        public SpeechRecognitionSettingView()
        {
            InitializeComponent();
            Loaded += SpeechRecognitionSettingView_Loaded;
        }

        private void SpeechRecognitionSettingView_Loaded(object sender, RoutedEventArgs e)
        {
            // This is taken on Loaded and not in the constructor because ViewModel is the
            // DataContext, which the property import sets only after construction.
            oldtSilenceThreshold = ViewModel.VoiceAssistantOption.SilenceThreshold;
        }

        [Import]
        public SpeechRecognitionSettingViewModel ViewModel
        {
            get { return (SpeechRecognitionSettingViewModel)DataContext; }
            set { DataContext = value; }
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            // Both the option object and the detector are reverted here; nothing is saved.
            ViewModel.VoiceAssistantOption.SilenceThreshold = oldtSilenceThreshold;
            // The detector is reverted too, because slider changes were already applied to it
            // live.
            ViewModel.VoiceAssistant.OnDetectVolumeChanged(oldtSilenceThreshold);

            Window.GetWindow(this).Close();
        }

        private void ConfirmButton_Click(object sender, RoutedEventArgs e)
        {
            // StartDefault in the module compares this name with each capture device's
            // FriendlyName to pick the microphone on the next start.
            ViewModel.VoiceAssistantOption.MicrophoneName = ViewModel.SelectAudio.Name;
            OptionMgr.Instance.SaveSettings(ViewModel.VoiceAssistantOption);

            Window.GetWindow(this).Close();
        }

        private void SilenceSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // This reads the threshold from the option and not from e.NewValue, so it depends on
            // the option already holding the slider's new value when the event fires.
            ViewModel.VoiceAssistant.OnDetectVolumeChanged(ViewModel.VoiceAssistantOption.SilenceThreshold);
        }
    }
}
