using System.ComponentModel.Composition;
using System.Windows.Media;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using ScreenPostil.View;

namespace Velrifen.TeacherSimple.Floating.Views
{
    [Export(typeof(SelectPenViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class SelectPenViewModel : NotificationObject
    {
        public SelectPenViewModel()
        {
            Sizes = new double[] { 2, 4, 8, 12 };
            Colors = new Color[] { System.Windows.Media.Colors.Red, System.Windows.Media.Colors.Yellow, System.Windows.Media.Colors.Blue, System.Windows.Media.Colors.Green, System.Windows.Media.Colors.Black, System.Windows.Media.Colors.White };
            SelectSizeCommand = new DelegateCommand<object>(o => Postil.ChangeToPen((double)o, Postil.ViewModel.CurrentPenColor));
            SelectColorCommand = new DelegateCommand<object>(o => Postil.ChangeToPen(Postil.ViewModel.CurrentPenSize, (Color)o));
        }

        /// <summary>
        /// The toolbar's annotation overlay, set by RoundPlateView.
        /// </summary>
        public PostilView Postil { get; set; }

        public double[] Sizes { get; private set; }

        public Color[] Colors { get; private set; }

        public DelegateCommand<object> SelectSizeCommand { get; private set; }

        public DelegateCommand<object> SelectColorCommand { get; private set; }
    }
}
