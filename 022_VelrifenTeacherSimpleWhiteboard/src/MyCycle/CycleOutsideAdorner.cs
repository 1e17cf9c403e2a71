/*
 * Adorner that hosts a CycleActionView, the delete bar, beside a circle. The view is its only
 * visual child, exposed through a VisualCollection and the two visual-tree overrides. Layout is
 * handed to OutsideHelper together with the adorned circle. ShowBar and HideBar open and close the
 * view's popup, which CycleHandler toggles around each drag.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;
using Velrifen.TeacherSimple.Whiteboard.MyUtility;

namespace Velrifen.TeacherSimple.Whiteboard.MyCycle
{
    public class CycleOutsideAdorner : Adorner
    {
        VisualCollection visCollec;
        CycleActionView cycleActionView;

        public CycleOutsideAdorner(UIElement ellipse, CycleController cycleController)
            : base(ellipse)
        {
            // A VisualCollection owned by this adorner makes the action view its visual child.
            visCollec = new VisualCollection(this);

            cycleActionView = new CycleActionView(ellipse as Ellipse, cycleController) { };
            visCollec.Add(cycleActionView);
        }

        //加上弧的弧度
        protected override Size ArrangeOverride(Size finalSize)
        {
            OutsideHelper.OnArrangeOverride(this.AdornedElement as FrameworkElement, cycleActionView);
            // finalSize is returned unchanged; OutsideHelper does the positioning.
            return finalSize;
        }

        public void ShowBar()
        {
            // The bar lives in the view's popup, so showing it means opening that popup.
            cycleActionView.outsidePopup.IsOpen = true;
        }

        public void HideBar()
        {
            cycleActionView.outsidePopup.IsOpen = false;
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
