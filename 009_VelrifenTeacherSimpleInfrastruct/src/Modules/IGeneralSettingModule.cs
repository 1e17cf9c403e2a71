/*
 * Contract for a settings view whose Show takes three error flags, each defaulting to false.
 */
namespace Velrifen.TeacherSimple.Infrastructure.Modules
{
    public interface IGeneralSettingModule
    {
        void Show(bool httpPortError=false,bool ebookError=false,bool doubleClassroomError=false);
        void Close();
    }
}
