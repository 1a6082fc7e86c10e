/*
 * Queries a date-ranged bill list through a stored procedure, using filters that the constructor
 * stores. It declares three summary columns and fills noinvoicetotal on each row before returning
 * the table. The stored values and the current user id go to the procedure by position, in a fixed
 * order.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.Common
{
    /// <summary>
    /// 获取单据列表
    /// </summary>
    [Serializable]
    public class FillWxInvoiceSelectBillDataSource : XWDbPagerDataSource
    {

        /// <summary>
        /// 获取单据时间范围
        /// </summary>
        /// <param name="startDate">开始时间</param>
        /// <param name="endDate">结束时间</param>
        public FillWxInvoiceSelectBillDataSource(string startDate, string endDate, string szBillType, string btypeid, string stypeid, int state)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams["startDate"] = startDate;
            this.queryParams["endDate"] = endDate;
            this.queryParams["szBtypeID"] = btypeid;
            this.queryParams["szBillType"] = szBillType;
            this.queryParams["stypeid"] = stypeid;
            // state is stored as an int and read back with GetValue<int> in DoQuery.
            this.queryParams["state"] = state;
        }

        /// <summary>
        /// 定义统计项
        /// </summary>
        /// <param name="items">统计项集合</param>
        public override void AddSummaryItems(SummaryItemCollection items)
        {
            // Each name refers to a column of the table that DoQuery returns.
            items.Add("totalmoney");
            items.Add("taxtotal");
            items.Add("noinvoicetotal");
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            DataTable dt = dbHelper.ExecuteProcedure("Gp_WXInvoiceQueryOldBill",
                this.queryParams["startDate"],//单据开始日期
                this.queryParams["endDate"],//单据结束日期
                this.queryParams["szBtypeID"],//往来单位编号
                this.queryParams.GetValue("szEtypeid", ""),//人员编号
                this.queryParams.GetValue("szKtypeid", ""),//仓库编号
                this.queryParams.GetValue("stypeid", ""),//部门编号
                this.queryParams.GetValue("szBillCode", ""),//单据编号
                this.queryParams["szBillType"],//单据类型
                this.queryParams.GetValue<int>("state"),//状态 
                this.queryParams.GetValue("ptypeid", ""),//商品编码
                UserInfo.UserID
            );

            //重新计算开票金额
            foreach (DataRow dr in dt.Rows)
            {
                // For example, totalmoney 100 and taxtotal 30 give noinvoicetotal 70. Both columns
                // must hold decimals, or the cast throws.
                dr["noinvoicetotal"] = (decimal)dr["totalmoney"] - (decimal)dr["taxtotal"];
            }

            return dt;
        }
    }


}
