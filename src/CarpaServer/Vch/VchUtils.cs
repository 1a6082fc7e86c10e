using System;
using Carpa.Web.Script;

namespace CarpaServer.Vch
{
    /// <summary>
    /// 单据校验：校验不通过时抛出 PassVch_CheckException，由调用方把其中的结果交给页面
    /// </summary>
    public static class VchUtils
    {
        /// <summary>
        /// 条件成立时报错：结果的 type 为 error，message 为提示
        /// </summary>
        public static void CheckError(bool condition, string message)
        {
            if (!condition) return;
            HashObject result = new HashObject();
            result["type"] = "error";
            result["message"] = message;
            throw new PassVch_CheckException(result);
        }
    }

    /// <summary>
    /// 单据校验不通过：Result 是交给页面的结果（type、message 等）
    /// </summary>
    public class PassVch_CheckException : Exception
    {
        public PassVch_CheckException(IHashObject result)
            : base(Convert.ToString(result["message"]))
        {
            Result = result;
        }

        public IHashObject Result { get; private set; }
    }
}
