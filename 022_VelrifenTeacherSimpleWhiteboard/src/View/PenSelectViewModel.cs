using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.ViewModel;
using Velrifen.TeacherSimple.Whiteboard.DrawingController;

namespace Velrifen.TeacherSimple.Whiteboard.View
{
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Export(typeof(PenSelectViewModel))]
    public class PenSelectViewModel : NotificationObject
    {
        DrawingboardContext drawingContext;
        /// <summary>
        /// Set by the container before the popup opens.
        /// </summary>
        public DrawingboardContext DrawingContext
        {
            get { return drawingContext; }
            set
            {
                drawingContext = value;
                RaisePropertyChanged(() => this.DrawingContext);
            }
        }
    }
}
