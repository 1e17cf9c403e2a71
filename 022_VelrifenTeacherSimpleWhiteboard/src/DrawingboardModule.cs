/*
 * Hosts the whiteboard in its own borderless, maximized window, built on demand around one
 * ContainerView that is kept across showings. Show resolves the view from the service locator the
 * first time, builds a window only while none exists, shows and activates it, and imports the
 * given file into the view if a name is passed. When the window closes, its handler detaches the
 * view and drops the window so the next Show builds a fresh one, and IsStarted tracks which state
 * holds. Initialize registers the model mappings and does not touch the window.
 */
using System;
using System.ComponentModel.Composition;
using System.Security.Principal;
using Velrifen.TeacherSimple.Infrastructure.Modules;
using Microsoft.Practices.Prism.ViewModel;
using Microsoft.Practices.ServiceLocation;
using UIUtility;
using System.Windows;
using Velrifen.TeacherSimple.Whiteboard.View;
using System.Windows.Media.Animation;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Modularity;
using Nelibur.ObjectMapper;
using Velrifen.TeacherSimple.Whiteboard.MyCycle;
using Velrifen.TeacherSimple.Whiteboard.MyEllipse;
using Velrifen.TeacherSimple.Whiteboard.MyImage;
using Velrifen.TeacherSimple.Whiteboard.MySquare;
using System.IO;

namespace Velrifen.TeacherSimple.Whiteboard
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    [Export(typeof(IDrawingboardModule))]
    [ModuleExExport(typeof(IDrawingboardModule), typeof(DrawingboardModule))]
    public class DrawingboardModule : NotificationObject, IDrawingboardModule, IModule
    {
        Window w;
        ContainerView containerView;

		/// <summary>
		/// Resolves to the Data/WhiteBoardTemp folder under the application's base directory,
		/// computed once when the type is first used.
		/// </summary>
		public static readonly string ImageCatalog = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "WhiteBoardTemp");

        bool isStarted = false;
        public bool IsStarted 
        {
            get { return isStarted; }
            private set { isStarted = value; RaisePropertyChanged(() => this.IsStarted); }
        }

        public void Close()
        {
            if (w != null)
                w.Close();
        }

        public void Show(string fileName = null, bool topMost = true)
        {
            if (containerView == null)
                containerView = ServiceLocator.Current.GetInstance<ContainerView >();

            if (w == null)
            {
                w = new Window();
                w.Topmost = topMost;
                w.WindowState = WindowState.Maximized;
                w.Title = "白板";
                w.Icon = WindowFactory.GetAppIcon();
                // In WPF the first window created can itself become the application's MainWindow,
                // and a window cannot own itself, so the owner is set only when the two differ.
                if (w != Application.Current.MainWindow)
                    w.Owner = Application.Current.MainWindow;
                w.ShowInTaskbar = true;
                w.WindowStyle = System.Windows.WindowStyle.None;
                w.Content = containerView;
                w.Closing += new System.ComponentModel.CancelEventHandler(W_Closing);
            }

            IsStarted = true;
            w.Show();
            w.Activate();

            if (!string.IsNullOrEmpty(fileName))
            {
                containerView.ImportImage(fileName);
            }
        }

        private void W_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // A view can be the content of only one window, so it is detached here for the next
            // window built by Show to take.
            w.Content = null;
            w = null;
            IsStarted = false;
        }

        /// <summary>
        /// The shape handlers and the picture move command copy these models with TinyMapper,
        /// which needs each pair bound first.
        /// </summary>
        public void Initialize()
        {
            TinyMapper.Bind<CycleModel, CycleModel>();
            TinyMapper.Bind<EllipseModel, EllipseModel>();
            TinyMapper.Bind<SquareModel, SquareModel>();
            TinyMapper.Bind<ImageModel, ImageModel>();
        }
    }
}
