using System.ComponentModel.DataAnnotations;

namespace Velrifen.TeacherSimple.Infrastructure.Option
{
    /// <summary>
    /// The hotspot the link guide shares with the phone.
    /// </summary>
    public class BusinessOption : BasicOption
    {
        private string wifiName;

        [StringLength(32, MinimumLength = 1, ErrorMessage = "名称长度1-32个字符")]
        public string WifiName
        {
            get { return wifiName; }
            set
            {
                wifiName = value;
                RaisePropertyChanged(() => WifiName);
            }
        }

        private string wifiPassword;

        [StringLength(64, MinimumLength = 8, ErrorMessage = "密码长度8-64个字符")]
        [RegularExpression("^[A-Za-z0-9]+$", ErrorMessage = "密码只能是数字和字母")]
        public string WifiPassword
        {
            get { return wifiPassword; }
            set
            {
                wifiPassword = value;
                RaisePropertyChanged(() => WifiPassword);
            }
        }
    }
}
