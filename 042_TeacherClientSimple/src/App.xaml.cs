/*
 * The program's start: loads the options, builds the MEF container over the module assemblies
 * beside the exe, shows the shell, runs the licence gate, shows the main screen and starts the
 * background services and the tray icon; on exit it stops them in reverse.
 */
using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using System.Windows;
using Link.Infrastructure.Modules;
using Link.PptShare;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.MefExtensions;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.ServiceLocation;
using UIUtility;
using Velrifen.TeacherSimple.Infrastructure.Modules;
using Velrifen.TeacherSimple.Infrastructure.Option;

namespace TeacherClientSimple
{
    public partial class App : Application
    {
        private static readonly string[] moduleAssemblies = { "Velrifen.TeacherSimple.*.dll", "Link.*.dll", "IPCommon.dll", "ProcessHandle.dll", "UIUtility.dll" };
        /// <summary>
        /// The data type the phone app puts in front of its UDP commands.
        /// </summary>
        private const short AssistantDataType = 1;
        private CompositionContainer container;
        private System.Windows.Forms.NotifyIcon trayIcon;

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            NetOption netOption = OptionMgr.Instance.GetSettings<NetOption>();

            container = CreateContainer(AppDomain.CurrentDomain.BaseDirectory);
            MessageBoxWrap.Instance = ServiceLocator.Current.GetAllInstances<IMessageBoxWrap>().FirstOrDefault();
            FileOpenDiag.Instance = ServiceLocator.Current.GetAllInstances<IFileOpenDiag>().FirstOrDefault();

            var shell = new ShellWindow();
            MainWindow = shell;
            shell.Icon = WindowFactory.GetAppIcon();
            shell.Show();

            var moduleManager = ServiceLocator.Current.GetInstance<IModuleManager>();
            foreach (var contract in new[] { typeof(ILauncherModule), typeof(IRegisterModule), typeof(IGeneralSettingModule), typeof(IFloatingModule),
                typeof(ILoginStatusModule), typeof(IStudentFileModule), typeof(IAssistantKernelModule) })
            {
                moduleManager.LoadModule(contract.FullName);
            }

            var register = ServiceLocator.Current.GetInstance<IRegisterModule>();
            register.Start();
            DateTime expiry;
            if (!register.IsRegistered(out expiry))
            {
                register.Show();
                if (!register.IsRegistered(out expiry))
                {
                    Shutdown();
                    return;
                }
            }

            var launcher = ServiceLocator.Current.GetInstance<ILauncherModule>();
            launcher.Show(shell.MainGrid);
            // The way back from ILauncherModule.Tray, which hides the shell and takes it off the taskbar.
            trayIcon = new System.Windows.Forms.NotifyIcon { Icon = System.Drawing.Icon.ExtractAssociatedIcon(System.Windows.Forms.Application.ExecutablePath), Text = shell.Title, Visible = true };
            trayIcon.Click += (sender, args) => launcher.UnTray();
            launcher.VersionCheckBegin(false);
            ServiceLocator.Current.GetInstance<ILoginStatusModule>().Start();
            ServiceLocator.Current.GetInstance<IStudentFileModule>().Start();

            moduleManager.LoadModule(typeof(IVoiceAssistantModule).FullName);
            var voice = ServiceLocator.Current.GetInstance<IVoiceAssistantModule>();
            voice.Init(netOption.HttpPort);
            if (!voice.StartHttp())
            {
                ServiceLocator.Current.GetInstance<IGeneralSettingModule>().Show(httpPortError: true);
            }

            string dataDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data");
            string pptConvertDir = Path.Combine(dataDir, "PptConvert");
            var kernel = ServiceLocator.Current.GetInstance<IAssistantKernelModule>();
            kernel.Init(netOption.HttpPort);
            kernel.Start(pptConvertDir, Path.Combine(dataDir, "Photo"), AssistantDataType);
            ServiceLocator.Current.GetInstance<PptShareModule>().Init(pptConvertDir);
        }

        /// <summary>
        /// A container over the module assemblies in dir, exporting the event aggregator and the
        /// module manager, with ServiceLocator pointed at it.
        /// </summary>
        public static CompositionContainer CreateContainer(string dir)
        {
            var catalog = new AggregateCatalog();
            foreach (string pattern in moduleAssemblies)
            {
                if (Directory.GetFiles(dir, pattern).Length > 0)
                    catalog.Catalogs.Add(new DirectoryCatalog(dir, pattern));
            }
            var container = new CompositionContainer(catalog);
            container.ComposeExportedValue<IEventAggregator>(new EventAggregator());
            container.ComposeExportedValue<IModuleManager>(new MefModuleManager(container));
            ServiceLocator.SetLocatorProvider(() => new MefServiceLocatorAdapter(container));
            return container;
        }

        protected override void OnExit(ExitEventArgs e)
        {
            if (trayIcon != null)
            {
                trayIcon.Dispose();
            }
            if (container != null)
            {
                Stop<PptShareModule>(m => m.Release());
                Stop<IAssistantKernelModule>(m => m.Stop());
                Stop<IVoiceAssistantModule>(m => { m.StopHttp(); m.Stop(); });
                Stop<IStudentFileModule>(m => m.Stop());
                Stop<ILoginStatusModule>(m => m.Stop());
                Stop<IFloatingModule>(m => m.Close());
                Stop<ILauncherModule>(m => { m.VersionCheckEnd(); m.Stop(); });
                Stop<IRegisterModule>(m => m.Stop());
                container.Dispose();
            }
            base.OnExit(e);
        }

        private static void Stop<T>(Action<T> stop) where T : class
        {
            foreach (T module in ServiceLocator.Current.GetAllInstances<T>())
            {
                stop(module);
            }
        }
    }
}
