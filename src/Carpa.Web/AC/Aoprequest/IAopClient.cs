using Aop.Api.Request;

namespace Aop.Api
{
    /// <summary>
    /// AOP客户端，向阿里支付服务发起请求
    /// </summary>
    public interface IAopClient
    {
        /// <summary>
        /// 执行请求，阿里会对文件类型字段会做特别处理
        /// </summary>
        T Execute<T>(IAopRequest<T> request) where T : AopResponse;

        /// <summary>
        /// 执行请求
        /// </summary>
        T Execute<T>(IAopRequest<T> request, string session) where T : AopResponse;

        /// <summary>
        /// 执行请求
        /// </summary>
        T Execute<T>(IAopRequest<T> request, string session, string appAuthToken) where T : AopResponse;

    }
}
