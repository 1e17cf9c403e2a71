// Stand-in for Prism 4's PropertySupport (Prism 4 is not served).
using System;
using System.Linq.Expressions;
using System.Reflection;

namespace Microsoft.Practices.Prism.ViewModel
{
    public static class PropertySupport
    {
        /// <summary>
        /// The name of the property in an expression such as () => this.Name.
        /// </summary>
        public static string ExtractPropertyName<T>(Expression<Func<T>> propertyExpression)
        {
            if (propertyExpression == null)
                throw new ArgumentNullException("propertyExpression");
            var member = propertyExpression.Body as MemberExpression;
            if (member == null)
                throw new ArgumentException("The expression is not a member access expression.", "propertyExpression");
            var property = member.Member as PropertyInfo;
            if (property == null)
                throw new ArgumentException("The member access expression does not access a property.", "propertyExpression");
            if (property.GetGetMethod(true).IsStatic)
                throw new ArgumentException("The referenced property is a static property.", "propertyExpression");
            return member.Member.Name;
        }
    }
}
