/*
 * Looks up request parameters by the name of a field, given as a lambda such as () => someField,
 * in either parsed multipart data or a NameValueCollection. Each Validate copies a found value
 * into str and returns true; otherwise it returns false and leaves str unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel.Channels;
using System.Linq.Expressions;
using HttpCommon.MyUtility;
using System.ServiceModel.Web;
using System.Collections.Specialized;

namespace HttpCommon.Helper
{
    public static class ParaHelper
    {
        /// <summary>
        /// 检查参数是否存在
        /// </summary>
        public static bool Validate<T>(List<MultipartParserData> data, ref string str, Expression<Func<T>> fieldExpression)
        {
            var flag = true;
            var name = ExtractFieldName(fieldExpression);

            // Name matching is exact and case-sensitive. When field names are duplicated, the
            // first part wins.
            var fd = data.FirstOrDefault(x => x.FieldName == name);
            if (fd != null)
            {
                str = fd.FieldValue;
            }
            else
            {
                flag = false;
            }
            return flag;
        }

        /// <summary>
        /// 检查参数是否存在
        /// </summary>
        public static bool Validate<T>(NameValueCollection nvc, ref string str, Expression<Func<T>> fieldExpression)
        {
            var flag = true;
            var name = ExtractFieldName(fieldExpression);

            // A NameValueCollection joins a key sent twice into one comma-separated value.
            if (nvc[name] == null)
            {
                flag = false;
            }
            else
            {
                str = nvc[name];
            }
            return flag;
        }
        public static string ExtractFieldName<T>(Expression<Func<T>> fieldExpression)
        {
            if (fieldExpression == null)
            {
                throw new ArgumentNullException("fieldExpression");
            }
            var memberExp = fieldExpression.Body as MemberExpression;
            if (memberExp == null)
            {
                throw new ArgumentException(
                    "The expression is not a member access expression.", "fieldExpression");
            }
            // Properties and other members are rejected. A captured local variable still passes,
            // because it is compiled into a field of a closure class.
            if (memberExp.Member as System.Reflection.FieldInfo == null)
            {
                throw new ArgumentException(
                    "The member access expression does not access a field.", "fieldExpression");
            }
            return memberExp.Member.Name;
        }
    }
}
