/*
 * What every preview panel made by BrowseFactory offers its host besides being a UserControl.
 */
namespace ResourceBrowser
{
    /// <summary>
    /// 资源浏览视图
    /// </summary>
    public interface IBaseView
    {
        void Play();

        void Pause();

        void Stop();
    }
}
