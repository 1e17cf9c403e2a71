/*
 * Holds the class registration page's title and the QR status that AuthenticationView writes:
 * whether the code is registered, the last error text, and whether the scan loop runs. The view
 * marshals its writes onto the UI thread, and since the part is Shared, one instance serves every
 * view.
 */
using Microsoft.Practices.Prism.ViewModel;
using System.ComponentModel.Composition;

namespace Velrifen.TeacherSimple.Login.Views.SubClass
{
    /// <summary>
    /// 教师进入班级登录界面模型
    /// </summary>
    [Export(typeof(AuthenticationViewModel))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class AuthenticationViewModel : BaseSunClassViewModel
    {
        bool qrCodeUploaded;
        string qrCodeError;
        bool isScanLoop;

        public AuthenticationViewModel()
        {
            Title = "班级注册";
        }

        public bool QrCodeUploaded
        {
            get { return qrCodeUploaded; }
            set { qrCodeUploaded = value; RaisePropertyChanged(() => this.QrCodeUploaded); }
        }

        public string QrCodeError
        {
            get { return qrCodeError; }
            set { qrCodeError = value; RaisePropertyChanged(() => this.QrCodeError); }
        }
        public bool IsScanLoop
        {
            get { return isScanLoop; }
            set { isScanLoop = value; RaisePropertyChanged(() => this.IsScanLoop); }
        }
    }
}
