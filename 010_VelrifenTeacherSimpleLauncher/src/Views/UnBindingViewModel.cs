/*
 * View model state for the unbind screen, written only by UnBindingView on the UI thread: whether
 * the current QR code is uploaded, the last error text, whether a scan loop is running, and
 * whether the demo-user check is in progress. Each setter raises a change notification for XAML
 * bindings.
 */
using Microsoft.Practices.Prism.ViewModel;
using System.ComponentModel.Composition;

namespace Velrifen.TeacherSimple.Launcher.Views
{
    /// <summary>
    /// 解绑界面的视图模型
    /// </summary>    
    [Export(typeof(UnBindingViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class UnBindingViewModel : NotificationObject
    {
        #region 二维码
        /// <summary>
        /// Overwritten after each upload attempt and status poll, and error text is set back to
        /// null after a round without an exception.
        /// </summary>
        private bool qrCodeUploaded;
        private string qrCodeError;
        #endregion

        /// <summary>
        /// 二维码已上传
        /// </summary>
        public bool QrCodeUploaded
        {
            get { return this.qrCodeUploaded; }
            set
            {
                this.qrCodeUploaded = value;
                this.RaisePropertyChanged(() => this.QrCodeUploaded);
            }
        }

        /// <summary>
        /// 二维码错误信息
        /// </summary>
        public string QrCodeError
        {
            get { return this.qrCodeError; }
            set
            {
                this.qrCodeError = value;
                this.RaisePropertyChanged(() => this.QrCodeError);
            }
        }

        /// <summary>
        /// Also the guard that keeps StartScanLoop from starting a second loop.
        /// </summary>
        private bool isScanLoop;
        /// <summary>
        /// 正在扫码
        /// </summary>
        public bool IsScanLoop
        {
            get { return this.isScanLoop; }
            set
            {
                this.isScanLoop = value;
                this.RaisePropertyChanged(() => this.IsScanLoop);
            }
        }

        /// <summary>
        /// Set true when the view loads and false once scanning starts.
        /// </summary>
        private bool demoClassDetecting;
        /// <summary>
        /// 班级检测中
        /// </summary>
        public bool DemoClassDetecting
        {
            get { return this.demoClassDetecting; }
            set
            {
                this.demoClassDetecting = value;
                this.RaisePropertyChanged(() => this.DemoClassDetecting);
            }
        }
    }
}
