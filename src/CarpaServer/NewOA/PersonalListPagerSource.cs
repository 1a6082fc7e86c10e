/*
 * Loads rows through PersonalListDataSourceHelper and reorders them with OAUtils.DataTableOrder,
 * starting from the "001" root. It then adds the same eight BBS right flags to each row, computed
 * from RightString for the logged-in user. Unlike the column-right pager, it appends no select-all
 * summary row.
 */
using System;
using Carpa.Web.Script;
using Carpa.Common;
using Carpa.Common.Script;

using System.Data;
using System.Data.SqlClient;

namespace CarpaServer.NewOA
{
    [Serializable]
    public class PersonalListPagerSource : global::Carpa.XiWa.Script.XWDbPagerDataSource
    {
        /// <summary>
        /// queryParams and pageParams are the same object, so the else branches only write back the
        /// value that is already there.
        /// </summary>
        public PersonalListPagerSource(IHashObject pageParams)
            : base(AppUtils.ConnectionString)
        {
            this.queryParams = pageParams;
            if (!pageParams.ContainsKey("employeetypeid"))
                this.queryParams["employeetypeid"] = "";
            else
                this.queryParams["employeetypeid"] = pageParams["employeetypeid"];

            // With no parentid supplied the query is rooted at "001", the same root that
            // GetResultTable passes to DataTableOrder.
            if (!pageParams.ContainsKey("parentid"))
                this.queryParams["parentid"] = "001";
            else
                this.queryParams["parentid"] = pageParams["parentid"];
        }

        /// <summary>
        /// The helper's table is not returned directly; it goes through ordering and flag
        /// decoration first.
        /// </summary>
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            PersonalListDataSourceHelper personalcoltypelist = new PersonalListDataSourceHelper(dbHelper);
            DataTable oldresult = personalcoltypelist.DoQuery(queryParams);
            return GetResultTable(oldresult);
        }

        public DataTable GetResultTable(DataTable olddt)
        {
            // DataTableOrder builds the table that gets decorated and returned, and it must carry
            // the RightString column that the loop below reads.
            DataTable coltypedt = new CarpaServer.Common.OAUtils().DataTableOrder(olddt, "001", "");
            coltypedt.Columns.Add("bread", typeof(System.Boolean));
            coltypedt.Columns.Add("bwrite", typeof(System.Boolean));
            coltypedt.Columns.Add("bviewright", typeof(System.Boolean));
            coltypedt.Columns.Add("bdel", typeof(System.Boolean));
            coltypedt.Columns.Add("bdocking", typeof(System.Boolean));
            coltypedt.Columns.Add("btitle", typeof(System.Boolean));
            coltypedt.Columns.Add("bemulate", typeof(System.Boolean));
            coltypedt.Columns.Add("bcote", typeof(System.Boolean));
            // Each row gets its eight flags from OA_IsRightCatalog; btitle uses the batch-delete
            // right code.
            foreach (DataRow row in coltypedt.Rows)
            {
                row["bread"] = AppUtils.LoginUserInfo.OA_IsRightCatalog(CarpaServer.Common.OperatorLimit.BBS_RIGHT_READ, row["RightString"].ToString());
                row["bwrite"] = AppUtils.LoginUserInfo.OA_IsRightCatalog(CarpaServer.Common.OperatorLimit.BBS_RIGHT_WRITE, row["RightString"].ToString());
                row["bviewright"] = AppUtils.LoginUserInfo.OA_IsRightCatalog(CarpaServer.Common.OperatorLimit.BBS_RIGHT_VIEWRIGHT, row["RightString"].ToString());
                row["bdel"] = AppUtils.LoginUserInfo.OA_IsRightCatalog(CarpaServer.Common.OperatorLimit.BBS_RIGHT_DEL, row["RightString"].ToString());
                row["bdocking"] = AppUtils.LoginUserInfo.OA_IsRightCatalog(CarpaServer.Common.OperatorLimit.BBS_RIGHT_DOCKING, row["RightString"].ToString());
                row["btitle"] = AppUtils.LoginUserInfo.OA_IsRightCatalog(CarpaServer.Common.OperatorLimit.BBS_RIGHT_BATCHDEL, row["RightString"].ToString());
                row["bemulate"] = AppUtils.LoginUserInfo.OA_IsRightCatalog(CarpaServer.Common.OperatorLimit.BBS_RIGHT_SETEMULATE, row["RightString"].ToString());
                row["bcote"] = AppUtils.LoginUserInfo.OA_IsRightCatalog(CarpaServer.Common.OperatorLimit.BBS_RIGHT_VIEWEMULATE, row["RightString"].ToString());
                
            }
            // The table returned is the ordered one from DataTableOrder.
            return coltypedt;
        }
    }
}
