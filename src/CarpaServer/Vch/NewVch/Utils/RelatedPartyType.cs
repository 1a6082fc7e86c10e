/*
 * Kinds of related party: 0 is Customer, 1 Supplier and 2 All.
 */
namespace CarpaServer.Vch.NewVch.Utils
{
    /// <summary>
    /// 往来单位类型
    /// </summary>
    public enum RelatedPartyType
    {
        Customer,
        Supplier,
        All
    }
}
