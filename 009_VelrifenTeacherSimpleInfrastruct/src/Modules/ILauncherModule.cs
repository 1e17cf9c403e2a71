/*
 * Contract for the launcher, which shows inside a Grid. It binds to and unbinds from a class and
 * device, and toggles tray state. It also receives NoticeTypes notifications and begins or ends a
 * version check, which is not manual by default.
 */
using Velrifen.TeacherSimple.Infrastructure.Models;
using System.Windows.Controls;

namespace Velrifen.TeacherSimple.Infrastructure.Modules
{
    public interface ILauncherModule
    {
        void Show(Grid grid);
        void Stop();
        void OnBound(int classID, string className,string brandDeviceID);
        string GetDeviceName();
        void UnBound();
        void Tray();
        void UnTray();
        bool IsTray { get; }
        void ClassNotify(NoticeTypes noticeType);
        void VersionCheckBegin(bool manual=false);
        void VersionCheckEnd();
        void ShowLayer(System.Windows.FrameworkElement fe);
    }
}
