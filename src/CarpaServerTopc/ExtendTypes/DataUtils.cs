/*
 * Bill category codes, with explicit gaps at 4 and 7, so values are not positions.
 */
using System.Data.Common;
using Carpa.Web.Script;
using Carpa.Web.Ajax;

namespace CarpaServer.Help
{
    public enum BillParentType
    {
        SAL = 1,//销售
        BUY = 2,//采购
        STOCK = 3,//库存
        COME = 5,
        FINANCE = 6,
        REPAIR = 8,
        VIP = 9,
        TE = 10
    }
}
