using Nelibur.ObjectMapper;
using Velrifen.Adaptor.Common.Models;
using Velrifen.TeacherSimple.Login.Models;

namespace Velrifen.TeacherSimple.Login.Helper
{
    public static class MapHelper
    {
        /// <summary>
        /// 创建映射: a server user becomes a login record (userId, realName, userName).
        /// </summary>
        public static void CreateBing()
        {
            TinyMapper.Bind<UserModel, UserInfo>(config =>
                {
                    config.Bind(x => x.userId, y => y.ID);
                    config.Bind(x => x.realName, y => y.Name);
                    config.Bind(x => x.userName, y => y.UserName);
                });
        }
    }
}
