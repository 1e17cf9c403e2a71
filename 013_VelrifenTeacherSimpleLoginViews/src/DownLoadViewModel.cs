/*
 * Declares an empty shared MEF export of DownloadViewModel, a Prism notification object with no
 * members.
 */
using System.ComponentModel.Composition;

namespace Velrifen.TeacherSimple.Login.Views
{
    [Export(typeof(DownloadViewModel))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class DownloadViewModel : Microsoft.Practices.Prism.ViewModel.NotificationObject
    {
    }
}
