using System.Collections;
using WpfUtility.Drags;
using Velrifen.TeacherSimple.OtherApplication.Model;
using Velrifen.TeacherSimple.OtherApplication.Views;

namespace Velrifen.TeacherSimple.OtherApplication.Drags
{
    /// <summary>
    /// An app dragged from the full list: dropped on the dock it goes in before the app it lands
    /// on, or at the end.
    /// </summary>
    public class AppDrag : AppDragBase
    {
        public AppDrag(DragAdorner dragAdorner, ApplicationModel model, OtherApplicationViewModel viewModel)
            : base(dragAdorner, model, viewModel)
        {
        }

        protected override bool Drop(IEnumerable list, ApplicationModel targetModel)
        {
            if (list != ViewModel.ShowApps)
            {
                return false;
            }
            ViewModel.ShowAt(Model, targetModel == null ? ViewModel.ShowApps.Count : ViewModel.ShowApps.IndexOf(targetModel));
            return true;
        }
    }
}
