using System.Windows;

namespace WpfUtility.Controls
{
    /// <summary>
    /// A small borderless window holding the busy overlay, shown modally while work runs.
    /// </summary>
    public partial class LoadingWaitWindow : Window
    {
        public LoadingWaitWindow()
        {
            InitializeComponent();
        }
    }
}
