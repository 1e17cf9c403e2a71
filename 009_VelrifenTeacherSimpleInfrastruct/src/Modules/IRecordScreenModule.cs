/*
 * Contract for screen recording. Settings open under an owner window, Start and Stop control
 * recording, and a camera can be shown or hidden. RecordSeconds is exposed as an int.
 */
namespace Velrifen.TeacherSimple.Infrastructure.Modules
{
    public interface IRecordScreenModule
    {
        void Setting(System.Windows.Window owner);
        void Start();
        void HideCamera();
        void ShowCamera();
        void Stop();
        bool IsRuning { get; }
        int RecordSeconds { get; }
        bool CameraDisplayed { get; }

    }
}
