using Carpa.Web.Script;
using CarpaServer.Common;

namespace CarpaServer.Vch
{
    /// <summary>
    /// 单据页面的公共方法
    /// </summary>
    public static class VchFunctionUtils
    {
        /// <summary>
        /// 审核按钮是否显示：本门店的 buy（进货订单）或 sale（销售订单）启用了审核流程时显示
        /// </summary>
        public static bool getVisible(string type)
        {
            BillType billType = type == "buy" ? BillType.BUYORDER_VCHTYPE : BillType.SALEORDER_VCHTYPE;
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                dbHelper.AddParameter("@billtype", (int)billType);
                dbHelper.AddParameter("@stypeid", UserInfo.StypeID);
                return dbHelper.Select("SELECT TOP 1 1 FROM AuditingFlowSet WHERE BillType=@billtype AND StypeID=@stypeid AND IfUse=1").Count > 0;
            }
        }

        /// <summary>
        /// 未删除的币种（CId、FullName）
        /// </summary>
        public static IHashObjectList GetAllCurrencyList()
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                return dbHelper.Select("SELECT CId,FullName FROM Ac_Currency WHERE Deleted=0");
            }
        }
    }
}
