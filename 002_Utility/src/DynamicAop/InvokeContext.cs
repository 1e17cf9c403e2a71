using System;
using System.Collections.Generic;
using System.Reflection;
namespace Utility.DynamicAop
{
    /// <summary>
    /// 调用上下文
    /// </summary>
    public class InvokeContext
    {
        public InvokeContext()
        {
            // Arguments is created here and its setter is private, so it is never null and callers
            // only add to this one dictionary.
            this.Arguments = new Dictionary<string, object>();
        }

        /// <summary>
        /// 当前实例
        /// </summary>
        public object Instance { get; private set; }
        /// <summary>
        /// 当前调用的方法
        /// </summary>
        public MethodInfo Method { get; private set; }
        /// <summary>
        /// 当前方法的参数实例列表
        /// </summary>
        public Dictionary<string, object> Arguments { get; private set; }
        /// <summary>
        /// 方法调用中发生的异常，没有异常则为null
        /// </summary>
        public Exception Ex { get; private set; }
        /// <summary>
        /// 方法调用的返回值，如果返回值为void则返回null
        /// </summary>
        public object Result { get; private set; }

        /// <summary>
        /// 设置当前调用的实例
        /// </summary>
        /// <param name="instance">当前实例</param>
        public void SetInstance(object instance)
        {
            this.Instance = instance;
        }

        /// <summary>
        /// 设置方法的参数
        /// </summary>
        /// <param name="parameter">参数实例</param>
        /// <param name="Name">参数名称</param>
        public void SetParameter(object parameter, string Name)
        {
            // Dictionary.Add throws ArgumentException on a repeated name and ArgumentNullException
            // on a null name, so each parameter name may be recorded only once per context.
            this.Arguments.Add(Name, parameter);
        }

        /// <summary>
        /// 设置方法调用的异常实例
        /// </summary>
        /// <param name="e">异常实例</param>
        public void SetError(System.Exception e)
        {
            // Passing null clears a recorded exception, so null in Ex means no error was recorded.
            this.Ex = e;
        }

        /// <summary>
        /// 设置方法的返回值
        /// </summary>
        /// <param name="result">返回值</param>
        public void SetResult(object result)
        {
            // Null here is ambiguous: it may be a void method or a real null return.
            this.Result = result;
        }

        /// <summary>
        /// 设置当前调用的方法
        /// </summary>
        public void SetMethod(MethodInfo method)
        {
            this.Method = method;
        }
    }
}
