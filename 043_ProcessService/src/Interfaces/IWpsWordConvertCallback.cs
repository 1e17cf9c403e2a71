using System.ServiceModel;
using ProcessService.Models;

namespace ProcessService.Interfaces
{
    /// <summary>
    /// Hosted by the main program at IWpsWordConvertCallback_{mainID:N}.
    /// </summary>
    [ServiceContract]
    public interface IWpsWordConvertCallback
    {
        [OperationContract]
        void OnConverting(ConvertProgressModel convertProgressModel);
    }
}
