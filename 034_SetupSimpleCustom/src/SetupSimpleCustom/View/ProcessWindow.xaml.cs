using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using SetupCustomCommon;
using SetupSimpleCustom.Localization;
using SetupSimpleCustom.Themes;

namespace SetupSimpleCustom.View
{
    /// <summary>
    /// The setup window: offers the operation that detection found, then shows its progress.
    /// </summary>
    public partial class ProcessWindow : Window
    {
        private readonly CommonBootstrapperApplication application;
        private readonly ProcessViewModel viewModel;
        private readonly ThemeManager themeManager;
        private readonly LangManager langManager;

        public ProcessWindow(CommonBootstrapperApplication application, ProcessViewModel viewModel)
        {
            InitializeComponent();
            this.application = application;
            this.viewModel = viewModel;
            this.DataContext = viewModel;
            themeManager = new ThemeManager(this);
            langManager = new LangManager(this);
            themeBox.SelectedIndex = 0;
            languageBox.SelectedIndex = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "zh" ? 1 : 0;

            installButton.Visibility = viewModel.OperationType == OperationTypes.Install ? Visibility.Visible : Visibility.Collapsed;
            repairButton.Visibility = viewModel.OperationType == OperationTypes.Repair ? Visibility.Visible : Visibility.Collapsed;
            uninstallButton.Visibility = repairButton.Visibility;
            if (viewModel.OperationType == OperationTypes.HasHighLevel)
            {
                statusText.SetResourceReference(TextBlock.TextProperty, "NewerVersionInstalled");
            }
        }

        /// <summary>
        /// The engine has begun to apply the planned operation.
        /// </summary>
        public void OnApplyBegin()
        {
            string key = viewModel.OperationType == OperationTypes.Uninstall ? "Uninstalling"
                : viewModel.OperationType == OperationTypes.Repair ? "Repairing" : "Installing";
            statusText.SetResourceReference(TextBlock.TextProperty, key);
        }

        /// <summary>
        /// The engine has finished applying.
        /// </summary>
        public void OnApplyEnd()
        {
            statusText.SetResourceReference(TextBlock.TextProperty, "Completed");
        }

        private void Start(OperationTypes operationType, LaunchAction action)
        {
            installButton.Visibility = Visibility.Collapsed;
            repairButton.Visibility = Visibility.Collapsed;
            uninstallButton.Visibility = Visibility.Collapsed;
            viewModel.OperationType = operationType;
            application.Plan(action);
        }

        private void OnInstall(object sender, RoutedEventArgs e)
        {
            Start(OperationTypes.Install, LaunchAction.Install);
        }

        private void OnRepair(object sender, RoutedEventArgs e)
        {
            Start(OperationTypes.Repair, LaunchAction.Repair);
        }

        private void OnUninstall(object sender, RoutedEventArgs e)
        {
            Start(OperationTypes.Uninstall, LaunchAction.Uninstall);
        }

        private void OnClose(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void OnThemeChanged(object sender, SelectionChangedEventArgs e)
        {
            themeManager.ApplyTheme((string)((ComboBoxItem)themeBox.SelectedItem).Tag);
        }

        private void OnLanguageChanged(object sender, SelectionChangedEventArgs e)
        {
            langManager.ApplyLanguage((string)((ComboBoxItem)languageBox.SelectedItem).Tag);
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            // Ends the bootstrapper's dispatcher now, or after the running apply completes.
            application.Close();
        }
    }
}
