/*
 * Contracts for turning a raw response body into a typed AopResponse: a parser builds the response
 * and its sign item, and a reader exposes response fields to conversion delegates.
 */
using System;
using System.Collections;
namespace Aop.Api.Parser
{
    /// <summary>
    /// Builds a value of the given type from a reader; it is passed into reference and list reads
    /// so each nested object or list item is constructed the same way.
    /// </summary>
    public delegate object DAopConvert(IAopReader reader, Type type);

    public interface IAopReader
    {
        bool HasReturnField(object name);
        object GetPrimitiveObject(object name);
        object GetReferenceObject(object name, Type type, DAopConvert convert);
        IList GetListObjects(string listName, string itemName, Type type, DAopConvert convert);
    }

    public interface IAopParser<T> where T : AopResponse
    {
        /// <summary>
        /// API请求响应消息解析
        /// </summary>
        /// <param name="body"></param>
        /// <param name="charset"></param>
        /// <returns></returns>
        T Parse(string body, string charset);

        SignItem GetSignItem(Request.IAopRequest<T> request, T response);
    }
}
