namespace Velrifen.TeacherSimple.Infrastructure.Modules
{
    /// <summary>
    /// 语音助手模块接口
    /// </summary>
    public interface IVoiceAssistantModule
    {
        /// <summary>
        /// 模块是否启动了
        /// </summary>
        bool IsStarted { get; }

        /// <summary>
        /// 是否唤醒
        /// </summary>
        bool IsAwake { get; }

        /// <summary>
        /// 唤醒还剩余秒数
        /// </summary>
        int AwakeRemainSeconds { get; }

        /// <summary>
        /// 启动默认识别器
        /// </summary>
        bool StartDefault(out string errorMsg);

        /// <summary>
        /// 初始化学生本地库名
        /// </summary>
        void InitStudents(string[] _studentNames, string[] _closeNames);

        /// <summary>
        /// 初始化菜单
        /// </summary>
        void InitMenus(string[] menuNames);

        /// <summary>
        /// 初始化评分
        /// </summary>
        void InitScoreItems(string[] scoreNames);

        /// <summary>
        /// 唤醒
        /// </summary>
        void Awake();

        /// <summary>
        /// 停眠
        /// </summary>
        void Sleep();

        /// <summary>
        /// 初始化http服务
        /// </summary>
        void Init(int httpPort);

        /// <summary>
        /// 开启http端口
        /// </summary>
        bool StartHttp();

        /// <summary>
        /// 关闭http端口
        /// </summary>
        void StopHttp();

        /// <summary>
        /// 停止模块
        /// </summary>
        void Stop();

        /// <summary>
        /// 显示语音设置界面
        /// </summary>
        void ShowSetting();

    }
}
