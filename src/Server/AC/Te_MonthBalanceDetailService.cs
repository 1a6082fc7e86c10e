/*
 * Serves a month balance detail page. Initialize puts a paged data source into Context; its
 * DoQuery runs the Web_TeContrastAcDetail procedure with the page parameters plus the current
 * operator. GetBankInfo is a separate Ajax-callable lookup that returns one bank account's number.
 */
using System;
using System.Data;
using CarpaServer.Service;

using Carpa.Web.Script;
using Carpa.Web.Ajax;
using Carpa.Web;
using Carpa.XiWa.Script;

namespace CarpaServer.AC
{
    public class Te_MonthBalanceDetailService : PageService		
    {
        public override void Initialize()
        {
            base.Initialize();

            Context["DataSource"] = new Te_MonthBalanceDetailDataSource(PageParams);
        }

        [WebMethod]
        public string GetBankInfo(int accountId)
        {
            string result = string.Empty;
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                dbHelper.AddParameter("@ID", accountId);
                DataRow row = dbHelper.ExecuteFirstRowSQL("SELECT * FROM Te_BankAccount WHERE ID = @ID");

                // If reading AccountNumber throws, for instance when no row came back, the empty
                // string set above is returned instead.
                try { result = row["AccountNumber"].ToString(); }
                catch { }

                return result;
            }
        }
    }

    [Serializable]
    public class Te_MonthBalanceDetailDataSource : XWDbPagerDataSource
    {
		public Te_MonthBalanceDetailDataSource(IHashObject pagerParams) : base(UserInfo.ConnectionString) 
		{
			queryParams = pagerParams;
            // This overwrites any OperatorID sent by the page, so the procedure runs for the
            // logged-in user.
            queryParams["OperatorID"] = CarpaServer.UserInfo.UserID;
		}

		protected override System.Data.DataTable DoQuery(Carpa.Web.Script.DbHelper dbHelper)
		{
            return AppUtilsFunction.ExecuteProcedure("Web_TeContrastAcDetail", queryParams);
		}
    }
}	
