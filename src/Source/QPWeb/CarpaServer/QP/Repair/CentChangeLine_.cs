/*
 * Pages line-change data through CentChangeLineDataSourceHelper, using the caller's parameters as
 * they are. It also declares the Qty and total columns as summary items.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Carpa.XiWa.Script;
using Carpa.Web.Script;
namespace CarpaServer.QP.Repair
{
    [Serializable]
    public class CentChangeLineBaseSource : XWDbPagerDataSource 
    {
        public CentChangeLineBaseSource(IHashObject pageParams) : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams; 
        }

       
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // The helper gets the DbHelper supplied to this call, and the stored query parameters
            // go to it unaltered.
            CentChangeLineDataSourceHelper helper = new CentChangeLineDataSourceHelper(dbHelper);
            return helper.DoQuery(queryParams);
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {

            // Only these two column names are registered as summary items.
            items.Add("Qty");
            items.Add("total");
            
        }

    }

}
