/*
 * Adorner that hosts an ImageActionView outside the adorned image. It keeps the view in its own
 * VisualCollection and exposes it through the two visual-child overrides, so WPF renders it. At
 * each arrange pass it asks OutsideHelper to place the view, and ShowBar and HideBar open or close
 * the view's popup.
 */
using System.Windows.Documents;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using Velrifen.TeacherSimple.Whiteboard.MyUtility;

namespace Velrifen.TeacherSimple.Whiteboard.MyImage
{
    public class ImageOutsideAdorner : Adorner
    {
        VisualCollection visCollec;
        ImageActionView imageActionView;

        public ImageOutsideAdorner(UIElement image, ImageController imageController)
            : base(image)
        {
            visCollec = new VisualCollection(this);
            imageActionView = new ImageActionView(image as Image, imageController);
            visCollec.Add(imageActionView);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            OutsideHelper.OnArrangeOverride(this.AdornedElement as FrameworkElement, this.imageActionView);
  

            // The size is returned unchanged, since the view's placement is handled by
            // OutsideHelper rather than by the arranged size.
            return finalSize;
        }

        public void ShowBar()
        {
            imageActionView.outsidePopup.IsOpen = true;
        }

        public void HideBar()
        {
            imageActionView.outsidePopup.IsOpen = false;
        }

        #region 父类重写
        /// <summary>
        /// This override and VisualChildrenCount must agree with visCollec. Otherwise WPF would not
        /// render or hit-test the hosted view.
        /// </summary>
        protected override Visual GetVisualChild(int index)
        {
            return visCollec[index];
        }

        protected override int VisualChildrenCount
        {
            get
            {
                return visCollec.Count;
            }
        }
        #endregion
    }
}
