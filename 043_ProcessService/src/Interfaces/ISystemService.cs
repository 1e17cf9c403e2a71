using System.ServiceModel;

namespace ProcessService.Interfaces
{
    /// <summary>
    /// Hosted by the system service at ISystemService_{ProcessServiceConstants.ServiceID:N}.
    /// </summary>
    [ServiceContract]
    public interface ISystemService
    {
        /// <summary>
        /// Starts the helper program in the logged-on user's session.
        /// </summary>
        [OperationContract]
        void StartWinloginProcess(string exePath, string arguments);

        /// <summary>
        /// Grants userName write access to directory.
        /// </summary>
        [OperationContract]
        void AddDirectoryWriteControll(string directory, string userName);
    }
}
