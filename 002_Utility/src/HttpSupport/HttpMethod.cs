using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

namespace Utility.HttpSupport
{
    /// <summary>
    /// Posts form data and returns the reply text; any failure comes back as a MsgException.
    /// </summary>
    public class HttpMethod
    {
        private HttpWebRequest request;

        /// <summary>
        /// Posts the primitive entries of dic and the primitive properties of formClass, form-encoded.
        /// </summary>
        public string HttpPostKvFormClassUrlDic(string url, Dictionary<string, object> dic, object formClass,
            string contentType = "application/x-www-form-urlencoded; charset=utf-8", int timeout = 100000)
        {
            string dicData = KeyValueConvert.DicToKeyValue(dic);
            string classData = KeyValueConvert.PrimitivePropertyToKeyValue(formClass);
            string data = dicData.Length > 0 && classData.Length > 0 ? dicData + "&" + classData : dicData + classData;
            try
            {
                byte[] body = Encoding.UTF8.GetBytes(data);
                var req = (HttpWebRequest)WebRequest.Create(url);
                req.Method = "POST";
                req.ContentType = contentType;
                req.Timeout = timeout;
                req.ReadWriteTimeout = timeout;
                req.ContentLength = body.Length;
                request = req;
                using (Stream stream = req.GetRequestStream())
                {
                    stream.Write(body, 0, body.Length);
                }
                using (var response = (HttpWebResponse)req.GetResponse())
                using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                {
                    return reader.ReadToEnd();
                }
            }
            catch (WebException ex)
            {
                throw new MsgException(ex.Message);
            }
            catch (IOException ex)
            {
                throw new MsgException(ex.Message);
            }
            finally
            {
                request = null;
            }
        }

        /// <summary>
        /// Aborts the request in flight, if any.
        /// </summary>
        public void Stop()
        {
            var req = request;
            if (req != null)
                req.Abort();
        }
    }
}
