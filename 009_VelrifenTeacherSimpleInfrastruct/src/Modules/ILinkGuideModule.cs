/*
 * Contract for a guide that can be shown and closed, and reports whether it is Opened.
 */
namespace Velrifen.TeacherSimple.Infrastructure.Modules
{
    public interface ILinkGuideModule
    {
        bool Opened { get;}
        void Show();
        void Close();
    }
}
