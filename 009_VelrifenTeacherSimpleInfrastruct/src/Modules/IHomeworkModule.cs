/*
 * Contract that presents homework content for a class inside a WPF Grid with row and column
 * counts, and removes it again.
 */
using System.Windows.Controls;

namespace Velrifen.TeacherSimple.Infrastructure.Modules
{
    public interface IHomeworkModule
    {
        bool IsStarted { get;}
        void Present(Grid grid,int classID,int rowNum,int columnNum);
        void UnPresent();
    }
}
