/*
 * Bindable record for one image: an integer Key, the Name that the picture view passes to its
 * image display and to the drawing board, and a DisplayName. Each setter raises property change on
 * every assignment, even when the value is unchanged.
 */
using Microsoft.Practices.Prism.ViewModel;

namespace Velrifen.TeacherSimple.UICommon.Models
{
    public class ImageDescription : NotificationObject
    {
        private int key;
        public int Key
        {
            get
            {
                return key;
            }
            set
            {
                key = value;
                RaisePropertyChanged(() => this.Key);
            }
        }
        private string name;
        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
                RaisePropertyChanged(() => this.Name);
            }
        }
        private string displayName;
        public string DisplayName
        {
            get
            {
                return displayName;
            }
            set
            {
                displayName = value;
                RaisePropertyChanged(() => this.DisplayName);
            }
        }
    }
}
