using System;
using System.Threading;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using System.Windows.Threading;
using System.Diagnostics;
using System.Windows;
using System.Runtime.InteropServices;
using System.IO;
using System.IO.MemoryMappedFiles;

namespace SetupCustomCommon
{
    /// <summary>
    /// Detect statuses.
    /// </summary>
    public enum DetectStatuses { None, HasLowVersion, HasEqualVersion, HasHighVersion }
    /// <summary>
    ///  Common bootstrap BootstrapperApplication class.
    /// </summary>
    public class CommonBootstrapperApplication : BootstrapperApplication
    {
        /// <summary>
        /// Silent install.
        /// </summary>
        public const string SilentInstall = "silent";
        /// <summary>
        /// Whether is silent is present.
        /// </summary>
        protected bool isSilent = false;
        /// <summary>
        /// The string silentInstallCatalog.
        /// </summary>
        private string silentInstallCatalog = string.Empty;
        /// <summary>
        /// The last message.
        /// </summary>
        private string lastMessage;
        /// <summary>
        /// The progress.
        /// </summary>
        private int progress = 0;
        /// <summary>
        /// Whether to ui to cancel dispatcher.
        /// </summary>
        private bool uiCancel = false;
        /// <summary>
        /// The detect status.
        /// </summary>
        private DetectStatuses detectStatus = DetectStatuses.None;
        /// <summary>
        /// The progress mapped file.
        /// </summary>
        protected MemoryMappedFile progressMappedFile;
        /// <summary>
        /// The final result after installed package.
        /// </summary>
        private int finalResult = 0;
        /// <summary>
        /// Whether a UI is shown.
        /// </summary>
        protected bool hasUI = false;
        /// <summary>
        /// The window of UI.
        /// </summary>
        protected Window shell;
        /// <summary>
        /// The interface of IProgressNotify.
        /// </summary>
        protected IProgressNotify progressNotify;

        /// <summary>
        /// The soft name(WixBundleName).
        /// </summary>
        protected string softName;

        /// <summary>
        /// The hwnd of MessageWindow.
        /// </summary>
        protected IntPtr hwnd;

        /// <summary>
        /// The progress of the cache of package.
        /// </summary>
        private int cacheProgress = 0;
        /// <summary>
        /// The progress of the execute of package.
        /// </summary>
        private int executeProgress = 0;
        /// <summary>
        /// Whether the package is being executed.
        /// </summary>
        private bool isApply = false;
        /// <summary>
        /// RelatedOperation indicator.
        /// </summary>
        private RelatedOperation relatedBundleOperation = RelatedOperation.None;
        /// <summary>
        /// The progress phases.
        /// </summary>
        private int progressPhases = 1;
        /// <summary>
        /// The dispatcher of the thread that runs Run; the engine raises its events on another thread.
        /// </summary>
        protected Dispatcher uiDispatcher;

        protected virtual void Init()
        {
        }

        /// <summary>
        /// Plan and then install packages.
        /// </summary>
        /// <param name="action">The action.</param>
        public void Plan(LaunchAction action)
        {
            isApply = true;
            this.Engine.Plan(action);
        }
        /// <summary>
        /// Close the window.
        /// </summary>
        public void Close()
        {
            if (uiCancel == false)
            {
                uiCancel = true;
                if (isApply==false && Dispatcher.CurrentDispatcher != null)
                {
                    Dispatcher.CurrentDispatcher.InvokeShutdown();
                }
            }
        }

        /// <summary>
        /// On Starup function.
        /// </summary>
        /// <param name="args"></param>
        protected override void OnStartup(Microsoft.Tools.WindowsInstallerXml.Bootstrapper.StartupEventArgs args)
        {
            base.OnStartup(args);
        }

