using Carpa.XiWa;
using Carpa.Web.Script;
using CarpaServer.SqlCode;
using System.Web;
using Carpa.Web.Ajax;

namespace CarpaServer.PriceProtect
{
    /// <summary>
    /// 调价规则状态
    /// </summary>
    public enum PriceRuleState
    {
        /// <summary>
        /// Add is pinned to 0 and the rest follow by position up to Deleted 3. Append new states at
        /// the end.
        /// </summary>
        Add = 0,//录入状态
        Vailding,//有效中状态
        Exec,//执行调价规则状态,用于提示是否需要二次调价
        Deleted//作废调规则状态
    }

    /// <summary>
    /// 调价详表状态
    /// </summary>
    public enum PriceDetailState
    {
        /// <summary>
        /// 新增状态
        /// </summary>
        Add,
        /// <summary>
        /// 在有效期内
        /// </summary>
        Vailding,   
        /// <summary>
        /// 过有效期
        /// </summary>
        Vailded,
        /// <summary>
        /// 所属调价规则作废时
        /// </summary>
        Deleted,
        /// <summary>
        /// 低于库存价格对应临时单
        /// </summary>
        TVailding
    }

}
