// A namespace NewMainView imports but takes nothing from; it needs one type to exist.
namespace Velrifen.TeacherSimple.Homework.Properties
{
    internal static class NamespaceMarker { }
}
