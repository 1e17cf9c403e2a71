// Namespaces other folders import but take nothing from; each needs one type to exist.
namespace Velrifen.TeacherSimple.Infrastructure.API
{
    internal static class NamespaceMarker { }
}
namespace Velrifen.TeacherSimple.Infrastructure.Communication
{
    internal static class NamespaceMarker { }
}
namespace Velrifen.TeacherSimple.Infrastructure.Data
{
    internal static class NamespaceMarker { }
}
namespace Velrifen.TeacherSimple.Infrastructure.Helper
{
    internal static class NamespaceMarker { }
}
namespace Velrifen.TeacherSimple.Infrastructure.Interface
{
    internal static class NamespaceMarker { }
}
namespace Velrifen.TeacherSimple.Infrastructure.Net
{
    internal static class NamespaceMarker { }
}
namespace Velrifen.TeacherSimple.Infrastructure.ViewModels
{
    internal static class NamespaceMarker { }
}
namespace Velrifen.TeacherSimple.Infrastructure.MathSupport.Complex
{
    internal static class NamespaceMarker { }
}
