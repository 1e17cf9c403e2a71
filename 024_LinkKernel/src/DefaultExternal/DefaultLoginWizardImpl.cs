/*
 * Stub ILoginWizard that reports a user as already logged in with a class and preparation chosen,
 * while every lookup and selection call returns null.
 */
using Link.Infrastructure.External;
using Link.Infrastructure.Models;
using Utility;

namespace Link.Kernel.DefaultExternal
{
    /// <summary>
    /// 默认登录向导实现
    /// </summary>
    internal class DefaultLoginWizardImpl : ILoginWizard
    {
        public object GetCurrentClasses()
        {
            return null;
        }

        public object GetCurrentPreparations()
        {
            return null;
        }

        /// <summary>
        /// Echoes the requested id back as an anonymous object with a single id property and no
        /// other teacher data.
        /// </summary>
        public object GetCurrentTeacher(int id)
        {
            return new { id };
        }

        /// <summary>
        /// All three flags are true, so callers checking this state see no login or selection step
        /// left to do.
        /// </summary>
        public LoginStateModel GetLoginState()
        {
            return new LoginStateModel { hasSelectClass = true, hasSelectPreparation = true, logined = true };
        }

        public string SelectClassByHttp(int id)
        {
            return null;
        }

        public string SelectPreparationByHttp(int id)
        {
            return null;
        }
    }
}
