/*
 * Serves a paged report of one item's sales spread across customers, where each customer becomes
 * its own group of columns. The nflag value picks one of five stored procedures and the id that is
 * passed as strbasetypeid. DoQuery fetches 10 customers per page on screen, or every customer when
 * reporting. AddSummaryItems and ExpandColumn then read that result table, using column start
 * indexes that the constructor sets for each flag. GetBaseCount adds a separate total customer
 * count to the summary.
 */
using System;
using System.Data;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using Carpa.XiWa.Script;
using C = CarpaServer;
using Carpa.Web.Script;

namespace CarpaServer.Stat
{
    /// <summary>分业务类型的客户对比，以分页方式来展示、
    /// 原表格太过于宽、因为客户太多，需要分页来显示
    /// </summary>

    [Serializable]
    public class QueryPTypeSaleLinePagerSource : XWDbPagerDataSource, IPagerDataColumnExpand
    {
        /// <summary>
        /// Index of the first per-customer column. The K, E and AREA results have one fewer leading
        /// column, so the constructor lowers this to 7 and the sum start to 4.
        /// </summary>
        private int cCustomerColumnStartIndex = 8;
        private int sumColumnstartIndex = 5;
       

        public QueryPTypeSaleLinePagerSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.FieldNameIgnoreCase = false;
            queryParams = pageParams;
            queryParams["OperatorId"] = UserInfo.UserID;
            queryParams["bPageNo"] = 1;
            queryParams["showZero"] = 0;
            queryParams["unitconvert"] = 3;
            queryParams["sort"] = pageParams.GetValue<string>("sort", "");
            queryParams["ck"] = pageParams.GetValue<int>("ck", 1);

            // A missing nflag, or one not listed below, matches no case and leaves strprocname and
            // strbasetypeid unset.
            string strFlag = queryParams.GetValue<string>("nflag", "");

