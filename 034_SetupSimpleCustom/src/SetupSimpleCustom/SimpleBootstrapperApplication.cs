using System;
using System.Windows.Interop;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using SetupCustomCommon;
using SetupSimpleCustom.View;

[assembly: BootstrapperApplication(typeof(SetupSimpleCustom.SimpleBootstrapperApplication))]

namespace SetupSimpleCustom
{
    /// <summary>
    /// The bootstrapper application of the setup: shows the process window for the detected package,
    /// or plans the operation directly when run silent.
    /// </summary>
    public class SimpleBootstrapperApplication : CommonBootstrapperApplication, IProgressNotify
    {
        /// <summary>
        /// The bundle variable that takes the folder given as silent&lt;catalog&gt;.
        /// </summary>
        public const string InstallFolderVariable = "InstallFolder";

        private readonly ProcessViewModel viewModel = new ProcessViewModel();
        private ProcessWindow window;

        protected override void Init()
        {
            // The package the UI is shown for carries the bundle's name as its id.
            softName = this.Engine.StringVariables["WixBundleName"];
        }

        protected override void CreateUI(DetectStatuses detectStatus, bool isSilent = false, string silentInstallCatalog = "")
        {
            viewModel.OperationType = detectStatus == DetectStatuses.HasHighVersion ? OperationTypes.HasHighLevel
                : detectStatus == DetectStatuses.HasEqualVersion ? OperationTypes.Repair : OperationTypes.Install;
            if (isSilent)
            {
                if (string.IsNullOrEmpty(silentInstallCatalog) == false)
                {
                    this.Engine.StringVariables[InstallFolderVariable] = silentInstallCatalog;
                }
                if (viewModel.OperationType == OperationTypes.Install)
                {
                    Plan(LaunchAction.Install);
                }
                else if (viewModel.OperationType == OperationTypes.Repair)
                {
                    Plan(LaunchAction.Repair);
                }
                else
                {
                    uiDispatcher.BeginInvoke(new Action(Close));
                }
                return;
            }
            // Detection reports on the engine's thread; the window belongs to the thread running the dispatcher.
            uiDispatcher.BeginInvoke(new Action(() =>
            {
                window = new ProcessWindow(this, viewModel);
                hwnd = new WindowInteropHelper(window).EnsureHandle();
                shell = window;
                progressNotify = this;
                hasUI = true;
                window.Show();
            }));
        }

        public void OnApplyBegin()
        {
            uiDispatcher.BeginInvoke(new Action(window.OnApplyBegin));
        }

        public void OnApplyEnd()
        {
            uiDispatcher.BeginInvoke(new Action(window.OnApplyEnd));
        }

        public void OnProgress(int progress)
        {
            viewModel.Progress = progress;
        }

        public void OnMessage(string message)
        {
            viewModel.Message = message;
        }
    }
}
