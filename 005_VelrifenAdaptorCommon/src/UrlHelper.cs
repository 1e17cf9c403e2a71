using System;
using System.Linq.Expressions;

namespace Velrifen.Adaptor.Common
{
    public class UrlHelper
    {
        private string suffix;
        public UrlHelper(string url,string contollerSuffix = "Controller")
        {
            this.HttpUrl = url;
            suffix = contollerSuffix;
        }

        public string HttpUrl { get; private set; }


        public string GetUrl<T, TResult>(Expression<Func<T, TResult>> expression)
        {
            return GetUrl(HttpUrl, expression);
        }

        public string GetUrl<T>(Expression<Action<T>> expression)
        {
            return GetUrl(HttpUrl, expression);
        }

        public string GetUrl<T, TResult>(string url, Expression<Func<T, TResult>> expression)
        {
            string action =(((MethodCallExpression)expression.Body).Method.Name);
            string controller = string.Empty;
            Type type = typeof(T);
            if (!type.IsInterface)
            {
                throw new Exception("T must be Interface");
            }
            if (type.Name.Length > 1+suffix.Length)
            {
                controller = type.Name.Substring(1, type.Name.Length - suffix.Length - 1);
            }
            else
            {
                controller = type.Name;
            }
            return String.Format("{0}/api/{1}/{2}", url, controller, action);
        }

        public string GetUrl<T>(string url, Expression<Action<T>> expression)
        {
            string action = (((MethodCallExpression)expression.Body).Method.Name);
            string controller = string.Empty;
            Type type = typeof(T);
            if (!type.IsInterface)
            {
                throw new Exception("T must be Interface");
            }
            if (type.Name.Length > 1 + suffix.Length)
            {
                controller = type.Name.Substring(1, type.Name.Length - suffix.Length - 1);
            }
            else
            {
                controller = type.Name;
            }
            return String.Format("{0}/api/{1}/{2}", url, controller, action);
        }
    }
}
