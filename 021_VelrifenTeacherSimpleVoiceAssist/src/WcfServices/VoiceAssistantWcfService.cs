/*
 * Serves the assistant's two HTTP operations from one shared instance that can run calls
 * concurrently. VoiceText reads a form-encoded body into a name/value collection and fills
 * para_String through ParaHelper.Validate. Only while the module is awake does it publish that
 * text as a VoiceRecognitionEvent, the same event cloud recognition produces. Awake needs only a
 * form-encoded content type; if the module is asleep, it wakes it and starts the countdown on the
 * UI thread. Both operations reply with JSON carrying code "200" or "110" and an optional message.
 */
using HttpCommon;
using HttpCommon.Helper;
using Velrifen.TeacherSimple.Infrastructure.Events;
using Velrifen.TeacherSimple.Infrastructure.Models;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.ServiceLocation;
using System;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using System.Web;

namespace Velrifen.TeacherSimple.VoiceAssistant.WcfServices
{
    /// <summary>
    /// With a single instance and Multiple concurrency, calls can run at the same time on this
    /// object, so each handler keeps its state in locals.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class VoiceAssistantWcfService : IVoiceAssistantWcfService
    {
        /// <summary>
        /// 事件管理器
        /// </summary>
        private IEventAggregator eventAggregator;
        private VoiceAssistantModule voiceAssistant;

        public VoiceAssistantWcfService(IEventAggregator iEventAggregator, VoiceAssistantModule voiceAssistantModule)
        {
            this.eventAggregator = iEventAggregator;
            this.voiceAssistant = voiceAssistantModule;
        }

        public System.ServiceModel.Channels.Message VoiceText(System.IO.Stream stream)
        {
            ReturnData responseData = new ReturnData();
            // "110" marks any failure. Once it is set, the awake check and the publish below are
            // skipped.
            responseData.Code = "200";

            string para_String = null;

            if (WebOperationContext.Current.IncomingRequest.ContentType != null && WebOperationContext.Current.IncomingRequest.ContentType.Contains("application/x-www-form-urlencoded"))
            {
                // The whole body is read and parsed like a query string, so "para_String=hello"
                // yields the value "hello".
                StreamReader br = new StreamReader(stream);
                string str = br.ReadToEnd();
                br.Dispose();

                System.Collections.Specialized.NameValueCollection nv = System.Web.HttpUtility.ParseQueryString(str);
                if (!HttpCommon.Helper.ParaHelper.Validate(nv, ref para_String, () => para_String))
                {
                    responseData.Code = "110";
                    responseData.Msg = HttpCommon.Properties.Resources.Http_ParaError;
                }
            }
            else
            {
                responseData.Code = "110";
                responseData.Msg = HttpCommon.Properties.Resources.Http_ContentTypeError;
            }

            if (responseData.Code != "110")
            {
                // Text sent while the assistant is asleep is rejected with "is not awake". Awake
                // with empty text still returns 200 but publishes nothing.
                if (!voiceAssistant.IsAwake)
                {
                    responseData.Code = "110";
                    responseData.Msg = "is not awake";
                }
                else
                {
                    if (!string.IsNullOrEmpty(para_String))
                    {
                        VoiceRecognitionModel message = new VoiceRecognitionModel();
                        message.Content = para_String;
                        message.Time = DateTime.Now;
                        // Published on the request thread. Unlike cloud results, this text is not
                        // written to the settings dialog's log.
                        eventAggregator.GetEvent<VoiceRecognitionEvent>().Publish(message);
                    }
                }
            }

            return JsonResponseHelper.GetJsonStream(responseData);
        }

        public System.ServiceModel.Channels.Message Awake(System.IO.Stream stream)
        {
            ReturnData returnData = new ReturnData();
            returnData.Code = "200";

            // The body is never read; only the content type is checked.
            if (WebOperationContext.Current.IncomingRequest.ContentType == null || !WebOperationContext.Current.IncomingRequest.ContentType.Contains("application/x-www-form-urlencoded"))
            {
                returnData.Code = "110";
                returnData.Msg = HttpCommon.Properties.Resources.Http_ContentTypeError;
            }

            if (returnData.Code != "110")
            {
                // If the assistant is already awake, nothing happens and the countdown is not
                // renewed.
                if (!voiceAssistant.IsAwake)
                {
                    // Done on the UI dispatcher because AwakeCountdown creates and starts a
                    // DispatcherTimer, which belongs to the thread that creates it. The reply is
                    // sent without waiting for this to finish.
                    System.Windows.Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        voiceAssistant.IsAwake = true;
                        voiceAssistant.AwakeCountdown();
                    }));
                }
            }

            return JsonResponseHelper.GetJsonStream(returnData);
        }
    }
}
