using System;
using System.ServiceModel;

namespace ProcessService.Interfaces
{
    /// <summary>
    /// Hosted by the helper at IWpsWordConvertService_{childID:N}: a document to PDF through WPS.
    /// </summary>
    [ServiceContract]
    public interface IWpsWordConvertService
    {
        /// <summary>
        /// Returns at once; progress and the outcome go to IWpsWordConvertCallback under id.
        /// </summary>
        [OperationContract]
        void Start(Guid id, string srcFileName, string dstFileName);

        [OperationContract]
        void Stop();
    }
}
