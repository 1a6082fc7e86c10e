/// <summary>
/// //////////////////// 品牌流程明细 ///////////////////
/// </summary>

using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa;
using Carpa.XiWa.Script;
using Carpa.XiWa.CommonDS.Structure;
using Carpa.XiWa.CommonDS.Misc;
using Carpa.Web;

namespace CarpaServer
{
    [Serializable]
    public class LanvatoProcessDataSource : XWDbPagerDataSource
    {
        public LanvatoProcessDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            // Keeps the caller's parameter object, from which DoQuery reads the two bill number
            // ids and the goods bill type.
            queryParams = pageParams;
        }

        /// <summary>
        /// Binds four parameters and runs the stored procedure, returning its table; the detail id
        /// is fixed at -1 and the bill type falls back to an empty string.
        /// </summary>
        protected override System.Data.DataTable DoQuery(DbHelper dbHelper)
        {
            dbHelper.AddParameter("@GoodsBillId", queryParams["goodsbillnumberid"]);
            dbHelper.AddParameter("@MoneyBillId", queryParams["moneybillnumberid"]);
            dbHelper.AddParameter("@BillType", queryParams.GetValue<string>("goodsbilltype", ""));
            dbHelper.AddParameter("@DetailId", -1);
            DataTable dt = dbHelper.ExecuteProcedure("Gp_QueryBillLanvatoInfo");
            return dt;
        }
    }
}
