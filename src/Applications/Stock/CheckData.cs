/*
 * Serves paged stock-check (盘点) rows for the current user. The constructor fills the inherited
 * queryParams from the page parameters and the user's session. DoQuery then passes those
 * parameters to the Gp_GetStockCheck23 procedure and adds a text column for display.
 */
using System;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using System.Data;

namespace CarpaServer.Stock
{
    /// <summary>
    /// 盘点
    /// </summary>
    [Serializable]
    public class StockCheckDataSource : XWDbPagerDataSource
    {
        public StockCheckDataSource(IHashObject pageParams)
            : base(UserInfo.DataOperateServerConnectionString)
        {
            
            // This stores the caller's own hash object, not a copy, so every key set below is also
            // written into pageParams.
            queryParams = pageParams;
            queryParams["OperatorID"] = UserInfo.UserID;
            queryParams["StartDate"] = pageParams["startdate"];
            queryParams["EndDate"] = pageParams["enddate"];
            // ScID, ptypeid and type are fixed here whatever the page sends.
            queryParams["ScID"] ="0";
            queryParams["ptypeid"] = "";
            queryParams["type"] = "1";
            queryParams["UserCode"] = pageParams.GetValue<string>("usercode", "");
            queryParams["FullName"] = pageParams.GetValue<string>("fullname", "");        
            // With no stypeid in the request, the query is limited to the user's own StypeID.
            queryParams["stypeid"] = pageParams.GetValue<string>("stypeid", UserInfo.StypeID);
            queryParams["ifwx"] = pageParams.GetValue<int>("ifwx", 1);
            queryParams["ifserialcheck"] = pageParams.GetValue<int>("ifserialcheck", 0);
        }


        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            DataTable dt = dbHelper.ExecuteProcedure("Gp_GetStockCheck23", queryParams);
            // npass shows a check mark for rows whose pass value is true and an empty string
            // otherwise. The cast needs pass to be a non-null boolean column.
            dt.Columns.Add("npass", typeof(string));
            foreach (DataRow dr in dt.Rows)
            {
                if ((bool)dr["pass"])
                    dr["npass"] = "√";
                else
                    dr["npass"] = "";
            }
            return dt;
        }
    }
}
