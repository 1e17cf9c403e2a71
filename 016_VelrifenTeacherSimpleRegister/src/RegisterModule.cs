/*
 * Hosts the activation feature as a shared composition part. It answers registration queries
 * through one RegisterManager, opens the activation dialog and drives the log collector. The
 * constructor builds the collector in test or normal mode from the network settings, so those
 * settings must be loadable before the part is created. Show passes the same manager and collector
 * to each new NewRegisterView, so whatever the dialog registers is what IsRegistered reports
 * afterwards. Start begins uploading and queues one startup record, and Stop ends uploading.
 */
using Gma.QrCodeNet.Encoding;
using Gma.QrCodeNet.Encoding.Windows.WPF;
using Velrifen.Adaptor.Common;
using Velrifen.Adaptor.Common.Adaptors;
using Velrifen.TeacherSimple.Infrastructure.Models;
using Velrifen.TeacherSimple.Infrastructure.Modules;
using Velrifen.TeacherSimple.Infrastructure.Option;
using Velrifen.TeacherSimple.Register.Helper;
using Velrifen.TeacherSimple.Register.Models;
using Velrifen.TeacherSimple.Register.Service;
using Velrifen.TeacherSimple.Register.Views;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.ViewModel;
using Microsoft.Practices.ServiceLocation;
using System;
using System.ComponentModel.Composition;
using System.Windows;
using UIUtility;
using Utility.Serialize;

namespace Velrifen.TeacherSimple.Register
{
    [Export(typeof(IRegisterModule))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    [Export(typeof(RegisterModule))]
    [ModuleExExport(typeof(IRegisterModule), typeof(RegisterModule))]
    public class RegisterModule : NotificationObject, IRegisterModule, IModule
    {
        /// <summary>
        /// Optional and recomposable, so it may be null; Start reads it only inside a try block.
        /// </summary>
        [Import(AllowDefault = true,AllowRecomposition =true)]
        public IPCommon.IPListener IPListener { get; set; }

        public RegisterModule()
        {
            NetOption net = OptionMgr.Instance.GetSettings<NetOption>();
            logCollectionImpl = new LogCollectionImpl(net.IsTest());
        }
        public void Initialize()
        {
        }

        /// <summary>
        /// The single manager behind IsRegistered, GetRegisterCode and every dialog this module
        /// opens.
        /// </summary>
        RegisterManager registerManager = new RegisterManager();
        LogCollectionImpl logCollectionImpl;
        public bool IsRegistered(out DateTime dt)
        {
            return registerManager.IsRegistered(out dt);
        }
        Window w = null;
        NewRegisterView registerView;
        public void Show()
        {
            // Closing an open dialog raises Closing, and its handler clears w, so the check below
            // goes on to build a new dialog.
            if(w != null)
            {
                w.Close();
            }
            if (w == null)
            {
                registerView = ServiceLocator.Current.GetInstance<NewRegisterView>();
                registerView.Register = registerManager;
                registerView.LogCollection = logCollectionImpl;
                w = WindowFactory.CreateDialogCanMinimize(registerView, "软件激活");
                w.Owner = Application.Current.MainWindow;
                w.ResizeMode = ResizeMode.NoResize;
                // The handler drops the window, its content and the view, so the next Show builds
                // all of them again.
                w.Closing += W_Closing;
                // Modal: this call returns only after the dialog closes.
                w.ShowDialog();
            }
            else
            {
                w.Activate();
            }
        }

        private void W_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            w.Content = null;
            w = null;
            registerView = null;
        }

        public void Start()
        {
            logCollectionImpl.StartUpload();
            // The device id is the registration code, local and server time both come from the
            // local clock via TimeHelper, and the MAC stays unset if the lookup throws.
            ApplicationStartInfo applicationSart = new ApplicationStartInfo();
            applicationSart.DeviceID = registerManager.GetRegisterCode();
            applicationSart.LocalTime = TimeHelper.DateTimeToUtcS(DateTime.Now);
            try
            {
                applicationSart.Mac = IPListener.GetCurrent().Mac;
            }
            catch { }
            applicationSart.OSVersion = Environment.OSVersion.Version.ToString();
            applicationSart.ServerTime = applicationSart.LocalTime;
            applicationSart.Version = "1.1.62.50417";
            logCollectionImpl.Add(applicationSart);
        }

        public void Stop()
        {
            logCollectionImpl.StopUpload();
        }

        public string GetRegisterCode()
        {
            return registerManager.GetRegisterCode();
        }
    }


}
