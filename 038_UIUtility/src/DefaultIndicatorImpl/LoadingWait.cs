/*
 * The busy overlay laid over a grid while background work runs: a dimmed layer that takes the
 * input, with a running progress bar.
 */
using System.Windows.Controls;

namespace UIUtility.DefaultIndicatorImpl
{
    internal partial class LoadingWait : UserControl
    {
        internal LoadingWait()
        {
            this.InitializeComponent();
        }
    }
}
