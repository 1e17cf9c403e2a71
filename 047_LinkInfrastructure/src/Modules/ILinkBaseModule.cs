using Link.Infrastructure.Models;

namespace Link.Infrastructure.Modules
{
    /// <summary>
    /// 连接模块:内核把每条命令依次交给各模块,直到某模块返回true
    /// </summary>
    public interface ILinkBaseModule
    {
        bool OnReceiveCmd(AssistantContext context, BaseCmd cmd);

        void OnStop(AssistantContext context);
    }
}
