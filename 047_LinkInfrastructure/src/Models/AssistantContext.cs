namespace Link.Infrastructure.Models
{
    /// <summary>
    /// 课堂助手上下文,由内核传给各连接模块
    /// </summary>
    public class AssistantContext
    {
        public bool Connected { get; set; }

        /// <summary>
        /// 图片分享是否已打开
        /// </summary>
        public bool IsPhotoShare { get; private set; }

        public void PhotoHandle(bool on)
        {
            this.IsPhotoShare = on;
        }
    }
}
