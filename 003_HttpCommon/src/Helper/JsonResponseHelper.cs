/*
 * Helpers for WCF web responses: GetJsonStream serializes an object with Json.NET and returns the
 * UTF-8 bytes as an application/json stream reply from the current web operation context.
 * PrefixFilter cuts off any text before the first '{', so "abc{...}" becomes "{...}", and it
 * leaves the string unchanged when no '{' is present.
 */
using System;
using System.Text;
using System.ServiceModel.Channels;
using Newtonsoft.Json;
using System.IO;
using System.ServiceModel.Web;

namespace HttpCommon.Helper
{
    public class JsonResponseHelper
    {
        public static Message GetJsonStream(object obj)
        {
            string json = JsonConvert.SerializeObject(obj);
            MemoryStream mp = new MemoryStream(new UTF8Encoding().GetBytes(json));
            mp.Position = 0;

            return WebOperationContext.Current.CreateStreamResponse(mp, "application/json");
        }
        public static void PrefixFilter(ref string str)
        {
            if (!string.IsNullOrEmpty(str) && !str.StartsWith("{"))
            {
                var v = str.IndexOf('{');
                if (v > 0)
                {
                    str = str.Substring(v);
                }
            }
        }
    }
}
