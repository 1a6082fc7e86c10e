/*
 * Serves the in-transit quantity query: the constructor fills blank filters with user defaults and
 * adds operator fields to the page parameters, DoQuery passes them to the
 * Web_NewJCommissionListQuery stored procedure, and AddSummaryItems names the columns to total.
 */
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.Commission
{
    /// <summary>
    /// 在途量查询页面的数据源
    /// </summary>
    [System.Serializable]
    public class JCommissionListDataSource : XWDbPagerDataSource
    {
        public JCommissionListDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            // A blank btypeid becomes "00000" when UserConfig.BtypeAll is set; otherwise type "WJ"
            // picks UserInfo.PublicManBty and any other type picks UserInfo.PublicManBty2.
            if (queryParams["btypeid"].ToString() == "") { queryParams["btypeid"] = UserConfig.BtypeAll ? "00000" : queryParams["type"].ToString() == "WJ" ? UserInfo.PublicManBty : UserInfo.PublicManBty2; }
            if (queryParams["ptypeid"].ToString() == "") { queryParams["ptypeid"] = UserInfo.PublicManPty; }
            // The type filter is also sent under the name mtype.
            queryParams["mtype"] = queryParams["type"];
            queryParams["OperatorID"] = UserInfo.UserID;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return AppUtilsFunction.ExecuteProcedure("Web_NewJCommissionListQuery", queryParams);
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("sqnojsqty");
            items.Add("sqnojstotal");
            items.Add("qmnojsqty");
            items.Add("qmnojstotal");
            items.Add("fhqty");
            items.Add("fhtotal");
            items.Add("thqty");
            items.Add("thtotal");
            items.Add("jsqty");
            items.Add("jstotal");
        }
    }
}
