/*
 * An empty change-notifying view model, created per import as the prompt's data context.
 */
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.ViewModel;

namespace Velrifen.TeacherSimple.Whiteboard.View
{
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Export(typeof(ClearImagePromptViewModel))]
    public class ClearImagePromptViewModel:NotificationObject
    {
    }
}
