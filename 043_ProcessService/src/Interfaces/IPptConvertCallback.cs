using System.ServiceModel;
using ProcessService.Models;

namespace ProcessService.Interfaces
{
    /// <summary>
    /// Hosted by the main program at IPptConvertCallback_{mainID:N}.
    /// </summary>
    [ServiceContract]
    public interface IPptConvertCallback
    {
        [OperationContract]
        void OnConverting(ConvertProgressModel convertProgressModel);
    }
}
