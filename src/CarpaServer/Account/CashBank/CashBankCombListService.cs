/*
 * Serves the result page of the related-unit balance report. Initialize picks a column title from
 * the query type, copies the dates and names into the context, and creates the nested paged data
 * source. That source sends the query parameters to Web_QueryCashBankCombList, asking for ten rows
 * per page on screen and one very large page when printing. From index 6 onward, the returned
 * columns come in pairs. ExpandColumn turns each pair into original-currency and local-currency
 * columns, and AddSummaryItems totals them together with totalfor and total.
 */
using System;
using AjaxPro;
using Carpa.Web;
using Carpa.Web.Ajax;
using Carpa.Web.Script;
using Carpa.Web;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using System.Data;
using System.Data.SqlClient;
using Carpa;

namespace CarpaServer.Account
{
    /// <summary>
    /// “相关单位往来余额表”查询结果表Service . 
    /// </summary>
    [NeedLogin]
    public class CashBankCombListService : PageService
    {
        /// <summary>
        /// 页面初始化方法。
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            // Only querytype B, E and D set a title. Any other value leaves title unset in the
            // context.
            switch (PageParams.GetValue<string>("querytype", ""))
            {
                case "B":
                    this.Context["title"] = "结算单位";
                    break;
                case "E":
                    this.Context["title"] = "职员";
                    break;
                case "D":
                    this.Context["title"] = "部门";
                    break;
            }
            this.Context["StartDate"] = PageParams.GetValue<DateTime>("startdate").ToShortDateString();
            this.Context["EndDate"] = PageParams.GetValue<DateTime>("enddate").ToShortDateString();
            this.Context["sfullname"] = PageParams["sfullname"];
            this.Context["ctype"] = PageParams["accfullname"];

            this.Context["IsA8"] = AppUtils.productName == "A8";

            // The source receives the live PageParams object, so the bpageno it writes is also
            // seen in the page's parameters.
            this.Context["list"] = new CashBankCombListSource(this.PageParams);
        }

        /// <summary>
        /// “相关单位往来余额表”查询结果表数据源
        /// </summary>
        [Serializable]
        public class CashBankCombListSource : XWDbPagerDataSource, IPagerDataColumnExpand
        {
            public CashBankCombListSource(IHashObject pageParams)
                : base(UserInfo.ConnectionString)
            {
                this.queryParams = pageParams;
                // Paging starts at page 1 whenever the source is built. DoQuery reads bpageno back
                // from these parameters for screen pages.
                this.queryParams["bpageno"] = 1;
            }
            /// <summary>
            /// 从数据库里获取数据
            /// </summary>
            /// <param name="dbHelper">SQL Server 数据库访问对象</param>
            /// <returns>表格中的数据记录</returns>
            protected override DataTable DoQuery(DbHelper dbHelper)
            {
                // Every parameter has a fallback when the page sends none: an empty string for the
                // type IDs, a start of 1900-01-01, an end of today's short date, StypeId 00001 and
                // Cid 1.
                dbHelper.AddParameter("ParTypeId", queryParams.GetValue<string>("partypeid", ""));
                dbHelper.AddParameter("OperatorId", UserInfo.UserID);
                //获取查询类型
                dbHelper.AddParameter("queryType", queryParams.GetValue<string>("querytype", ""));
                //起始日期
                dbHelper.AddParameter("StartDate", queryParams.GetValue<string>("startdate", "1900-01-01"));
                //截止日期
                dbHelper.AddParameter("EndDate", queryParams.GetValue<string>("enddate", DateTime.Now.ToShortDateString()));
                //无无往来余额
                dbHelper.AddParameter("ItemTypeID", queryParams.GetValue<string>("itemtypeid", ""));
                //获取单位内码
                dbHelper.AddParameter("StypeId", queryParams.GetValue<string>("stypeid", "00001"));
                //获取往来类型编码
                dbHelper.AddParameter("DealBTypeId", queryParams.GetValue<string>("dealbtypeid", ""));
                //获取多级类型相关往来单位编码
                dbHelper.AddParameter("BTypeId", queryParams.GetValue<string>("btypeid", ""));
                //获取职员单位编码
                dbHelper.AddParameter("ETypeID", queryParams.GetValue<string>("etypeid", ""));
                //获取部门单位编码 
                dbHelper.AddParameter("DTypeID", queryParams.GetValue<string>("dtypeid", ""));
                //币种编码
                dbHelper.AddParameter("Cid", queryParams.GetValue<int>("cid", 1));
                //获取多少条记录
                if (this.IsReporting)
                {
                    // For printing, bCount 9999999 on page 1 fetches all rows in one call.
                    dbHelper.AddParameter("bCount", 9999999);
                    dbHelper.AddParameter("bpageno", 1);
                    try
                    {
                        return dbHelper.ExecuteProcedure("Web_QueryCashBankCombList");

                    }
                    catch (Exception)
                    {
                        // Any error from the print query is replaced by a fixed message about the
                        // 256-column print limit, and the original exception is not kept.
                        throw new Exception("超过可打印的最大列数256！");
                    }
                }
                else
                {
                    // On screen, 10 rows are requested for the current bpageno.
                    dbHelper.AddParameter("bCount", 10);
                    dbHelper.AddParameter("bpageno", queryParams.GetValue<int>("bpageno", 1));
                    return dbHelper.ExecuteProcedure("Web_QueryCashBankCombList");
                }

            }

