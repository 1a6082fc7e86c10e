/*
 * Normalises the caller's page parameters into query parameters for a paged detail query, then
 * hands them to ArApCx_DetailDataSourceHelper and names the columns to total. The constructor must
 * fill defaults first, because DoQuery passes the same queryParams object on unchanged.
 */
using System;
using System.Data;
using Carpa.Web;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using CarpaServer.FlowCenter;
using Carpa.Utils;
using CarpaServer.ViewManager;

namespace CarpaServer.Account
{
    [Serializable]
    public class ArApCx_DetailDataSource : XWDbPagerDataSource
    {
        public ArApCx_DetailDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            // queryParams points at the caller's pageParams object, so every write below also
            // changes the caller's hash.
            queryParams = pageParams;
            queryParams["showredword"] = "0";
            queryParams["OperatorID"] = UserInfo.UserID;
            queryParams["szEtypeIDS"] = "";

            queryParams["btypeid"] = queryParams["typeid"];
            queryParams["Orderby"] = "BillDate,billtype,billcode";

            // ntype is set to 3 only when form is "account"; otherwise it keeps any value the
            // caller passed.
            if (queryParams.GetValue<string>("form") == "account")
                queryParams["ntype"] = 3;

            // etypeid and stypeid keep the caller's value if present and otherwise become an empty
            // string.
            queryParams["etypeid"] = queryParams.ContainsKey("etypeid") ? queryParams["etypeid"] : "";
            queryParams["stypeid"] = queryParams.ContainsKey("stypeid") ? queryParams["stypeid"] : "";

            queryParams.CheckSetValue("etypeid", "");
            queryParams.CheckSetValue("dtypeid", "");
            queryParams.CheckSetValue("dtypeisvisible", 0);
        }

        protected override System.Data.DataTable DoQuery(DbHelper dbHelper)
        {
            ArApCx_DetailDataSourceHelper helper = new ArApCx_DetailDataSourceHelper(dbHelper);
            return helper.DoQuery(queryParams);
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("addtotal");
            items.Add("rectotal");

            // The n-prefixed totals are added when a nonzero cid is given or foreign currency is
            // off; for example, cid 0 with foreign currency on yields only addtotal and rectotal.
            if ( queryParams.GetValue<int>("cid", 0) != 0 || !SysData.IsForeignCurrency )
            {
                items.Add("naddtotal");
                items.Add("nrectotal");
            }
        }
    }
}
