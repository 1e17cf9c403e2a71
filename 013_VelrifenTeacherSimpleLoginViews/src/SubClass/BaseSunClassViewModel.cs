/*
 * Base for page view models: adds a Title property that raises change notification, which
 * subclasses set in their constructors.
 */
using Microsoft.Practices.Prism.ViewModel;

namespace Velrifen.TeacherSimple.Login.Views.SubClass
{
    /// <summary>
    /// VM的基类
    /// </summary>
    public abstract class BaseSunClassViewModel : NotificationObject
    {
        string title;

        public string Title
        {
            get { return title; }
            set
            {
                title = value;
                RaisePropertyChanged(() => this.Title);
            }
        }
    }
}
