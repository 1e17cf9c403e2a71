/*
 * Contract that presents content for a class id inside a Grid and can remove it again.
 */
using System.Windows.Controls;

namespace Velrifen.TeacherSimple.Infrastructure.Modules
{
    public interface ILessonPreparationModule
    {
        void Present(Grid grid, int classID);
        void UnPresent();
        bool IsStarted { get;}
    }
}