            switch (strFlag)
            {
                case "B":
                    queryParams["strprocname"] = "Web_BTypeSaleDistLine";

                    // The camel-case key is copied to lower case when present, but strbasetypeid
                    // for customers comes from dealbtypeid, not btypeid.
                    if (queryParams.ContainsKey("bTypeId"))
                        queryParams["btypeid"] = queryParams.GetValue<string>("bTypeId", "");
                    queryParams["strbasetypeid"] = queryParams.GetValue<string>("dealbtypeid", "");
                    break;
                case "D":
                    queryParams["strprocname"] = "Web_DepartmentSaleDistLine";

                    if (queryParams.ContainsKey("dTypeId"))
                        queryParams["dtypeid"] = queryParams.GetValue<string>("dTypeId", "");
                    // This is read after the optional copy, so a dTypeId sent by the page is the
                    // value passed on.
                    queryParams["strbasetypeid"] = queryParams.GetValue<string>("dtypeid", "");
                    break;
                case "K":
                    queryParams["strprocname"] = "Web_StockSaleDistLine";

                    if (queryParams.ContainsKey("kTypeId"))
                        queryParams["ktypeid"] = queryParams.GetValue<string>("kTypeId", "");
                    queryParams["strbasetypeid"] = queryParams.GetValue<string>("ktypeid", "");

                    cCustomerColumnStartIndex = 7;
                    sumColumnstartIndex = 4;
                    break;
                case "E":
                    queryParams["strprocname"] = "Web_EmployeeSaleDistLine";

                    if (queryParams.ContainsKey("eTypeId"))
                        queryParams["etypeid"] = queryParams.GetValue<string>("eTypeId", "");
                    queryParams["strbasetypeid"] = queryParams.GetValue<string>("etypeid", "");

                    cCustomerColumnStartIndex = 7;
                    sumColumnstartIndex = 4;
                    break;
                case "AREA":
                    queryParams["strprocname"] = "Web_AreaSaleDistLine";

                    if (queryParams.ContainsKey("areatypeid"))
                        queryParams["areatypeid"] = queryParams.GetValue<string>("areatypeid", "");
                    queryParams["strbasetypeid"] = queryParams.GetValue<string>("areatypeid", "");

                    cCustomerColumnStartIndex = 7;
                    sumColumnstartIndex = 4;
                    break;
            }
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // Reporting asks for page 1 with a bCount of 9999999, so a single call returns every
            // customer. Any exception from the call is rethrown as the 256-column print limit
            // message.
            if (this.IsReporting)
            {
                try
                {
                    queryParams["bPageNo"] = 1;
                    queryParams["bCount"] = 9999999;
                    // The constructor already set unitconvert to 3, so the key is present and its
                    // value is passed on as a string.
                    queryParams["unitconvert"] = queryParams.ContainsKey("unitconvert") ? queryParams.GetValue<string>("unitconvert", "3") : "3";
                    return dbHelper.ExecuteProcedure(queryParams["strprocname"].ToString(), queryParams);
                }
                catch (Exception)
                {
                    throw new Exception("超过可打印的最大列数256！");
                }
                
            }
            else
            {
                // On screen a page holds 10 customers. The page number is intBpageNo when the page
                // sent one, otherwise the current bPageNo, which the constructor sets to 1.
                queryParams["bCount"] = 10;
                queryParams["bPageNo"] = queryParams.ContainsKey("intBpageNo") ? queryParams.GetValue<string>("intBpageNo", "0") : queryParams.GetValue<string>("bPageNo");
                queryParams["unitconvert"] = queryParams.ContainsKey("unitconvert") ? queryParams.GetValue<string>("unitconvert", "3") : "3";
                return dbHelper.ExecuteProcedure(queryParams["strprocname"].ToString(), queryParams);

            }
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            // This relies on the query having run, so that QueryData holds the table. Every column
            // from sumColumnstartIndex to the last one becomes a summary item.
            DataTable table = base.QueryData;
            for (int i = sumColumnstartIndex; i < base.TableColumnCount; i++)
            {
                items.Add(table.Columns[i].ColumnName);
            }
            // The customer count comes from its own database call, not from the paged table.
            items.Add("_customercount", GetBaseCount(UserInfo.UserID, queryParams["nflag"].ToString(), queryParams["strbasetypeid"].ToString()));

        }

        public void ExpandColumn(ColumnExpandInfo info)
        {
            info.Name = "Customer";
            DataTable table = base.QueryData;

            // The loop steps by 3 because each customer has a quantity, a floating-quantity and an
            // amount column. The caption is the column name with its last two characters removed,
            // e.g. "Shop1数量" gives "Shop1". A caption already added is skipped.
            for (int i = cCustomerColumnStartIndex; i < base.TableColumnCount; i = i + 3)
            {
                string datafieldName = table.Columns[i].ColumnName;
                string captionName = datafieldName.Substring(0, datafieldName.Length - 2);
                if (info.Captions.Contains(captionName))
                {
                    continue;
                }
                info.Captions.Add(captionName);

                info.DataFields.Add(captionName + "数量");
                // The floating-quantity field is always listed on screen, but in printed output
                // only when double units are on.
                if (UserConfig.DoubleUnit || !this.IsReporting)
                {
                    info.DataFields.Add(captionName + "浮动数量");
                }

                info.DataFields.Add(captionName + "金额");
            }
        }
       

        /// <summary>
        /// Opens its own DbHelper, disposed by the using block, and returns the return value of
        /// GP_GetBaseCount for the operator, flag and base id.
        /// </summary>
        public int GetBaseCount(string chvOperatorId, string strFlag, string dbTypeId)
        {
            int baseCount = 0;
            using (DbHelper db = AppUtils.CreateDbHelper())
            {

                baseCount = db.ExecuteReturnValueProcedure("GP_GetBaseCount", chvOperatorId, strFlag, dbTypeId);
            }
            return baseCount;
        }



    }
}
