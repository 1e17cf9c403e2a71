using Microsoft.Practices.Prism.ViewModel;

namespace Velrifen.TeacherSimple.VoiceAssistant.Models
{
    /// <summary>
    /// An active capture device in the settings dialog; Name is its friendly name, the value kept
    /// in VoiceAssistantOption.MicrophoneName.
    /// </summary>
    public class MicrophoneModel : NotificationObject
    {
        private string name;
        public string Name { get { return name; } set { name = value; RaisePropertyChanged(() => Name); } }
    }
}
