/*
 * Hosts the lesson preparation view in a grid the caller supplies and reports through IsStarted
 * whether it is showing. Present builds a MainView through the service locator, or reuses the
 * cached one when the class ID matches. UnPresent releases and detaches the view but keeps it
 * cached.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.ViewModel;
using Microsoft.Practices.ServiceLocation;
using UIUtility;
using Velrifen.TeacherSimple.Infrastructure.Modules;
using Velrifen.TeacherSimple.LessonPreparation.Helper;
using Velrifen.TeacherSimple.LessonPreparation.Views;

namespace Velrifen.TeacherSimple.LessonPreparation
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    [Export(typeof(ILessonPreparationModule))]
    [ModuleExExport(typeof(ILessonPreparationModule), typeof(LessonPreparationModule))]
    public class LessonPreparationModule : NotificationObject, ILessonPreparationModule, IModule
    {
        private bool isStarted = false;
        private MainView mainView;
        private Grid currentGrid;

        public void Initialize()
        {
            MapHelper.CreateBing();
        }

        public bool IsStarted
        {
            get
            {
                return isStarted;
            }
            protected set
            {
                isStarted = value;
                RaisePropertyChanged(() => IsStarted);
            }
        }

        public void Present(Grid grid, int classID)
        {
            if (currentGrid == null)
            {
                currentGrid = grid;
                if (mainView != null && mainView.ViewModel.ClassID != classID)
                {
                    mainView = null;
                }

                if (mainView == null)
                {
                    mainView = ServiceLocator.Current.GetInstance<MainView>();
                    mainView.ViewModel.ClassID = classID;
                }

                currentGrid.Children.Add(mainView);
                IsStarted = true;
            }
        }

        public void UnPresent()
        {
            if (currentGrid != null)
            {
                mainView.Release();

                currentGrid.Children.Remove(mainView);
                currentGrid = null;
                IsStarted = false;
            }
        }
    }
}
