/*
 * Holds the state that ImageSelectView sends out and bases its events on, and each property raises
 * change notification when set. PicMode starts as Filling, so Filling is the mode sent until a
 * mode button is pressed. The view resets BackgroudFileName and ImageSelecting on each load, and
 * DrawingContext must be assigned before a picture is inserted.
 */
using System.ComponentModel.Composition;
using Velrifen.TeacherSimple.Whiteboard.DrawingController;
using Velrifen.TeacherSimple.Whiteboard.MyModel;
using Microsoft.Practices.Prism.ViewModel;
using UIUtility;

namespace Velrifen.TeacherSimple.Whiteboard.View
{
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Export(typeof(ImageSelectViewModel))]
    public class ImageSelectViewModel : NotificationObject
    {
        PicModeTypes picMode;
        string backgroudFileName;
        /// <summary>
        /// True once a file dialog has been opened during the current showing; Popup_Closed then
        /// sends no final event.
        /// </summary>
        bool imageSelecting;
        DrawingboardContext drawingContext;
        public ImageSelectViewModel()
        {
            picMode = PicModeTypes.Filling;
        }
        public PicModeTypes PicMode
        {
            get
            {
                return this.picMode;
            }
            set
            {
                this.picMode = value;
                RaisePropertyChanged(() => this.PicMode);
            }
        }


        public string BackgroudFileName
        {
            get { return this.backgroudFileName; }
            set
            {
                this.backgroudFileName = value;
                RaisePropertyChanged(() => this.BackgroudFileName);
            }
        }

        public bool ImageSelecting
        {
            get { return this.imageSelecting; }
            set
            {
                this.imageSelecting = value;
                RaisePropertyChanged(() => this.ImageSelecting);
            }
        }

        public DrawingboardContext DrawingContext
        {
            get { return this.drawingContext; }
            set
            {
                this.drawingContext = value;
                RaisePropertyChanged(() => this.DrawingContext);
            }
        }
    }
}
