using Link.Infrastructure.Models;
using Link.Infrastructure.Protocol;

namespace Link.Infrastructure.Modules
{
    /// <summary>
    /// 摄像头分享模块,接收手机的视频和音频包
    /// </summary>
    public interface ICameraShareModule
    {
        void OnReceiveData(AssistantContext context, AssistantVideoPackage package);

        void OnReceiveAudioData(AssistantContext context, AssistantAudioPackage package);
    }
}
