/*
 * Provides a base for settings sub-view-models that notifies bindings when its header or selected
 * state changes and reports validation errors through IDataErrorInfo. Errors come from data
 * annotation attributes declared on the derived classes' properties and are checked by the
 * Validator class against one ValidationContext created in the constructor. The Error property
 * validates every property at once. The indexer validates one property, reading its current value
 * through IPropertyAccessor when the derived class implements it and through reflection otherwise.
 * Both return an empty string when nothing fails, or the failure messages joined by line breaks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Practices.Prism.ViewModel;
using Utility;
using System.ComponentModel.DataAnnotations;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using System.ComponentModel;
using Utility.PropertySupport;

namespace Velrifen.TeacherSimple.GeneralSetting.Models
{
    /// <summary>
    /// 子视图模型的基类
    /// </summary>
    public abstract class BaseSubViewModel : NotificationObject, IDataErrorInfo
    {
        /// <summary>
        /// 验证上下文
        /// </summary>
        protected ValidationContext validationContext;
        private string header;
        /// <summary>
        /// 获取或设置子视图模型的标题
        /// </summary>
        public string Header
        {
            get
            {
                return header;
            }
            set
            {
                header = value;
                RaisePropertyChanged(() => Header);
            }
        }

        private bool isSelected;
        /// <summary>
        /// 获取或设置该子视图是否被选中
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return isSelected;
            }
            set
            {
                isSelected = value;
                RaisePropertyChanged(() => IsSelected);
            }
        }

        /// <summary>
        /// 初始化<see cref="BaseSubViewModel"/>类的新实例
        /// </summary>
        public BaseSubViewModel()
            : base()
        {
            // The context wraps this instance with no service provider or extra items; it is
            // created once and reused by both error properties.
            this.validationContext = new ValidationContext(this, null, null);
        }

        #region IDataErrorInfo 成员

        /// <summary>
        /// 获取当前对象的错误信息
        /// </summary>
        [XmlIgnore]
        [IgnoreDataMember]
        public string Error
        {
            get
            {
                List<ValidationResult> errorResults = new List<ValidationResult>();
                // Passing true checks every validation attribute on each property, not only
                // Required ones, and collects failures instead of throwing.
                Validator.TryValidateObject(this, validationContext, errorResults, true);
                if (errorResults.Count > 0)
                {
                    return string.Join(Environment.NewLine, errorResults.Select(r => r.ErrorMessage).ToArray());
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// 获取指定属性的错误信息
        /// </summary>
        /// <param name="columnName">属性名</param>
        /// <returns></returns>
        public string this[string columnName]
        {
            get
            {
                // The shared context is pointed at the requested property before each check, so
                // the results refer to that member.
                validationContext.MemberName = columnName;
                List<ValidationResult> errorResults = new List<ValidationResult>();
                object value = null;
                // Derived classes that implement IPropertyAccessor supply the value themselves, so
                // the reflection lookup below is not used.
                if (this is IPropertyAccessor)
                {
                    value = (this as IPropertyAccessor).GetValue(columnName);
                }
                else
                {
                    value = this.GetType().GetProperty(columnName).GetValue(this, null);
                }
                Validator.TryValidateProperty(value, validationContext, errorResults);
                if (errorResults.Count > 0)
                {
                    return string.Join(Environment.NewLine, errorResults.Select(r => r.ErrorMessage).ToArray());
                }
                return string.Empty;
            }
        }

        #endregion
    }
}
