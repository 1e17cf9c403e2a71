/*
 * Declares a single POST Login endpoint that hands the raw JSON request body to the implementation
 * as a Stream and returns a Message.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using System.IO;

namespace Link.Kernel.WcfServices
{
    [ServiceContract]
    public interface IUserWcfService
    {
        [OperationContract]
        [WebInvoke(UriTemplate = "Login", RequestFormat = WebMessageFormat.Json,
            BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json, Method = "POST")]
        Message Login(Stream stream);
    }
}
