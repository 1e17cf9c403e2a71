using System.Collections.Generic;
using Velrifen.Adaptor.Common.Models;

namespace Velrifen.Adaptor.Common.Controllers
{
    /// <summary>
    /// Returns behaviour items within one category.
    /// </summary>
    public interface IStudentMienController
    {
        /// <summary>
        /// 获取精神风貌
        /// </summary>
        /// <param name="userId">用户ID</param>
        /// <param name="schoolId">学校ID/</param>
        /// <param name="categoryId">分类ID</param>
        /// <returns>精神风貌列表</returns>
        List<MienModel> getMien(int userId,int schoolId,int categoryId);

    }

}
