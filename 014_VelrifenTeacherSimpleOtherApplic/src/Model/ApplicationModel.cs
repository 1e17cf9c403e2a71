using System.IO;
using Microsoft.Practices.Prism.ViewModel;
using Velrifen.TeacherSimple.Infrastructure.Models;

namespace Velrifen.TeacherSimple.OtherApplication.Model
{
    /// <summary>
    /// One app of the panel. IsAdd is true while the app can still be added to the dock
    /// (ShowOrder -1); the icon is taken from the program file itself.
    /// </summary>
    public class ApplicationModel : NotificationObject
    {
        public ApplicationModel(OtherApplicationInfo info)
        {
            OtherApplicationInfo = info;
            isAdd = info.ShowOrder < 0;
        }

        public OtherApplicationInfo OtherApplicationInfo { get; private set; }

        public string Name
        {
            get { return Path.GetFileNameWithoutExtension(OtherApplicationInfo.FullName); }
        }

        public string AppIcon
        {
            get { return OtherApplicationInfo.FullName; }
        }

        private bool isSelected;
        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                isSelected = value;
                RaisePropertyChanged(() => IsSelected);
            }
        }

        private bool isAdd;
        public bool IsAdd
        {
            get { return isAdd; }
            set
            {
                isAdd = value;
                RaisePropertyChanged(() => IsAdd);
            }
        }
    }
}
