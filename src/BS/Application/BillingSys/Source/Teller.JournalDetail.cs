/*
 * Runs the stored procedure Web_JournalDetailQuery as a paged data source, filtered by values from
 * the caller's page parameters plus the current user's id. The constructor stores the parameter
 * set and writes the operator id into it. DoQuery, the base class's query hook, binds every filter
 * as a string parameter and returns the procedure's table.
 */
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using System;
using System.Collections.Generic;
using System.Data;

namespace CarpaServer.Teller
{
    [Serializable]
	public class TEJournalDetailPagerData:XWDbPagerDataSource
	{
        public TEJournalDetailPagerData(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
            ((IDictionary<string, object>)this.queryParams)["operatorid"] = UserInfo.UserID;
           
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // Each filter falls back to a fixed default when its key is absent, so the procedure
            // always receives every parameter, never a missing one.
            dbHelper.AddParameter("@STypeId", this.queryParams.GetValue<string>("stypeid", ""));
            dbHelper.AddParameter("@batypeid", this.queryParams.GetValue<string>("batypeid", "0"));
            dbHelper.AddParameter("@bankaccountid", this.queryParams.GetValue<string>("bankaccountid", "0"));
            dbHelper.AddParameter("@businessdateStart", this.queryParams.GetValue<string>("businessdatestart", ""));
            dbHelper.AddParameter("@businessdateEnd", this.queryParams.GetValue<string>("businessdateend", ""));
            dbHelper.AddParameter("@tellerid", this.queryParams.GetValue<string>("tellerid", ""));
            dbHelper.AddParameter("@vgid", this.queryParams.GetValue<string>("vgid", "0"));
            // An absent flow-number bound defaults to 0 or 2147483647 (Int32.MaxValue), so
            // together they cover the whole non-negative int range.
            dbHelper.AddParameter("@flownostart", this.queryParams.GetValue<string>("flownostart", "0"));
            dbHelper.AddParameter("@flownoend", this.queryParams.GetValue<string>("flownoend", "2147483647"));
            dbHelper.AddParameter("@billtypename", this.queryParams.GetValue<string>("billtypename", ""));
            dbHelper.AddParameter("@billcode", this.queryParams.GetValue<string>("billcode", ""));
            dbHelper.AddParameter("@sourcetype", this.queryParams.GetValue<string>("sourcetype", ""));
            dbHelper.AddParameter("@DebitOrCredit", this.queryParams.GetValue<string>("debitorcredit", ""));
            dbHelper.AddParameter("@cid", this.queryParams.GetValue<string>("cid", ""));
            dbHelper.AddParameter("@IsCash", this.queryParams.GetValue<string>("iscash", ""));
            dbHelper.AddParameter("@FSettleid", this.queryParams.GetValue<string>("fsettleid", ""));
            dbHelper.AddParameter("@FSettleNo", this.queryParams.GetValue<string>("fsettleno", ""));
            dbHelper.AddParameter("@isCheckRelevance", this.queryParams.GetValue<string>("ischeckrelevance", ""));
            // The operator id comes straight from UserInfo, not from the parameter hash.
            dbHelper.AddParameter("@chvOperatorID", UserInfo.UserID);

            DataTable dtResult = dbHelper.ExecuteProcedure("Web_JournalDetailQuery");
            return dtResult;
        }
	}
}
