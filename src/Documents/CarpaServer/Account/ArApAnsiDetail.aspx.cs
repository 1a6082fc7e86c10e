/*
 * Serves a paged receivable/payable detail report. The constructor adds the operator id to the
 * query parameters, and DoQuery sets the show-all flag, runs the stored procedure and hands the
 * table to DealDataSource. That pass walks rows grouped by trading unit, masks amounts the user
 * may not see, and rewrites qmtotal as a running balance that restarts whenever btypeid changes.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using Carpa.XiWa.Script;
using Carpa.Web.Script;

namespace CarpaServer.Account
{
    [Serializable]
    public class ArApAnsiDetailData_PtypeSource : XWDbPagerDataSource 
    {
        public ArApAnsiDetailData_PtypeSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString) 
        {
            queryParams = pageParams;
            // This writes into the same parameter object the caller passed in, so the caller sees
            // OperatorId too.
            queryParams["OperatorId"] = UserInfo.UserID;
        }

        protected override System.Data.DataTable DoQuery(DbHelper dbHelper)
        {
            // Reads the lowercase key with a default of true and stores it under IsShowAll before
            // the procedure runs.
            queryParams["IsShowAll"] = queryParams.GetValue<bool>("isshowall", true);
            return DealDataSource(dbHelper.ExecuteProcedure("Web_QueryArApAuditAccountDetail", queryParams));
        }

        /// <summary>
        /// Adds no summary items.
        /// </summary>
        public override void AddSummaryItems(SummaryItemCollection items)
        {
        }

        public DataTable DealDataSource(DataTable dt)
        {
            // A null or empty result is returned untouched, which also keeps the Rows[0] reads
            // below in range.
            if (dt == null || dt.Rows.Count <= 0)
                return dt;
            dt.Columns.Add("newbilltype", typeof(string));

            // Row 0 only seeds the current unit and its opening balance, because the loop starts
            // at row 1.
            string btypeid = dt.Rows[0]["btypeid"].ToString();//存储上一行的往来单位
            double qmtotal = Convert.ToDouble(dt.Rows[0]["qmtotal"]);//期初金额
            double curqmtotal = 0;//当前期末金额

            for (int i = 1; i < dt.Rows.Count; i++)
            {
                dt.Rows[i]["newbilltype"] = dt.Rows[i]["billtype"];

                #region 金额权限控制
                // Without the cost-price right, the listed bill types show ***** for billtotal and
                // saletotal, and for price and ntaxprice only when price is not 0.
                if (!Limit.LIMIT_CHECKCOSTPRICE && AppUtils.ListContains("34,6,145,161,400,404,401,57", dt.Rows[i]["billtype"].ToString()))
                {
                    dt.Rows[i]["billtotal"] = "*****";
                    if (dt.Columns.Contains("price") && !"0".Equals(dt.Rows[i]["price"].ToString()))
                    {
                        dt.Rows[i]["price"] = "*****";
                        dt.Rows[i]["ntaxprice"] = "*****";
                    }
                    if (dt.Columns.Contains("saletotal"))
                    {
                        dt.Rows[i]["saletotal"] = "*****";
                    }
                }
                #endregion

                #region 金额计算
                if (btypeid.Equals(dt.Rows[i]["btypeid"]))//说明当前往来单位没有变
                {
                    // Only the displayed cell is blanked, and comparisons keep using the btypeid
                    // variable.
                    dt.Rows[i]["btypeid"] = null;//往来单位不显示
                    if (dt.Rows[i]["billtype"].ToString().Equals("-10"))//期初金额
                    {
                        // An opening row right after a total row is left blank; either way the
                        // carried balance resets to 0.
                        if (!dt.Rows[i - 1]["billtype"].ToString().Equals("-1"))
                            dt.Rows[i]["qmtotal"] = DigitConfig.FormattingData(qmtotal, DigitType.Total);//如果上一行是合计，期末余额则不再显示
                        qmtotal = 0;//每卡变换一个往来单位期初余额重新为0
                    }
                    else if (dt.Rows[i]["billtype"].ToString().Equals("-1"))//合计
                    {
                        // A total row gets artotal − aptotal − ystotal + yftotal − zgtotal without
                        // the carried balance, e.g. 100 − 30 − 20 + 10 − 5 = 55, and that value is
                        // carried on.
                        curqmtotal = Convert.ToDouble(dt.Rows[i]["artotal"]) - Convert.ToDouble(dt.Rows[i]["aptotal"]) - Convert.ToDouble(dt.Rows[i]["ystotal"]) + Convert.ToDouble(dt.Rows[i]["yftotal"]) - Convert.ToDouble(dt.Rows[i]["zgtotal"]);
                        dt.Rows[i]["qmtotal"] = DigitConfig.FormattingData(curqmtotal, DigitType.Total);
                        qmtotal = DigitConfig.FormattingData(curqmtotal, DigitType.Total);//更新qmtotal为当前往来单位合计行的金额
                    }
                    else
                    {
                        // For P or A detail, rows with no billcode lose their billtype and leave
                        // the balance alone.
                        if ((queryParams["WhichDetail"].ToString().Equals("P") || queryParams["WhichDetail"].ToString().Equals("A")) && string.IsNullOrEmpty(dt.Rows[i]["billcode"].ToString()))
                        {
                            dt.Rows[i]["billtype"] = null;//期初单据无总账科目
                        }
                        else
                        {
                            // A detail row adds its movement to the carried balance, e.g. a
                            // carried 200 with artotal 50 and the others 0 gives 250.
                            curqmtotal = Convert.ToDouble(dt.Rows[i]["artotal"]) - Convert.ToDouble(dt.Rows[i]["aptotal"]) - Convert.ToDouble(dt.Rows[i]["ystotal"]) + Convert.ToDouble(dt.Rows[i]["yftotal"]) - Convert.ToDouble(dt.Rows[i]["zgtotal"]) + qmtotal;
                            dt.Rows[i]["qmtotal"] = DigitConfig.FormattingData(curqmtotal, DigitType.Total);
                            qmtotal = DigitConfig.FormattingData(curqmtotal, DigitType.Total);//更新期末总金额
                        }
                    }
                }
                else
                {
                    // A new unit keeps its btypeid visible, and its own qmtotal becomes the
                    // opening balance.
                    btypeid = dt.Rows[i]["btypeid"].ToString();//再次存储当前往来单位ID
                    qmtotal = DigitConfig.FormattingData(Convert.ToDouble(dt.Rows[i]["qmtotal"]), DigitType.Total);//切换往来单位后更新期初值给新往来单位
                }
                #endregion

            }
            return dt;
        }
    }
}
