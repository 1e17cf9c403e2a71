/*
 * Declares the assistant-facing web API. Every operation except PptImage is a POST that gets the
 * raw request body as a Stream and returns a Message. It is marked with JSON formats and wrapped
 * bodies, but because the parameter is a Stream, the implementation must parse the body itself.
 * PptImage is a GET whose three path segments are bound to string parameters, and it returns the
 * image bytes as a stream.
 */
using System;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;

namespace Link.Kernel.WcfServices
{
    [ServiceContract]
    public interface IAssistantWcfService
    {
        [OperationContract]
        [WebInvoke(UriTemplate = "TeacherInfo", RequestFormat = WebMessageFormat.Json,
            BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json, Method = "POST")]
        Message TeacherInfo(Stream stream);

        [OperationContract]
        [WebInvoke(UriTemplate = "Port", RequestFormat = WebMessageFormat.Json,
            BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json, Method = "POST")]
        Message Port(Stream stream);

        [OperationContract]
        [WebInvoke(UriTemplate = "PhotoUpload", RequestFormat = WebMessageFormat.Json,
            BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json, Method = "POST")]
        Message PhotoUpload(Stream stream);

        /// <summary>
        /// The id, md5 and slide values arrive as unparsed strings from the URL path; the
        /// implementation must convert and validate them.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "PptImage/{id}/{md5}/{slide}")]
        Stream PptImage(string id, string md5, string slide);

        [OperationContract]
        [WebInvoke(UriTemplate = "Classes", RequestFormat = WebMessageFormat.Json,
            BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json, Method = "POST")]
        Message Classes(Stream stream);

        [OperationContract]
        [WebInvoke(UriTemplate = "Preparations", RequestFormat = WebMessageFormat.Json,
            BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json, Method = "POST")]
        Message Preparations(Stream stream);

        [OperationContract]
        [WebInvoke(UriTemplate = "SelectClass", RequestFormat = WebMessageFormat.Json,
            BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json, Method = "POST")]
        Message SelectClass(Stream stream);

        [OperationContract]
        [WebInvoke(UriTemplate = "SelectPreparation", RequestFormat = WebMessageFormat.Json,
            BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json, Method = "POST")]
        Message SelectPreparation(Stream stream);

        /// <summary>
        /// Reached by the assistant client over HTTP, separately from its TCP connection.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "Disconnect", RequestFormat = WebMessageFormat.Json,
            BodyStyle = WebMessageBodyStyle.Wrapped, ResponseFormat = WebMessageFormat.Json, Method = "POST")]
        Message Disconnect(Stream stream);
    }
}
