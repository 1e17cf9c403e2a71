using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Media;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.ServiceLocation;
using UIUtility;
using Velrifen.TeacherSimple.Infrastructure.Models;
using Velrifen.TeacherSimple.Infrastructure.Modules;
using Velrifen.TeacherSimple.OtherApplication.Converters;
using Velrifen.TeacherSimple.OtherApplication.Views;

namespace Velrifen.TeacherSimple.OtherApplication
{
    /// <summary>
    /// The app panel in its own borderless window (one at a time); every save in it raises
    /// AppChangedEvent.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    [Export(typeof(IOtherAppModule))]
    [ModuleExExport(typeof(IOtherAppModule), typeof(OtherAppModule))]
    public class OtherAppModule : IOtherAppModule, IModule
    {
        private Window w;

        public event EventHandler AppChangedEvent;

        public bool IsStarted
        {
            get { return w != null; }
        }

        public List<OtherApplicationInfo> GetAll()
        {
            return OtherApplicationViewModel.LoadAll();
        }

        public ImageSource GetAppIcon(string fileFullName)
        {
            return ImagePathToLocalConvert.GetImage(fileFullName);
        }

        public void Show(Window owner)
        {
            if (w == null)
            {
                OtherApplicationView view = ServiceLocator.Current.GetInstance<OtherApplicationView>();
                view.ViewModel.Saved += ViewModel_Saved;

                w = new Window();
                w.WindowStyle = WindowStyle.None;
                w.AllowsTransparency = true;
                w.Background = Brushes.Transparent;
                w.ResizeMode = ResizeMode.NoResize;
                w.Width = 1000;
                w.Height = 640;
                w.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                w.ShowInTaskbar = false;
                w.Icon = WindowFactory.GetAppIcon();
                w.Owner = owner;
                w.Content = view;
                w.Closed += W_Closed;
                w.Show();
            }
            else
            {
                w.WindowState = WindowState.Normal;
                w.Activate();
            }
        }

        public void Close()
        {
            if (w != null)
            {
                w.Close();
            }
        }

        private void W_Closed(object sender, EventArgs e)
        {
            OtherApplicationView view = (OtherApplicationView)w.Content;
            view.ViewModel.Saved -= ViewModel_Saved;
            w.Content = null;
            w = null;
        }

        private void ViewModel_Saved(object sender, EventArgs e)
        {
            var handler = AppChangedEvent;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        public void Initialize()
        {
        }
    }
}
