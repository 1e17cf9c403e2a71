/*
 * Bindable description of one audio choice, raising change notifications on each property so bound
 * lists and selections update.
 */
using Microsoft.Practices.Prism.ViewModel;

namespace Velrifen.TeacherSimple.RecordScreen.Models
{
    public class DeviceDescription : NotificationObject
    {
        /// <summary>
        /// In the settings list, -1 marks the "None" entry; otherwise it is the position in the
        /// device list.
        /// </summary>
        private int key;
        public int Key { get { return key; } set { key = value; RaisePropertyChanged(() => Key); } }

        private string name;
        public string Name { get { return name; } set { name = value; RaisePropertyChanged(() => Name); } }

        private string displayName;
        public string DisplayName { get { return displayName; } set { displayName = value; RaisePropertyChanged(() => DisplayName); } }
    }
}
