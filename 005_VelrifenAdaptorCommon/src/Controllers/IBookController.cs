using Velrifen.Adaptor.Common.Models;

namespace Velrifen.Adaptor.Common.Controllers
{
    /// <summary>
    /// Returns the subject list. The call takes no parameters.
    /// </summary>
    public interface IBookController
    {
        /// <summary>
        /// 获取科目列表
        /// </summary>
        /// <returns>科目列表</returns>
        SubjectModel[] GetSubjectList();
    }
}
