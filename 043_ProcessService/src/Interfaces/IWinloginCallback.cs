using System;
using System.ServiceModel;

namespace ProcessService.Interfaces
{
    /// <summary>
    /// Hosted by the main program at IWinloginCallback_{mainID:N}: the helper reports it has started.
    /// </summary>
    [ServiceContract]
    public interface IWinloginCallback
    {
        [OperationContract]
        void OnStarted(Guid childID);
    }
}
