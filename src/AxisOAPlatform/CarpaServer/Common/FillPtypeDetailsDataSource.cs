/*
 * Loads the goods lines for the given bill ids from a stored procedure. It then lowers each line's
 * qty by fapiaoqty and recomputes the line's amounts from the quantity that remains.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.Common
{
    /// <summary>
    /// 获取单据商品明细
    /// </summary>
    [Serializable]
    public class FillPtypeDetailsDataSource : XWDbPagerDataSource
    {

        public FillPtypeDetailsDataSource(string billnumberids)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams["billnumberids"] = billnumberids;

        }
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // A null or empty id string returns an empty table without touching the database.
            if (string.IsNullOrEmpty(queryParams.GetValue<string>("billnumberids"))) return new DataTable();

            DataTable dt = dbHelper.ExecuteProcedure("Wx_Web_InvoiceLoadPtype",
                this.queryParams["billnumberids"] 

              );
            foreach (DataRow dr in dt.Rows)
            {
                // The remaining quantity never goes below zero: qty 10 with fapiaoqty 4 gives 6,
                // and fapiaoqty 12 gives 0.
                if ((decimal)dr["qty"] - (decimal)dr["fapiaoqty"] <= 0)
                    dr["qty"] = 0;
                else
					dr["qty"] = (decimal)dr["qty"] - (decimal)dr["fapiaoqty"];

				dr["total"] = Math.Round((decimal)dr["qty"] * (decimal)dr["price"], 2);
				dr["taxtotal"] = Math.Round((decimal)dr["qty"] * (decimal)dr["taxprice"], 2);
                // This uses the two amounts that were just rounded, so it must come after them.
                dr["totaltax"] = (decimal)dr["taxtotal"] - (decimal)dr["total"];
            }

            return dt;
        }
    }

}
