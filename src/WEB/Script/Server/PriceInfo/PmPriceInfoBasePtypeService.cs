/*
 * Initialize reads the lx page parameter (default "0") and stores a flag from PriceTrackConfig in
 * Context as btype_value. The sale flag is used for lx 0, 1, 4 and 6, and the buy flag for lx 2,
 * 3, 5 and 7.
 */
using Carpa.Web.Script;
using Carpa.Web.Ajax;
using System.Data;

namespace CarpaServer.PriceInfo
{
    /// <summary>
    /// 按商品部门查看客户管理价格浏览
    /// </summary>
    [Carpa.Web.Script.NeedLogin]
    public class PmPriceInfoBasePtypeService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();
            this.Context["btype_value"] = GetBtypeValue(this.PageParams.GetValue<string>("lx", "0"));
        }

        private string GetBtypeValue(string lx)
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                string sql = string.Empty;
                switch (lx)
                {
                    //销售
                    case "0":
                    case "1":
                    case "4":
                    case "6":
                        // The CASE maps a stored -1 to 0, so a Value of -1 returns "0" and a Value
                        // of 2 returns "2". The buy query below does the same.
                        sql = "SELECT CASE Value WHEN -1 THEN 0 ELSE Value END FROM PriceTrackConfig WHERE Name = 'SaleBtypeFlag'";
                        break;
                    //采购
                    case "2":
                    case "3":
                    case "5":
                    case "7":
                        sql = "SELECT CASE Value WHEN -1 THEN 0 ELSE Value END FROM PriceTrackConfig WHERE Name = 'BuyBtypeFlag'";
                        break;
                    default:
                        break;
                }
                return dbHelper.ExecuteScalerSQL(sql).ToString();
            }
        }
    }
}
