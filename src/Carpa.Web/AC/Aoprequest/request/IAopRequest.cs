/*
 * Contract every request handed to an AOP client fulfils: it names the API, carries notify URL,
 * terminal, product code and version settings, and supplies its parameters as a string dictionary.
 */
using System;
using System.Collections.Generic;
using Aop.Api.Util;

namespace Aop.Api.Request
{
    /// <summary>
    /// Aop请求接口，可以实现该接口来定制自己的Request
    /// </summary>
    public interface IAopRequest<T> where T : AopResponse {
        string GetNotifyUrl();
        void SetNotifyUrl(string notifyUrl);
        string GetApiName();
        string GetTerminalType();
        void SetTerminalType(string terminalType);
        string GetTerminalInfo();
        void SetTerminalInfo(string terminalInfo);
        string GetProdCode();
        void SetProdCode(string prodCode);
        void SetApiVersion(string apiVersion);
        string GetApiVersion();

        IDictionary<string, String> GetParameters();
    }

    public interface IAopUploadRequest<T> : IAopRequest<T> where T : AopResponse
    {
        /// <summary>
        /// Upload requests return file fields here, separate from the string-only dictionary
        /// returned by GetParameters.
        /// </summary>
        IDictionary<String, FileItem> GetFileParameters();
    }
}
