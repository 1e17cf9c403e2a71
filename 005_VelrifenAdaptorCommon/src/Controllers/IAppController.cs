namespace Velrifen.Adaptor.Common.Controllers
{
    /// <summary>
    /// Update endpoints. Both methods return void, so any payload has to be read without a typed
    /// result.
    /// </summary>
    public interface IAppController
    {
        /// <summary>
        /// 获取最新的发行版版本号
        /// </summary>
        /// <param name="platForm">设备平台</param>
        /// <param name="port">接口端自定义标识</param>
        void GetLatestVersion(string platForm, string port);


        /// <summary>
        /// 获取升级补丁
        /// </summary>
        /// <param name="appPlatform">平台</param>
        /// <param name="appPort">端口号</param>
        /// <param name="version">旧的补丁文件版本</param>
        void GetPatch(string appPlatform, string appPort, string version);
    }
}