        /// <summary>
        /// The run function of this application.
        /// </summary>
        protected override void Run()
        {
            bool newMutexCreated = false;
            Mutex gMutex = new Mutex(true, Process.GetCurrentProcess().ProcessName, out newMutexCreated);
            if (newMutexCreated == false)
            {
                Environment.Exit(1);
            }

            {
                var args = this.Command.GetCommandLineArgs();
                if (args != null && args.Length > 0)
                {
                    foreach (var arg in args)
                    {
                        if (string.IsNullOrEmpty(arg) == false && arg.Trim().ToLower().StartsWith(SilentInstall))
                        {
                            isSilent = true;
                            var c = arg.Trim();
                            c = c.Substring(SilentInstall.Length);
                            c = c.Trim().Trim('"').Trim('"');
                            silentInstallCatalog = c;
                            break;
                        }
                    }
                }

                uiDispatcher = Dispatcher.CurrentDispatcher;
                Init();

                this.CacheAcquireProgress += new EventHandler<CacheAcquireProgressEventArgs>(CustomCacheAcquireProgress);
                this.CacheComplete += new EventHandler<CacheCompleteEventArgs>(CustomCacheComplete);
                this.ExecuteProgress += new EventHandler<ExecuteProgressEventArgs>(CustomExecuteProgress);
                this.ExecuteMsiMessage += new EventHandler<ExecuteMsiMessageEventArgs>(CustomExecuteMsiMessage);
                this.PlanBegin += new EventHandler<PlanBeginEventArgs>(CustomPlanBegin);
                this.PlanComplete += new EventHandler<PlanCompleteEventArgs>(CustomPlanComplete);
                this.ApplyBegin += new EventHandler<ApplyBeginEventArgs>(CustomApplyBegin);
                this.ApplyComplete += new EventHandler<ApplyCompleteEventArgs>(CustomApplyComplete);
                this.DetectRelatedBundle += new EventHandler<DetectRelatedBundleEventArgs>(CustomDetectRelatedBundle);
                this.DetectPackageComplete += new EventHandler<DetectPackageCompleteEventArgs>(CustomDetectPackageComplete);
                this.Engine.Detect();

                Dispatcher.Run();

                if (progressMappedFile!=null)
                {
                    progressMappedFile.Dispose();
                    progressMappedFile = null;
                }
                this.Engine.Quit(finalResult);
            }
            gMutex.ReleaseMutex();
        }

        private void WriteProgress(int _progress)
        {
            if (progressMappedFile != null)
            {
                using (var stream = progressMappedFile.CreateViewStream(0, 4))
                {
                    var writer = new BinaryWriter(stream);
                    writer.Write(_progress);
                }
            }
        }

        /// <summary>
        /// The callback for custom cache acquire progress.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="CacheAcquireProgressEventArgs"/> instance containing the event data.</param>
        private void CustomCacheAcquireProgress(object sender, CacheAcquireProgressEventArgs e)
        {
            cacheProgress = e.OverallPercentage;
            progress = (cacheProgress + executeProgress) / progressPhases;
            WriteProgress(progress);
            if (shell != null && hasUI && progressNotify != null)
            {
                progressNotify.OnProgress(progress);
            }
        }
        /// <summary>
        /// The callback for custom cache complete.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="CacheCompleteEventArgs"/> instance containing the event data.</param>
        private void CustomCacheComplete(object sender, CacheCompleteEventArgs e)
        {
            cacheProgress = 100;
            progress = (cacheProgress + executeProgress) / progressPhases;
            WriteProgress(progress);
            if (shell != null && hasUI && progressNotify != null)
            {
                progressNotify.OnProgress(progress);
            }
        }
        /// <summary>
        /// The callback for custom execute progress.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ExecuteProgressEventArgs"/> instance containing the event data.</param>
        private void CustomExecuteProgress(object sender, ExecuteProgressEventArgs e)
        {
            executeProgress = e.OverallPercentage;
            progress = (cacheProgress + executeProgress) / 2;
            WriteProgress(progress);
            if (this.Command.Display == Display.Embedded)
            {
                this.Engine.SendEmbeddedProgress(e.ProgressPercentage, progress);
            }
            if (shell != null && hasUI && progressNotify != null)
            {
                progressNotify.OnProgress(progress);
            }
        }
        /// <summary>
        /// The callback for custom execute windows installer message.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ExecuteMsiMessageEventArgs"/> instance containing the event data.</param>
        private void CustomExecuteMsiMessage(object sender, ExecuteMsiMessageEventArgs e)
        {
            if (e.MessageType == InstallMessage.ActionStart)
            {
                lastMessage = e.Message;
            }
            if (shell != null && hasUI && progressNotify != null)
            {
                progressNotify.OnMessage(lastMessage);
            }
        }
        /// <summary>
        /// Customs the plan begin.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="PlanBeginEventArgs"/> instance containing the event data.</param>
        private void CustomPlanBegin(object sender, PlanBeginEventArgs e)
        {
            if (detectStatus == DetectStatuses.HasLowVersion || detectStatus == DetectStatuses.None)
            {
                progressPhases = 2;
            }
        }

