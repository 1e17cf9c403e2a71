using Microsoft.Practices.Prism.Events;

namespace Link.Infrastructure.Events
{
    /// <summary>
    /// 课堂助手连接状态改变(true = 已连接)
    /// </summary>
    public class OnConnectChangedEvent : CompositePresentationEvent<bool>
    {
    }
}
