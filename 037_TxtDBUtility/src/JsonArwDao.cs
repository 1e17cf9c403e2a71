/*
 * Stores a list of T as a UTF-8 text file holding one JSON object per line, in the application's
 * base directory. The constructor derives the file name from the type name. ReadAll parses each
 * line back into a T. WriteAll serializes the non-null items and overwrites the file, or deletes
 * the file when the list is null or empty. File access is wrapped in a lock on this instance, so
 * it only orders calls made through the same object.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace TxtDBUtility
{
    /// <summary>
    /// 以JSON字符串为中间媒介的通用数据访问对象。
    /// <para>需要 Newtonsoft.Json 组件的支持。</para>
    /// </summary>
    /// <typeparam name="T">
    /// 业务模型类，需要具备【无参构造函数】
    /// </typeparam>
    public class JsonArwDao<T> where T : class,new()
    {
        /// <summary>
        /// 存储模型信息的文件名
        /// <para>构造函数中会尝试自动解析它！</para>
        /// </summary>
        public string FileName { get; protected set; }

        /// <summary>
        /// 文件的操作包含有路径的 FileFullName。<seealso cref="ReadAll"/><seealso cref="WriteAll"/>
        /// </summary>
        public string FileFullName { get; protected set; }

        public JsonArwDao()
        {
            var cName = typeof(T).Name;
            var sysfix = "Info";//固定要去掉的后缀名
            // The trailing "Info" is dropped only when something remains, e.g. "UserInfo" becomes
            // "User.txt", while a type named exactly "Info" falls through to "Info.txt".
            if(cName.Length > sysfix.Length
                && cName.Substring(cName.Length - sysfix.Length) == "Info")
            {
                FileName = cName.Substring(0, cName.Length - sysfix.Length) + ".txt";
            }
            
            if (string.IsNullOrEmpty(FileName))
            {
                FileName = typeof(T).Name + ".txt";
            }
            // The path is resolved against the current AppDomain's base directory, not the working
            // directory.
            FileFullName = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, FileName);
        }

        /// <summary>
        /// 加载所有数据
        /// </summary>
        /// <returns>失败或没有数据则返回空集合</returns>
        public virtual List<T> ReadAll()
        {
            var list = new List<T>();

            if (System.IO.File.Exists(FileFullName))
            {
                string[] lines = null;
                // Only the file read is locked; the lines are parsed after the lock is released.
                lock (this)
                {
                    lines = System.IO.File.ReadAllLines(FileFullName, Encoding.UTF8);
                }

                if (lines != null && lines.Length > 0)
                {
                    foreach(var line in lines)
                    {
                        // Each line is parsed on its own, so every record must sit on a single
                        // line.
                        var info = JsonConvert.DeserializeObject<T>(line);
                        if(info != null) list.Add(info);
                    }
                }
            }

            // A missing file yields an empty list rather than null.
            return list;
        }

        /// <summary>
        /// 将集合数据保存为文件数据，注意空集会清空文件
        /// </summary>
        /// <param name="list"></param>
        public virtual void WriteAll(List<T> list)
        {
            List<string> lsLineData = new List<string>();
            if(list != null && list.Count > 0)
            {
                //转为string
                foreach(var info in list)
                {
                    // Null items are skipped, so the file can hold fewer lines than the list has
                    // entries.
                    if (info == null) continue;
                    // Default formatting emits no indentation, keeping each object on one line as
                    // ReadAll expects.
                    var str = JsonConvert.SerializeObject(info);

                    lsLineData.Add(str);
                }

                //确保文件目录存在
                var fileDir = Path.GetDirectoryName(this.FileFullName);
                if (!string.IsNullOrEmpty(fileDir) && !Directory.Exists(fileDir)) Directory.CreateDirectory(fileDir);

                //确保文件存在
                lock(this)
                {
                    if(!System.IO.File.Exists(FileFullName))
                        System.IO.File.Create(FileFullName).Close();

                    //覆盖写入文件
                    System.IO.File.WriteAllLines(FileFullName, lsLineData.ToArray(), Encoding.UTF8);
                }
            }
            else
            {//清空文件
                // Deleting the file makes a later ReadAll return an empty list.
                lock(this)
                {
                    if(System.IO.File.Exists(FileFullName))
                        System.IO.File.Delete(FileFullName);
                }
            }
        }

    }
}
