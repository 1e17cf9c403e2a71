/*
 * Shows a countdown of "3", "2", "1" and "GO!" in one label, then closes itself. Loading fills the
 * list and calls Change once. Each Change shows the current entry with a scale animation, and the
 * storyboard's Completed handler moves the shared index on, then either calls Change again or
 * closes the window. The closed flag, set from Closing, stops the chain if the window is shut
 * before the last entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Animation;
using UIUtility;

namespace Velrifen.TeacherSimple.RecordScreen.Controls
{
    /// <summary>
    /// ReadyStartWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ReadyStartWindow : Window
    {
        #region 准备开始

        List<string> listData = new List<string>();
        int index = 0;
        /// <summary>
        /// Set by the Closing handler so that a pending Completed callback does not start another
        /// step after the window is closing.
        /// </summary>
        bool closed = false;

        public ReadyStartWindow()
        {
            InitializeComponent();
            this.Closing += ReadyStartWindow_Closing;
        }

        void ReadyStartWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            closed = true;
        }

        private void BaseWindow_Loaded(object sender, RoutedEventArgs e)
        {
            listData.Add("3");
            listData.Add("2");
            listData.Add("1");
            listData.Add("GO!");
            Change();
        }

        void Change()
        {
            labNumber.Content = listData[index];
            // Scales from the label's centre; the initial 0 scale keeps the text hidden until the
            // animation starts.
            var transform = new ScaleTransform(0, 0, labNumber.ActualWidth / 2.0, labNumber.ActualHeight / 2.0);
            labNumber.RenderTransform = transform;
            DoubleAnimation anix = new DoubleAnimation();
            anix.From = 0.3;
            anix.To = 2;
            anix.AutoReverse = true;
            Storyboard.SetTargetName(anix, labNumber.Name);
            Storyboard.SetTargetProperty(anix, new PropertyPath("(0).(1)", new DependencyProperty[] { UIElement.RenderTransformProperty, ScaleTransform.ScaleXProperty }));
            DoubleAnimation aniy = new DoubleAnimation();
            aniy.From = 0.3;
            aniy.To = 2;
            aniy.AutoReverse = true;
            Storyboard.SetTargetName(aniy, labNumber.Name);
            Storyboard.SetTargetProperty(aniy, new PropertyPath("(0).(1)", new DependencyProperty[] { UIElement.RenderTransformProperty, ScaleTransform.ScaleYProperty }));
            Storyboard sb = new Storyboard();
            sb.Children.Add(anix);
            sb.Children.Add(aniy);
            // The storyboard's own 750 ms sets how long each entry shows before Completed fires,
            // so the four entries take about 3 s.
            sb.Duration = new Duration(TimeSpan.FromMilliseconds(750));
            sb.Completed += (o, ee) =>
            {
                index++;
                // After "GO!" the index reaches 4, equal to Count, and the window closes instead
                // of indexing past the list.
                if (index >= listData.Count)
                {
                    this.Close();
                }
                else
                {
                    if (!closed)
                    {
                        Change();
                    }
                }
            };
            // Begun with the window as the container so the target name set on both animations is
            // looked up in the window's name scope.
            sb.Begin(this);
        }
        #endregion
    }
}
