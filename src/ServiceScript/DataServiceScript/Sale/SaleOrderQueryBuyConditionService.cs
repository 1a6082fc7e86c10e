/*
 * Sets up the buy-condition query page. It exposes a currency-column switch, a currency list, and
 * two choices between label values that depend on user and app settings.
 */
using Carpa.Web.Ajax;
using Carpa.Web.Script;

namespace CarpaServer.Sale
{
    [NeedLogin]
    public class SaleOrderQueryBuyConditionService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();
            Context["cidVisible"] = SysData.IsForeignCurrency;
            using (DbHelper db = AppUtils.CreateDbHelper())
            {
                // The UNION puts a CId 0 row with an empty name ahead of the non-deleted
                // currencies, giving the list an empty first choice.
                Context["cList"] = db.Select(
                    "SELECT 0 CId,'' FullName\r\nUNION ALL\r\nSELECT CId,FullName FROM Ac_Currency WHERE Deleted=0");
                
            }
            Context["btypename"] = UserConfig.BtypeAll ? "rmbtype" : "rmjtype";
            Context["BtypeFullName"] =AppUtils.GetBtypeAll("1") =="1"?"客户名称：":"往来单位：";
        }
    }
}
