/*
 * Second wizard page: one button starts or stops the view model's hotspot, with the start running
 * on a background thread; the forward button points the IPListener at the chosen address before
 * asking GuideMainView for step 3, and the back button returns to step 1.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using IPCommon;
using UIUtility;
using Microsoft.Practices.ServiceLocation;
using WpfUtility.Controls;

namespace Velrifen.TeacherSimple.LinkGuide.Views
{
    /// <summary>
    /// SecondView.xaml 的交互逻辑
    /// </summary>
    [Export(typeof(SecondView))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class SecondView : UserControl
    {
        public SecondView()
        {
            InitializeComponent();
        }

        [Import]
        public SecondViewModel ViewModel
        {
            set
            {
                this.DataContext = value;
            }

            get
            {
                return (SecondViewModel)this.DataContext;
            }
        }

        /// <summary>
        /// Filled by MEF; AllowRecomposition lets a later change of the catalog replace it, and
        /// AllowDefault lets composition succeed when no export exists.
        /// </summary>
        [Import(AllowRecomposition = true, AllowDefault = true)]
        private IPListener ipListener;

        private void WifiButton_Click(object sender, RoutedEventArgs e)
        {
            if (ViewModel.WifiShare.IsStarted == false)
            {
                // A non-empty Error from the view model blocks starting: the message is shown over
                // mainGrid and nothing else runs.
                if (string.IsNullOrEmpty(ViewModel.Error) == false)
                {
                    Notification.Notify(this.mainGrid, ViewModel.Error, string.Empty,
                        HorizontalAlignment.Center, VerticalAlignment.Center, NotifyIcon.Error, 2000);
                    return;
                }
                // AssistantView supplies the callbacks run before and after the background start,
                // which receives the name, password and WifiShare as one tuple.
                AssistantView assistantView = ServiceLocator.Current.GetInstance<AssistantView>();
                BackgroundThread.Run(
                    new Tuple<string, string, WifiShareHandler>(ViewModel.WifiName, ViewModel.WifiPassword, ViewModel.WifiShare),
                    this.mainGrid,
                    assistantView.WifiStartBegin,
                    assistantView.WifiStartEnd
                    );
            }
            else
            {
                ViewModel.WifiShare.Stop();
            }
        }

        private void PreviousButton_Click(object sender, RoutedEventArgs e)
        {
            GuideMainView MainView = this.FindParentByVisual<GuideMainView>();
            MainView.Go(1);
        }

        /// <summary>
        /// 首先要配置当前监听的IP，然后进入下一步。
        /// 如果是配置了热点，则监听热点分享的IP；否则监听当前选中的IP。
        /// </summary>
        private void NextButton_Click(object sender, RoutedEventArgs e)
        {
            // The hotspot address is used only if all three conditions hold; for example, a
            // started hotspot with an empty IP falls back to the address chosen in NetOption.
            if (ViewModel.IsHotspot && ViewModel.WifiShare.IsStarted &&
                string.IsNullOrEmpty(ViewModel.WifiShare.IP) == false)
            {
                ipListener.ApplyCurrent(ViewModel.WifiShare.IP);
            }
            else
            {
                ipListener.ApplyCurrent(ViewModel.NetOption.IP);
            }
            GuideMainView MainView = this.FindParentByVisual<GuideMainView>();
            MainView.Go(3);
        }
    }
}
