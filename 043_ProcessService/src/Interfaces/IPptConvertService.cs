using System;
using System.ServiceModel;

namespace ProcessService.Interfaces
{
    /// <summary>
    /// Hosted by the helper at IPptConvertService_{childID:N}: slides to images through PowerPoint.
    /// </summary>
    [ServiceContract]
    public interface IPptConvertService
    {
        /// <summary>
        /// Returns at once; progress and the outcome go to IPptConvertCallback under id.
        /// </summary>
        [OperationContract]
        void Start(Guid id, string srcFileName, string dstDirectory, string nameFormat, bool padLeft);

        [OperationContract]
        void Stop();
    }
}
