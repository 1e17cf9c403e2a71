/*
 * Contract for registration: IsRegistered returns a status plus a DateTime out parameter,
 * alongside code, Show, Start and Stop.
 */
using System;

namespace Velrifen.TeacherSimple.Infrastructure.Modules
{
    public interface IRegisterModule
    {
        bool IsRegistered(out DateTime dt);
        string GetRegisterCode();
        void Show();
        void Start();
        void Stop();
    }
}
