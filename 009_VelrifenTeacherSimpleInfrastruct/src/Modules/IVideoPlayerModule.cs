/*
 * Contract for a video player initialised with a class id, a device id and a reset flag. It
 * exposes an int RedDot, and Release is separate from Close.
 */
namespace Velrifen.TeacherSimple.Infrastructure.Modules
{
    public interface IVideoPlayerModule
    {
        bool IsStarted { get; }
        int RedDot { get; }
        void Init(int classID, string deviceID, bool reset);
        void Show();
        void Close();
        void Release();
    }
}
