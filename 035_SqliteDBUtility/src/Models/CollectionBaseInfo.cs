/*
 * Base for stored records: an auto-increment ID key that raises a change notification, plus
 * IDataErrorInfo validation driven by the data-annotation attributes on the subclass's properties.
 * Both Error and the indexer run the validator with the shared validationContext and join the
 * error messages with new lines. They return an empty string when nothing fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStack.DataAnnotations;
using Microsoft.Practices.Prism.ViewModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel;
using System.Xml.Serialization;
using Utility.PropertySupport;

namespace SqliteDBUtility.Models
{
    public abstract class CollectionBaseInfo : NotificationObject, IDataErrorInfo
    {
        [PrimaryKey]
        [AutoIncrement]
        public long ID
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
                RaisePropertyChanged(() => ID);
            }
        }
        /// <summary>
        /// Built once per instance and reused; the indexer changes its MemberName on every call.
        /// </summary>
        protected ValidationContext validationContext;

        public CollectionBaseInfo()
        {
            validationContext = new ValidationContext(this, null, null);
        }

        #region IDataErrorInfo
        [XmlIgnore]
        [System.Runtime.Serialization.IgnoreDataMember]
        [Ignore]
        public string Error
        {
            get
            {
                List<ValidationResult> results = new List<ValidationResult>();
                // Passing true checks every validation attribute, not only Required ones.
                Validator.TryValidateObject(this, validationContext, results, true);
                if (results.Count > 0)
                {
                    return string.Join(Environment.NewLine, results.Select(r => r.ErrorMessage).ToArray());
                }
                return string.Empty;
            }
        }

        public string this[string columnName]
        {
            get {
                // Tells the validator which member the property-level results belong to.
                this.validationContext.MemberName = columnName;
                List<ValidationResult> results = new List<ValidationResult>();
                object pValue = null;
                // Records that implement IPropertyAccessor supply the value themselves. Otherwise
                // it is read by reflection, which throws when no public property has that name.
                if (this is IPropertyAccessor)
                {
                    pValue = (this as IPropertyAccessor).GetValue(columnName);
                }
                else
                {
                    pValue = this.GetType().GetProperty(columnName).GetValue(this, null);
                }
                Validator.TryValidateProperty(pValue, validationContext, results);
                if (results.Count > 0)
                {
                    return string.Join(Environment.NewLine, results.Select(r => r.ErrorMessage).ToArray());
                }
                return string.Empty; 
            }
        }
        #endregion

        private long id;
    }
}
