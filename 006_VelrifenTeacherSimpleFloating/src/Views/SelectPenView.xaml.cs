using System.ComponentModel.Composition;
using System.Windows.Controls;

namespace Velrifen.TeacherSimple.Floating.Views
{
    /// <summary>
    /// The pen popup: a size and a colour for the annotation pen.
    /// </summary>
    [Export(typeof(SelectPenView))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class SelectPenView : UserControl
    {
        public SelectPenView()
        {
            InitializeComponent();
        }

        [Import]
        public SelectPenViewModel ViewModel
        {
            get { return (SelectPenViewModel)this.DataContext; }
            set { this.DataContext = value; }
        }
    }
}