        /// <summary>
        /// Customs the plan complete.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="PlanCompleteEventArgs"/> instance containing the event data.</param>
        private void CustomPlanComplete(object sender, PlanCompleteEventArgs e)
        {
            if (this.uiCancel)
            {
                if (uiDispatcher != null)
                {
                    uiDispatcher.InvokeShutdown();
                }
            }
            else
            {
                this.Engine.Apply(hwnd);
            }
        }
        /// <summary>
        /// The callback for custom apply begin.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ApplyBeginEventArgs"/> instance containing the event data.</param>
        private void CustomApplyBegin(object sender, ApplyBeginEventArgs e)
        {
            isApply = true;
            if (hasUI && progressNotify != null)
            {
                progressNotify.OnApplyBegin();
            }
        }
        /// <summary>
        /// The callback for custom apply complete.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ApplyCompleteEventArgs"/> instance containing the event data.</param>
        private void CustomApplyComplete(object sender, ApplyCompleteEventArgs e)
        {
            isApply = false;
            finalResult = e.Status;
            if (this.uiCancel)
            {
                if (uiDispatcher != null)
                {
                    uiDispatcher.InvokeShutdown();
                }
            }
            else
            {
                if (hasUI && progressNotify != null)
                {
                    progressNotify.OnApplyEnd();
                }
                else
                {
                    this.Engine.Quit(finalResult);
                }
            }
        }
        /// <summary>
        /// Customs the detect related bundle.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="DetectRelatedBundleEventArgs"/> instance containing the event data.</param>
        private void CustomDetectRelatedBundle(object sender, DetectRelatedBundleEventArgs e)
        {
            relatedBundleOperation = e.Operation;
        }
        /// <summary>
        /// The callback for custom detect package complete.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="DetectPackageCompleteEventArgs"/> instance containing the event data.</param>
        private void CustomDetectPackageComplete(object sender, DetectPackageCompleteEventArgs e)
        {
            if (e.PackageId.Equals(softName, StringComparison.Ordinal))
            {
                var detectVersion = new Version(this.Engine.StringVariables["DetectVersion"]);
                var currentVersion = new Version(this.Engine.StringVariables["CurrentVersion"]);
                string currentUpgradeCode = null;
                try
                {
                    currentUpgradeCode = this.Engine.StringVariables["CurrentUpgradeCode"];
                }
                catch { }
                if (detectVersion == new Version(0, 0, 0, 0))
                {
                    detectStatus = DetectStatuses.None;
                    CreateMappedFile(currentUpgradeCode);
                    CreateUI(detectStatus, isSilent, silentInstallCatalog);
                }
                else if (currentVersion > detectVersion)
                {
                    detectStatus = DetectStatuses.HasLowVersion;
                    CreateMappedFile(currentUpgradeCode);
                    CreateUI(detectStatus, isSilent, silentInstallCatalog);
                }
                else if (currentVersion == detectVersion)
                {
                    detectStatus = DetectStatuses.HasEqualVersion;
                    CreateMappedFile(currentUpgradeCode);
                    CreateUI(detectStatus, isSilent, silentInstallCatalog);
                }
                else
                {
                    if (relatedBundleOperation == RelatedOperation.None && e.State != PackageState.Present)
                    {
                        detectStatus = DetectStatuses.None;
                        Plan(LaunchAction.Uninstall);
                    }
                    else
                    {
                        detectStatus = DetectStatuses.HasHighVersion;
                        CreateMappedFile(currentUpgradeCode);
                        CreateUI(detectStatus, isSilent, silentInstallCatalog);
                    }
                }
            }
        }

        private void CreateMappedFile(string currentUpgradeCode)
        {
            try
            {
                if (string.IsNullOrEmpty(currentUpgradeCode) == false)
                {
                    Guid uploadCode = new Guid(currentUpgradeCode);
                    progressMappedFile = MemoryMappedFile.CreateNew(uploadCode.ToString("N"), 4);
                }
            }
            catch { }
        }

        protected virtual void CreateUI(DetectStatuses detectStatus, bool isSilent = false, string silentInstallCatalog = "")
        {
        }
    }

    /// <summary>
    /// Interface of IProgressNotify.
    /// </summary>
    public interface IProgressNotify
    {
        /// <summary>
        /// ApplyBegin operation.
        /// </summary>
        void OnApplyBegin();
        /// <summary>
        /// ApplyEnd operation.
        /// </summary>
        void OnApplyEnd();
        /// <summary>
        /// Progress operation with progress value.
        /// </summary>
        /// <param name="progress"></param>
        void OnProgress(int progress);
        /// <summary>
        /// Message operation with a string value.
        /// </summary>
        /// <param name="message"></param>
        void OnMessage(string message);
    }
}
