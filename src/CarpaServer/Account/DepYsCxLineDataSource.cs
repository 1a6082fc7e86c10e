/*
 * Feeds a paged grid with rows from the stored procedure Web_QueryDepartmentLine. The constructor
 * sets the procedure's arguments on the page parameters, and DoQuery passes them unchanged to the
 * procedure.
 */
using System;
using System.Data;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;  
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;


using Carpa;
using Carpa.Web;
using Carpa.Web.Script;
using Carpa.Web.UI.Windows;
using Carpa.Web.UI;   
using Carpa.XiWa;
using Carpa.XiWa.Script;
using Carpa.XiWa.Web;
using Carpa.XiWa.Web.XWebInfo;


namespace CarpaServer.Account
{
    [Serializable]
    public class DepYsCxLineDataSource : XWDbPagerDataSource
    {
        public DepYsCxLineDataSource(IHashObject pageParams)
            :
                base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;


            // Indexer assignment replaces any value the caller supplied for these five keys.
            this.queryParams["OperatorId"] = UserInfo.UserID;
            this.queryParams["Type"] = 1;
            this.queryParams["usercode"] = "";
            this.queryParams["fullname"] = "";
            this.queryParams["showzero"] = "0";
        }
       

        protected override DataTable DoQuery(Carpa.Web.Script.DbHelper dbHelper)
        {


            // The dbHelper argument is not used, because the procedure runs through
            // AppUtilsFunction.
            return AppUtilsFunction.ExecuteProcedure("Web_QueryDepartmentLine", queryParams);
           
        }


        public override void AddSummaryItems(SummaryItemCollection items)
        {
            // Only the column name is given here, with no value.
            items.Add("leftmoney");
        }
    }
}
