/*
 * A paged grid data source for receivable/payable detail rows. DoQuery fills the parameters, runs
 * Web_QueryArApAuditAccountDetail and passes the table to DealDataSource. DealDataSource walks the
 * rows in order. For some bill types it masks amounts, it blanks repeated btypeid values, and it
 * recomputes the running balance qmtotal within each btypeid group, carrying it in one variable
 * from row to row. No summary items are added.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using Carpa;
using Carpa.XiWa.WebForms;
using Carpa.XiWa.Design;
using Carpa.XiWa.Script;
using AppUtils = CarpaServer.AppUtils;

namespace CarpaServer.Account
{
    [Serializable]
    public class ArApAuditAccountDetailDataSourceProcessor : XWDbPagerDataSource
    {
        public ArApAuditAccountDetailDataSourceProcessor(Carpa.Web.Script.IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            queryParams["OperatorId"] = UserInfo.UserID;
        }

        protected override System.Data.DataTable DoQuery(Carpa.Web.Script.DbHelper dbHelper)
        {
            ((Carpa.Web.Script.IHashObject)queryParams)["IsShowAll"] = queryParams.GetValue<bool>("isshowall", true);

            return DealDataSource(dbHelper.ExecuteProcedure("Web_QueryArApAuditAccountDetail", queryParams));
        }

        /// <summary>
        /// Left empty, so this grid gets no summary items.
        /// </summary>
        public override void AddSummaryItems(Carpa.Web.Script.SummaryItemCollection items)
        {
        }

        /// <summary>
        /// 处理返回来的数据
        /// </summary>
        public DataTable DealDataSource(DataTable dt)
        {
            // A null or empty table goes back unchanged and gets no newbilltype column.
            if (dt == null || dt.Rows.Count <= 0) return dt;

            dt.Columns.Add("newbilltype", typeof(string));//新增字段处理应收账和应付账的图标问题
            // Row 0 seeds the current btypeid group and its running balance. The loop starts at 1,
            // so row 0 is never changed and its newbilltype stays null.
            string customerID = dt.Rows[0]["btypeid"].ToString();
            double temp = Convert.ToDouble(dt.Rows[0]["qmtotal"]);
            double qmtotal = 0;

            for (int i = 1; i < dt.Rows.Count; i++)
            {
                dt.Rows[i]["newbilltype"] = dt.Rows[i]["billtype"];

                // Without the cost-price permission, rows of the listed bill types get "*****" in
                // billtotal and saletotal, and in price when it is not "0".
                if ( !Limit.LIMIT_CHECKCOSTPRICE && AppUtils.ListContains("34,6,145,161,400,404,401,57", dt.Rows[i]["billtype"].ToString()))
                {
                    dt.Rows[i]["billtotal"] = "*****";
                    if (dt.Columns.Contains("price") && !"0".Equals(dt.Rows[i]["price"].ToString()))
                    {
                       dt.Rows[i]["price"] = "*****";
                    }
                    if (dt.Columns.Contains("saletotal"))
                    {
                        dt.Rows[i]["saletotal"] = "*****";
                    }
                }
               
                // A row in the current group has its btypeid cleared, so the id shows only on the
                // group's first row. customerID still holds the id, so later rows still match.
                if (customerID.Equals(dt.Rows[i]["btypeid"]))
                {
                    dt.Rows[i]["btypeid"] = null;
                    if (dt.Rows[i]["billtype"].ToString().Equals("-10"))//本年累计
                    {
                        // A -10 row shows the carried balance, unless the row just before it is a
                        // -1 row. temp is then reset to 0, so the next rows accumulate from zero.
                        if (!dt.Rows[i - 1]["billtype"].ToString().Equals("-1")) dt.Rows[i]["qmtotal"] = DigitConfig.FormattingData(temp, DigitType.Total);
                        temp = 0;
                    }
                    else if (dt.Rows[i]["billtype"].ToString().Equals("-1"))//上年累计
                    {
                        // The prior-year balance does not add temp: for example artotal 100,
                        // aptotal 20, ystotal 30, yftotal 10, zgtotal 5 gives 55.
                        qmtotal = Convert.ToDouble(dt.Rows[i]["artotal"]) - Convert.ToDouble(dt.Rows[i]["aptotal"]) - Convert.ToDouble(dt.Rows[i]["ystotal"]) + Convert.ToDouble(dt.Rows[i]["yftotal"]) - Convert.ToDouble(dt.Rows[i]["zgtotal"]);  //上年累计余额
                        dt.Rows[i]["qmtotal"] = DigitConfig.FormattingData(qmtotal, DigitType.Total);
                        temp = DigitConfig.FormattingData(qmtotal, DigitType.Total);
                    }
                    else
                    {

                        // WhichDetail must be present in queryParams, or ToString throws. For "P"
                        // or "A", a row with an empty billcode has its billtype cleared and its
                        // balance left as it is.
                        if ( (((Carpa.Web.Script.IHashObject)queryParams)["WhichDetail"].ToString().Equals("P") || ((Carpa.Web.Script.IHashObject)queryParams)["WhichDetail"].ToString().Equals("A"))
                            &&  string.IsNullOrEmpty(dt.Rows[i]["billcode"].ToString()) )
                        {
                           dt.Rows[i]["billtype"] = null;
                        }
                        else
                        {
                            // The running balance adds the previous balance: with temp 55, artotal
                            // 40 and the rest 0, qmtotal becomes 95.
                            qmtotal = Convert.ToDouble(dt.Rows[i]["artotal"]) - Convert.ToDouble(dt.Rows[i]["aptotal"]) - Convert.ToDouble(dt.Rows[i]["ystotal"]) + Convert.ToDouble(dt.Rows[i]["yftotal"]) - Convert.ToDouble(dt.Rows[i]["zgtotal"]) + temp;
                            dt.Rows[i]["qmtotal"] = DigitConfig.FormattingData(qmtotal, DigitType.Total);
                            // temp keeps the formatted value, so the next row builds on the figure
                            // that is shown.
                            temp = DigitConfig.FormattingData(qmtotal, DigitType.Total);
                        }
                    }
                }
                else
                {
                    // A new btypeid starts a group. The row keeps its id, and its qmtotal from the
                    // procedure seeds temp.
                    customerID = dt.Rows[i]["btypeid"].ToString();
                    temp = DigitConfig.FormattingData(Convert.ToDouble(dt.Rows[i]["qmtotal"]), DigitType.Total);
                }
            }

            return dt;
        }      
    }
}
