/*
 * Supplies paged rows for a report's stock selector by calling one of several stored procedures.
 * The constructor forces ntype to "0" in the shared parameter hash. DoQuery then picks a path by
 * flags: a8flag filters by the stype id list, isini calls the same procedure with an empty id
 * list, and otherwise a general lookup runs with positional arguments.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.Common
{
    [Serializable]
    public class KtypeSelectorForReportDataSource : XWDbPagerDataSource
    {
        public KtypeSelectorForReportDataSource(IHashObject pageParams) :
            base(UserInfo.ConnectionString)
        {

            queryParams = pageParams;
            queryParams["ntype"] = "0";
            queryParams.CheckSetValue("containsstype", false);
        }
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            if (queryParams.GetValue<bool>("a8flag"))
            {
                // Turns a comma list into a quoted-list body, so "3,7" becomes "3','7"; with no
                // ids it falls back to "-1".
                queryParams["params"] = queryParams.GetValue<string>("stypeids", "-1").Replace(",", "','");
                HashObject parameter = new HashObject();
                parameter["OperatorId"] = queryParams["etypeid"];
                parameter["TypeId"] = queryParams["parid"];
                parameter["Filter"] = queryParams.ContainsKey("filter") ? queryParams["filter"] : string.Empty;
                parameter["nType"] = queryParams["ntype"];
                // Unlike the isini path, the raw comma-separated id list is forwarded to the
                // procedure here.
                string stypeid = queryParams.GetValue<string>("stypeids", string.Empty);
                parameter["stypeids"] = stypeid;
                return dbHelper.ExecuteProcedure("Web_GetStocksByStypeIds", parameter);

            }
            else if (queryParams.GetValue<bool>("isini"))
            {
                queryParams["params"] = queryParams.GetValue<string>("stypeids", "-1").Replace(",", "','");
                HashObject parameter = new HashObject();
                parameter["OperatorId"] = queryParams["etypeid"];
                parameter["TypeId"] = queryParams["parid"];
                parameter["Filter"] = queryParams.ContainsKey("filter") ? queryParams["filter"] : string.Empty;
                parameter["nType"] = queryParams["ntype"];
                // An empty id list is sent on this path even when stypeids is present.
                parameter["stypeids"] = string.Empty;
                return dbHelper.ExecuteProcedure("Web_GetStocksByStypeIds", parameter);
            }
            else
                return dbHelper.ExecuteProcedure(ReturnProcedure(),
                                                new object[]{queryParams["etypeid"],
                                                                  "K",
                                                                  queryParams["parid"],
                                                                  queryParams.ContainsKey("filter") ? queryParams["filter"] : string.Empty,  "3",  queryParams["ntype"],queryParams.GetValue<string>("showstockstop","1")});
        }
        private string ReturnProcedure()
        {
            // Chooses the stype-aware procedure only when containsstype is true; otherwise it
            // falls back to the general base-info lookup.
            if (queryParams.GetValue<bool>("containsstype"))
                return "Web_SearchOneKIncludeStypeiddel";
            else
                return "Web_QuerySearchOneBaseInfo";
        }
    }

}
