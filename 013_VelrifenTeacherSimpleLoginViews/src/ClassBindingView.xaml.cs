/*
 * Declares an empty Prism notification object that MEF exports as a single shared
 * ClassBindingViewModel instance, with no members of its own.
 */
using Velrifen.TeacherSimple.Login.Helper;
using Velrifen.TeacherSimple.Login.Models;
using System.Windows.Controls;
using System.ComponentModel.Composition;

namespace Velrifen.TeacherSimple.Login.Views
{
    [Export(typeof(ClassBindingViewModel))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ClassBindingViewModel : Microsoft.Practices.Prism.ViewModel.NotificationObject
    {
    }
}
