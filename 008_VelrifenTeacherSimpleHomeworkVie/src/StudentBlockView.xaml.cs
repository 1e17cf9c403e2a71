/*
 * One seat of the submission view's seating grid: shows the seated student, if any, in bold once
 * the student has handed work in, and on a click asks the holding view to scroll to that
 * student's work.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

namespace Velrifen.TeacherSimple.Homework.Views
{
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Export(typeof(StudentBlockView))]
    public partial class StudentBlockView : UserControl
    {
        public StudentBlockView()
        {
            InitializeComponent();
        }

        public IHomeworkDetailHandler HomeworkDetailHandler { get; set; }

        [Import]
        public StudentBlockViewModel ViewModel
        {
            get { return (StudentBlockViewModel)DataContext; }
            set { DataContext = value; }
        }

        private void StudentButton_Click(object sender, RoutedEventArgs e)
        {
            if (HomeworkDetailHandler != null && ViewModel.Student != null)
            {
                HomeworkDetailHandler.ScrollToStu(ViewModel.Student.Student.ID);
            }
        }
    }
}
