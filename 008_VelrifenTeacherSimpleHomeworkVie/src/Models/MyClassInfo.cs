/*
 * A class as the homework screens see it: its ID, its name and its seating rows and columns. The
 * seat counts can grow when the seating grid lays out more students than seats.
 */
using Microsoft.Practices.Prism.ViewModel;

namespace Velrifen.TeacherSimple.Homework.Models
{
    public class MyClassInfo : NotificationObject
    {
        private int id;
        public int ID
        {
            get { return id; }
            set { id = value; RaisePropertyChanged(() => ID); }
        }

        private string name;
        public string Name
        {
            get { return name; }
            set { name = value; RaisePropertyChanged(() => Name); }
        }

        private int rowCount;
        public int RowCount
        {
            get { return rowCount; }
            set { rowCount = value; RaisePropertyChanged(() => RowCount); }
        }

        private int columnCount;
        public int ColumnCount
        {
            get { return columnCount; }
            set { columnCount = value; RaisePropertyChanged(() => ColumnCount); }
        }

        /// <summary>
        /// The class list shows the class object itself as button content.
        /// </summary>
        public override string ToString()
        {
            return name;
        }
    }
}
