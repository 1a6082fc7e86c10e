/*
 * Pages stock rows from the stored procedure Gp_StockPtypeInfo for one ktypeid and the current
 * user.
 */
using System;

using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.WdShop
{
    [Serializable()]
    public class StockGoodskucunPagerSource : XWDbPagerDataSource
    {

        public StockGoodskucunPagerSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            // No OperatorID is written into the hash here; DoQuery adds it as a procedure
            // parameter instead.
            queryParams = pageParams;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {

            DataTable table = null;
            // Only ktypeid, as a string, and OperatorID reach the procedure; other keys in the
            // page hash are not passed.
            dbHelper.AddParameter("@ktypeid", queryParams["ktypeid"].ToString());
            dbHelper.AddParameter("@OperatorID", UserInfo.UserID);
            table = dbHelper.ExecuteProcedure("Gp_StockPtypeInfo");
            return table;
        }
    }
}
