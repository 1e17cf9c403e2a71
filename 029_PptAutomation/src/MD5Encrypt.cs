/*
 * Computes MD5 digests as hex text, either from the UTF-8 bytes of a string or by streaming a file
 * through the hash in fixed-size chunks. The file digest is what names the folder of converted
 * slide images.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using System.IO;

namespace PptAutomation
{
	/// <summary>
	/// MD5加密算法
	/// </summary>
	public static class MD5Encrypt
    {

		/// <summary>
		/// MD5字符串加密
		/// </summary>
		/// <param name="text">源字符串</param>
		/// <returns>加密后的字符串</returns>
        public static string Encrypt(string text)
        {
            byte[] buffer = Encoding.UTF8.GetBytes(text);
            MD5CryptoServiceProvider md5CryptoServiceProvider = new MD5CryptoServiceProvider();
            byte[] hash = md5CryptoServiceProvider.ComputeHash(buffer);
            string result = "";
            foreach (byte b in hash)
            {
                // Bytes below 16 get a leading zero so each byte takes two characters: 0x0A gives
                // "0a", not "a".
                if (b < 16)
                {
                    result = result + "0" + b.ToString("x");
                }
                else
                {
                    result += b.ToString("x");
                }
            }
            return result;
        }


        /// <summary>
        /// 计算文件MD5值
        /// </summary>
        /// <param name="path">文件路径</param>
        /// <param name="bufferSize">缓存大小</param>
        /// <returns>基于 System.MD5 计算得到的文件MD5值</returns>
        public static string EncryptFile(string path, int bufferSize = 16 * 1024)
        {
            // 参数检查
            if (!File.Exists(path))
            {
                throw new ArgumentException($"<{path}>, 不存在");
            }

            byte[] buffer = new byte[bufferSize];
            // FileShare.ReadWrite lets the file be read even while another process has it open for
            // writing.
            Stream fs = File.Open(path,FileMode.Open,FileAccess.Read,FileShare.ReadWrite);
            HashAlgorithm md5 = new MD5CryptoServiceProvider();

            int read;

            // 原本TransformFinalBlock执行的结果标识符就是空的，此处bytes为一个空值
            byte[] bytes = new byte[bufferSize];
            while ((read = fs.Read(buffer, 0, buffer.Length)) > 0)
            {
                // Only the first read bytes are hashed, so a short last chunk adds nothing stale
                // left over from the previous chunk.
                md5.TransformBlock(buffer, 0, read, bytes, 0);
            }

            md5.TransformFinalBlock(buffer, 0, 0);
            string hash = BitConverter.ToString(md5.Hash);
            md5.Clear();
            fs.Close();

            // BitConverter yields pairs like "0A-1B". Dropping the dashes leaves 32 uppercase hex
            // characters, whereas Encrypt gives lowercase.
            hash = hash.Replace("-", "");

            return hash;
        }
    }
}
