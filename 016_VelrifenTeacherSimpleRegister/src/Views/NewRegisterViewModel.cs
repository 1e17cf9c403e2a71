/*
 * Holds the activation dialog's bindable state, and every setter raises a change notification even
 * when the value is unchanged. MEF imports the shared RegisterModule and then calls
 * OnImportsSatisfied, which loads the registration state and expiry once. Later activations in the
 * dialog do not refresh IsRegistered or ExpireTime here. NewRegisterView toggles IsLoop while its
 * scan loop runs, fills RegisterCode on load and reads CDCode for manual activation.
 */
using Velrifen.TeacherSimple.Infrastructure.Models;
using Velrifen.TeacherSimple.Register.Service;
using Microsoft.Practices.Prism.ViewModel;
using System;
using System.ComponentModel.Composition;

namespace Velrifen.TeacherSimple.Register.Views
{
    [Export(typeof(NewRegisterViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class NewRegisterViewModel : NotificationObject, System.ComponentModel.Composition.IPartImportsSatisfiedNotification
    {
        bool isLoop;
        public bool IsLoop
        {
            get { return isLoop; }
            set
            {
                isLoop = value;
                RaisePropertyChanged(() => IsLoop);
            }
        }

        /// <summary>
        /// Shown to the user and sent in both the QR link and the server polls.
        /// </summary>
        string registerCode;
        public string RegisterCode
        {
            get { return registerCode; }
            set
            {
                registerCode = value;
                RaisePropertyChanged(()=>RegisterCode);
            }
        }

        string cdCode;
        public string CDCode
        {
            get { return cdCode; }
            set
            {
                cdCode = value;
                RaisePropertyChanged(() => CDCode);
            }
        }

        DateTime expireTime;
        public DateTime ExpireTime
        {
            get { return expireTime; }
            set
            {
                expireTime = value;
                RaisePropertyChanged(()=>ExpireTime);
            }
        }

        bool isRegistered;
        public bool IsRegistered
        {
            get { return isRegistered; }
            set
            {
                isRegistered = value;
                RaisePropertyChanged(() => IsRegistered);
            }
        }

        RegisterModule registerModule;
        [Import(AllowDefault = true,AllowRecomposition = true)]
        public RegisterModule RegisterModule
        {
            get { return registerModule; }
            set
            {
                registerModule = value;
                RaisePropertyChanged(() => RegisterModule);
            }
        }

        /// <summary>
        /// Runs after the imports are set, which is why registerModule is read here and not in the
        /// constructor; ExpireTime takes whatever date IsRegistered reports, even when the machine
        /// is not registered.
        /// </summary>
        public void OnImportsSatisfied()
        {
            DateTime dt = DateTime.MinValue;
            IsRegistered = registerModule.IsRegistered(out dt);
            ExpireTime = dt;
        }
    }
}
