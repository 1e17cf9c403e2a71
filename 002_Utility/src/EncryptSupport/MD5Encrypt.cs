/*
 * Computes MD5 digests as hex strings, either of a string's UTF-8 bytes or of a file's contents
 * read in chunks. The two methods differ in letter case: Encrypt gives lowercase hex and
 * EncryptFile gives uppercase, so their results match only when compared ignoring case.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Utility.EncryptSupport
{
    public static class MD5Encrypt
    {
        public static string Encrypt(string text)
        {
            byte[] result = Encoding.UTF8.GetBytes(text);
            MD5 md5 = new MD5CryptoServiceProvider();
            byte[] output = md5.ComputeHash(result);
            string passwr = "";
            foreach (var item in output)
            {
                // A byte below 16 prints as a single hex digit, so the added leading zero keeps
                // every byte two characters wide: 0x0A becomes "0a", giving 32 characters for the
                // 16 hash bytes.
                if (item < 16)
                {
                    passwr += "0" + item.ToString("x");
                }
                else
                {
                    passwr += item.ToString("x");
                }
            }
            return passwr;
        }

        /// <summary>
        ///  获取文件的MD5值
        /// </summary>
        /// <param name="path"></param>
        /// <param name="bufferSize"></param>
        /// <returns></returns>
        public static string EncryptFile(string path, int bufferSize = 1024 * 16)
        {
            //检查文件是否存在，如果文件存在则进行计算，否则抛出异常
            if (!File.Exists(path))
                throw new ArgumentException(string.Format("<{0}>, 不存在", path));
            byte[] buffer = new byte[bufferSize];

            var stream = File.Open(path,FileMode.Open,FileAccess.Read,FileShare.ReadWrite);

            HashAlgorithm algorithm = new MD5CryptoServiceProvider();
            int readLen = 0;
            // TransformBlock copies its input into this output buffer, which is sized like buffer
            // so each chunk fits.
            byte[] hashByte = new byte[bufferSize];
            //之所以判断最后一块是否为0，这是由TransformBlock方法决定的，该方法第一个参数不能为null
            while ((readLen = stream.Read(buffer, 0, buffer.Length)) > 0)
                algorithm.TransformBlock(buffer, 0, readLen, hashByte, 0);
            // The empty final block ends the hash; algorithm.Hash can only be read after this
            // call.
            algorithm.TransformFinalBlock(buffer, 0, 0);
            string md = BitConverter.ToString(algorithm.Hash);
            algorithm.Clear(); //释放资源
            stream.Close(); //释放资源
            // BitConverter joins the bytes with dashes, as in "0A-1B", and they are removed here.
            md = md.Replace("-", "");
            return md; //返回计算的MD5值
        }

    }



}
