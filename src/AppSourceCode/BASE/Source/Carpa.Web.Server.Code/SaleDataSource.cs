/*
 * Defines two paged data sources. Each fetches its rows by running a stored procedure with the
 * page parameters plus values fixed in code. The base pager calls DoQuery for the rows and
 * AddSummaryItems for the columns it totals. The sale order source also rebuilds its rows in
 * DoAfterJoin from a helper's processed copy of them.
 */
namespace CarpaServer.Sale
{
    using Carpa.Web.Script;
    using Carpa.XiWa.Script;
    using CarpaServer.Common;
    using System;
    using System.Data;

    [Serializable]
    public class SaleOrderProcessDataSource : XWDbPagerDataSource
    {
        public SaleOrderProcessDataSource(IHashObject pageParams) : base(UserInfo.ConnectionString)
        {
            // Any OperatorID sent by the caller is replaced by the current user's ID.
            base.queryParams = pageParams;
            base.queryParams["OperatorID"] = UserInfo.UserID;
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("qty");
            items.Add("total");
            items.Add("taxtotal");
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return AppUtilsFunction.ExecuteProcedure("Web_SaleOrderProcess", base.queryParams);
        }

        protected override void DoAfterJoin(DbHelper dbHelper, DataTable table)
        {
            // Copy detaches the processed rows from table, so the Clear below cannot empty them
            // even if the helper returned table itself.
            DataTable dataTable = GernerGroupBYFunction.ProcessDataTable("ptypeid", "ptypeid_fullname", "qty,total,taxtotal","billcode", table).Copy();
            table.Clear();

            foreach(DataRow dr in dataTable.Rows)
            {
                DataRow temp_dr = table.NewRow();
                foreach(DataColumn column in temp_dr.Table.Columns)
                {
                    // Only table's own columns are filled, looked up by name, so the processed
                    // table must contain every one of them.
                    temp_dr[column.ColumnName] = dr[column.ColumnName];
                }
                table.Rows.Add(temp_dr);
                table.AcceptChanges();
            }


        }
    }


    [Serializable]
    public class EmployerSaletypeAnalysis_LineDataSource : XWDbPagerDataSource
    {
        public EmployerSaletypeAnalysis_LineDataSource(IHashObject pageParams) : base(UserInfo.ConnectionString)
        {
            base.queryParams = pageParams;
            base.queryParams["isshowzero"] = 1;


        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("jshj");
            items.Add("pfj");
            items.Add("lsj");
            items.Add("wtdxj");
            items.Add("zsl");
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            base.queryParams["flag"] = "1";
            return AppUtilsFunction.ExecuteProcedure("Web_EmployerSaletypeAnalysis_List", base.queryParams);
        }
    }
}
