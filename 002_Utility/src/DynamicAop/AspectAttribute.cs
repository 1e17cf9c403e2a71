using System;

namespace Utility.DynamicAop
{
    /// <summary>
    /// 拦截器抽象基类
    /// </summary>
    public abstract class AspectAttribute : Attribute
    {
        /// <summary>
        /// 子类覆盖该方法，执行操作，比如记录日志
        /// </summary>
        /// <param name="context"></param>
        public virtual void Action(InvokeContext context)
        { 
            
        }
    }

    /// <summary>
    /// 在执行目标方法之前被拦截器执行的Attribute抽象基类。
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public abstract class PreAspectAttribute : AspectAttribute
    {

    }

    /// <summary>
    /// 在执行目标方法之后被拦截器执行的Attribute抽象基类。
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public abstract class PostAspectAttribute : AspectAttribute
    {

    }


    /// <summary>
    /// 发生异常后，被执行的抽象基类。
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public abstract class ExceptionAspectAttribute : AspectAttribute
    {

    }
}
