using System;

namespace ProcessService.Models
{
    /// <summary>
    /// 进程服务常数
    /// </summary>
    public class ProcessServiceConstants
    {
        /// <summary>
        /// The system service hosts ISystemService at net.pipe://localhost/ISystemService_{ServiceID:N};
        /// the main program dials the same ID.
        /// </summary>
        public static readonly Guid ServiceID = new Guid("5d0f2c62-3a71-4c8e-9b43-8f1e6a2d7c15");
    }
}
