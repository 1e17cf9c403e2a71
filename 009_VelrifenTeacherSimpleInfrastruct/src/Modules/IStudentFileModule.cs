/*
 * Contract that presents student file content for a class inside a Grid, with separate Start and
 * Stop lifecycle calls.
 */
using System.Windows.Controls;

namespace Velrifen.TeacherSimple.Infrastructure.Modules
{
    public interface IStudentFileModule
    {
        bool IsStarted { get;}
        void Present(Grid grid,int classID);
        void UnPresent();
        void Start();
        void Stop();
    }
}
