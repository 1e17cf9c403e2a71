using Microsoft.Practices.Prism.Commands;
using ResourceBrowser.Models;

namespace ResourceBrowser.Views
{
    /// <summary>
    /// 音频视图中的各种命令容器
    /// </summary>
    public class AudioViewModel : BasicViewModel
    {
        //构造方法,将参数 传递给 基类构造器
        public AudioViewModel(IBrowseHandler iBrowseHandler)
            : base(iBrowseHandler)
        {
        }
    }
}
