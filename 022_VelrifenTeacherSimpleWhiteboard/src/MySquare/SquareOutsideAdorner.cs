/*
 * Adorner that hosts a SquareActionView as its only visual child and has OutsideHelper size and
 * place that view around the rotated rectangle on every arrange pass. ShowBar and HideBar open or
 * close the view's popup, which SquareHandler hides while a drag is in progress.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using Velrifen.TeacherSimple.Whiteboard.MyUtility;

namespace Velrifen.TeacherSimple.Whiteboard.MySquare
{
    public class SquareOutsideAdorner : Adorner
    {
        VisualCollection visCollec;
        SquareActionView squareActionView;
        public SquareOutsideAdorner(UIElement rectangle, SquareController squareController)
            : base(rectangle)
        {
            visCollec = new VisualCollection(this);
            squareActionView = new SquareActionView(rectangle as System.Windows.Shapes.Rectangle, squareController);
            visCollec.Add(squareActionView);

        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            // OutsideHelper does the placement; the adorner reports back the size it was given,
            // unchanged.
            MyUtility.OutsideHelper.OnArrangeOverride(AdornedElement as FrameworkElement, squareActionView);
            return finalSize;
        }

        public void ShowBar()
        {
            squareActionView.outsidePopup.IsOpen = true;
        }

        public void HideBar()
        {
            squareActionView.outsidePopup.IsOpen = false;
        }
        /// <summary>
        /// These two overrides expose the VisualCollection, so WPF renders and hit-tests the hosted
        /// view.
        /// </summary>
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
