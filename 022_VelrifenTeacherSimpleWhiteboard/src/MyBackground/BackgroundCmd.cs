using System;
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Velrifen.TeacherSimple.Whiteboard.MyModel;
using Velrifen.TeacherSimple.Whiteboard.MyUtility;

namespace Velrifen.TeacherSimple.Whiteboard.MyBackground
{
    /// <summary>
    /// A background change: Undo shows the old picture and layout, Redo the new.
    /// </summary>
    public class BackgroundCmd : CommandItem
    {
        private readonly IBackgroud background;
        private readonly BackgroundModel oldModel;
        private readonly BackgroundModel newModel;

        public BackgroundCmd(IBackgroud backgroud, BackgroundModel oldBackgroundModel, BackgroundModel newBackgroundModel)
        {
            background = backgroud;
            oldModel = oldBackgroundModel;
            newModel = newBackgroundModel;
        }

        public override void Undo()
        {
            Apply(oldModel);
        }

        public override void Redo()
        {
            Apply(newModel);
        }

        /// <summary>
        /// The same layout rules as ContainerView's background handler.
        /// </summary>
        private void Apply(BackgroundModel model)
        {
            var image = background.BackgroudImage;
            BitmapImage bitmap = null;
            if (!string.IsNullOrEmpty(model.FileName))
                bitmap = new BitmapImage(new Uri(Path.Combine(DrawingboardModule.ImageCatalog, model.FileName), UriKind.Absolute));
            image.Source = bitmap;
            switch (model.PicMode)
            {
                case PicModeTypes.Center:
                    if (bitmap != null)
                    {
                        image.Width = bitmap.PixelWidth;
                        image.Height = bitmap.PixelHeight;
                    }
                    image.Stretch = Stretch.None;
                    break;
                case PicModeTypes.Filling:
                    image.Width = double.NaN;
                    image.Height = double.NaN;
                    image.Stretch = Stretch.Uniform;
                    break;
                case PicModeTypes.Stretched:
                    image.Width = double.NaN;
                    image.Height = double.NaN;
                    image.Stretch = Stretch.Fill;
                    break;
            }
            background.TempImageName = model.FileName;
        }
    }
}
