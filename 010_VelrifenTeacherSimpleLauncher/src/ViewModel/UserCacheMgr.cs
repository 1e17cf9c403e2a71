/*
 * The users met so far, the class's users and the senders of notices, keyed by IM id. The notice
 * list and the user list share these instances, so a portrait found for one shows in both.
 */
using System.Collections.Generic;
using Microsoft.Practices.Prism.ViewModel;
using Velrifen.TeacherSimple.Launcher.Models;

namespace Velrifen.TeacherSimple.Launcher.ViewModel
{
    public class UserCacheMgr : NotificationObject
    {
        private static readonly UserCacheMgr instance = new UserCacheMgr();

        public static UserCacheMgr Instance
        {
            get { return instance; }
        }

        private UserCacheMgr()
        {
            Users = new Dictionary<string, UserInfo>();
        }

        public Dictionary<string, UserInfo> Users { get; private set; }

        public void OnRaisePropertyChanged(string propertyName)
        {
            this.RaisePropertyChanged(propertyName);
        }
    }
}
