/*
 * The kind of a resource file, which picks its preview panel in BrowseFactory.
 */
namespace ResourceBrowser.Models
{
    /// <summary>
    /// 资源文件类型
    /// </summary>
    public enum ResourceFileTypes
    {
        Music,
        Text,
        Picture
    }
}
