/*
 * Base for option classes that validate themselves with DataAnnotations and report the results
 * through WPF's IDataErrorInfo. Error validates the whole object, including every property
 * attribute, and joins all messages with newlines. The indexer validates a single property,
 * reading its value through IPropertyAccessor when the subclass implements it and through
 * reflection otherwise. Both return an empty string when there are no errors, which binding treats
 * as valid.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Microsoft.Practices.Prism.ViewModel;
using Utility.PropertySupport;

namespace Velrifen.TeacherSimple.Infrastructure.Option
{
    public abstract class BasicOption : NotificationObject, IDataErrorInfo
    {
        /// <summary>
        /// This context is shared across calls, and the indexer overwrites its MemberName each
        /// time, so it holds the last property checked.
        /// </summary>
        protected ValidationContext validationContext;
        public BasicOption()
        {
            validationContext = new ValidationContext(this, null, null);
        }

        [XmlIgnore]
        [IgnoreDataMember]
        public string Error
        {
            get
            {
                List<ValidationResult> validationResults = new List<ValidationResult>();
                // Passing true asks for every property attribute to be checked, not only Required
                // ones.
                Validator.TryValidateObject(this, validationContext, validationResults, true);
                if (validationResults.Count > 0)
                {
                    return string.Join(Environment.NewLine, validationResults.Select(r => r.ErrorMessage).ToArray());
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
                object value = null;
                if (this is IPropertyAccessor)
                {
                    value = (this as IPropertyAccessor).GetValue(columnName);
                }
                else
                {
                    value = this.GetType().GetProperty(columnName).GetValue(this, null);
                }
                Validator.TryValidateProperty(value, validationContext, validationResults);
                if (validationResults.Count > 0)
                {
                    return string.Join(Environment.NewLine, validationResults.Select(r => r.ErrorMessage).ToArray());
                }
                return string.Empty;
            }
        }
    }
}
