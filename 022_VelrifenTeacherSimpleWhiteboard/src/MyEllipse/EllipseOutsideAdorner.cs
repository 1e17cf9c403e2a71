/*
 * Adorner that hosts an EllipseActionView, the action bar, beside an ellipse. That view is its
 * only visual child, exposed through a VisualCollection and the two visual-tree overrides. Layout
 * is handed to OutsideHelper with the adorned ellipse. ShowBar and HideBar open and close the
 * view's popup, which EllipseHandler toggles around each drag.
 */
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows;
using System.Windows.Shapes;
using Velrifen.TeacherSimple.Whiteboard.MyUtility;

namespace Velrifen.TeacherSimple.Whiteboard.MyEllipse
{
    public class EllipseOutsideAdorner : Adorner
    {
        VisualCollection visCollec;
        EllipseActionView ellipseActionView;

        public EllipseOutsideAdorner(UIElement ellipse,EllipseController ellipseController): base(ellipse)
        {
            // A VisualCollection owned by this adorner makes the action view its visual child.
            visCollec = new VisualCollection(this);

            ellipseActionView = new EllipseActionView(ellipse as System.Windows.Shapes.Ellipse, ellipseController);
            visCollec.Add(ellipseActionView);
        }

        //加上弧的弧度
        protected override Size ArrangeOverride(Size finalSize)
        {
            OutsideHelper.OnArrangeOverride(this.AdornedElement as FrameworkElement,ellipseActionView);
            // finalSize is returned unchanged; OutsideHelper does the positioning.
            return finalSize;
        }

        public void ShowBar()
        {
            // The bar lives in the view's popup, so showing it means opening that popup.
            ellipseActionView.outsidePopup.IsOpen = true;
        }

        public void HideBar()
        {
            ellipseActionView.outsidePopup.IsOpen = false;
        }

        protected override Visual GetVisualChild(int index)
        {
            return visCollec[index];
        }

        protected override int VisualChildrenCount
        {
            get { return visCollec.Count; }
        }
    }
}
