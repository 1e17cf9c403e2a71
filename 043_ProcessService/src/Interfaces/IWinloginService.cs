using System;
using System.ServiceModel;

namespace ProcessService.Interfaces
{
    /// <summary>
    /// Hosted by the helper at IWinloginService_{childID:N}.
    /// </summary>
    [ServiceContract]
    public interface IWinloginService
    {
        /// <summary>
        /// Returns the helper's child ID when mainID is the main program that started it.
        /// </summary>
        [OperationContract]
        Guid HeartBeat(Guid mainID);
    }
}
