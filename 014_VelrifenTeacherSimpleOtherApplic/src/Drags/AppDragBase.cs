using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using WpfUtility.Drags;
using Velrifen.TeacherSimple.OtherApplication.Model;
using Velrifen.TeacherSimple.OtherApplication.Views;

namespace Velrifen.TeacherSimple.OtherApplication.Drags
{
    /// <summary>
    /// One app being dragged: its ghost (the DragAdorner) follows the mouse over the panel, and a
    /// drop is handled by the subclass according to the list it lands on.
    /// </summary>
    public abstract class AppDragBase : IDragElement
    {
        protected AppDragBase(DragAdorner dragAdorner, ApplicationModel model, OtherApplicationViewModel viewModel)
        {
            DragAdorner = dragAdorner;
            Model = model;
            ViewModel = viewModel;
        }

        public DragAdorner DragAdorner { get; private set; }

        public ApplicationModel Model { get; private set; }

        public OtherApplicationViewModel ViewModel { get; private set; }

        public bool IsDrag { get; set; }

        public bool IsMouseDown { get; set; }

        /// <summary>
        /// Where the app was grabbed, inside its own element.
        /// </summary>
        public Point Offset { get; set; }

        /// <summary>
        /// Puts the ghost on the panel with the grab point at x, y (panel coordinates).
        /// </summary>
        public void Show(double x, double y)
        {
            AdornerLayer layer = AdornerLayer.GetAdornerLayer(DragAdorner.Owner);
            if (layer != null && VisualTreeHelper.GetParent(DragAdorner) == null)
            {
                layer.Add(DragAdorner);
            }
            Move(x, y);
        }

        public void Hide()
        {
            AdornerLayer layer = VisualTreeHelper.GetParent(DragAdorner) as AdornerLayer;
            if (layer != null)
            {
                layer.Remove(DragAdorner);
            }
        }

        public void OnDragOver(object sender, DragEventArgs e)
        {
            Point point = e.GetPosition(DragAdorner.Owner);
            Move(point.X, point.Y);
            e.Effects = DragDropEffects.Move;
        }

        private void Move(double x, double y)
        {
            DragAdorner.UpdatePosition(x - Offset.X, y - Offset.Y);
            AdornerLayer layer = VisualTreeHelper.GetParent(DragAdorner) as AdornerLayer;
            if (layer != null)
            {
                layer.Update(DragAdorner.AdornedElement);
            }
        }

        /// <summary>
        /// The drop is handled here, so the lists it bubbles through do not handle it again.
        /// </summary>
        public void OnDrop(object sender, DragEventArgs e)
        {
            DependencyObject element = sender as DependencyObject;
            while (element != null && !(element is ItemsControl))
            {
                element = VisualTreeHelper.GetParent(element);
            }
            if (element == null)
            {
                return;
            }
            IEnumerable list = (element as ItemsControl).ItemsSource;
            FrameworkElement target = sender as FrameworkElement;
            ApplicationModel targetModel = target == null ? null : target.DataContext as ApplicationModel;
            if (Drop(list, targetModel))
            {
                ViewModel.Save();
            }
            e.Handled = true;
        }

        /// <summary>
        /// Returns true when the dock changed. targetModel is the app dropped on, or null for the
        /// list itself.
        /// </summary>
        protected abstract bool Drop(IEnumerable list, ApplicationModel targetModel);
    }
}
