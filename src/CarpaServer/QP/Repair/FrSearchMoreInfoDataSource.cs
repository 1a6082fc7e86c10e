/*
 * Serves the repair lookup popup. The constructor copies the caller's strflag, strbaseid and
 * filterstr keys to the names Web_QuerySearchFrInfo expects, blanks the remaining text filters and
 * fixes ntype. The query then runs that procedure through AppUtilsFunction, and after the pager's
 * join step every row gets an unchecked selected flag.
 */
using System;
using System.Data;
using AjaxPro;
using Carpa.Web;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using CarpaServer.Utils;
using CarpaServer.Utils.Construction;
using CarpaServer.Utils.RefNumClass;
using Carpa.Data;
using CarpaServer.Security.Data;
using System.Transactions;
namespace CarpaServer.QP.Repair
{
    /// <summary>

    /// 维修查询弹出数据源

    /// </summary>
    [Serializable]
    public class FrSearchMoreInfoDataSource : XWDbPagerDataSource
    {
        public FrSearchMoreInfoDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            queryParams["operatorid"] = UserInfo.UserID;

            // The source keys strflag, strbaseid and filterstr remain in the hash beside these
            // copies.
            queryParams["btype"] = queryParams["strflag"];

            queryParams["typeid"] = queryParams["strbaseid"];

            queryParams["filter"] = queryParams["filterstr"];

            queryParams["ntype"] = "0";

            queryParams["usercode"] = "";

            queryParams["fullname"] = "";

            queryParams["entrycode"] = "";

            queryParams["dwgno"] = "";

            queryParams["area"] = "";

            queryParams["type"] = "";

            queryParams["generaltype"] = "";

            queryParams["generaldwgno"] = "";

            // Normalised to an int; an absent key yields the default 0.
            queryParams["ifmultlimit"] = queryParams.GetValue<int>("ifmultlimit",0);

            // The match ignores case: a durl of "REPAIRCOMBBILL.gaml" gives 1, and any other page
            // gives 0.
            queryParams["frombill"] = queryParams["durl"].ToString().ToLower() == ("RepairCombBill.gaml").ToLower() ? 1 : 0; //维修登记单，增加焊口查询逻辑
        }
        protected override System.Data.DataTable DoQuery(DbHelper dbHelper)
        {
            return AppUtilsFunction.ExecuteProcedure("Web_QuerySearchFrInfo", queryParams);
        }

        protected override void DoAfterJoin(DbHelper dbHelper, DataTable table)
        {
            base.DoAfterJoin(dbHelper, table);
            table.Columns.Add("selected", typeof(bool));
            foreach (DataRow row in table.Rows)
            {
                // Set explicitly because adding a column leaves existing rows holding DBNull
                // rather than false.
                row["selected"] = false;
            }
        }

    }
}
