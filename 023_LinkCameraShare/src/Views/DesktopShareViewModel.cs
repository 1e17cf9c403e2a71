using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.ViewModel;

namespace Link.CameraShare.Views
{
    /// <summary>
    /// JPEG画面视图模型:手机方向,1或3时画面转90°(同StudentShareView)
    /// </summary>
    [Export(typeof(DesktopShareViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class DesktopShareViewModel : NotificationObject
    {
        private byte direction;

        public byte Direction
        {
            get { return direction; }
            set
            {
                direction = value;
                RaisePropertyChanged(() => Direction);
                RaisePropertyChanged(() => Angle);
            }
        }

        /// <summary>
        /// 画面旋转角度
        /// </summary>
        public double Angle
        {
            get { return (direction == 1 || direction == 3) ? 90 : 0; }
        }
    }
}
