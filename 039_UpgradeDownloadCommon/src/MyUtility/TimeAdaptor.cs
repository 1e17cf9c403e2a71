/*
 * Gets the current time from two HTTP time endpoints, each returning null on any failure so
 * FileUpdater.Go can fall back to the next source. Both calls go through HttpGetter, which stores
 * its request so Stop can abort it. The private helpers convert between DateTime and Unix seconds
 * or milliseconds.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;

namespace UpgradeDownloadCommon.MyUtility
{
    public class TimeAdaptor
    {
        /// <summary>
        /// 时间接口地址（可设置）
        /// </summary>
        public static string VelrifenTimeUrl = "http://{0}.updateservice.example/api/Public/GetTimestamp";
        public static string QQTimeUrl = "http://cgi.im.qq.com/cgi-bin/cgi_svrtime";
        private HttpWebRequest request;
        public DateTime? GetFromVelrifen()
        {
            try
            {
                string apiTemplate = VelrifenTimeUrl;
                string url = null;
                url = string.Format(apiTemplate, "home");
                string result = HttpGetter(url);
                // Expects JSON in which data.timestamp holds Unix seconds; a missing field or a
                // bad value throws and yields null.
                JObject jsons = (JObject)JsonConvert.DeserializeObject(result);
                string timestampStr = JsonConvert.SerializeObject(jsons["data"]["timestamp"]);
                long tempSecond = JsonConvert.DeserializeObject<long>(timestampStr);
                DateTime dt = UTCToDateTimeS(tempSecond);
                return dt;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        public DateTime? GetFromQQ()
        {
            try
            {
                string result = HttpGetter(QQTimeUrl);
                result = result.Trim();
                var provider = new CultureInfo("zh-CN", true);
                string[] formatDate = new string[] { "yyyy-MM-dd HH:mm:ss" };
                // Expects a body of the form yyyy-MM-dd HH:mm:ss after trimming; anything else
                // throws and yields null.
                var ret = DateTime.ParseExact(result, formatDate, provider, DateTimeStyles.AllowInnerWhite);
                return ret;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Treats l as seconds after the Unix epoch in UTC and converts the result to local time;
        /// for example 90 gives the epoch plus 1 min 30 s, shifted to the local zone.
        /// </summary>
        private DateTime UTCToDateTimeS(long l)
        {
            DateTime sTime = new DateTime(1970, 1, 1, 0, 0, 0, 0);
            sTime = sTime.AddSeconds(l);
            return sTime.ToLocalTime();
        }
        /// <summary>
        /// Reverses UTCToDateTimeS: converts vDate to UTC and counts whole seconds since the epoch,
        /// dropping any fraction.
        /// </summary>
        private long DateTimeToUtcS(DateTime vDate)
        {
            TimeZone tz = TimeZone.CurrentTimeZone;
            vDate = vDate.ToUniversalTime();
            DateTime old = new DateTime(1970, 1, 1, 0, 0, 0);
            TimeSpan _span = vDate.Subtract(old);
            return (long)_span.TotalSeconds;
        }
        /// <summary>
        /// Millisecond counterpart of UTCToDateTimeS.
        /// </summary>
        private DateTime UTCToDateTime(long l)
        {
            DateTime sTime = new DateTime(1970, 1, 1, 0, 0, 0, 0);
            sTime = sTime.AddMilliseconds(l);
            return sTime.ToLocalTime();
        }
        /// <summary>
        /// Millisecond counterpart of DateTimeToUtcS.
        /// </summary>
        private long DateTimeToUTC(DateTime vDate)
        {
            TimeZone tz = TimeZone.CurrentTimeZone;
            vDate = vDate.ToUniversalTime();
            DateTime old = new DateTime(1970, 1, 1, 0, 0, 0);
            TimeSpan _span = vDate.Subtract(old);
            return (long)_span.TotalMilliseconds;
        }

        /// <summary>
        /// Sends a GET with no proxy, a five-second Timeout and a fresh cookie container, and
        /// returns the body decoded as UTF-8; errors reach the GetFrom methods, which return null.
        /// </summary>
        private string HttpGetter(string url, string contentType = "application/x-www-form-urlencoded; charset=utf-8")
        {
            request = (HttpWebRequest)WebRequest.Create(url);
            request.Proxy = null;
            request.Method = "Get";
            request.ContentType = contentType;
            request.Accept = "text/json";
            request.ContentLength = 0;
            request.Timeout = 5*1000;
            request.CookieContainer = new CookieContainer();
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            using (Stream stream = response.GetResponseStream())
            using (StreamReader sr = new StreamReader(stream, Encoding.UTF8))
            {
                return sr.ReadToEnd();
            }
        }

        /// <summary>
        /// 中断任意的下载
        /// </summary>
        public void Stop()
        {
            // Aborts the last request HttpGetter created, so a pending GetFrom call ends with
            // null.
            if (request != null)
            {
                try
                {
                    request.Abort();
                }
                catch
                {
                }
                request = null;
            }
        }
    }

}
