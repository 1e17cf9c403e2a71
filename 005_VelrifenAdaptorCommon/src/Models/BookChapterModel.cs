namespace Velrifen.Adaptor.Common.Models
{
    /// <summary>
    /// 教材章节（BookDataModel.tree 的元素）
    /// </summary>
    public class BookChapterModel
    {
    }
}
