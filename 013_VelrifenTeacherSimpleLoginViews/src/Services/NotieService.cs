using Velrifen.TeacherSimple.Infrastructure.Modules;

namespace Velrifen.TeacherSimple.Login.Services
{
    /// <summary>
    /// The login module's background service, started and stopped with the program. Nothing in the
    /// project shows what it did with the login state and the launcher it is given, so Start and
    /// Stop have nothing to do.
    /// </summary>
    public class NotieService
    {
        private readonly LoginStatusModule loginStatus;
        private readonly ILauncherModule launcher;

        public NotieService(LoginStatusModule loginStatus, ILauncherModule launcher)
        {
            this.loginStatus = loginStatus;
            this.launcher = launcher;
        }

        public void Start()
        {
        }

        public void Stop()
        {
        }
    }
}
