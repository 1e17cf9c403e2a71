/*
 * Builds signed CDN URLs: GetUrl prefixes PreUrl and appends an _upt token that GetToken computes
 * from the key, an expiry and the path.
 */
using System;
using Utility.EncryptSupport;
using Utility.Serialize;

namespace UpgradeDownloadCommon.MyUtility
{
    /// <summary>
    /// 又拍云操作
    /// </summary>
    public class UpYun
    {
        private const string Key = "YOUR_UPYUN_TOKEN_KEY";
        /// <summary>
        /// CDN 地址（可设置）
        /// </summary>
        public static string PreUrl = "http://files.updateservice.example";
        private int overTime = 10;
        public UpYun(int time)
        {
            this.overTime = time;
        }

        public UpYun()
        {

        }

        public string GetToken(DateTime dt, string key, string path)
        {
            // The expiry is dt plus overTime minutes in Unix seconds; the token is the 8
            // characters of the MD5 text starting at index 12, followed by that expiry.
            long ltime = TimeHelper.DateTimeToUtcS(dt.AddMinutes(overTime));
            return MD5Encrypt.Encrypt(key + "&" + ltime + "&" + path).Substring(12, 8) + ltime;
        }

        public string GetUrl(DateTime dt, string remotePath)
        {
            // The path gets a leading / before signing, so a and /a yield the same URL and token.
            if (!remotePath.StartsWith("/"))
            {
                remotePath = "/" + remotePath;
            }
            var token = GetToken(dt, Key, remotePath);
            return string.Format("{0}{1}?_upt={2}", PreUrl, remotePath, token);
        }
    }
}
