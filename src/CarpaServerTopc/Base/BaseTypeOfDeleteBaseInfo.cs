/*
 * Numbers the kinds of base information to delete; values 1 to 9 are consecutive, then AutoType
 * jumps to 22.
 */
namespace CarpaServer.QP.Base
{
    /// <summary>
    /// 要删除的基本信息类型
    /// </summary>
    public enum BaseTypeOfDeleteBaseInfo
    {
        Atype = 1,
        Btype = 2,
        Employee = 3,
        Ptype = 4,
        Stock = 5,
        Ltype = 6,
        Department = 7,
        AreaType = 8,
        Stype = 9,
        AutoType = 22
    }
}
