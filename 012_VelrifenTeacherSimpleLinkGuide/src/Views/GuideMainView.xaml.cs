/*
 * Hosts the wizard and owns navigation: pages call Go, which marks the progress steps, stores the
 * step number, places a newly composed page in ContentBorder and shows the step in the window
 * title.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Markup;
using Microsoft.Practices.ServiceLocation;

namespace Velrifen.TeacherSimple.LinkGuide.Views
{
    /// <summary>
    /// GuideMainView.xaml 的交互逻辑
    /// </summary>
    [Export(typeof(GuideMainView))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class GuideMainView : UserControl
    {
        public GuideMainView()
        {
            InitializeComponent();
        }

        [Import]
        public GuideMainViewModel ViewModel
        {
            set
            {
                this.DataContext = value;
            }

            get
            {
                return (GuideMainViewModel)this.DataContext;
            }
        }

        public void Go(int stepNumber)
        {
            // Steps count from 1, so for Go(2) with three steps, Steps[0] and Steps[1] become
            // active and Steps[2] inactive.
            for (int i = 0; i < ViewModel.StepCount; i++)
            {
                if (i < stepNumber)
                {
                    ViewModel.Steps[i].IsActive = true;
                }
                else
                {
                    ViewModel.Steps[i].IsActive = false;
                }
            }
            ViewModel.StepNumber = stepNumber;
            // The NonShared export makes each call build a new page, so going back to a step shows
            // a fresh view; any number other than 1 to 3 keeps the current page.
            if (stepNumber == 1)
            {
                FirstView View = ServiceLocator.Current.GetInstance<FirstView>();
                ContentBorder.Child = View;
            }
            else if(stepNumber == 2)
            {
                SecondView View = ServiceLocator.Current.GetInstance<SecondView>();
                ContentBorder.Child = View;
            }
            else if(stepNumber == 3)
            {
                ThirdView View = ServiceLocator.Current.GetInstance<ThirdView>();
                ContentBorder.Child = View;
            }
            // This is null while the control is not hosted in a window, and the title then stays
            // unchanged.
            var window = Window.GetWindow(this);
            if (window != null)
            {
                window.Title = string.Format("连接向导({0}/{1})", ViewModel.StepNumber, ViewModel.StepCount);
            }
        }
    }
}
