using System;
using System.ServiceModel;

namespace ProcessService.Interfaces
{
    /// <summary>
    /// Hosted by the helper at IPptHandelService_{childID:N}: runs one slide show at a time in
    /// PowerPoint or WPS. Start and Query return at once and answer through IPptHandelCallBack
    /// under id.
    /// </summary>
    [ServiceContract]
    public interface IPptHandelService
    {
        /// <summary>
        /// Starts the show of fullName and renders its slides to {saveCatalog}\{md5}\{n}.jpg.
        /// </summary>
        [OperationContract]
        void Start(Guid id, bool isWps, string fullName, string saveCatalog);

        /// <summary>
        /// Lists the open presentations.
        /// </summary>
        [OperationContract]
        void Query(Guid id);

        [OperationContract]
        void ClickSlide(bool next);

        [OperationContract]
        void SelectSlide(int number);

        [OperationContract]
        void Stop();
    }
}
