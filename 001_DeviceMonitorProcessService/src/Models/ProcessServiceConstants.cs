namespace DeviceMonitorProcessService.Models
{
    /// <summary>
    /// 进程服务常数
    /// </summary>
    public class ProcessServiceConstants
    {
        /// <summary>
        /// 服务名拓展部分
        /// 应用于服务的安装和卸载
        /// </summary>
        public const string ServiceNameExtra = "VelrifenDeviceMonitor";
        /// <summary>
        /// 服务的安装地址类别：
        /// 支持移动端，即U盘安装时
        /// </summary>
        public const string InstallCatalog = "Velrifen Device Monitor";
        /// <summary>
        /// 测试文件的前缀
        /// 在创建C盘测试文件时使用
        /// </summary>
        public const string TestSuffix = "Test";
    }
}
