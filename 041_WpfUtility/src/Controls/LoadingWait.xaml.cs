using System.Windows.Controls;

namespace WpfUtility.Controls
{
    /// <summary>
    /// The busy overlay laid over a grid while background work runs: a dimmed layer that takes
    /// the input, with a running progress bar.
    /// </summary>
    public partial class LoadingWait : UserControl
    {
        public LoadingWait()
        {
            InitializeComponent();
        }
    }
}
