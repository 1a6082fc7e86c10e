/*
 * Serves a paged detail query for a statistics drill-down. The constructor copies page parameters
 * into the chv-prefixed names the stored procedures read. DoQuery then picks one of five
 * procedures by the inputType code and routes the parent id into that mode's filter.
 * AddSummaryItems names the columns to total, which depend on the currency setting and the mode.
 * All of them work on the same parameter hash, so DoQuery sees the constructor's mappings plus its
 * own overrides.
 */
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using System;
using System.Data;
using Carpa.Data;
using Carpa.Web;

namespace CarpaServer.Stat
{
    [Serializable]
    public class QueryPTypeStatGatherDetailPagerSource : XWDbPagerDataSource
    {
        public QueryPTypeStatGatherDetailPagerSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            // No copy is made here, so the caller's parameter object receives every key written
            // below.
            this.queryParams = pageParams;
            this.queryParams["chvStartDate"] = queryParams["startDate"];
            this.queryParams["chvEndDate"] = queryParams["endDate"];
            this.queryParams["chvPTypeId"] = queryParams["ptypeid"];
            this.queryParams["chvBTypeId"] = queryParams["btypeid"];
            this.queryParams["chvETypeId"] = queryParams["etypeid"];
            this.queryParams["chvKTypeId"] = queryParams["ktypeid"];
            this.queryParams["chvOperatorID"] = UserInfo.UserID;
            this.queryParams["chvComment"] = queryParams.GetValue<string>("comment", "");
            this.queryParams["chvZY"] = queryParams.GetValue<string>("zy", "");
            this.queryParams["chvBilltype"] = queryParams["billType"];
            this.queryParams["chvDTypeId"] = queryParams["dtypeid"];
            this.queryParams["chvParentID"] = queryParams["parid"];
            // The checkbox value becomes the string flag the procedure expects: true gives "1",
            // false or absent gives "0".
            this.queryParams["chvPF"] = queryParams.GetValue<bool>("chkPf") ? "1" : "0";
            this.queryParams["sortfield"] = "";
            this.queryParams["checkCode"] = "";
            this.queryParams["checkName"] = "";
            this.queryParams.CheckSetValue("dealbtypeid", string.Empty);
            this.queryParams.CheckSetValue("chvstypeid", string.Empty);
            this.queryParams.CheckSetValue("stypeid", "");
            // This unconditional assignment replaces whatever chvstypeid holds after the
            // CheckSetValue calls above, taking the raw stypeid value.
            this.queryParams["chvstypeid"] = queryParams["stypeid"];            

        }
        #region IPageDataSource 成员
        //页面查询
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // Starts as an empty table so an unrecognised or missing inputType still returns a
            // non-null, row-less result.
            DataTable values = new DataTable();
            string inputType = this.queryParams.GetValue<string>("inputType", "");
            switch (inputType)
            {
                case "P"://商品类别分析
                    // The drill-down parent id replaces the ptypeid filter set in the constructor,
                    // so parid "0001" queries that category, not the original ptypeid.
                    this.queryParams["chvPTypeId"] = queryParams["parid"];
                    this.queryParams["chvBilltype"] = queryParams["billType"];
                    values = AppUtilsFunction.ExecuteProcedure("Web_PTypeGatherDetailQuery", queryParams);
                    break;
                case "B"://往来单位分析
                    // Partner mode filters through dealbtypeid rather than chvBTypeId, leaving the
                    // constructor's chvBTypeId mapping in place.
                    this.queryParams["dealbtypeid"] = queryParams["parid"];
                    this.queryParams["chvBilltype"] = queryParams["billType"];
                    values = AppUtilsFunction.ExecuteProcedure("Web_BTypeGatherDetailQuery", queryParams);
                    break;
                case "E"://业务员分析
                    this.queryParams["chvETypeId"] = queryParams["parid"];
                    this.queryParams["chvBilltype"] = queryParams["billType"];
                    values = AppUtilsFunction.ExecuteProcedure("Web_ETypeGatherDetailQuery", queryParams);
                    break;
                case "S":

                    // Salesman mode also puts parid into an employee key, but runs the salesman
                    // detail procedure.
                    this.queryParams["chvETypeID"] = queryParams["parid"];
                    this.queryParams["chvBillType"] = queryParams["billType"];
                    values = AppUtilsFunction.ExecuteProcedure("Web_SalesManGatherDetailQuery", queryParams);
                    break;

                case "K"://仓库分析
                    this.queryParams["chvKTypeId"] = queryParams["parid"];
                    this.queryParams["chvBilltype"] = queryParams["billType"];
                    values = AppUtilsFunction.ExecuteProcedure("Web_KTypeGatherDetailQuery", queryParams);
                    break;
                // Any other code runs no procedure and returns the empty table.
                default:
                    break;
            }
            return values;
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            string inputType = this.queryParams.GetValue<string>("inputType", "");            

            items.Add("qty");
            items.Add("total");
            items.Add("taxtotal");
            items.Add("taxge");
            items.Add("costtotal");
            items.Add("sharefee");

            // The two n-prefixed totals are summed only when foreign currency is off.
            if (!SysData.IsForeignCurrency)
            {
                items.Add("ntotal");
                items.Add("ntaxtotal");
            }

            items.Add("maoli");
            items.Add("nqty");
            items.Add("mqty");
            // Partner mode alone also totals saletotal.
            if (inputType == "B")
            {
                items.Add("saletotal");
            }
            items.Add("nbrcqty");
        }
        #endregion
    }
}
