/*
 * Contract exposing login state and the logged-in teacher's id, user name and name. It attempts
 * login through a Popup and class binding inside a Grid, and has Start and Stop lifecycle calls.
 */
using System.Windows.Controls.Primitives;
using Velrifen.TeacherSimple.Infrastructure.Models;
using System.Windows.Controls;

namespace Velrifen.TeacherSimple.Infrastructure.Modules
{
    public interface ILoginStatusModule
    {
        bool Logined { get; }
        int TeacherID { get; }
        string TeacherUserName { get; }
        string TeacherName { get; }
        void TryLogin(Popup popup);
        void TryClassBingding(Grid parent);
        void Start();
        void Stop();
        System.Windows.FrameworkElement GetDownload();
    }
}
