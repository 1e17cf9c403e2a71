using System.Windows.Media;
using Microsoft.Practices.Prism.ViewModel;

namespace ScreenPostil.ViewModels
{
    /// <summary>
    /// State of the screen annotation overlay: whether it is on screen and the last pen and eraser
    /// chosen.
    /// </summary>
    public class PostilViewModel : NotificationObject
    {
        private bool isShowed;
        public bool IsShowed
        {
            get { return isShowed; }
            set { isShowed = value; RaisePropertyChanged(() => IsShowed); }
        }

        private double currentPenSize = 4;
        public double CurrentPenSize
        {
            get { return currentPenSize; }
            set { currentPenSize = value; RaisePropertyChanged(() => CurrentPenSize); }
        }

        private Color currentPenColor = Colors.Red;
        public Color CurrentPenColor
        {
            get { return currentPenColor; }
            set { currentPenColor = value; RaisePropertyChanged(() => CurrentPenColor); }
        }

        private double currentEraserSize = 20;
        public double CurrentEraserSize
        {
            get { return currentEraserSize; }
            set { currentEraserSize = value; RaisePropertyChanged(() => CurrentEraserSize); }
        }
    }
}
