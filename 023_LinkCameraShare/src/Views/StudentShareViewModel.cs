using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.ViewModel;

namespace Link.CameraShare.Views
{
    /// <summary>
    /// 摄像头视频(H.264)视图模型:显示区域的宽高
    /// </summary>
    [Export(typeof(StudentShareViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class StudentShareViewModel : NotificationObject
    {
        private int videoWidth;
        private int videoHeight;

        public int VideoWidth
        {
            get { return videoWidth; }
            set
            {
                videoWidth = value;
                RaisePropertyChanged(() => VideoWidth);
            }
        }

        public int VideoHeight
        {
            get { return videoHeight; }
            set
            {
                videoHeight = value;
                RaisePropertyChanged(() => VideoHeight);
            }
        }
    }
}
