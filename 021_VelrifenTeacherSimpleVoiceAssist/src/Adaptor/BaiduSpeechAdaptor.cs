/*
 * Sends HTTP POST requests to a speech service. One request fetches an access token and parses it
 * into a TokenModel. The other uploads raw PCM audio and returns the recognized text candidates
 * from a VoiceResultModel. Both methods store their live request in a shared field before sending,
 * so Stop can abort whichever request is in flight. Network errors and timeouts surface as
 * WebException, while JSON parse failures are rethrown as MsgException carrying only the original
 * message.
 */
using Velrifen.TeacherSimple.VoiceAssistant.Models;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Net;
using System.Text;
using Utility;
namespace Velrifen.TeacherSimple.VoiceAssistant.Adaptor
{
    public class BaiduSpeechAdaptor
    {
        /// <summary>
        /// Holds the most recent request for Stop. Each call overwrites it, and it stays set after
        /// a call finishes normally.
        /// </summary>
        private HttpWebRequest request;
        public TokenModel GetToken(string url)
        {
            Uri uri = new Uri(url);
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(uri);
            this.request = request;
            // Timeout is in milliseconds, so a request with no response within 5 seconds throws a
            // WebException.
            request.Timeout = 5000;
            request.Method = "POST";
            request.ContentType = "application/x-www-form-urlencoded";
            string result = string.Empty;


            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            {
                Stream resStream = response.GetResponseStream();
                StreamReader sr = new StreamReader(resStream, Encoding.UTF8);
                result = sr.ReadToEnd();
                sr.Close();
                resStream.Close();
                response.Close();
            }

            TokenModel mode = null;
            try
            {
                mode = JsonConvert.DeserializeObject<TokenModel>(result);
            }
            catch (Exception ex)
            {

                throw new MsgException(ex.Message);
            }
            return mode;

        }

        public string[] Recognition(string url, byte[] data)
        {
            Uri uri = new Uri(url);
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(uri);
            this.request = request;
            request.Timeout = 5000;
            request.Method = "POST";
            // Declares the body as raw PCM at 16000 Hz, so the caller's bytes must be samples
            // recorded at that rate.
            request.ContentType = "audio/pcm; rate=16000";
            // ContentLength must equal the bytes written below, because HttpWebRequest refuses a
            // body longer than the declared length.
            request.ContentLength = data.Length;
            string result = string.Empty;

            using (Stream stream = request.GetRequestStream())
            {
                stream.Write(data, 0, data.Length);
                stream.Close();
                stream.Dispose();
            }


            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            {
                using (Stream strpe = response.GetResponseStream())
                {
                    Stream resStream = response.GetResponseStream();
                    StreamReader sr = new StreamReader(resStream, Encoding.UTF8);
                    result = sr.ReadToEnd();
                    sr.Close();
                    resStream.Close();
                    strpe.Close();
                    strpe.Dispose();
                }
                response.Close();
            }

            VoiceResultModel mode = null;
            try
            {
                mode = JsonConvert.DeserializeObject<VoiceResultModel>(result);
            }
            catch (Exception ex)
            {

                throw new MsgException(ex.Message);
            }


            // A body that deserializes to null yields null, so callers must handle both a null
            // return and an empty array.
            if (mode != null)
                return mode.result;

            return null;

        }

        /// <summary>
        /// Aborting makes a pending GetResponse or GetRequestStream in the other methods throw a
        /// WebException. Exceptions from Abort itself are swallowed, and clearing the field makes a
        /// repeated Stop do nothing.
        /// </summary>
        public void Stop()
        {
            HttpWebRequest current = request;
            if (current != null)
            {
                try
                {
                    current.Abort();
                }
                catch { }
                request = null;
            }
        }
    }
}
