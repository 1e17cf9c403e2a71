/*
 * View model for the wizard step that sets up the teacher's network: it lists usable local IP
 * addresses and fills in the hotspot name and password that the view edits. MEF creates it, sets
 * the imported WifiShare handler, and then calls OnImportsSatisfied, which runs Init. Init reads
 * the saved NetOption and BusinessOption settings and may save generated hotspot defaults back.
 * IDataErrorInfo validation checks the DataAnnotations attributes on WifiName and WifiPassword
 * through one shared ValidationContext.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Shapes;
using System.Xml.Serialization;
using IPCommon;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.ViewModel;
using Utility.PropertySupport;
using Utility.SystemSupport;
using Utility.Transfer;
using Velrifen.TeacherSimple.Infrastructure.Option;
namespace Velrifen.TeacherSimple.LinkGuide.Views
{
    /// <summary>
    /// Because the part is non-shared, each import gets its own instance and runs Init again.
    /// </summary>
    [Export(typeof(SecondViewModel))]
    [PartCreationPolicy(System.ComponentModel.Composition.CreationPolicy.NonShared)]
    public class SecondViewModel : NotificationObject, IDataErrorInfo, IPartImportsSatisfiedNotification
    {


        #region SSid状态

        WifiShareHandler wifiShare;
        /// <summary>
        /// MEF sets this before OnImportsSatisfied, and Init reads HostName, Password and
        /// GetRandomString from it.
        /// </summary>
        [Import(AllowDefault = true, AllowRecomposition = true)]
        public WifiShareHandler WifiShare
        {
            get {
                return wifiShare;
            }
            set
            {
                wifiShare = value;
                RaisePropertyChanged(() => WifiShare);
            }
        }

        public SecondViewModel()
        {
            // Both validation members below reuse this context, and the collection exists before
            // Init so the view can bind to it.
            this.validationContext = new ValidationContext(this, null, null);
            ipCollection = new System.Collections.ObjectModel.ObservableCollection<NetworkCardModel>();
        }
        /// <summary>
        /// Only the attribute on WifiName validates this value: it must be 1 to 32 characters, and
        /// null passes because StringLength treats null as valid.
        /// </summary>
        private string wifiName;
        /// <summary>
        /// Accesses wifi名称.
        /// </summary>
        /// <value>
        /// wifi名称.
        /// </value>
        [StringLength(32, MinimumLength = 1, ErrorMessage = "名称长度1-32个字符")]
        public string WifiName
        {
            get
            {
                return wifiName;
            }
            set
            {
                wifiName = value;
                this.RaisePropertyChanged(() => this.WifiName);
            }
        }
        /// <summary>
        /// Both attributes check this value: "abc123" fails only the length rule, and "abc 12345"
        /// is long enough but fails the letters-and-digits pattern.
        /// </summary>
        private string wifiPassword;
        /// <summary>
        /// Accesses wifi密码.
        /// </summary>
        /// <value>
        /// wifi密码.
        /// </value>
        [RegularExpression(@"^[A-Za-z0-9]+$", ErrorMessage = "密码只能是数字和字母")]
        [StringLength(64, MinimumLength = 8, ErrorMessage = "密码长度8-64个字符")]
        public string WifiPassword
        {
            get
            {
                return this.wifiPassword;
            }
            set
            {
                this.wifiPassword = value;
                this.RaisePropertyChanged(() => this.WifiPassword);
            }
        }

        private NetOption netOption;
        /// <summary>
        /// Accesses ip.
        /// </summary>
        /// <value>
        /// ip.
        /// </value>
        public NetOption NetOption
        {
            get
            {
                return netOption;
            }
            set
            {
                this.netOption = value;
                RaisePropertyChanged(() => NetOption);
            }
        }




        /// <summary>
        /// The collection is read-only from outside, and Init clears and refills it in place so
        /// bindings keep the same instance.
        /// </summary>
        System.Collections.ObjectModel.ObservableCollection<NetworkCardModel> ipCollection;

        public System.Collections.ObjectModel.ObservableCollection<NetworkCardModel> IPCollection
        {
            get
            {
                return ipCollection;
            }
        }



        bool isHotspot;
        /// <summary>
        /// Accesses Wifi状态.
        /// </summary>
        /// <value>
        /// Wifi状态.
        /// </value>
        public bool IsHotspot
        {
            get
            {
                return isHotspot;

            }
            set
            {
                this.isHotspot = value;
                this.RaisePropertyChanged(() => this.IsHotspot);
            }
        }
        void Init()
        {
            NetOption = OptionMgr.Instance.GetSettings<NetOption>();
            ipCollection.Clear();
            var ips = SocketHelper.GetLocalIps();
            var nets = new NetworkCardHelper().GetNetworkCards();
            // The set records each IP that is already listed, so the configured IP is not added
            // twice.
            HashSet<string> tmpsets = new HashSet<string>();
            foreach (var item in nets)
            {
                // A card is listed only if it has an IP, is available, and that IP is among the
                // local IPs from SocketHelper.
                if (!string.IsNullOrEmpty(item.IP) && item.IsAvailable)
                {
                    if (ips.Contains(item.IP))
                    {
                        ipCollection.Add(item);
                        tmpsets.Add(item.IP);
                    }
                }
            }
            if (!string.IsNullOrEmpty(NetOption.IP))
            {
                if (!tmpsets.Contains(NetOption.IP))
                {
                    NetworkCardModel t = new NetworkCardModel();
                    t.IP = NetOption.IP;
                    t.IsWireless = false;
                    ipCollection.Add(t);
                }
            }
            // When HostName is empty, the values come from BusinessOption instead, and any missing
            // name or password is generated.
            if (string.IsNullOrEmpty(wifiShare.HostName))
            {
                BusinessOption ro = OptionMgr.Instance.GetSettings<BusinessOption>();
                if (string.IsNullOrEmpty(ro.WifiName))
                {
                    // The 12-character prefix plus six requested random characters makes 18
                    // characters, inside the 1-32 WifiName limit.
                    ro.WifiName = string.Format("VelrifenWifi{0}", wifiShare.GetRandomString(6));
                }
                if (string.IsNullOrEmpty(ro.WifiPassword))
                {
                    // The default is nine random digits and capitals, so it passes both the 8-64
                    // length rule and the letters-and-digits pattern on WifiPassword.
                    ro.WifiPassword = wifiShare.GetRandomString(9);
                }
                this.WifiName = ro.WifiName;
                this.WifiPassword = ro.WifiPassword;
                // Saving writes any generated defaults back, so later runs reuse the same name and
                // password.
                OptionMgr.Instance.SaveSettings(ro);
            }
            else
            { 
               // Otherwise the handler's current values are shown as they are and are not saved to
               // settings.
               this.WifiName= wifiShare.HostName;
               this.WifiPassword =wifiShare.Password;
            }
        }
        #endregion
 
        #region 网络连接
        ICommand networkConnectionCommand;
        /// <summary>
        /// Accesses   网络连接命令.
        /// </summary>
        /// <value>
        /// 网络连接命令.
        /// </value>
        public ICommand NetworkConnectionCommand
        {
            get
            {
                // The command is created on first read and then cached, so every binding gets the
                // same instance.
                if (networkConnectionCommand == null)
                    networkConnectionCommand = new DelegateCommand(NetworkConnection);
                return networkConnectionCommand;

            }


        }
        void NetworkConnection()
        {
            // Any failure while starting the process is swallowed, so the command then does
            // nothing.
            try
            {
               
                // Disposing the Process only releases its handle, so the Network and Sharing
                // Center window stays open.
                using (System.Diagnostics.Process p = new System.Diagnostics.Process())
                {
                System.Diagnostics.ProcessStartInfo pInfo = new System.Diagnostics.ProcessStartInfo();
                pInfo.FileName = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.System), "control.exe");
                pInfo.Arguments = "/name Microsoft.NetworkAndSharingCenter";
                p.StartInfo = pInfo;
                p.Start();
                }
            }
            catch
            { }
        }
        #endregion
        #region 教师改变模式
        ICommand changeModeCommand;
        /// <summary>
        /// Accesses   改变模式命令.
        /// </summary>
        /// <value>
        /// 改变模式命令.
        /// </value>
        public ICommand ChangeModeCommand
        {
            get
            {
                if (changeModeCommand == null)
                    changeModeCommand = new DelegateCommand(ChangeMode);
                return changeModeCommand;

            }


        }

        void ChangeMode()
        {
            // This only flips the bound flag; no hotspot call is made here.
            IsHotspot = !isHotspot;
        }
        #endregion
        #region IPartImportsSatisfiedNotification 成员

        public void OnImportsSatisfied()
        {
            this.Init();
        }

        #endregion

        #region 错误验证

        /// <summary>
        /// 获取整体错误信息
        /// </summary>
        /// <returns></returns>
        [XmlIgnore]
        [IgnoreDataMember]
        public string Error
        {
            get
            {
                List<System.ComponentModel.DataAnnotations.ValidationResult> list = new List<System.ComponentModel.DataAnnotations.ValidationResult>();
                // Passing true runs every attribute rule, not only Required. The messages are
                // joined one per line, and an empty string means every rule passed.
                Validator.TryValidateObject(this, validationContext, list, true);
                if (list.Count > 0)
                {
                    return string.Join(Environment.NewLine, list.Select(r => r.ErrorMessage).ToArray());
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// 接收验证错误的验证器.
        /// </summary>
        protected ValidationContext validationContext;
        public string this[string columnName]
        {
            get
            {
                // MemberName is reset on the shared context before each check, so results refer to
                // the column being asked about.
                validationContext.MemberName = columnName;

                List<System.ComponentModel.DataAnnotations.ValidationResult> results = new List<System.ComponentModel.DataAnnotations.ValidationResult>();
                object value = null;
                // The value comes from IPropertyAccessor when this type implements it, and
                // otherwise from reflection by property name.
                if (this is IPropertyAccessor)
                {
                    value = (this as IPropertyAccessor).GetValue(columnName);
                }
                else
                {
                    value = this.GetType().GetProperty(columnName).GetValue(this, null);
                }
                // Only this property's attributes are checked: a 33-character WifiName gives just
                // the length message.
                Validator.TryValidateProperty(value, validationContext, results);
                if (results.Count > 0)
                {
                    return string.Join(Environment.NewLine, results.Select(r => r.ErrorMessage).ToArray());
                }
                return string.Empty;
            }
        }
        #endregion

    }
}
