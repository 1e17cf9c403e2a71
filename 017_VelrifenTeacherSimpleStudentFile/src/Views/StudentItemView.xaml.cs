/*
 * Code-behind for one student's tile: it shows a check box and, on request, a short animation of a
 * score value rising over the tile. The view model arrives by MEF import and is stored as the
 * DataContext, so bindings such as TempResult resolve against it. Once loaded, the tile finds its
 * MainView ancestor and stores it on the view model. A check box click asks that MainView to
 * recompute the overall check state.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows;
using WpfUtility.Controls;
using Microsoft.Practices.Prism.ViewModel;

namespace Velrifen.TeacherSimple.StudentFile.Views
{
    /// <summary>
    /// StudentItemView.xaml 的交互逻辑
    /// </summary>
    [Export(typeof(StudentItemView))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class StudentItemView : UserControl
    {

        #region 动画
        /// <summary>
        /// Built once in the constructor and reused for every ShowAnimation call.
        /// </summary>
        System.Windows.Media.Animation.Storyboard loadStory =
            new System.Windows.Media.Animation.Storyboard();
        #endregion

        public StudentItemView()
        {
            InitializeComponent();

            InitStoryboard();

            Loaded += new RoutedEventHandler(StudentItemView_Loaded);
        }

        void StudentItemView_Loaded(object sender, RoutedEventArgs e)
        {
            // Only the first load searches the visual tree; later loads keep the stored MainView.
            // This reads through ViewModel, so the DataContext must already be a
            // StudentItemViewModel when the tile loads.
            if (ViewModel.MainView == null)
            {
                ViewModel.MainView =
               this.FindParentByVisual<MainView>();
            }
        }

        /// <summary>
        /// 视图模型
        /// </summary>
        [Import]
        public StudentItemViewModel ViewModel
        {
            get
            {
                return (StudentItemViewModel)this.DataContext;
            }
            set
            {
                this.DataContext = value;
            }
        }

        #region 动画相关
        /// <summary>
        /// 更新动画并显示
        /// </summary>
        /// <param name="result"></param>
        public void ShowAnimation(int result)
        {
            // Sets the bound number first, so the border shows the new value as soon as it becomes
            // visible.
            ViewModel.TempResult = result;

            //调整方向
            StudentResultBorder.VerticalAlignment = VerticalAlignment.Bottom;

            StudentResultBorder.Visibility = Visibility.Visible;

            //播放动画
            loadStory.Begin(StudentResultBorder);
        }

        /// <summary>
        /// 初始化动画
        /// </summary>
        private void InitStoryboard()
        {
            System.Windows.Media.Animation.ThicknessAnimation marginAnimation =
                new System.Windows.Media.Animation.ThicknessAnimation();
            // Growing the bottom margin from 0 to 40 over 800 ms moves the bottom-aligned border
            // upward by 40.
            marginAnimation.From = new Thickness(0, 0, 0, 0);
            marginAnimation.To = new Thickness(0, 0, 0, 40);

            marginAnimation.Duration = new Duration(TimeSpan.FromMilliseconds(800));
            // The storyboard plays once without reversing, and its Completed handler hides the
            // border again.
            loadStory.Completed += LoadStory_Completed;
            loadStory.AutoReverse = false;
            loadStory.RepeatBehavior = new System.Windows.Media.Animation.RepeatBehavior(1);
            loadStory.Children.Add(marginAnimation);

            System.Windows.Media.Animation.
                Storyboard.SetTargetName(marginAnimation, "StudentResultBorder");
            System.Windows.Media.Animation.
                Storyboard.SetTargetProperty(marginAnimation, new PropertyPath(Border.MarginProperty));
        }

        /// <summary>
        /// 动画播放完成后执行的操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LoadStory_Completed(object sender, EventArgs e)
        {
            StudentResultBorder.Visibility = Visibility.Hidden;
        }
        #endregion

        private void StudentCheckBox_Click(object sender, RoutedEventArgs e)
        {
            this.FindParentByVisual<MainView>().InitAllCheckState();
            //无需冒泡到选中，否则引发2次
            e.Handled = true;
        }
    }
}
