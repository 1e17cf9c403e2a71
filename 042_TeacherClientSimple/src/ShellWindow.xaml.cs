using System.Windows;

namespace TeacherClientSimple
{
    /// <summary>
    /// The borderless main window: the launcher draws its own title bar into MainGrid.
    /// </summary>
    public partial class ShellWindow : Window
    {
        public ShellWindow()
        {
            InitializeComponent();
        }
    }
}
