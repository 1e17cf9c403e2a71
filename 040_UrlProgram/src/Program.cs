/*
 * Lets the user switch the client between two server URLs from a console menu, saving the choice
 * to setting.ini beside the executable under section NetOption, key AdaptHttpUrl. Each URL is
 * passed through ConvertString, so the stored value is JSON string text rather than the bare URL.
 * The loop repeats until Escape is pressed.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Xml; 
using System.Runtime.Serialization.Json;

namespace UrlProgram
{
    public class Program
    {
        private static void Main(string[] args)
        {
            string settingPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "setting.ini");
            while(true)
            {
                Console.WriteLine("请选择要设置的url——1：测试服务器，2：正式服务器，esc：退出");
                Console.WriteLine("————————————————————");
                // ReadKey echoes the pressed key, which is why each reply starts with a newline.
                var key = Console.ReadKey().Key;
                // Only the top-row digit keys match; numeric keypad digits fall through to the
                // error message.
                if(key == ConsoleKey.Escape)
                        break;
                else if (key == ConsoleKey.D1)
                {
                    Utility.Serialize.INIHelper.INIWriteValue(settingPath, "NetOption", "AdaptHttpUrl",
                        ConvertString("http://test.school-portal.example", typeof(string)));
                    Console.WriteLine("\ntest设置成功......");
                }
                else if (key == ConsoleKey.D2)
                {
                    Utility.Serialize.INIHelper.INIWriteValue(settingPath, "NetOption", "AdaptHttpUrl",
                        ConvertString("http://home.school-portal.example", typeof(string)));
                    Console.WriteLine("\nhome设置成功......");
                }
                else
                    Console.WriteLine("\n输入错误!");
            }
        }



        /// <summary>
        /// 转换string类型
        /// </summary>
        private static string ConvertString(object value, Type underlyingType)
        {
            string result = null;
            using (MemoryStream stream = new MemoryStream())
            {
                XmlDictionaryWriter jsonWriter =
                                    JsonReaderWriterFactory.CreateJsonWriter(stream, Encoding.UTF8);
                // Serializes to JSON for the given type, so a string comes out wrapped in double
                // quotes.
                DataContractJsonSerializer serializer = new DataContractJsonSerializer(underlyingType);
                serializer.WriteObject(stream, value);
                jsonWriter.Flush();
                jsonWriter.Close();
                // MemoryStream.ToArray still returns the buffered bytes after the writer is
                // closed, so reading the result here is valid.
                result = Encoding.UTF8.GetString(stream.ToArray());
            }
            return result;
        }
    }
}
