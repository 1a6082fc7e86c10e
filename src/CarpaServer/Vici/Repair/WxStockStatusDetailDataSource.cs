/*
 * Produces a repair stock movement detail list. DoQuery maps the page parameters onto the inputs
 * of the Web_QueryWxStockDetail procedure. GetResultTable then splits each row's signed qty into
 * inbound and outbound columns and adds a running balance that starts from the opening quantity.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using CarpaERP.Repair;

namespace CarpaServer.Repair
{
    /// <summary>
    /// 维修存货状态明细表
    /// </summary>
    [Serializable]
    public class WxStockStatusDetailDataSource : Carpa.XiWa.Script.XWDbPagerDataSource
    {
        public WxStockStatusDetailDataSource(Carpa.Web.Script.IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            // sortfield and showredbill are reset here whatever the page sent, and DoQuery passes
            // them on as OrderBy and showRedWord.
            queryParams = pageParams;
            queryParams["sortfield"] = "";
            queryParams["showredbill"] = "0";
            queryParams["intType"] = 0;
            queryParams.CheckSetValue("stypeid", UserInfo.StypeID);
        }
         
        //生成DataTable数据
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            queryParams["BeginDate"] = queryParams["startdate"];
            queryParams["AtypeId"] = "0000100001";
            queryParams["PtypeId"] = queryParams["typeid"];
            queryParams["BtypeId"] = 0 ;
            queryParams["cMode"] = "";
            queryParams["PreQty"] = 0 ;
            queryParams["PreTotal"] = 0 ;
            queryParams["OrderBy"] = queryParams["sortfield"];
            queryParams["OperatorId"] = UserInfo.UserID;
            queryParams["showRedWord"] = queryParams["showredbill"];

            // startdate, typeid, ktypeid and stypeid must all be present, since ToString is called
            // on each.
            return GetResultTable(AppUtilsFunction.ExecuteProcedure("Web_QueryWxStockDetail", queryParams),queryParams["startdate"].ToString(), queryParams["typeid"].ToString(), queryParams["ktypeid"].ToString(), queryParams["stypeid"].ToString());
        }

        public override void AddSummaryItems(Carpa.Web.Script.SummaryItemCollection items)
        {
            items.Add("rqty");

            items.Add("cqty");
        }
        /// <summary>
        /// 返回处理后的结果DataTable
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="startdate">开始日期</param>
        /// <param name="typeid">货品id</param>
        /// <param name="ktypeid">仓库id</param>
        /// <param name="stypeid">门店id</param>
        /// <returns></returns>
        public DataTable GetResultTable(DataTable dt, string startdate, string typeid, string ktypeid, string stypeid)
        {
            // On each row, only one of rqty and cqty is filled and the other stays null; these two
            // are the columns that get totals.
            dt.Columns.Add("rqty", typeof(decimal));
            dt.Columns.Add("cqty", typeof(decimal));
            dt.Columns.Add("leftqty", typeof(decimal));
            //期初数量
            decimal qty = RepairUtils.GetStypePreDateQtyOrTotal(startdate, UserInfo.UserID, typeid, ktypeid, "", stypeid, 0);
            //期初金额
            decimal total = RepairUtils.GetStypePreDateQtyOrTotal(startdate, UserInfo.UserID, typeid, ktypeid, "", stypeid, 1);
            foreach (DataRow dr in dt.Rows)
            {
                // A qty of 0 counts as inbound. Example: an opening quantity of 10 with rows 5 and
                // -3 gives rqty 5 and leftqty 15, then cqty 3 and leftqty 12. The balance follows
                // the procedure's row order.
                if((decimal)dr["qty"] >=0)
                    dr["rqty"] = (decimal)dr["qty"];
                else
                    dr["cqty"] = Math.Abs((decimal)dr["qty"]);
                qty = qty + (decimal)dr["qty"];
                total = total + (decimal)dr["costtotal"];
                dr["leftqty"] = qty;
            }
            return dt;
        }
    }
}
