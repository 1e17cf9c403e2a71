/*
 * Contract for a floating window that is shown at a given top and left position.
 */
namespace Velrifen.TeacherSimple.Infrastructure.Modules
{
    public interface IFloatingModule
    {
        void Show(double top,double left);
        void Close();
        bool IsStarted { get; }
    }
}
