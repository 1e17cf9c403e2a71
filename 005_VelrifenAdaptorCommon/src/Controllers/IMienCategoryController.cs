using System.Collections.Generic;
using Velrifen.Adaptor.Common.Models;

namespace Velrifen.Adaptor.Common.Controllers
{
    /// <summary>
    /// Returns the behaviour categories for a school.
    /// </summary>
    public interface IMienCategoryController
    {
        /// <summary>
        /// 获取精神风貌分类
        /// </summary>
        /// <param name="userId">用户ID</param>
        /// <param name="schoolId">学校ID</param>
        /// <returns>精神风貌分类</returns>
        List<MienCategoryModel> getMien(int userId, int schoolId);


    }
}
