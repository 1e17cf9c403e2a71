/*
 * Holds the login screen state used while binding the device: flags for window and password mode,
 * the typed account and password, QR upload status and error text, a scan-loop flag, a selected
 * date and the list of saved login records. Every setter raises change notification so bound views
 * update at once. Deleting a record asks for confirmation, removes it from Users and only then
 * raises DeleteAccountEvent so code outside this class can react.
 */
using Velrifen.TeacherSimple.Login.Models;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Windows.Input;
using UIUtility;

namespace Velrifen.TeacherSimple.Login.Views
{
    /// <summary>
    /// Shared part: every importer receives the same instance, so all views see one Users list and
    /// one set of flags.
    /// </summary>
    [Export(typeof(LoginViewModel))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class LoginViewModel : NotificationObject
    {
        bool isWindowContent;
        LoginStatusModule loginStatus;
        bool isPasswordLogin;
        string account;
        string password;
        bool qrCodeUploaded;
        string qrCodeError;
        bool isScanLoop;
        DateTime? selectDate;
        ObservableCollection<UserInfo> users;

        public LoginViewModel()
        {
            users = new ObservableCollection<UserInfo>();
        }

        public bool IsWindowContent
        {
            get { return isWindowContent; }
            set
            {
                isWindowContent = value;
                RaisePropertyChanged(() => this.IsWindowContent);
            }
        }

        /// <summary>
        /// AllowDefault lets composition succeed without a LoginStatusModule export, leaving this
        /// null; AllowRecomposition lets a later export replace it, and the setter then raises
        /// change notification.
        /// </summary>
        [Import(AllowRecomposition = true, AllowDefault = true)]
        public LoginStatusModule LoginStatus
        {
            get { return loginStatus; }
            set
            {
                loginStatus = value;
                RaisePropertyChanged(() => this.LoginStatus);
            }
        }

        public bool IsPasswordLogin
        {
            get { return isPasswordLogin; }
            set
            {
                isPasswordLogin = value;
                RaisePropertyChanged(() => this.IsPasswordLogin);
            }
        }

        public string Account
        {
            get { return account; }
            set
            {
                account = value;
                RaisePropertyChanged(() => this.Account);
            }
        }

        public string Password
        {
            get { return password; }
            set
            {
                password = value;
                RaisePropertyChanged(() => this.Password);
            }
        }
        public bool QrCodeUploaded
        {
            get { return qrCodeUploaded; }
            set 
            { 
                qrCodeUploaded = value;
                RaisePropertyChanged(() => this.QrCodeUploaded);
            }
        }

        public string QrCodeError
        {
            get { return qrCodeError; }
            set
            {
                qrCodeError = value;
                RaisePropertyChanged(() => this.QrCodeError);
            }
        }
        public bool IsScanLoop
        {
            get { return isScanLoop; }
            set
            {
                isScanLoop = value;
                RaisePropertyChanged(() => this.IsScanLoop);
            }
        }

        public DateTime? SelectDate
        {
            get { return selectDate; }
            set
            {
                selectDate = value;
                RaisePropertyChanged(() => this.SelectDate);
            }
        }

        /// <summary>
        /// Read-only reference: the collection is created once in the constructor and only its
        /// contents change, so existing bindings stay attached.
        /// </summary>
        public ObservableCollection<UserInfo> Users
        {
            get { return users; }
        }

        ICommand deleteAccountCommand;
        public ICommand DeleteAccountCommand
        {
            get
            {
                // The command is created on first access and reused afterwards; its parameter is
                // the UserInfo to delete.
                return deleteAccountCommand ?? (deleteAccountCommand = new DelegateCommand<UserInfo>(DeleteAccount));
            }
        }

        private void DeleteAccount(UserInfo userInfo)
        {
            // The result is compared with true, so both a false and a null answer leave the record
            // in place.
            if (MessageBoxWrap.Show("确定删除登录记录?") == true)
            {
                users.Remove(userInfo);
                // The event fires only after removal, with the deleted UserInfo as sender and
                // empty arguments.
                if (DeleteAccountEvent != null)
                    DeleteAccountEvent(userInfo, new EventArgs());
            }
        }

        public event EventHandler DeleteAccountEvent;

    }
}
