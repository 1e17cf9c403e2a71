/*
 * Contract for a drawing board that can open an optional file name and is topmost unless told
 * otherwise.
 */
namespace Velrifen.TeacherSimple.Infrastructure.Modules
{
    public interface IDrawingboardModule
    {
        void Show(string fileName=null,bool topMost=true);
        void Close();
        bool IsStarted { get; }
    }
}
