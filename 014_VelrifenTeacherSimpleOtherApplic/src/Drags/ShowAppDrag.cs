using System.Collections;
using WpfUtility.Drags;
using Velrifen.TeacherSimple.OtherApplication.Model;
using Velrifen.TeacherSimple.OtherApplication.Views;

namespace Velrifen.TeacherSimple.OtherApplication.Drags
{
    /// <summary>
    /// An app dragged from the dock: dropped in the dock it moves before the app it lands on (or
    /// to the end); dropped on the full list it leaves the dock.
    /// </summary>
    public class ShowAppDrag : AppDragBase
    {
        public ShowAppDrag(DragAdorner dragAdorner, ApplicationModel model, OtherApplicationViewModel viewModel)
            : base(dragAdorner, model, viewModel)
        {
        }

        protected override bool Drop(IEnumerable list, ApplicationModel targetModel)
        {
            if (list == ViewModel.ShowApps)
            {
                if (targetModel == Model)
                {
                    return false;
                }
                ViewModel.ShowAt(Model, targetModel == null ? ViewModel.ShowApps.Count : ViewModel.ShowApps.IndexOf(targetModel));
                return true;
            }
            if (list == ViewModel.Apps)
            {
                ViewModel.RemoveFromShow(Model);
                return true;
            }
            return false;
        }
    }
}
