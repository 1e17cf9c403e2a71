/*
 * Hosts the homework main view in a grid the caller supplies and reports through IsStarted whether
 * it is showing. Present builds a NewMainView through the service locator, or reuses the cached
 * one when the class ID matches. UnPresent releases and detaches the view but keeps it cached.
 * Present and UnPresent must alternate, because each one returns early unless the other ran last.
 */
using System.Collections.Generic;
using Velrifen.TeacherSimple.Infrastructure;
using Velrifen.TeacherSimple.Infrastructure.Modules;
using System.ComponentModel.Composition;
using System.Windows.Controls;
using Velrifen.TeacherSimple.Homework.Views;
using Microsoft.Practices.ServiceLocation;
using Velrifen.TeacherSimple.Homework;
using Microsoft.Practices.Prism.Modularity;
using UIUtility;
using Microsoft.Practices.Prism.ViewModel;
using Velrifen.TeacherSimple.Homework.Models;
using Velrifen.TeacherSimple.Homework.Helper;

namespace Velrifen.TeacherSimple.Homework
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    [Export(typeof(IHomeworkModule))]
    [ModuleExExport(typeof(IHomeworkModule), typeof(HomeworkModule))]
    public class HomeworkModule : NotificationObject, IHomeworkModule, IModule
    {
        public HomeworkModule() { }

        private bool isStarted = false;
        private NewMainView newMainView;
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

        /// <summary>
        /// Does nothing while a grid is already held, so a second Present without an UnPresent is
        /// ignored. Row and column counts are written only when a view is created: presenting class
        /// 7 as 5x6 and, after UnPresent, again as 4x8 reuses the 5x6 view.
        /// </summary>
        public void Present(Grid grid, int classID, int rowNum, int columnNum)
        {
            if (currentGrid == null)
            {
                currentGrid = grid;
                if (newMainView != null && newMainView.ViewModel.ClassData.ID != classID)
                {
                    newMainView = null;
                }

                if (newMainView == null)
                {
                    newMainView = ServiceLocator.Current.GetInstance<NewMainView>();
                    newMainView.ViewModel.ClassData = new Models.MyClassInfo();
                    newMainView.ViewModel.ClassData.ColumnCount = columnNum;
                    newMainView.ViewModel.ClassData.ID = classID;
                    newMainView.ViewModel.ClassData.RowCount = rowNum;
                }

                currentGrid.Children.Add(newMainView);
                IsStarted = true;
            }
        }

        /// <summary>
        /// The field keeps the released view, so the next Present for the same class reuses it
        /// instead of asking the locator again.
        /// </summary>
        public void UnPresent()
        {
            if (currentGrid != null)
            {
                newMainView.Release();

                currentGrid.Children.Remove(newMainView);
                currentGrid = null;
                IsStarted = false;
            }
        }
    }
}
