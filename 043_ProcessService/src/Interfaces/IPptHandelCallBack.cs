using System;
using System.Collections.Generic;
using System.ServiceModel;
using ProcessService.Models;

namespace ProcessService.Interfaces
{
    /// <summary>
    /// Hosted by the main program at IPptHandelCallBack_{mainID:N}: events and results of
    /// IPptHandelService.
    /// </summary>
    [ServiceContract]
    public interface IPptHandelCallBack
    {
        /// <summary>
        /// id is PptReturnModel.ID of the show; number is the 1-based slide now showing.
        /// </summary>
        [OperationContract]
        void OnSlideSelectionChanged(Guid childID, int id, int number);

        [OperationContract]
        void OnSlideShowEnd(Guid childID, int id);

        /// <summary>
        /// pptReturn is null when the show could not be started.
        /// </summary>
        [OperationContract]
        void StartResult(Guid id, PptReturnModel pptReturn);

        [OperationContract]
        void QueryResult(Guid id, List<PptQueryModel> pptReturn);

        [OperationContract]
        void OnPptError(bool isWps, string msg);
    }
}
