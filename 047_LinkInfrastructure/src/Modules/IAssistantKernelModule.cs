using Link.Infrastructure.Protocol;

namespace Link.Infrastructure.Modules
{
    /// <summary>
    /// 课堂助手内核
    /// </summary>
    public interface IAssistantKernelModule
    {
        int HttpPort { get; }

        bool IsConnected { get; }

        string DeviceName { get; }

        void Init(int httpPort);

        bool Start(string pptConvertDir, string photoReceiveDir, short assitantDataType);

        void Stop();

        void SendCmd(string cmd);

        void Disconnect();

        void OnReceiveCameraData(AssistantVideoPackage package);

        void OnReceiveAudioData(AssistantAudioPackage package);

        void OnReceiveTcpCmd(string cmd);

        void OnReceiveUdpCmd(string cmd);

        void OnConnected();

        void OnDisconnected();
    }
}
