namespace Link.Infrastructure.Models
{
    /// <summary>
    /// 命令AssistantInfo的数据
    /// </summary>
    public class AssistantInfoModel
    {
        public string DeviceName { get; set; }

        /// <summary>
        /// 1 = 断开时不提示
        /// </summary>
        public int Type { get; set; }
    }
}
