/*
 * Bindable entry for one saved recording, pairing its full file path with a short name for
 * display.
 */
using Microsoft.Practices.Prism.ViewModel;

namespace Velrifen.TeacherSimple.RecordScreen.Models
{
    public class SavedVideoModel : NotificationObject
    {
        /// <summary>
        /// Holds the full path of the .jpg file found for the recording.
        /// </summary>
        private string fullName;
        public string FullName { get { return fullName; } set { fullName = value; RaisePropertyChanged(() => FullName); } }

        private string displayName;
        public string DisplayName { get { return displayName; } set { displayName = value; RaisePropertyChanged(() => DisplayName); } }
    }
}
