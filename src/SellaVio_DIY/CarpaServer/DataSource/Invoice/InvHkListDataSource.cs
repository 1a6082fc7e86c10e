/*
 * Serves the invoice collection query by sending the page parameters to the Web_QueryInVoiceHkList
 * stored procedure and totaling its five money columns.
 */
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.Invoice
{
    /// <summary>
    /// 汇总销售单回款查询界面的数据源
    /// </summary>
    [System.Serializable]
    public class InvHkListDataSource : XWDbPagerDataSource
    {
        public InvHkListDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            queryParams["OperatorId"] = UserInfo.UserID;
            // Comment is always sent empty, and nType repeats the page's type value.
            queryParams["Comment"] = "";
            queryParams["nType"] = queryParams["type"];
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return AppUtilsFunction.ExecuteProcedure("Web_QueryInVoiceHkList", queryParams);
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("totalmoney"); 
            items.Add("preferencemoney");   
            items.Add("kptotal");  
            items.Add("skptotal");   
            items.Add("hktotal");
        }
    }
}
