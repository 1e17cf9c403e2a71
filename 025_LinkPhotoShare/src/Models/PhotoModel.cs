/*
 * Holds a photo's integer key, name and display name, and raises a change notification through
 * Prism's NotificationObject base each time any of the three setters runs, so bound views can
 * refresh.
 */
namespace Link.PhotoShare.Models 
{
    using System.ComponentModel;
    using Microsoft.Practices.Prism.ViewModel;

    /// <summary>
    /// 数据实体基类
    /// </summary>
    public class PhotoModel : NotificationObject
    {
        private int key;

        /// <summary>
        /// 键
        /// </summary>
        public int Key
        {
            get
            {
                return key;
            }

            set
            {
                key = value;
                // The field is written before notifying, so listeners that read Key see the new
                // value; the lambda supplies the property name, and the event fires even when the
                // value is unchanged.
                this.RaisePropertyChanged(() => this.Key);
            }
        }

        private string name;

        /// <summary>
        /// 名称
        /// </summary>
        public string Name
        {
            get
            {
                return name;
            }

            set
            {
                name = value;
                this.RaisePropertyChanged(() => this.Name);
            }
        }

        private string displayName;

        /// <summary>
        /// 显示名称
        /// </summary>
        public string DisplayName
        {
            get
            {
                return displayName;
            }

            set
            {
                displayName = value;
                this.RaisePropertyChanged(() => this.DisplayName);
            }
        }
    }
}
