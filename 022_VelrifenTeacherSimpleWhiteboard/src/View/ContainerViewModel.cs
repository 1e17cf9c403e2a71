/*
 * Holds the shell's state: the ordered canvas collection, a left/right-hand layout flag and one
 * DrawingboardContext created with the view model. That context is handed to every canvas and
 * picker. Canvas has no setter, so the collection instance never changes, and list updates reach
 * the UI through ObservableCollection notifications.
 */
using Velrifen.TeacherSimple.Whiteboard.DrawingController;
using Velrifen.TeacherSimple.Whiteboard.MyModel;
using Microsoft.Practices.Prism.ViewModel;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;

namespace Velrifen.TeacherSimple.Whiteboard.View
{
    [Export(typeof(ContainerViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ContainerViewModel : NotificationObject
    {
        public ContainerViewModel()
        {
            // Both objects are created here, so Canvas and DrawingContext are never null right
            // after construction.
            canvas = new ObservableCollection<CanvasModel>();
            drawingContext = new DrawingboardContext();
        }
        private ObservableCollection<CanvasModel> canvas;
        /// <summary>
        /// 白板集合
        /// </summary>
        public ObservableCollection<CanvasModel> Canvas
        {
            get
            {
                return canvas;
            }
        }

        private bool isLeft;
        /// <summary>
        /// 是否为左手模式
        /// </summary>
        public bool IsLeft
        {
            get
            {
                return isLeft;
            }
            set
            {
                // Raises the change on every assignment, even when the value is unchanged. The
                // layout rebinds through this notification when switchButton_Click toggles it.
                isLeft = value;
                this.RaisePropertyChanged(() => IsLeft);
            }
        }

        /// <summary>
        /// 白板上下文对象
        /// </summary>
        private DrawingboardContext drawingContext;
        /// <summary>
        /// 白板上下文对象
        /// </summary>
        public DrawingboardContext DrawingContext
        {
            get
            {
                return drawingContext;
            }
            set
            {
                // Replacing the context only notifies bindings. Canvases and pickers that were
                // already given the old instance keep it.
                drawingContext = value;
                this.RaisePropertyChanged(() => DrawingContext);
            }
        }
    }

}
