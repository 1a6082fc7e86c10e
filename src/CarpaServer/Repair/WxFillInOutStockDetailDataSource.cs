/*
 * Builds the repair stock in/out detail ledger with running balances. The constructor fixes the
 * sort, operator and flag defaults and calls CheckSetValue for stypeid. DoQuery copies the page
 * values under the names read by Comm_Wx_StockChangeRep_Mx and runs it. GetResultTable then splits
 * each movement into in and out quantities and accumulates running quantity and cost from the
 * balance before the start date.
 */
using System;
using System.Data;
using Carpa.Web;
using Carpa.Web.Script;
using Carpa.XiWa.View;
using Carpa.XiWa.Script;
using Carpa.XiWa.UI.HtmlControls;
using Carpa.Data;
using Carpa.Data.Cache;
using Carpa.Log;
using CarpaERP.Common;
using CarpaERP.Repair;
using CarpaERP.VchBuy;

namespace CarpaServer.Repair
{
    /// <summary>
    /// WxFillInOutStockDetailDataSource 维修出入库明细数据源类
    /// </summary>
    [Serializable]
    public class WxFillInOutStockDetailDataSource : XWDbPagerDataSource
    {
        public WxFillInOutStockDetailDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            queryParams["sortfield"] = "ByDate_a";
            queryParams["OperatorId"] = UserInfo.UserID;
            // showRedWord is stored as the char '0', not a string.
            queryParams["showRedWord"] = '0';
            queryParams["intType"] = 0;

            queryParams.CheckSetValue("stypeid", UserInfo.StypeID);
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // Only startdate, sortfield and ptypeid come from the page; the other keys set here
            // are fixed values.
            queryParams["BeginDate"] = queryParams["startdate"];//真正的查询参数
            queryParams["AtypeId"] = "0000100001";//真正的查询参数
            queryParams["BtypeId"] = 0;//真正的查询参数
            queryParams["cMode"] = "";//真正的查询参数
            queryParams["PreQty"] = 0;//真正的查询参数
            queryParams["PreTotal"] = 0;//真正的查询参数
            queryParams["OrderBy"] = queryParams["sortfield"];//真正的查询参数
            queryParams["PtypeId"] = queryParams["ptypeid"];//真正的查询参数
            // ToString is called directly on startdate, ptypeid, ktypeid and etypeid, so each
            // needs a non-null value.
            return GetResultTable(
                AppUtilsFunction.ExecuteProcedure("Comm_Wx_StockChangeRep_Mx", queryParams),
                queryParams["startdate"].ToString(),
                queryParams["ptypeid"].ToString(), queryParams["ktypeid"].ToString(), queryParams["etypeid"].ToString(), queryParams.GetValue<string>("stypeid", UserInfo.StypeID));
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("rqty");
            items.Add("cqty");
        }

        public DataTable GetResultTable(DataTable dt,string startdate,string typeid,string ktypeid,string etypeid,string stypeid)
        {
            // Columns.Add throws if the procedure result already has a column with one of these
            // names.
            dt.Columns.Add("rqty", typeof(decimal));
            dt.Columns.Add("cqty", typeof(decimal));
            dt.Columns.Add("leftqty", typeof(decimal));
            dt.Columns.Add("lefttotal", typeof(decimal));

            // The two opening-balance calls differ only in their last argument: 0 gives the value
            // for leftqty and 1 the value for lefttotal.
            decimal leftqty = CarpaERP.Repair.RepairUtils.GetStypePreDateQtyOrTotal(startdate, UserInfo.UserID, typeid, ktypeid, etypeid,stypeid, 0);
            decimal lefttotal = CarpaERP.Repair.RepairUtils.GetStypePreDateQtyOrTotal(startdate, UserInfo.UserID, typeid, ktypeid, etypeid, stypeid, 1);

            // Rows accumulate in the order returned, so the balances follow OrderBy. For example,
            // with an opening balance of 10, rows with qty 5 and then -3 give rqty 5 and leftqty
            // 15, then cqty 3 and leftqty 12.
            foreach (DataRow row in dt.Rows)
            {
                // The casts to decimal throw on DBNull. The column that is not filled stays
                // DBNull.
                if ((decimal)row["qty"] >= 0) row["rqty"] = (decimal)row["qty"]; else row["cqty"] =Math.Abs((decimal)row["qty"]);
                leftqty += (decimal)row["qty"];
                lefttotal += (decimal)row["costtotal"];
                row["leftqty"] = leftqty;
                row["lefttotal"] = lefttotal;
            }
            return dt;
        }
    }
}
