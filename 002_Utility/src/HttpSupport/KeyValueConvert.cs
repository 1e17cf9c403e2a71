/*
 * Turns a dictionary or an object's public properties into one string of name=value pairs joined
 * by '&'. Each value is URL-encoded as UTF-8, and names are left unchanged. Only primitive and
 * string values are written; null values and other types, such as decimal, DateTime or nullable
 * numbers, are skipped without error. Each method writes the separator before every pair except
 * the first by checking whether the builder is still empty.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using System.Web;
using Utility.PropertySupport;

namespace Utility.HttpSupport
{
    public static class KeyValueConvert
    {
        /// <summary>
        /// 把Dictionary中的键值对转换为 key1=value1&amp;key2=value2...
        /// </summary>
        /// <param name="dic"></param>
        /// <returns></returns>
        public static string DicToKeyValue(Dictionary<string, object> dic)
        {
            StringBuilder sb = new StringBuilder();
            if (dic != null && dic.Count > 0)
            {
                foreach (var item in dic)
                {
                    if (item.Value != null)
                    {
                        // Example: {a:1, b:"x y", c:null, d:2.5m} gives "a=1&b=x+y", because the
                        // null and decimal values are skipped and UrlEncode writes a space as '+'.
                        // Primitive values go through ToString, so doubles follow the current
                        // culture.
                        if (item.Value.GetType().IsPrimitive || item.Value.GetType() == typeof(string) && item.Value != null)
                        {
                            if (sb.Length == 0)
                            {
                                sb.AppendFormat("{0}={1}", item.Key, HttpUtility.UrlEncode(item.Value.ToString(), Encoding.UTF8));
                            }
                            else
                            {
                                sb.AppendFormat("&{0}={1}", item.Key, HttpUtility.UrlEncode(item.Value.ToString(), Encoding.UTF8));
                            }
                        }
                    }
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// 把一个类的原始类型属性生成 key1=value1&key2=value2...
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static string PrimitivePropertyToKeyValue(object obj)
        {
            if (obj == null)
                return string.Empty;
            // A boxed struct passed as obj is rejected here, while a null obj simply yields an
            // empty string.
            if (obj.GetType().IsClass == false)
                throw new ArgumentException("obj is not class");
            bool canUseAccessor = false;
            // Objects implementing IPropertyAccessor supply values through GetValue by property
            // name instead of reflection; the list of properties still comes from reflection.
            if (obj is IPropertyAccessor)
                canUseAccessor = true;
            StringBuilder sb = new StringBuilder();
            PropertyInfo[] propInfoArr = obj.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public);
            foreach (PropertyInfo item in propInfoArr)
            {
                if (item.CanRead)
                {
                    // The test uses the declared property type, so an int? or decimal property is
                    // left out even when it holds a value.
                    if (item.PropertyType.IsPrimitive || item.PropertyType == typeof(string))
                    {
                        if (sb.Length == 0)
                        {
                            object v = null;
                            if (canUseAccessor)
                            {
                                v = (obj as IPropertyAccessor).GetValue(item.Name);
                            }
                            else
                            {
                                v = item.GetValue(obj, null);
                            }
                            // A null first value appends nothing, so the builder stays empty and
                            // the next pair written still gets no leading '&'.
                            if (v != null)
                                sb.AppendFormat("{0}={1}", item.Name, HttpUtility.UrlEncode(v.ToString(), Encoding.UTF8));
                        }
                        else
                        {
                            object v = null;
                            if (canUseAccessor)
                            {
                                v = (obj as IPropertyAccessor).GetValue(item.Name);
                            }
                            else
                            {
                                v = item.GetValue(obj, null);
                            }
                            if (v != null)
                                sb.AppendFormat("&{0}={1}", item.Name, HttpUtility.UrlEncode(v.ToString(), Encoding.UTF8));
                        }
                    }
                }
            }
            // Pair order follows GetProperties, which does not promise declaration order.
            return sb.ToString();
        }


        /// <summary>
        /// 把Dictionary中的键值对转换为 "key1"="value1"&amp;"key2"=value2...
        /// </summary>
        /// <param name="dic"></param>
        /// <returns></returns>
        public static string DicToJson(Dictionary<string, object> dic)
        {
            // The output keeps the & and = layout and only adds double quotes: {a:1, b:"x"} gives
            // "a"=1&"b"="x". Keys and string values are quoted, and every value is still
            // URL-encoded.
            StringBuilder sb = new StringBuilder();
            if (dic != null && dic.Count > 0)
            {
                foreach (var item in dic)
                {
                    if (item.Value != null)
                    {
                        if (item.Value.GetType().IsPrimitive || item.Value.GetType() == typeof(string) && item.Value != null)
                        {
                            if (sb.Length == 0)
                            {
                                // Only string values are quoted; other primitives such as char or
                                // bool are written bare, so true appears as True.
                                if (item.Value.GetType() == typeof(string))
                                    sb.AppendFormat("\"{0}\"=\"{1}\"", item.Key, HttpUtility.UrlEncode(item.Value.ToString(), Encoding.UTF8));
                                else
                                    sb.AppendFormat("\"{0}\"={1}", item.Key, HttpUtility.UrlEncode(item.Value.ToString(), Encoding.UTF8));
                            }
                            else
                            {
                                if (item.Value.GetType() == typeof(string))
                                    sb.AppendFormat("&\"{0}\"=\"{1}\"", item.Key, HttpUtility.UrlEncode(item.Value.ToString(), Encoding.UTF8));
                                else
                                    sb.AppendFormat("&\"{0}\"={1}", item.Key, HttpUtility.UrlEncode(item.Value.ToString(), Encoding.UTF8));
                            }
                        }
                    }
                }
            }
            return sb.ToString();
        }

    }


}
