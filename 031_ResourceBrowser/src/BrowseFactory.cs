/*
 * Builds the preview control for one resource file. Create picks an audio, text or picture view by
 * the file's type and gives every view the same browse handler; the audio view also gets the
 * shared player. It then fills the view's BasicViewModel with the file, the total count and the
 * previous/next flags. The factory keeps no per-call state, so it can be called again for each
 * file the browser moves to. A file type with no view yields null.
 */
using System.Windows.Controls;
using ResourceBrowser.Models;
using ResourceBrowser.Views;

namespace ResourceBrowser
{
    /// <summary>
    /// BrowseFactory 用于实现生成 实现 BrowserView 接口的 UserControl 的工厂，
    /// 
    /// 内部通过维护的 IBrowseHandler 类型的实例  browseHandler 引用，可以在各种 类型的
    /// BrowserView 中调用 上一个，下一个，关闭 等操作,
    /// 
    /// 内部通过依赖注入 AudioConvertPlayer 类型的实例，来维护 一个音频播放器 audioPlayer，
    /// 
    /// 本类型的 Create 方法 返回的是 继承自 UserControl 类型的对象
    /// 
    /// </summary>
    public class BrowseFactory
    {
        /// <summary>
        /// One handler instance is shared by every view this factory creates, so close, previous
        /// and next from any panel reach the same receiver.
        /// </summary>
        IBrowseHandler browseHandler;
        /// <summary>
        /// 音频播放器类型的实例对象
        /// </summary>
        AudioUtility.AudioConvertPlayer audioPlayer;

        /// <summary>
        /// 构造器  BrowseFactory（IBrowseHandler 类型的关联对象，音频播放器）
        /// 初始化 引用对象
        /// </summary>
        /// <param name="iBrowseHandler">IBrowseHandler 类型的关联对象</param>
        /// <param name="audioConvertPlayer">音频播放器</param>
        public BrowseFactory(IBrowseHandler iBrowseHandler, AudioUtility.AudioConvertPlayer audioConvertPlayer)
        {
            // Both references are stored as given, without null checks.
            browseHandler = iBrowseHandler;
            audioPlayer = audioConvertPlayer;
        }

        /// <summary>
        /// Expects a non-null fileModel, since its FileType is read at once. Numbers are treated as
        /// 1-based: for Number 1 of totalCount 3 only CanNext becomes true, for 3 of 3 only
        /// CanPrevious, for 2 of 3 both, and for 1 of 1 neither. The flags are only ever raised
        /// here, never cleared, so they rely on each view model starting with both false, as the
        /// field defaults give.
        /// </summary>
        public IBaseView Create(ResourceFileModel fileModel,int totalCount)
        {
            UserControl control = null;

            //使用 switch  语句 来 根据 fileModel 的文件类型属性值，来，设置 control的 类型
            //，如果 属性值 为音频文件类型，则设置 control为 AudioView 类型的实例
            switch (fileModel.FileType)
            {
                //如果文件类型为 音频 则 设置 标识符  control 对 AudioView 类型的实例进行引用
                case ResourceFileTypes.Music:
                    // Only the audio view is given the player.
                    control = new AudioView(browseHandler,audioPlayer);
                    break;
                //如果文件类型为 文本，则  设置 标识符  control 对 TextView 类型的实例进行引用
                case ResourceFileTypes.Text:
                    control = new TextView(browseHandler);
                    break;
                //如果文件类型为 图片 则 设置 标识符  control 对 PictureView 类型的实例进行引用
                case ResourceFileTypes.Picture:
                    control = new PictureView(browseHandler);
                    break;
                //默认情况，将 control对象设置为 null
                default:
                    control = null;
                    break;
            }//switch 分支语句结束

            //当 control 对象不为 null时，为control的数据上下文填充 属性
            if (control != null)
            {
                //访问 control对象的 DataContext 属性，并使用 as 转换符，把 属性值 转换为 BasicViewModel 类型的对象，
                //并对 转换后的对象 在进行 判断，
                var viewModel = control.DataContext as BasicViewModel;
                //判断 转换的viewModel  对象的引用 是否为null
                if (viewModel != null)
                {
                    //不为 null，对 viewModel.ResourceFile 属性进行赋值,并通知属性已改变
                    viewModel.ResourceFile = fileModel;
                    //TotalCount 为资源文件的总数
                    viewModel.TotalCount = totalCount;
                    //如果 资源文件的序号 
                    //大于1时
                    if (viewModel.ResourceFile.Number > 1)
                    {
                        //viewModel.CanPrevious 设置为 true 说明可以执行上一个命令
                        viewModel.CanPrevious = true;
                    }
                    //说明总计数器的值 大于  资源文件的计数器的值时
                    if (viewModel.TotalCount > viewModel.ResourceFile.Number)
                    {
                        //viewModel.CanNext 设置为 true 说明 可以执行 下一个他命令
                        viewModel.CanNext = true;
                    }
                }
            }

            // control 对象可以为 null,当 control对象不为 null 时，返回 转换为 IBaseView 类型后
            // 的值，当control为 null时，则 返回 null
            return control as IBaseView;
        }
    }
}
