/*
 * A bindable user record with id, real name, portrait and IM id. Each setter raises
 * PropertyChanged. MapHelper maps it to and from UserModel field by field, because the two types
 * name their members differently.
 */
using Microsoft.Practices.Prism.ViewModel;

namespace Velrifen.TeacherSimple.Launcher.Models
{
    public class UserInfo : NotificationObject
    {

        int id;
        public int ID
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
                this.RaisePropertyChanged(() => this.ID);
            }
        }
        string realName;
        public string RealName
        {
            get
            {
                return realName;
            }
            set
            {
                realName = value;
                this.RaisePropertyChanged(() => this.RealName);
            }
        }
        string portrait;
        public string Portrait
        {
            get
            {
                return portrait;
            }
            set
            {
                portrait = value;
                this.RaisePropertyChanged(() => this.Portrait);
            }
        }
        string imID;

        public string ImID
        {
            get
            {
                return imID;
            }
            set
            {
                imID = value;
                this.RaisePropertyChanged(() => this.ImID);
            }
        }

    }

}
