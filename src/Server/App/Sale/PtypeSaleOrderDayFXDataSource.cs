/*
 * Supplies a paged product daily sales report from Web_SalePTypeDayReport and passes the whole
 * parameter hash to the procedure. The constructor seeds fixed paging and option values into the
 * page's hash. When reporting, DoQuery widens paging to return everything. AddSummaryItems and
 * ExpandColumn both read result columns from index 8 onward and treat them as customer
 * quantity/amount pairs.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using Carpa;
using Carpa.Web.Ajax;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.Sale
{
    [Serializable]
    public class PtypeSaleOrderDayFXDataSource : XWDbPagerDataSource, IPagerDataColumnExpand
    {
        public PtypeSaleOrderDayFXDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            queryParams["Flag"] = "ZH";
            queryParams["mPageNo"] = 1;
            queryParams["mSize"] = 12;
            queryParams["IsPrint"] = 0;
            queryParams["bPageNo"] = 1;
            queryParams["bSize"] = 14;
            queryParams["OperatorId"] = UserInfo.UserID;
            queryParams["unitconvert"] = 3;
            queryParams["parid"] = "00000";
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            string _proName = string.Empty;
            
            _proName = "Web_SalePTypeDayReport";
            if (base.IsReporting)
            {
                // Reporting sets page sizes to 999999 and IsPrint to 1, so one call returns all
                // rows; these values stay in queryParams afterwards.
                queryParams["mPageNo"] = 1;
                queryParams["mSize"] = 999999;
                queryParams["IsPrint"] = 1;
                queryParams["bPageNo"] = 1;
                queryParams["bSize"] = 999999;
                return dbHelper.ExecuteProcedure(_proName, queryParams);
            }
            else
            {
                DataTable dt = dbHelper.ExecuteProcedure(_proName, queryParams);
                return dt;
            }
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("合计数量");
            items.Add("合计金额");

            DataTable dt = base.QueryData;
            // Every column from index 8 onward is summed by its own name; the first eight columns
            // are not summarised here.
            for (int i = 8; i < base.TableColumnCount; i++)
                items.Add(dt.Columns[i].ColumnName);

            // _customercount is the inclusive day count: a start and end two days apart give 2 + 1
            // = 3. Both values must convert to DateTime.
            items.Add("_customercount", (Convert.ToDateTime(queryParams["enddate"]) - Convert.ToDateTime(queryParams["startdate"])).Days + 1);
        }

        #region IPagerDataColumnExpand 成员

        public void ExpandColumn(ColumnExpandInfo info)
        {
            DataTable dt = base.QueryData;
            info.Name = "Customer";
            // The index steps by 2 because each customer has a quantity column followed by an
            // amount column.
            for (int i = 8; i < base.TableColumnCount; i += 2)
            {
                string colname = dt.Columns[i].ColumnName;
                // The last two characters are dropped, so a column named "A数量" gives the caption
                // "A". Skipping existing captions adds each customer only once.
                colname = colname.Substring(0, colname.Length - 2);
                if (info.Captions.Contains(colname)) continue;
                info.Captions.Add(colname);
                info.DataFields.Add(colname + "数量");
                info.DataFields.Add(colname + "金额");
            }
        }

        #endregion
    }
}
