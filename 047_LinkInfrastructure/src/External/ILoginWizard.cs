using Link.Infrastructure.Models;

namespace Link.Infrastructure.External
{
    /// <summary>
    /// 登录向导(课堂助手的登录、选班级、选备课包)
    /// </summary>
    public interface ILoginWizard
    {
        object GetCurrentClasses();

        object GetCurrentPreparations();

        object GetCurrentTeacher(int id);

        LoginStateModel GetLoginState();

        string SelectClassByHttp(int id);

        string SelectPreparationByHttp(int id);
    }
}
