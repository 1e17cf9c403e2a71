using System.Collections.Generic;
using Velrifen.TeacherSimple.Infrastructure.Models;
using Velrifen.TeacherSimple.Infrastructure.Option;

namespace Velrifen.TeacherSimple.OtherApplication.Model
{
    /// <summary>
    /// The app list, kept with the other options in setting.ini ([OtherApplicationOption] Apps).
    /// </summary>
    public class OtherApplicationOption : BasicOption
    {
        private List<OtherApplicationInfo> apps;

        public List<OtherApplicationInfo> Apps
        {
            get { return apps; }
            set
            {
                apps = value;
                RaisePropertyChanged(() => Apps);
            }
        }
    }
}
