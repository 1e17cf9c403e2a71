using System.ServiceModel;
using ProcessService.Models;

namespace ProcessService.Interfaces
{
    /// <summary>
    /// Hosted by the main program at IWpsPptConvertCallback_{mainID:N}.
    /// </summary>
    [ServiceContract]
    public interface IWpsPptConvertCallback
    {
        [OperationContract]
        void OnConverting(ConvertProgressModel convertProgressModel);
    }
}
