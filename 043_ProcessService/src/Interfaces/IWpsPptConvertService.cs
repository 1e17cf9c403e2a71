using System;
using System.ServiceModel;

namespace ProcessService.Interfaces
{
    /// <summary>
    /// Hosted by the helper at IWpsPptConvertService_{childID:N}: slides to images through WPS.
    /// </summary>
    [ServiceContract]
    public interface IWpsPptConvertService
    {
        /// <summary>
        /// Returns at once; progress and the outcome go to IWpsPptConvertCallback under id.
        /// </summary>
        [OperationContract]
        void Start(Guid id, string srcFileName, string dstDirectory, string nameFormat, bool padLeft);

        [OperationContract]
        void Stop();
    }
}
