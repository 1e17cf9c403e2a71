/*
 * Exported view model with no state, commands or behaviour beyond NotificationObject. Because the
 * part is NonShared, each import or GetInstance call receives its own new instance.
 */
using System.ComponentModel.Composition;
using System.ComponentModel.DataAnnotations;
using System.Windows.Controls;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.ViewModel;

using Velrifen.TeacherSimple.Infrastructure.Option;

using Velrifen.TeacherSimple.Infrastructure.Modules;

namespace Velrifen.TeacherSimple.LinkGuide.Views
{
    [Export(typeof(FirstViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class FirstViewModel : NotificationObject
    {
        public FirstViewModel()
        {

        }
    }
}
