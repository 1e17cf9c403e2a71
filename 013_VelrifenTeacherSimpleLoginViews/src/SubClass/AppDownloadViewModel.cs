/*
 * Backs the app download page: the constructor sets the page title, and the class exposes one
 * notifying flag, IsTeachingAssistant, which starts as true.
 */
using Microsoft.Practices.Prism.ViewModel;
using System.ComponentModel.Composition;

namespace Velrifen.TeacherSimple.Login.Views.SubClass
{
    /// <summary>
    /// app下载界面模型
    /// </summary>
    [Export(typeof(AppDownloadViewModel))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class AppDownloadViewModel : BaseSunClassViewModel
    {
        bool isTeachingAssistant;

        public AppDownloadViewModel()
        {
            Title = "APP下载";
            // Assigned to the field, so no change notification is raised during construction.
            isTeachingAssistant = true;
        }

        public bool IsTeachingAssistant
        {
            get { return isTeachingAssistant; }
            set
            {
                isTeachingAssistant = value;
                RaisePropertyChanged(() => this.IsTeachingAssistant);
            }
        }
    }
}
