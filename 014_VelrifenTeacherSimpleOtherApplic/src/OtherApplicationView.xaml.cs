/*
 * Code-behind for the panel: it links the window buttons, the full app list (ViewModel.Apps) and
 * the display dock (ViewModel.ShowApps) to the view model. Click handlers close or minimise the
 * host window and add or remove an app from the dock. Drag gestures go through one drag object per
 * icon border, kept in the border's Tag and passed through the WPF DataObject under the
 * IDragElement type. Every DragOver and Drop handler only forwards to that object's OnDragOver or
 * OnDrop, and only while ViewModel.IsEdit is true. A ShowOrder of -1 marks an app that is not in
 * the dock, and changes are written out by ViewModel.Save.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WpfUtility.Drags;
using Velrifen.TeacherSimple.OtherApplication.Drags;
using Velrifen.TeacherSimple.OtherApplication.Model;

namespace Velrifen.TeacherSimple.OtherApplication.Views
{
    /// <summary>
    /// OtherApplicationView.xaml 的交互逻辑
    /// </summary>
    [Export(typeof(OtherApplicationView))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class OtherApplicationView : UserControl
    {
        /// <summary>
        /// 最后鼠标点击位置，在父容器上的位置
        /// </summary>
        Point lastWaitPoint;

        /// <summary>
        /// 最后鼠标点击位置，在父容器上的位置
        /// </summary>
        Point lastDistributionPoint;
        public OtherApplicationView()
        {
            InitializeComponent();
        }
        /// <summary>
        /// MEF injects the view model, which is stored as the DataContext so that the XAML bindings
        /// (Apps, ShowApps, WrapWidth and the rest) resolve against it; the getter casts it back
        /// from DataContext.
        /// </summary>
        [Import]
        public OtherApplicationViewModel ViewModel
        {
            get { return (OtherApplicationViewModel)this.DataContext; }
            set { this.DataContext = value; }
        }
        /// <summary>
        /// 关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            // Closes whichever window hosts this control, not only the panel.
            Window w = Window.GetWindow(this);
            w.Close();
        }
        /// <summary>
        /// 最小化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void min_Click(object sender, RoutedEventArgs e)
        {
            Window w = Window.GetWindow(this);
            w.WindowState = WindowState.Minimized;
        }
        /// <summary>
        /// 添加到显示工具栏
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void addToToolBoxButton_Click(object sender, RoutedEventArgs e)
        {
            // The button sits inside the item template, so its DataContext is the ApplicationModel
            // of the clicked icon; clicks from anything else return here.
            ApplicationModel model = (sender as FrameworkElement).DataContext as ApplicationModel; if (model == null)
                return;
            // The button toggles: an app that has a non-negative ShowOrder and is already in
            // ShowApps is taken out of the dock, otherwise AddToShow puts it in.
            if (model.OtherApplicationInfo.ShowOrder >= 0 && ViewModel.ShowApps.Contains(model))
            {
                ViewModel.ShowApps.Remove(model);
                if (ViewModel.Apps.Contains(model))
                {
                    // Sets the matching entry in Apps to -1 so it counts as not shown; the
                    // ShowOrder values of the remaining dock items are left as they are on this
                    // path.
                    int index = ViewModel.Apps.IndexOf(model);
                    ViewModel.Apps[index].OtherApplicationInfo.ShowOrder = -1;
                }
            }
            else
            {
                ViewModel.AddToShow(model);
            }
            // Saves after both branches, so every toggle is written out straight away.
            ViewModel.Save();
        }

        /// <summary>
        /// 显示工具中点击删除
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void showDeleteButton_Click(object sender, RoutedEventArgs e)
        {
            ApplicationModel model = (sender as FrameworkElement).DataContext as ApplicationModel; if (model == null)
                return;
            // Marks the removed app as not shown before it leaves the dock.
            model.OtherApplicationInfo.ShowOrder = -1;
            ViewModel.ShowApps.Remove(model);
            // Renumbers the dock so that ShowOrder always equals the list position: with orders
            // 0,1,2, deleting the item at 1 leaves the other two as 0,1.
            for (int i = 0; i < ViewModel.ShowApps.Count; i++)
            {
                ViewModel.ShowApps[i].OtherApplicationInfo.ShowOrder = i;
            }
            ViewModel.Save();
        }

        /// <summary>
        /// 响应拖动经过事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void manualBorder_DragOver(object sender, DragEventArgs e)
        {
            // Outside edit mode drag-over is ignored; otherwise the drag object carried in the
            // data handles feedback for the whole panel.
            if (ViewModel.IsEdit == false)
                return;
            var compose = e.Data.GetData(typeof(IDragElement)) as IDragElement; if (compose != null)
                compose.OnDragOver(sender, e);
        }

        /// <summary>
        /// 响应拖动放下事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void appListBox_Drop(object sender, DragEventArgs e)
        {
            if (ViewModel.IsEdit)
            {
                var compose = e.Data.GetData(typeof(IDragElement)) as IDragElement; if (compose != null)
                    compose.OnDrop(sender, e);
            }
            // Save runs even when not in edit mode or when the data holds no drag object.
            ViewModel.Save();
        }

        /// <summary>
        /// 响应拖动放下器件到容器
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void appBorder_Drop(object sender, DragEventArgs e)
        {
            if (ViewModel.IsEdit == false)
                return;
            // A drop onto an icon whose IsAdd is true is ignored and never reaches the drag
            // object.
            var model = (sender as FrameworkElement).DataContext as ApplicationModel; if (model != null && model.IsAdd)
                return;
            var compose = e.Data.GetData(typeof(IDragElement)) as IDragElement; if (compose != null)
                compose.OnDrop(sender, e);

        }
        /// <summary>
        /// 当窗体在拖动时，将事件传递
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void appBorder_MouseMove(object sender, MouseEventArgs e)
        {
            if (ViewModel.IsEdit == false)
                return;
            // A drag starts only while the left button is held during the move.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                Border border = sender as Border;
                // The drag object is reused from the border's Tag when one is there, and made and
                // cached on first use, so its state lasts across mouse moves.
                AppDrag appDrag = null;
                //绑定拖动
                if (border.Tag == null)
                {
                    appDrag = new AppDrag(new DragAdorner(mainBord, border, 0.9), border.DataContext as ApplicationModel, ViewModel);
                    border.Tag = appDrag;
                }
                else
                    appDrag = border.Tag as AppDrag;

                if (appDrag.IsDrag == false)
                {
                    // The threshold compares this position with the last one seen before the
                    // button was pressed.
                    Point lastPoint = lastWaitPoint;
                    Point current = e.GetPosition(mainBord);
                    Point p = e.GetPosition(border);

                    // X or Y must exceed its system drag distance. Example: press point
                    // (100,100), current (110,101), minimums of 4 give 10 > 4, so the
                    // drag starts.
                    if (Math.Abs(current.X - lastPoint.X) > SystemParameters.MinimumHorizontalDragDistance || Math.Abs(current.Y - lastPoint.Y) > SystemParameters.MinimumVerticalDragDistance)
                    {
                        lastWaitPoint = current;
                        // The grab point inside the border is kept as Offset so the adorner stays
                        // under the cursor where the icon was grabbed.
                        appDrag.Offset = p;
                        appDrag.IsDrag = true;
                        appDrag.DragAdorner.UpdateSize(border.ActualWidth, border.ActualHeight);
                        appDrag.Show(lastWaitPoint.X, lastWaitPoint.Y);
                        DataObject dataObject = new DataObject(typeof(IDragElement), appDrag);
                        // DoDragDrop blocks until the drop or cancel ends, so the lines after it
                        // run once the drag is over.
                        DragDrop.DoDragDrop(this, dataObject, DragDropEffects.Move);
                        // Resets the flags and hides the adorner so the next move can start a new
                        // drag.
                        appDrag.IsMouseDown = false;
                        appDrag.IsDrag = false;
                        appDrag.Hide();
                    }
                }
            }
            else
                lastWaitPoint = e.GetPosition(mainBord);
        }

        /// <summary>
        /// 响应拖动放下到显示区域
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ShowAppsBorder_Drop(object sender, DragEventArgs e)
        {
            if (ViewModel.IsEdit == false)
                return;
            Border border = sender as Border;
            // The border's Child, not the border itself, is passed as the drop target.
            var compose = e.Data.GetData(typeof(IDragElement)) as IDragElement;
            if (compose != null)
                compose.OnDrop(border.Child, e);
        }

        /// <summary>
        /// 响应拖动放下事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ListBoxEx_Drop(object sender, DragEventArgs e)
        {
            if (ViewModel.IsEdit)
            {
                var compose = e.Data.GetData(typeof(IDragElement)) as IDragElement; if (compose != null)
                    compose.OnDrop(sender, e);
            }

            // Saves whether or not a drop was handled, as in appListBox_Drop.
            ViewModel.Save();
        }

        /// <summary>
        /// 响应拖动放下事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void ShowAppsSubBorder_Drop(object sender, DragEventArgs e)
        {
            if (ViewModel.IsEdit == false)
                return;
            var compose = e.Data.GetData(typeof(IDragElement)) as IDragElement; if (compose != null)
                compose.OnDrop(sender, e);
        }
        /// <summary>
        /// 当窗体在拖动时，将事件传递
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void ShowAppsSubBorder_MouseMove(object sender, MouseEventArgs e)
        {
            // Same steps as appBorder_MouseMove, but with a ShowAppDrag and its own last-point
            // field, so moves in the dock and moves in the full list don't affect each other's
            // threshold.
            if (ViewModel.IsEdit == false)
                return;
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                Border border = sender as Border;
                ShowAppDrag appDrag = null;
                //绑定拖动
                if (border.Tag == null)
                {
                    appDrag = new ShowAppDrag(new DragAdorner(mainBord, border, 0.9), border.DataContext as ApplicationModel, ViewModel);
                    border.Tag = appDrag;
                }
                else
                    appDrag = border.Tag as ShowAppDrag;

                if (appDrag.IsDrag == false)
                {
                    // lastDistributionPoint tracks only this handler's moves, measured on
                    // mainBord.
                    Point lastPoint = lastDistributionPoint;
                    Point current = e.GetPosition(mainBord);
                    Point p = e.GetPosition(border);

                    if (Math.Abs(current.X - lastPoint.X) > SystemParameters.MinimumHorizontalDragDistance || Math.Abs(current.Y - lastPoint.Y) > SystemParameters.MinimumVerticalDragDistance)
                    {
                        lastDistributionPoint = current;
                        appDrag.Offset = p;
                        appDrag.IsDrag = true;
                        appDrag.DragAdorner.UpdateSize(border.ActualWidth, border.ActualHeight);
                        appDrag.Show(lastDistributionPoint.X, lastDistributionPoint.Y);
                        DataObject dataObject = new DataObject(typeof(IDragElement), appDrag);
                        // Blocks until the drag ends; the cleanup below then resets the shared
                        // flags.
                        DragDrop.DoDragDrop(this, dataObject, DragDropEffects.Move);
                        appDrag.IsMouseDown = false;
                        appDrag.IsDrag = false;
                        appDrag.Hide();
                    }
                }
            }
            else
                lastDistributionPoint = e.GetPosition(mainBord);
        }

        /// <summary>
        /// 清除选择
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void appGrid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Clears IsSelected on every item in Apps, which the template binds to the blue border
            // thickness; dock items are not touched.
            foreach (var item in ViewModel.Apps)
            {
                item.IsSelected = false;
            }
        }

        /// <summary>
        /// 清除选择
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void topGrid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Same clearing for clicks anywhere on the panel's top grid.
            foreach (var item in ViewModel.Apps)
            {
                item.IsSelected = false;
            }
        }
    }
}
