/*
 * Holds the state shown by the assistant view: the imported assistant kernel and Wi-Fi share
 * handler, the computer name, an OS check, network card details, and the hotspot name and
 * password. IDataErrorInfo validation comes from the DataAnnotations attributes on the properties.
 * Error checks every property at once, while the indexer checks one property by name. Bindings can
 * therefore flag a single field, and the view can refuse to start the hotspot on any error. Every
 * settable property raises PropertyChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using Velrifen.TeacherSimple.Infrastructure.Modules;
using Link.Infrastructure.Modules;
using IPCommon;
using Microsoft.Practices.Prism.ViewModel;
using Utility;
using Utility.PropertySupport;
using System.Net;

namespace Velrifen.TeacherSimple.LinkGuide.Views
{
    [Export(typeof(AssistantViewModel))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class AssistantViewModel : NotificationObject, IDataErrorInfo
    {
        public AssistantViewModel()
        {
            validationContext = new ValidationContext(this, null, null);
            // Major version 6 or above counts as Vista or later; for example, 6.1 and 10.0 give
            // true and 5.1 gives false.
            IsVistaOrBetter = Environment.OSVersion.Version.Major >= 6;
            try
            {
                // A failing host-name lookup is swallowed and ComputerName stays null.
                ComputerName = Dns.GetHostName();
            }
            catch
            {
            }
        }

        #region
        private IAssistantKernelModule assistantKernel;
        private WifiShareHandler wifiShare;

        private string computerName;

        private bool isVistaOrBetter;

        private bool isWireless;
        private string wirelessName;
        private string wifiName;
        private string wifiPassword;
        #endregion


        /// <summary>
        /// AllowDefault leaves this null when no kernel is exported. The view reads IsConnected and
        /// HttpPort and sends commands through it.
        /// </summary>
        [Import(AllowDefault = true, AllowRecomposition = true)]
        public IAssistantKernelModule AssistantKernel
        {
            get { return assistantKernel; }
            set
            {
                assistantKernel = value;
                RaisePropertyChanged(() => AssistantKernel);
            }
        }

        [Import(AllowDefault = true, AllowRecomposition = true)]
        public WifiShareHandler WifiShare
        {
            get { return wifiShare; }
            set
            {
                wifiShare = value;
                RaisePropertyChanged(() => WifiShare);
            }
        }

        /// <summary>
        /// 电脑名称
        /// </summary>
        public string ComputerName
        {
            get { return computerName; }
            set
            {
                computerName = value;
                RaisePropertyChanged(() => ComputerName);
            }
        }

        /// <summary>
        /// Vista及以上系统
        /// </summary>
        public bool IsVistaOrBetter
        {
            get { return isVistaOrBetter; }
            protected set
            {
                isVistaOrBetter = value;
                RaisePropertyChanged(() => IsVistaOrBetter);
            }
        }

        /// <summary>
        /// 无线连接
        /// </summary>
        public bool IsWireless
        {
            get { return isWireless; }
            set
            {
                isWireless = value;
                RaisePropertyChanged(() => IsWireless);
            }
        }

        /// <summary>
        /// 无线网络的名称
        /// </summary>
        public string WirelessName
        {
            get { return wirelessName; }
            set
            {
                wirelessName = value;
                RaisePropertyChanged(() => WirelessName);
            }
        }
        /// <summary>
        /// WiFi名称
        /// </summary>
        [StringLength(32, MinimumLength = 1, ErrorMessage = "名称长度1-32个字符")]
        public string WifiName
        {
            // The length rule allows 1 to 32 characters, so an empty string is an error, while a
            // null value passes StringLength.
            get { return wifiName; }
            set
            {
                wifiName = value;
                RaisePropertyChanged(() => WifiName);
            }
        }

        /// <summary>
        /// Wifi密码 
        /// </summary>
        [StringLength(64, MinimumLength = 8, ErrorMessage = "密码长度8-64个字符")]
        [RegularExpression("^[A-Za-z0-9]+$", ErrorMessage = "密码只能是数字和字母")]
        public string WifiPassword
        {
            // A valid password has 8 to 64 characters, all letters or digits: "abc12345" passes,
            // "abc 1234" fails the pattern and "abc123" fails the length.
            get { return wifiPassword; }
            set
            {
                wifiPassword = value;
                RaisePropertyChanged(() => WifiPassword);
            }
        }
        #region IDataErrorInfo 成员
        /// <summary>
        /// Shared by Error and the indexer; the indexer sets MemberName on it before each
        /// single-property check.
        /// </summary>
        protected ValidationContext validationContext;
        public string Error
        {
            get
            {
                List<ValidationResult> validationResults = new List<ValidationResult>();

                // Passing true checks every attribute rule, not only Required ones. For example, a
                // 5-character password and a 40-character name give two messages joined by a
                // newline. An empty result means valid.
                System.ComponentModel.DataAnnotations.Validator.TryValidateObject(this, validationContext, validationResults, true);
                if (validationResults.Count > 0)
                {
                    return string.Join(Environment.NewLine, validationResults.Select((r) => { return r.ErrorMessage; }).ToArray());
                }
                return string.Empty;

            }
        }

        public string this[string columnName]
        {
            get
            {
                validationContext.MemberName = columnName;
                List<ValidationResult> validationResults = new List<ValidationResult>();
                var value = default(object);
                // Reads the value through IPropertyAccessor when the class implements it,
                // otherwise by reflection on the public property named by columnName.
                if (this is IPropertyAccessor)
                {
                    value = (this as IPropertyAccessor).GetValue(columnName);
                }
                else
                {
                    value = this.GetType().GetProperty(columnName).GetValue(this, null);
                }
                System.ComponentModel.DataAnnotations.Validator.TryValidateProperty(value, validationContext, validationResults);
                if (validationResults.Count > 0)
                {
                    return string.Join(Environment.NewLine, validationResults.Select((r) => { return r.ErrorMessage; }).ToArray());
                }
                return string.Empty;
            }
        }
        #endregion
    }
}
