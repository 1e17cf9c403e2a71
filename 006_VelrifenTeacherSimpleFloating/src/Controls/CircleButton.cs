using System.Windows.Controls;

namespace Velrifen.TeacherSimple.Floating.Controls
{
    /// <summary>
    /// A round toolbar button; an app slot carries its OtherApplicationInfo as DataContext.
    /// </summary>
    public class CircleButton : Button
    {
    }
}
