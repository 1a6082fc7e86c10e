using Carpa.Utility;
using Carpa.Web.Script;
using CarpaServer.SqlCode;
using System.Web;

namespace CarpaServer.Plug
{
    /// <summary>
    /// 卸载程序处理接口
    /// </summary>
    public interface IPlugUnistall
    {
        /// <summary>
        /// 该接口用于插件的卸载钩子
        /// </summary>
        /// <param name="errmsg">如果保存的值true则值无意义，否则返回不能被卸载的错误信息。</param>
        /// <returns></returns>
        bool AllowUnistall(out string errmsg);
    }
}
