using System.Windows.Controls;

namespace Velrifen.TeacherSimple.Floating.Controls
{
    /// <summary>
    /// A button of the toolbar's arc of module buttons.
    /// </summary>
    public class ArcButton : Button
    {
    }
}
