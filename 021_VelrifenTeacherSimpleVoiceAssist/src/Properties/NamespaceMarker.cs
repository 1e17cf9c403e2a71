// The settings view imports this namespace but takes nothing from it; it needs one type to exist.
namespace Velrifen.TeacherSimple.VoiceAssistant.Properties
{
    internal static class NamespaceMarker { }
}
