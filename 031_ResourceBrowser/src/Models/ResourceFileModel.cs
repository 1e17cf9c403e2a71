/*
 * One resource file shown in the browser: its kind, local path, 1-based number among the files
 * browsed, a tag (the audio argument of a voice note, or the text itself), a display name and
 * whether it is the one shown. The path, name and selection notify bound controls.
 */
using Microsoft.Practices.Prism.ViewModel;

namespace ResourceBrowser.Models
{
    /// <summary>
    /// 资源文件
    /// </summary>
    public class ResourceFileModel : NotificationObject
    {
        public ResourceFileTypes FileType { get; set; }

        private string fileFullName;
        public string FileFullName
        {
            get { return fileFullName; }
            set { fileFullName = value; RaisePropertyChanged(() => FileFullName); }
        }

        /// <summary>
        /// 序号，从1开始
        /// </summary>
        public int Number { get; set; }

        public object Tag { get; set; }

        private string displayName;
        public string DisplayName
        {
            get { return displayName; }
            set { displayName = value; RaisePropertyChanged(() => DisplayName); }
        }

        private bool isSelected;
        public bool IsSelected
        {
            get { return isSelected; }
            set { isSelected = value; RaisePropertyChanged(() => IsSelected); }
        }
    }
}
