/*
 * Declares creating, loading by string key and saving of a grid bill.
 */
using Carpa.Web.Script;

namespace CarpaServer.QP
{
    /// <summary>
    /// 表格单据模型接口
    /// </summary>
    public interface IGridModelHelper
    {
        IHashObject NewBill();
        IHashObject LoadBill(string key);
        IHashObjectList SaveBill(IHashObject bill);
    }
}
