/*
 * Loads accounting check items for a pager. The constructor fixes billtype to 11, blanks the
 * rfullname and rfieldvalues filters and sets the operator. DoQuery calls Web_QueryAcCheckItmes
 * with five parameters. If that returns no rows, DoQuery calls it again with @atdid set to -1. For
 * a three-column result, DoQuery then attaches tree data from assitemdata row by row.
 */
using System;
using System.Web;
using Carpa.Web.Script;
using System.Data;
using Carpa.Core;
using Carpa.XiWa.Script;

namespace CarpaServer.Account
{
    [Serializable]
    public class AcCheckItemsDataSource : XWDbPagerDataSource
    {
        public AcCheckItemsDataSource(IHashObject pageParams) : base(UserInfo.ConnectionString)
        {
            // queryParams refers to the same object as pageParams, so the writes below also change
            // the caller's hash.
            queryParams = pageParams;
            queryParams["billtype"] = 11;
            queryParams["rfullname"] = "";
            queryParams["rfieldvalues"] = "";
            queryParams["OperatorId"] = UserInfo.UserID;
            queryParams["assitemdata"] = pageParams["assitemdata"];//树表特殊处理，确保如果有独立核算部门不能查看到其他地方的，以下同理
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            dbHelper.AddParameter("@stypeid", queryParams["stypeid"]);
            dbHelper.AddParameter("@atypeid", queryParams["atypeid"]);
            dbHelper.AddParameter("@choice", queryParams["choice"]);
            dbHelper.AddParameter("@atid", queryParams["atid"]);
            dbHelper.AddParameter("@atdid", queryParams["atdid"]);

            //获取核算项目
            DataTable dt = dbHelper.ExecuteProcedure("Web_QueryAcCheckItmes"); 
            // The retry runs only when the first call returns zero rows, and it runs only once. If
            // it is still empty, the empty table is returned.
            if(dt.Rows.Count==0)
            {
                dbHelper.AddParameter("@stypeid", queryParams["stypeid"]);
                dbHelper.AddParameter("@atypeid", queryParams["atypeid"]);
                dbHelper.AddParameter("@choice", queryParams["choice"]);
                dbHelper.AddParameter("@atid", queryParams["atid"]);
                dbHelper.AddParameter("@atdid", -1); // 设置不存在 都Query_Mx出结果
                //获取核算项目
                dt = dbHelper.ExecuteProcedure("Web_QueryAcCheckItmes"); 

            }
            #region 树表特殊处理
            // Entries are mapped by position: the nth assitemdata entry fills row n. The value
            // must be an object array of HashObject. If it has more entries than the table has
            // rows, dt.Rows throws.
            if (dt.Columns.Count == 3 && queryParams["assitemdata"] != null)
            {
                dt.Columns.Add(new DataColumn("nids"));
                dt.Columns.Add(new DataColumn("items"));
                int rowindex = 0;
                foreach (HashObject o in (object[])queryParams["assitemdata"])
                {
                    dt.Rows[rowindex]["nids"] = o["nids"];
                    dt.Rows[rowindex]["items"] = o["items"];
                    rowindex++;
                }
            }
            #endregion
            return dt;
        }

        // 核算明细来源于核算核对表。
        private IHashObject getItems(string AscIds, IHashObject queryParams,DbHelper dbHelper)
        {
            // Runs Web_QueryAcCheckItmes_Mx with the given parameters. The result table is
            // discarded, and only the output parameters are returned.
            IHashObject outputParams = null;
            DataTable dTable = (DataTable)dbHelper.ExecuteProcedureAndOutputParameter("Web_QueryAcCheckItmes_Mx", out outputParams, queryParams);
            return outputParams;
        }
    }
}
