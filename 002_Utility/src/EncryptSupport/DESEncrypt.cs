/*
 * Encrypts and decrypts text with DES, writing the ciphertext as an uppercase hex string and
 * reading it back. Both directions use the given key string, or Defaultkey when none is passed.
 * They take the first eight characters of its MD5 hex digest as ASCII bytes to form the 8-byte
 * key, and they use those same bytes as the IV. Text becomes bytes through Encoding.Default, so a
 * string decrypts to the same text only where the default encoding matches the one used to
 * encrypt.
 */
using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;


namespace Utility.EncryptSupport
{
    public class DESEncrypt
    {
        //默认密钥
        private static readonly string Defaultkey = "defaultkey";

        public DESEncrypt()
        {
        }

        /// <summary>
        /// 加密数据默认密钥为 defaultkey
        /// </summary>
        /// <param name="Text">需要加密的字符串</param>
        /// <returns></returns>
        public static string Encrypt(string Text)
        {
            return Encrypt(Text, Defaultkey);
        }

        /// <summary>
        /// 加密数据，加密是可以选择密钥
        /// </summary>
        /// <param name="Text">需要加密的字符串</param>
        /// <param name="sKey">自定义密钥</param>
        /// <returns></returns>
        public static string Encrypt(string Text, string sKey)
        {
            //采用DES加密，提供对称密钥加密算法包装的基类。
            DESCryptoServiceProvider des = new DESCryptoServiceProvider();
            // The provider keeps its defaults, CBC mode with PKCS7 padding, so the ciphertext is
            // the input rounded up to the next multiple of 8 bytes: 5 input bytes give 8, exactly
            // 8 give 16.
            byte[] inputByteArry;
            //待加密的数据
            inputByteArry = System.Text.Encoding.Default.GetBytes(Text);
            //以byte数组的形式返回给符串key的MD5摘要
            des.Key = ASCIIEncoding.ASCII.GetBytes(System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile(sKey, "md5").Substring(0, 8));
            //获取或设置初始化向量对称算法的秘密密钥
            des.IV = ASCIIEncoding.ASCII.GetBytes(System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile(sKey, "md5").Substring(0, 8));
            // Key and IV are set above because CreateEncryptor takes them at the moment it is
            // called.
            System.IO.MemoryStream ms = new System.IO.MemoryStream(); //申请内存
            CryptoStream cs = new CryptoStream(ms, des.CreateEncryptor(), CryptoStreamMode.Write); //定义输出流
            cs.Write(inputByteArry, 0, inputByteArry.Length); //写入输出流
            cs.FlushFinalBlock(); //写入当前操作，并清空流

            //构造加密后的字符串
            StringBuilder ret = new StringBuilder();
            foreach (byte b in ms.ToArray())
            {
                // Each ciphertext byte becomes two uppercase hex digits, so 8 ciphertext bytes
                // give a 16-character result, which is the format Decrypt parses.
                ret.AppendFormat("{0:X2}", b);
            }
            return ret.ToString();
        }

        /// <summary>
        /// 解密数据，默认密钥为：defaultkey
        /// </summary>
        /// <param name="Text">需要解密的字符串</param>
        /// <returns></returns>
        public static string Decrypt(string Text)
        {
            return Decrypt(Text, Defaultkey);
        }

        /// <summary>
        /// 解密数据，可以选择解密密钥
        /// </summary>
        /// <param name="Text">需要解密的字符串</param>
        /// <param name="sKey">解密密钥</param>
        /// <returns></returns>
        public static string Decrypt(string Text, string sKey)
        {
            //采用DES（数据加密标准）提供对称密钥加密算法包装的基类。
            DESCryptoServiceProvider des = new DESCryptoServiceProvider();

            //该构造函数将采用的元素数转换为指定的字符串，并返回采用的元素数字节数组。返回（str.Length / 2）的字节数组。
            int len;
            // Every two characters form one byte. The integer division drops an odd trailing
            // character, and a non-hex pair makes Convert.ToInt32 throw FormatException.
            len = Text.Length / 2;
            byte[] inputByteArray = new byte[len];
            int x, i;
            for (x = 0; x < len; x++)
            {
                // 将指定的字符串转为等效的32位有符号整数。（该参数为字符串,第二个数为转换的中的基）
                i = Convert.ToInt32(Text.Substring(x * 2, 2), 16);
                //转换32位（0~255）之间为8位
                inputByteArray[x] = (byte)i;
            }
            //获取密钥数组和偏移量
            //获取或设置用于对称算法的密钥。ASCII.GetBytes:按照换码格式标准编号转为其等效的字符串
            des.Key = ASCIIEncoding.ASCII.GetBytes(System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile(sKey, "md5").Substring(0, 8));
            //获取和设置初始化向量对称算法的秘密密钥 
            des.IV = ASCIIEncoding.ASCII.GetBytes(System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile(sKey, "md5").Substring(0, 8));
            System.IO.MemoryStream ms = new System.IO.MemoryStream();//申请内存
            CryptoStream cs = new CryptoStream(ms, des.CreateDecryptor(), CryptoStreamMode.Write);//定义输出流
            cs.Write(inputByteArray, 0, inputByteArray.Length);//写入输出流
            // FlushFinalBlock strips the padding; with a different key or altered text it throws
            // CryptographicException instead of returning text.
            cs.FlushFinalBlock();//写入当前操作，并清空流
            // Only the bytes written to the MemoryStream are decoded, so the plain text comes back
            // without padding.
            return System.Text.Encoding.Default.GetString(ms.ToArray());
        }
    }
}
