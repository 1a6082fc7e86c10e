/*
 * Lists detail rows through GP_QueryGiveFromSaleOrBuyDetail. The constructor fills filter defaults
 * and fixed sort settings, and DoQuery adds per-call values. Each row gets a text ntotalmoney
 * column holding totalmoney formatted by FormatNumberZero with 2, or "****" for billtype "34" rows
 * when LIMIT_CHECKCOSTPRICE is false.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using CarpaServer.Utils;
namespace CarpaServer.GiveBill 
{
    [Serializable]
    public class GiveBillGlCxDetailDataSource : XWDbPagerDataSource 
    {
        public GiveBillGlCxDetailDataSource(IHashObject pageParams) : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
            this.queryParams["OperatorID"] = UserInfo.UserID;
            // A missing filter key defaults to an empty string, so the procedure always receives
            // it.
            this.queryParams["etypeid"] = queryParams.GetValue<string>("etypeid", "");
            this.queryParams["ktypeid"] = queryParams.GetValue<string>("ktypeid", "");
            this.queryParams["dtypeid"] = queryParams.GetValue<string>("dtypeid", "");
            // These lines replace any incoming values: no bill code or comment filter, and rows
            // sorted by a.billdate ascending.
            this.queryParams["billcode"] = "";
            this.queryParams["comment"] = "";
            this.queryParams["sortfield"] = "a.billdate";
            this.queryParams["sorttype"] = "asc";
            this.queryParams["xjkBillNumberID"] = this.queryParams["billnumberid"];
        }
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // Set on each query as 0 or 1 from IsReporting; btypeid1 and btypeid2 are also renamed
            // here to btypeid and jtypeid.
            this.queryParams["IsReporting"] = Convert.ToInt32(this.IsReporting);
            this.queryParams["btypeid"] =queryParams.GetValue<string>("btypeid1", "");
            this.queryParams["jtypeid"] = queryParams.GetValue<string>("btypeid2", "");
            DataTable dt = AppUtilsFunction.ExecuteProcedure("GP_QueryGiveFromSaleOrBuyDetail", this.queryParams);
            dt.Columns.Add("ntotalmoney", typeof(string));
            // Is_Check is "1" when LIMIT_CHECKCOSTPRICE is true, otherwise "0".
            string Is_Check = Limit.LIMIT_CHECKCOSTPRICE ? System.Convert.ToInt32(System.Convert.ToInt32(1).ToString()).ToString() : System.Convert.ToInt32(System.Convert.ToInt32(0).ToString()).ToString();
            foreach (DataRow dr in dt.Rows)
            {
                if (Is_Check == "0")
                {
                    if (dr["billtype"].ToString()=="34")
                    {
                        dr["ntotalmoney"] = "****";
                    }
                    else
                    {
                        dr["ntotalmoney"] = AppUtils.FormatNumberZero(dr["totalmoney"], 2);
                    }
                }
                else
                {
                    dr["ntotalmoney"] = AppUtils.FormatNumberZero(dr["totalmoney"], 2);
                }
            }
            return dt;
        }
    }
}
