/*
 * Manages the image elements on the drawing board, with each ImageModel paired with the WPF Image
 * built from it. Add builds the Image, attaches an ImageHandler for dragging, hands the element to
 * the base controller's OnAdded, then records the pair. GetEx gives commands a way from a model
 * back to its element. OnRemoved and GetRemoveCmd go the other way, from element to model, by
 * scanning that map.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Velrifen.TeacherSimple.Whiteboard.DrawingController;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media.Imaging;
using Velrifen.TeacherSimple.Whiteboard.MyUtility;

namespace Velrifen.TeacherSimple.Whiteboard.MyImage
{
    public class ImageController : BaseController
    {
        /// <summary>
        /// ImageModel declares no equality members, so keys are matched by reference. Commands must
        /// keep the same model instance that Add stored for GetEx to find it.
        /// </summary>
        protected Dictionary<ImageModel, FrameworkElement> currentImages;
        public ImageController(DrawingboardContext drawingContext, FrameworkElement frameworkElement, UIElementCollection uiElementCollection, CommandStack commandManager)
            : base(drawingContext, frameworkElement, uiElementCollection,commandManager)
        {
            currentImages = new Dictionary<ImageModel, FrameworkElement>();
        }

        public void Add(ImageModel imageModel)
        {
            var image = Create(imageModel);
            var handler = new ImageHandler(this, image, imageModel);
            // Storing the handler in Tag keeps it reachable from the element for as long as the
            // element lives.
            image.Tag = handler;
            this.OnAdded(image, imageModel.ZIndex);
            OnAddedEx(imageModel, image);
        }

        /// <summary>
        /// Returns null when the model was never added or its element has been removed.
        /// </summary>
        public Image GetEx(ImageModel id)
        {
            Image ret = null;
            if (currentImages.ContainsKey(id))
            {
                ret = currentImages[id] as Image;
            }
            return ret;
        }

        /// <summary>
        /// Adds the pair, or replaces the element if the model is already mapped, so a model always
        /// maps to the element it was most recently added with.
        /// </summary>
        public void OnAddedEx(ImageModel id, FrameworkElement fe)
        {
            if (!currentImages.ContainsKey(id))
            { 
                currentImages.Add(id, fe);
            }
            else
            {
                currentImages[id] = fe;
            }
        }

        public override void OnRemoved(FrameworkElement fe)
        {
            if (Children.Contains(fe))
            {
                Children.Remove(fe);
            }
            fes.Remove(fe);
            ImageModel remodelItem = null;
            // The break right after Remove matters: going on with the enumeration of a dictionary
            // that was just changed would throw. Only the first entry holding this element is
            // dropped.
            foreach (var item in currentImages)
            {
                if (item.Value == fe)
                {
                    remodelItem = item.Key;
                    currentImages.Remove(remodelItem);
                    break;
                }
            }
        }

        public Image Create(ImageModel imageModel)
        {
            // The file is looked up by KeyName inside the module's image folder. Combining the two
            // must give a rooted path, or the absolute Uri will not parse.
            var uri = new Uri(System.IO.Path.Combine(DrawingboardModule.ImageCatalog, imageModel.KeyName), UriKind.Absolute);
            var bitmap = new BitmapImage(uri);
            // Left/Top alignment makes the Margin's left and top act as x and y offsets from the
            // parent's corner. With Stretch.Fill the bitmap fills the model's Width and Height
            // exactly.
            var image = new Image
            {
                HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                VerticalAlignment = System.Windows.VerticalAlignment.Top,
                Source = bitmap,
                Stretch = System.Windows.Media.Stretch.Fill,
                Height = imageModel.Height,
                Width = imageModel.Width,
                Margin = new System.Windows.Thickness(imageModel.Left, imageModel.Top, 0, 0)
            };
            return image;
        }

        /// <summary>
        /// Finds the model by reverse lookup. current stays null when the element is not mapped.
        /// The z-index comes from the element itself.
        /// </summary>
        public override CommandItem GetRemoveCmd(FrameworkElement fe, int zIndex)
        {
            ImageModel current = null;
            foreach (var item in currentImages)
            {
                if (item.Value == fe)
                {
                    current = item.Key;
                    break;
                }
            }
            return new ImageAddOrRemoveCmd(current, this, false, Panel.GetZIndex(fe));
        }
    }
}
