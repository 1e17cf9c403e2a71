/*
 * Holds one class binding: the register code, class and device ids, and names, along with IM
 * credentials filled from the web service.
 */
using System;
using Utility.SettingsProvider;

namespace Velrifen.TeacherSimple.Launcher.Helper
{
    public class ClassBindingModel
    {
        public String BrandDeviceID { get; set; }
        
        public int ClassID { get; set; }
        public String ClassName { get; set; }
        public int DeviceID { get; set; }

        /// <summary>
        /// The members marked SaveIgnore are left to the settings provider's SaveIgnore handling,
        /// so NoticeManager refills DeviceName, UserName and Password from each lookup.
        /// </summary>
        [SaveIgnore]
        public String DeviceName { get; set; }

        [SaveIgnore]
        public String UserName { get; set; }
        [SaveIgnore]

        public String Password { get; set; }

        [SaveIgnore]
        public int RowNum { get; set; }
        [SaveIgnore]

        public int ColumnNum { get; set; }


    }
}
