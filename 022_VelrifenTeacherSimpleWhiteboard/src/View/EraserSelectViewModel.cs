/*
 * Carries the DrawingboardContext that the eraser popup reads the current size from and reports
 * new sizes to, raising change notification when it is replaced.
 */
using System.ComponentModel.Composition;
using Velrifen.TeacherSimple.Whiteboard.DrawingController;
using Microsoft.Practices.Prism.ViewModel;

namespace Velrifen.TeacherSimple.Whiteboard.View
{
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Export(typeof(EraserSelectViewModel))]
    public class EraserSelectViewModel:NotificationObject
    {
        /// <summary>
        /// Null until assigned; while it is null the view checks no size on load.
        /// </summary>
        DrawingboardContext drawingContext;
        public DrawingboardContext DrawingContext 
        {
            get { return drawingContext;
            }
            set 
            {
                drawingContext = value;
                RaisePropertyChanged(() => this.DrawingContext);
            }
        }
    }
}