            public override void AddSummaryItems(SummaryItemCollection items)
            {
                items.Add("totalfor");
                items.Add("total");
                DataTable dt = this.QueryData;
                // Every column from index 6 up to TableColumnCount is summed, in addition to
                // totalfor and total.
                for (int i = 6; i < this.TableColumnCount; i++)
                {
                    items.Add(dt.Columns[i].ColumnName);
                }

                items.Add("_customercount", GetBaseCount(UserInfo.UserID, "I", queryParams["itemtypeid"].ToString()));
            }

            public void ExpandColumn(ColumnExpandInfo info)
            {
                DataTable dt = this.QueryData;
                info.Name = "Customer";
                string strColName = "";
                // Columns are read two at a time from index 6. Column j feeds the _原币 (original
                // currency) report field and column j+1 the _本币 (local currency) field, and both
                // share one caption.
                for (int j = 6; j < this.TableColumnCount; j += 2)
                {
                    strColName = dt.Columns[j].ColumnName;
                    // The caption is the text between the first and last hyphen of the column
                    // name, so 'x-ABC-1' gives 'ABC'. A name needs at least two hyphens, or the
                    // computed length is negative and Substring throws.
                    info.Captions.Add(strColName.Substring(strColName.IndexOf("-") + 1, strColName.LastIndexOf("-") - strColName.IndexOf("-") - 1));
                    info.DataFields.Add(dt.Columns[j].ColumnName);
                    info.ReportFields.Add(strColName.Substring(strColName.IndexOf("-") + 1, strColName.LastIndexOf("-") - strColName.IndexOf("-") - 1) + "_原币");
                    info.DataFields.Add(dt.Columns[j + 1].ColumnName);
                    info.ReportFields.Add(strColName.Substring(strColName.IndexOf("-") + 1, strColName.LastIndexOf("-") - strColName.IndexOf("-") - 1) + "_本币");
                }
            }

            /// <summary>
            /// 获取系统参数
            /// 返回 基础资料参数
            /// </summary>
            public int GetBaseCount(string chvOperatorId, string strFlag, string dbTypeId)
            {
                // Opens its own connection instead of the data source's helper, and returns the
                // value that the procedure call gives back.
                int intReturn = 0;
                using (DbHelper dbhelper = AppUtils.CreateDbHelper())
                {
                    intReturn = dbhelper.ExecuteReturnValueProcedure("GP_GetBaseCount", chvOperatorId, strFlag, dbTypeId);
                }
                return intReturn;
            }
        }
    }
}
