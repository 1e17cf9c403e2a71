/*
 * Pages the attendance punch records of the view model's class into a list, 25 records per
 * request. Loading the control or reaching the top reloads page one, and reaching the bottom
 * fetches the next page and appends it. Each request passes through BackgroundThread.Run:
 * SearchBegin queries the shared module's attendance service and groups each record's details, and
 * SearchEnd takes the returned tuple and updates AttendanceLogs.
 */
using Velrifen.TeacherSimple.StudentFile.Models;
using Microsoft.Practices.ServiceLocation;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using UIUtility;
using WpfUtility.Controls;

namespace Velrifen.TeacherSimple.StudentFile.Views
{
    /// <summary>
    /// AttendanceLogView.xaml 的交互逻辑
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Export(typeof(AttendanceLogView))]
    public partial class AttendanceLogView : UserControl
    {
        /// <summary>
        /// Advanced only when a page returns records, so after an empty next page the following
        /// bottom request asks for that same page again.
        /// </summary>
        int currentPage = 1;

        public AttendanceLogView()
        {
            InitializeComponent();

            this.Loaded += new RoutedEventHandler(AttendanceLogView_Loaded);
        }

        void AttendanceLogView_Loaded(object sender, RoutedEventArgs e)
        {
            Search();
        }

        #region Property

        /// <summary>
        /// MEF fills this property, and the value is stored as the DataContext so that XAML
        /// bindings such as AttendanceLogs resolve against it.
        /// </summary>
        [Import]
        public AttendanceLogViewModel ViewModel
        {
            get
            {
                return (AttendanceLogViewModel)this.DataContext;
            }
            set
            {
                this.DataContext = value;
            }
        }

        #endregion

        private void logListBox_FeedbackEvent(bool isTop)
        {
            if (isTop)
            {
                this.Search();
            } 
            else
            {
                BackgroundThread.Run(new RefreshModel { 
                     Page = currentPage + 1,
                      Append = true,
                      ClassID = this.ViewModel.ClassID
                }, this.mainGrid, SearchBegin, SearchEnd, null, null);

            }
               
        }

        private void Search()
        {
            // Reset before the request, so the next bottom request asks for page two even if this
            // refresh comes back empty.
            this.currentPage = 1;
            BackgroundThread.Run(new RefreshModel
            {
                Page = currentPage,
                Append = false,
                ClassID = this.ViewModel.ClassID
            }, this.mainGrid, SearchBegin, SearchEnd, null, null);

        }

        private object SearchBegin(object obj)
        {
            RefreshModel model = obj as RefreshModel;

            StudentFileModule studentFile = ServiceLocator.Current.GetInstance<Velrifen.TeacherSimple.StudentFile.StudentFileModule>();

            
            var datas = studentFile.AttendanceService.GetList(model.Page, 25, model.ClassID);

            if (datas != null && datas.Count > 0)
            {
                for (int i = 0; i < datas.Count; i++)
                {
                    var data = datas[i];
                    if (data.Details != null && data.Details.Length > 0)
                    {
                        // Groups is built only for records that have details; for other records it
                        // is left as it was.
                        data.Groups = new List<AttendanceDetailGroupModel>();

                        // Sorting and then grouping by DstNormal gives one group per distinct
                        // value in key order; details with values B, A, B yield group A with one
                        // item, then group B with two items in their original order.
                        foreach (var group in data.Details.OrderBy(x => x.DstNormal).GroupBy(x => x.DstNormal))
                        {
                            var details = new AttendanceDetailGroupModel();
                            details.Type = group.Key;

                            foreach (var detail in group)
                            {
                                details.Details.Add(detail); 
                            }
                            data.Groups.Add(details);
                        }
                    }
                }
            }
            return new Tuple<RefreshModel, List<AttendanceClockData>>(model, datas);
        }

        private void SearchEnd(object obj)
        {
            var tuple = obj as Tuple<RefreshModel, List<AttendanceClockData>>;
            var logs = tuple.Item2;
            var model = tuple.Item1;

            // Page one always empties the list, even when no records come back, so an empty
            // refresh shows an empty list.
            if (tuple.Item1.Page == 1)
                this.ViewModel.AttendanceLogs.Clear();

            if (logs != null && logs.Count > 0)
            {
                currentPage = tuple.Item1.Page;

                if (!model.Append)
                    this.ViewModel.AttendanceLogs.Clear();

                foreach (var l in logs)
                {
                    this.ViewModel.AttendanceLogs.Add(l);
                }

                // A fresh load expands the first record, and the height callback then sizes that
                // row to include its details.
                if (!model.Append)
                    this.ViewModel.AttendanceLogs[0].IsChecked = true;
            }
        }

        private void LogDetailButton_Click(object sender, RoutedEventArgs e)
        {
            // Toggling IsChecked changes the row height the view model computes, so the list is
            // measured and arranged again to pick up the new height.
            logListBox.InvalidateMeasure();
            logListBox.InvalidateArrange();
        }
    }
}
