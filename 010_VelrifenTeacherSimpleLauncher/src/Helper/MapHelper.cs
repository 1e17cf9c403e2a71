/*
 * Registers TinyMapper bindings between UserInfo and UserModel in both directions, pairing each
 * property by hand because the names differ in case.
 */
using Velrifen.Adaptor.Common.Models;
using Velrifen.TeacherSimple.Launcher.Models;
using Nelibur.ObjectMapper;
using System.Collections.Generic;

namespace Velrifen.TeacherSimple.Launcher.Helper
{
    public class MapHelper
    {
        /// <summary>
        /// Must run before any TinyMapper.Map call between these two types, so the mapper uses
        /// these member pairs.
        /// </summary>
        public static void CreateBing()
        {
            TinyMapper.Bind<UserInfo,UserModel>(config =>
            {
                config.Bind(x => x.ID, y => y.userId);
                config.Bind(x => x.RealName, y => y.realName);
                config.Bind(x => x.ImID, y => y.imId);
                config.Bind(x => x.Portrait, y => y.portrait);
            });

            TinyMapper.Bind<UserModel, UserInfo>(config =>
            {
                config.Bind(x => x.userId, y => y.ID);
                config.Bind(x => x.realName, y => y.RealName);
                config.Bind(x => x.imId, y => y.ImID);
                config.Bind(x => x.portrait, y => y.Portrait);
            });

            // TinyMapper 3 maps a list only through a binding of the list types.
            TinyMapper.Bind<List<UserModel>, List<UserInfo>>();
        }
    }
}
