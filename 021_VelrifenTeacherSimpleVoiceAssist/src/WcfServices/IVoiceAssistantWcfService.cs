/*
 * Declares a WCF web contract with two JSON POST endpoints at the relative paths VoiceText and
 * Awake. Each receives the request body as a Stream and returns a raw Message, so the
 * implementation must build the reply itself.
 */
using System;
using System.ServiceModel;
using System.IO;
using System.ServiceModel.Web;
using System.ServiceModel.Channels;

namespace Velrifen.TeacherSimple.VoiceAssistant.WcfServices
{
    [ServiceContract]
    public interface IVoiceAssistantWcfService
    {
        [OperationContract, WebInvoke(Method = "POST", UriTemplate = "VoiceText",
BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        Message VoiceText(Stream stream);

        [OperationContract, WebInvoke(Method = "POST", UriTemplate = "Awake",
BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        Message Awake(Stream stream);


    }
}
