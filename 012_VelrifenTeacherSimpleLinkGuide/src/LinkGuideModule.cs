/*
 * Opens and closes the single assistant window and reports through Opened whether it is showing.
 * Show builds the window on first use from the shared AssistantView and reuses it until it closes.
 * The Closing handler detaches the view and drops the window, so the next Show builds a fresh one.
 * Initialize does nothing.
 */
using System.ComponentModel.Composition;
using Velrifen.TeacherSimple.Infrastructure.Modules;
using Velrifen.TeacherSimple.LinkGuide.Views;
using UIUtility;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.ServiceLocation;
using System.ComponentModel;
using Microsoft.Practices.Prism.ViewModel;
using System.Windows;

namespace Velrifen.TeacherSimple.LinkGuide
{
    [ModuleExExport(typeof(ILinkGuideModule), typeof(LinkGuideModule))]
    [Export(typeof(ILinkGuideModule))]
    [Export(typeof(LinkGuideModule))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class LinkGuideModule:NotificationObject, ILinkGuideModule, IModule
    {
        private AssistantView assistantView;
        private Window w;
        /// <summary>
        /// Set true by Show and false by the window's Closing handler.
        /// </summary>
        private bool opened;

        private LinkGuideModule()
        {

        }

        public bool Opened
        {
            get { return opened; }
            set
            {
                opened = value;
                RaisePropertyChanged(() => Opened);
            }
        }

        /// <summary>
        /// Closing the window runs W_Closing, which resets Opened and w; with no window open
        /// nothing happens.
        /// </summary>
        public void Close()
        {
            if (w != null)
            {
                w.Close();
            }
        }

        public void Show()
        {
            Opened = true;
            if (w == null)
            {
                assistantView = ServiceLocator.Current.GetInstance<AssistantView>();
                w = WindowFactory.CreateDialogCanMinimize(assistantView, "连接课堂助手");
                w.ResizeMode = ResizeMode.NoResize;
                w.Topmost = true;
                w.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                w.Closing += W_Closing;
            }

            w.Show();
        }

        private void W_Closing(object sender, CancelEventArgs e)
        {
            // Clearing Content detaches the shared AssistantView so the next window built in Show
            // can host it again.
            w.Content = null;
            w = null;
            Opened = false;
        }

        public void Initialize(){}
     
    }
}
