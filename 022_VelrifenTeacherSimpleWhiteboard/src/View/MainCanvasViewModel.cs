/*
 * Holds the state of one canvas: its own undo/redo CommandStack, the Image element that shows the
 * background, and TempImageName, the cache key of the current background file. ContainerView
 * queues image and background commands on CommandMgr, sets the background Image's source and
 * stretch directly, and joins TempImageName with the image catalog path to find the file.
 */
using Velrifen.TeacherSimple.Whiteboard.DrawingController;
using Velrifen.TeacherSimple.Whiteboard.MyBackground;
using Velrifen.TeacherSimple.Whiteboard.MyUtility;
using Microsoft.Practices.Prism.ViewModel;
using System.ComponentModel.Composition;
using System.Windows.Controls;
namespace Velrifen.TeacherSimple.Whiteboard.View
{
    /// <summary>
    /// 主画布ViewModel
    /// </summary>
    [Export(typeof(MainCanvasViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class MainCanvasViewModel : NotificationObject, IBackgroud
    {
        public MainCanvasViewModel()
        {
            // Each canvas gets its own stack, so undo and redo never cross between canvases.
            this.commandMgr = new CommandStack();
            // A single Image element is created per canvas and reused. Background changes alter
            // its properties instead of replacing it.
            this.backgroudImage = new Image();
        }

        private CommandStack commandMgr;
        public CommandStack CommandMgr
        {
            get
            {
                return commandMgr;
            }
            set
            {
                commandMgr = value;
                this.RaisePropertyChanged(() => CommandMgr);
            }
        }

        private Image backgroudImage;
        public Image BackgroudImage
        {
            get
            {
                return backgroudImage;
            }
            set
            {
                backgroudImage = value;
                this.RaisePropertyChanged(() => BackgroudImage);
            }
        }

        /// <summary>
        /// Stores only the generated file name, not a full path. It is null or empty when there is
        /// no background.
        /// </summary>
        private string tempImageName;

        public string TempImageName
        {
            get { return tempImageName; }
            set 
            {
                tempImageName = value;
                this.RaisePropertyChanged(() => TempImageName);
            }
        }
    }
}
