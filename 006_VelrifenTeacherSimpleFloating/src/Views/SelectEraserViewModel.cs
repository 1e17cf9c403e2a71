using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using ScreenPostil.View;

namespace Velrifen.TeacherSimple.Floating.Views
{
    [Export(typeof(SelectEraserViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class SelectEraserViewModel : NotificationObject
    {
        public SelectEraserViewModel()
        {
            Sizes = new double[] { 10, 20, 40 };
            SelectSizeCommand = new DelegateCommand<object>(o => Postil.ChangeToEraser((double)o));
        }

        /// <summary>
        /// The toolbar's annotation overlay, set by RoundPlateView.
        /// </summary>
        public PostilView Postil { get; set; }

        public double[] Sizes { get; private set; }

        public DelegateCommand<object> SelectSizeCommand { get; private set; }
    }
}
