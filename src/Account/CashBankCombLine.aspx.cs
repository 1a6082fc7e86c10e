/*
 * Serves a cash/bank combined line report. Initialize picks a title from querytype, copies the
 * dates and names into the page context, and creates CashBankCombLinePagerSource from the page
 * parameters. The source calls Web_QueryCashBankCombLine and fills any missing filter with a
 * default. It fetches 10 rows a page on screen and every row when reporting. The procedure returns
 * six leading columns followed by pairs of amount columns. AddSummaryItems and ExpandColumn build
 * totals and grouped headers from those pairs.
 */
using System;
using System.Data;
using AjaxPro;
using Carpa.Logging;
using Carpa.Web.Ajax;
using Carpa.Web.Script;
using Carpa.Web.Security;
using Carpa.Web.UI;
using Carpa.XiWa.Script;
using Carpa.Web.WebAPI;
namespace CarpaServer.Account
{
    [NeedLogin]
    public class CashBankCombLineService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();

            // Only "B", "E" and "D" set a title; any other querytype leaves "title" unset.
            switch (base.PageParams.GetValue<string>("querytype", ""))
            {
                case "B":
                    base.Context["title"] = "结算单位";
                    break;
                case "E":
                    base.Context["title"] = "职员";
                    break;
                case "D":
                    base.Context["title"] = "部门";
                    break;
            }
            base.Context["StartDate"] = base.PageParams.GetValue<DateTime>("startdate").ToShortDateString();
            base.Context["EndDate"] =  base.PageParams.GetValue<DateTime>("enddate").ToShortDateString();
            base.Context["sfullname"] = base.PageParams["sfullname"];
            base.Context["ctype"] = base.PageParams["accfullname"];
            // True only when the product name is exactly "A8".
            base.Context["IsA8"] = ( AppUtils.productName == "A8");
            base.Context["list"] = new CashBankCombLinePagerSource(base.PageParams);
        }
    }

    [Serializable]
    public class CashBankCombLinePagerSource :XWDbPagerDataSource, IPagerDataColumnExpand
    {
        public CashBankCombLinePagerSource(IHashObject pageParams)
            : base(CarpaServer.UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
            // Each new source starts on page 1; the non-reporting branch of DoQuery reads bpageno
            // back from this hash.
            this.queryParams["bpageno"] = 1;

           
        }

        override protected DataTable DoQuery(DbHelper dbHelper)
        {
            dbHelper.AddParameter("ParTypeId", this.queryParams.GetValue<string>("partypeid", ""));
            dbHelper.AddParameter("OperatorId", UserInfo.UserID);
            dbHelper.AddParameter("queryType", this.queryParams.GetValue<string>("querytype", ""));
            // If no dates are given, the range runs from 1900-01-01 to today's short date string.
            dbHelper.AddParameter("StartDate", this.queryParams.GetValue<string>("startdate", "1900-01-01"));
            dbHelper.AddParameter("EndDate", this.queryParams.GetValue<string>("enddate", DateTime.Now.ToShortDateString()));
            dbHelper.AddParameter("ItemTypeID", this.queryParams.GetValue<string>("itemtypeid", ""));
            dbHelper.AddParameter("StypeId", this.queryParams.GetValue<string>("stypeid", "00001"));
            dbHelper.AddParameter("DealBTypeId", this.queryParams.GetValue<string>("dealbtypeid", ""));
            dbHelper.AddParameter("BTypeId", this.queryParams.GetValue<string>("btypeid", ""));
            dbHelper.AddParameter("ETypeID", this.queryParams.GetValue<string>("etypeid", ""));


            dbHelper.AddParameter("DTypeID", this.queryParams.GetValue<string>("dtypeid", ""));
            dbHelper.AddParameter("Cid", this.queryParams.GetValue<int>("cid", 1));

            // For printing or export, one call asks for up to 9999999 rows on page 1, so the whole
            // result comes back at once.
            if (this.IsReporting)
            {
                dbHelper.AddParameter("bCount", 9999999);
                dbHelper.AddParameter("bpageno", 1);
                try
                {
                    return dbHelper.ExecuteProcedure("Web_QueryCashBankCombLine");
                }
                catch (Exception)
                {
                    // Any failure of the procedure in reporting mode is replaced by this
                    // column-limit message, and the original exception is dropped.
                    throw new Exception("超过可打印的最大列数256！");
                }
            }
            else
            {
                dbHelper.AddParameter("bCount", 10);
                dbHelper.AddParameter("bpageno", this.queryParams.GetValue<int>("bpageno", 1));
                return dbHelper.ExecuteProcedure("Web_QueryCashBankCombLine");
            }
        }

        
        /// <summary>
        /// The totals are totalfor, total, every column from index 6 to the end, and a
        /// _customercount that GetBaseCount fetches with flag "I" and the itemtypeid filter.
        /// </summary>
        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("totalfor");
            items.Add("total");

            DataTable dt = base.QueryData;
            for (int i = 6; i < base.TableColumnCount; i++)
            {

                items.Add(dt.Columns[i].ColumnName);               
            }
            items.Add("_customercount", this.GetBaseCount(UserInfo.UserID, "I", queryParams["itemtypeid"].ToString()));
        }

        public void ExpandColumn(ColumnExpandInfo info)
        {
            DataTable dt = base.QueryData;           
           
            info.Name = "Customer";
            string col = "";
            // Columns from index 6 come in pairs: the first holds the original-currency amount and
            // the next the local-currency amount. The caption is the text between the first and
            // the last '-'. For example "C-Bank A-1" gives Substring(2, 8-1-1) = "Bank A", with
            // report fields "Bank A_原币" and "Bank A_本币".
            for (int i = 6; i < base.TableColumnCount; i += 2)
            {   
                col = dt.Columns[i].ColumnName;
                info.Captions.Add(col.Substring(col.IndexOf("-") + 1, col.LastIndexOf("-") - col.IndexOf("-") - 1));
                info.DataFields.Add(dt.Columns[i].ColumnName);             
                info.ReportFields.Add(col.Substring(col.IndexOf("-") + 1, col.LastIndexOf("-") - col.IndexOf("-") - 1) + "_原币");

                info.DataFields.Add(dt.Columns[i + 1].ColumnName);
                info.ReportFields.Add(col.Substring(col.IndexOf("-") + 1, col.LastIndexOf("-") - col.IndexOf("-") - 1) + "_本币");
            }
        }

        /// <summary>
        /// Opens its own DbHelper instead of the query's and casts the procedure's return value to
        /// int.
        /// </summary>
        public int GetBaseCount(string chvOperatorId, string strFlag, string dbTypeId)
        {
            int iBaseCount = 0;
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                iBaseCount = (int)dbHelper.ExecuteReturnValueProcedure("GP_GetBaseCount", new object[] { chvOperatorId, strFlag, dbTypeId });
            }

            return iBaseCount;
        }

    }
}
