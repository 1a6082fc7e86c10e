/*
 * Runs the stored procedure Web_BankStatementDetailQuery to fill a paged bank statement detail
 * list for the current user. The constructor keeps the page parameters and stamps them with the
 * operator. DoQuery then binds each filter to a procedure parameter and returns the procedure's
 * table.
 */
using System;
using Carpa.XiWa.Script;
using System.Data;
using Carpa.Web.Script;

namespace CarpaServer.Teller
{
    [Serializable]
    public class TEBankStatementDetailPagerData : XWDbPagerDataSource
    {
        public TEBankStatementDetailPagerData(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            // Any operatorid the caller sent is replaced with the logged-in user's ID.
            queryParams["operatorid"] = UserInfo.UserID;
        }

        protected override System.Data.DataTable DoQuery(Carpa.Web.Script.DbHelper dbHelper)
        {
            // A missing key binds an empty string, not null, so the procedure gets "" for every
            // unset filter. Dates are also passed as strings.
            dbHelper.AddParameter("@STypeId", queryParams.GetValue<string>("stypeid", ""));
            dbHelper.AddParameter("@AccountId", queryParams.GetValue<string>("bankaccountid", ""));
            dbHelper.AddParameter("@businessdateStart", queryParams.GetValue<string>("businessdatestart", ""));
            dbHelper.AddParameter("@businessdateEnd", queryParams.GetValue<string>("businessdateend", ""));
            dbHelper.AddParameter("@banktellername", queryParams.GetValue<string>("banktellername", ""));
            dbHelper.AddParameter("@BusinessId", queryParams.GetValue<string>("businessid", ""));
            dbHelper.AddParameter("@DebitOrCredit", queryParams.GetValue<string>("debitorcredit", ""));
            dbHelper.AddParameter("@cid", queryParams.GetValue<string>("cid", ""));
            dbHelper.AddParameter("@FSettleid",queryParams.GetValue<string>("fsettleid",""));
            dbHelper.AddParameter("@FSettleNo", queryParams.GetValue<string>("fsettleno", ""));
            dbHelper.AddParameter("@isCheckRelevance", queryParams.GetValue<string>("ischeckrelevance", ""));
            // The operator comes straight from UserInfo rather than from queryParams.
            dbHelper.AddParameter("@chvOperatorID",UserInfo.UserID);
            DataTable result = dbHelper.ExecuteProcedure("Web_BankStatementDetailQuery");
			return result;
		}
	}
}
