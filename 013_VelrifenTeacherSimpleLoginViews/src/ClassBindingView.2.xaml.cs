/*
 * Hosts a step-by-step binding flow inside its `Content` control. `Go` clears the host and then
 * shows, by step number, an authentication view, an app-download view or a setting-info view, each
 * resolved from the service locator. Closing the view asks `LoginStatusModule` to cancel the
 * binding.
 */
using Velrifen.TeacherSimple.Login.Models;
using Velrifen.TeacherSimple.Login.Views;
using Velrifen.TeacherSimple.Login.Views.SubClass;
using Microsoft.Practices.ServiceLocation;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

namespace Velrifen.TeacherSimple.Login.Views
{
    /// <summary>
    /// ClassBindingView.xaml 的交互逻辑
    /// </summary>
    [Export(typeof(ClassBindingView)), PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class ClassBindingView : UserControl
    {
        public ClassBindingView()
        {
            InitializeComponent();
        }
		
		/// <summary>
		/// MEF sets the imported view model after construction, making it the DataContext that the
		/// XAML bindings read; the getter casts it back.
		/// </summary>
		[Import]
		public ClassBindingViewModel ViewModel
        {
            get { return (ClassBindingViewModel)this.DataContext; }
            set { this.DataContext = value; }
        }

        public void Go( int stepNumber, List<SchoolDataModel> schools = null, int userID = 0)
        {
            // Because the host is cleared first, a step outside 0 to 2 leaves it empty; for
            // example, `Go(3)` shows nothing.
            Content.Content = null;
            switch (stepNumber)
            {
                case 0:
                    AuthenticationView authenticationView = ServiceLocator.Current.GetInstance<AuthenticationView>();
                    Content.Content = authenticationView;
                    return;
                case 1:
                    AppDownloadView view = ServiceLocator.Current.GetInstance<AppDownloadView>();
                    Content.Content = view;
                    return;
                case 2:                  
                    SettingInfoView view2 = ServiceLocator.Current.GetInstance<SettingInfoView>();
                    // Step 2 needs a non-null `schools` list, because a null list throws at the
                    // foreach. With an empty list, `InitSchool` is never called before the view is
                    // shown.
                    foreach (SchoolDataModel school in schools)
                    {
                        view2.InitSchool(schools,userID);
                    }
                    Content.Content = view2;
                    return;
            }
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            ServiceLocator.Current.GetInstance<LoginStatusModule>().CancelBingding();
        }
    }
}
