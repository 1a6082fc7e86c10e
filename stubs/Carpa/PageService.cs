// 替身：Carpa 框架的页面服务 PageService 与其特性 WebMethod、NeedSyncProxy（Carpa.Web.Ajax），
// NeedLogin、NoNeedLogin、NeedSerialized、DelayQuery（Carpa.Web.Script），以及交给页面显示的 MessageException。
// 框架建服务、设页面参数、调 Initialize，把 Context 交给页面；页面再以 [WebMethod] 的方法回调服务。
using System;
using Carpa.Web.Script;

namespace Carpa.Web.Ajax
{
    public abstract class PageService
    {
        private readonly IHashObject context = new HashObject();

        /// <summary>交给页面的上下文</summary>
        public IHashObject Context
        {
            get { return context; }
        }

        /// <summary>页面打开时的参数</summary>
        public IHashObject PageParams { get; set; }

        /// <summary>本次请求</summary>
        public System.Web.HttpContext HttpContext
        {
            get { return System.Web.HttpContext.Current; }
        }

        /// <summary>本次请求的会话</summary>
        public System.Web.SessionState.HttpSessionState Session
        {
            get { return System.Web.HttpContext.Current.Session; }
        }

        public virtual void Initialize()
        {
        }
    }

    /// <summary>页面可调用的方法</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class WebMethodAttribute : Attribute
    {
        /// <summary>调用要先登录；为 false 时，服务要求登录也可不登录调用该方法</summary>
        public bool NeedLogin { get; set; } = true;
    }

    /// <summary>方法以同步代理调用</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class NeedSyncProxyAttribute : Attribute
    {
    }
}

namespace Carpa.Web.Script
{
    /// <summary>须登录才能使用</summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method)]
    public class NeedLoginAttribute : Attribute
    {
    }

    /// <summary>不登录也能使用</summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method)]
    public class NoNeedLoginAttribute : Attribute
    {
    }

    /// <summary>数据源的字段在两次请求之间随数据源保存</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class NeedSerializedAttribute : Attribute
    {
    }

    /// <summary>数据源不在页面打开时查询，待页面要数据时再查</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class DelayQueryAttribute : Attribute
    {
    }
}

namespace Carpa.Web.Ajax
{
    /// <summary>类型导出给页面脚本使用</summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Enum | AttributeTargets.Struct)]
    public class WebTypeAttribute : Attribute
    {
    }
}

namespace Carpa.Web.Ajax
{
    /// <summary>交给页面显示的提示：页面把其消息原样告诉用户</summary>
    public class MessageException : Exception
    {
        public MessageException(string message) : base(message)
        {
        }
    }
}
