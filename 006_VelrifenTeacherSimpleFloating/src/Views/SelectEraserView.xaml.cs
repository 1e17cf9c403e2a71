using System.ComponentModel.Composition;
using System.Windows.Controls;

namespace Velrifen.TeacherSimple.Floating.Views
{
    /// <summary>
    /// The eraser popup: a size for the annotation eraser.
    /// </summary>
    [Export(typeof(SelectEraserView))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class SelectEraserView : UserControl
    {
        public SelectEraserView()
        {
            InitializeComponent();
        }

        [Import]
        public SelectEraserViewModel ViewModel
        {
            get { return (SelectEraserViewModel)this.DataContext; }
            set { this.DataContext = value; }
        }
    }
}
