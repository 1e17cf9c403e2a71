/*
 * Response envelope serialized by Json.NET with the lowercase keys code, msg, data and nums. Data
 * can hold any object, and the other members are strings.
 */
using Newtonsoft.Json;

namespace HttpCommon
{
    public class ReturnData
    {
        [JsonProperty("code")]
        public string Code

        { get; set; }

        [JsonProperty("msg")]
        public string Msg
        {
            get;
            set;
        }

        [JsonProperty("data")]
        public object Data
        {
            get;
            set;
        }

        [JsonProperty("nums")]
        public string Nums
        {
            get;
            set;
        }
    }
}
