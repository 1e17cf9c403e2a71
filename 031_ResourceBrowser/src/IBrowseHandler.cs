/*
 * The host of the preview panels: closes the preview and moves to the file before or after the
 * current one (008's homework detail view).
 */
using ResourceBrowser.Models;

namespace ResourceBrowser
{
    /// <summary>
    /// 浏览操作的执行者：关闭，上一个，下一个
    /// </summary>
    public interface IBrowseHandler
    {
        void Close();

        void Previous(ResourceFileModel current);

        void Next(ResourceFileModel current);
    }
}
