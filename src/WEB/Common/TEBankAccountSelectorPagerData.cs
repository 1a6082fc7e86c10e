/*
 * Supplies a pager data source for a bank account selector, reading its filters from the page's
 * parameter object and calling Web_SearchTEBankAccount.
 */
using System;
using System.Data;
using System.Web;
using Carpa.XiWa.Script;
using Carpa.Web.Script;

namespace CarpaServer.Common
{
	[Serializable]
	public class TEBankAccountSelectorPagerData : XWDbPagerDataSource
	{
        public TEBankAccountSelectorPagerData(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
		{
            // The page's parameter object is used as the query state itself, with the operator ID
            // added to it.
            queryParams = pageParams;
            queryParams["operatorid"] = UserInfo.UserID;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // Missing filters fall back to empty strings, or to "0" for cid and checkdestroy,
            // before the procedure runs.
            dbHelper.AddParameter("@STypeId", queryParams.GetValue<string>("stypeid", ""));
            dbHelper.AddParameter("@search", queryParams.GetValue<string>("search", ""));
            dbHelper.AddParameter("@cid", queryParams.GetValue<string>("cid", "0"));
            dbHelper.AddParameter("@checkdestroy", queryParams.GetValue<string>("checkdestroy", "0"));
            dbHelper.AddParameter("@chvOperatorID", UserInfo.UserID);

            DataTable dt = dbHelper.ExecuteProcedure("Web_SearchTEBankAccount");
            return dt;
        }
	}
}
