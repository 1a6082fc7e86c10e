/*
 * Lists reconciliation matches for one bank account whose match date falls within a date range,
 * for a pager to show. The constructor keeps the caller's parameter hash and records the current
 * user in it. DoQuery builds one SQL text from four unioned selects over Te_CheckRelevance, each
 * pulling matched lines from a different source table, and runs it through the supplied DbHelper.
 * EscapeSql doubles quotes in the three values spliced into that text.
 */
using System;
using Carpa.XiWa.Script;
using System.Data;
using Carpa.Web.Script;

namespace CarpaServer.Teller
{
    [Serializable]
    public class TECancelCheckRelevancePagerData:XWDbPagerDataSource
    {
        public TECancelCheckRelevancePagerData(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            // queryParams is the caller's own hash object, so operatorid is written into it.
            queryParams = pageParams;
            queryParams["operatorid"] = UserInfo.UserID;

        }

        /// <summary>
        /// Column names and types of the result come from the first select. The two statement-side
        /// branches return a null detailid, so only journal-side rows carry a detail id. Sorting by
        /// id and then by detailid descending keeps all rows of one match group together.
        /// </summary>
        protected override System.Data.DataTable DoQuery(DbHelper dbHelper)
        {
            // The three filters go into the text as quoted literals: startdate and enddate default
            // to DateTime.Today.ToString(), whose format follows the current culture, and a
            // missing bankaccountid becomes an empty string.
            string sSQL = string.Empty;
            // The branches join Te_CheckRelevance to journal lines through JournalId, to
            // journal-side in-transit lines through JournalAccountInTransitId with index Type 0,
            // to bank statement lines through StatementId, and to statement-side in-transit lines
            // through StatementAccountInTransitId with index Type 1. The in-transit branches take
            // account and currency from the index row, while the others take them from the line
            // itself. Each row gets a constant source label, a tick mark, and its groupid as id.
            sSQL = string.Format(@"select	 T1.id as detailid
                                            ,'银行日记账' as name
		                                    ,T1.businessdate
		                                    ,abt.FullName as fsettlename
		                                    ,T1.fsettleno
		                                    ,T1.summary
		                                    ,ac.fullname as cidfullname
		                                    ,T1.fdebit
		                                    ,T1.fcredit
		                                    ,'√' as ischeckrelevance
		                                    ,tcr.RelevanceDate as checkrelevancedate
		                                    ,tcr.groupid as id
                                    from	 Te_CheckRelevance tcr
                                    inner join	Te_Journal_Detail T1 on tcr.JournalId = T1.Id
                                    left join	Ac_Currency ac on ac.CId = T1.cid
                                    left join	Ac_BalanceType abt on abt.BtId = T1.FSettleId
                                    where	tcr.RelevanceDate >= '{0}' 
	                                    and	tcr.RelevanceDate <= '{1}'
                                        and T1.AccountId = '{2}'
                                    union all
                                    select	 T1.id as detailid
                                            ,'银行未达账' as name
		                                    ,T1.CreateDate as businessdate
		                                    ,abt.FullName as fsettlename
		                                    ,T1.fsettleno
		                                    ,T1.summary
		                                    ,ac.fullname as cidfullname
		                                    ,T1.fdebit
		                                    ,T1.fcredit
		                                    ,'√' as ischeckrelevance
		                                    ,tcr.RelevanceDate as checkrelevancedate
		                                    ,tcr.groupid as id
                                    from	 Te_CheckRelevance tcr
                                    inner join	Te_AccountInTransit_Detail T1 on tcr.JournalAccountInTransitId = T1.Id
			                        inner join Te_AccountInTransit_Index I on I.ID = T1.indexid  and I.Type=0
                                    left join	Ac_Currency ac on ac.CId = I.cid
                                    left join	Ac_BalanceType abt on abt.BtId = T1.FSettleId
                                    where	tcr.RelevanceDate >= '{0}' 
	                                    and	tcr.RelevanceDate <= '{1}'
                                        and I.AccountId = '{2}'
                                    union all
                                    select	 null
                                            ,'银行对账单' as name
		                                    ,T1.businessdate
		                                    ,abt.FullName as fsettlename
		                                    ,T1.fsettleno
		                                    ,T1.summary
		                                    ,ac.fullname as cidfullname
		                                    ,T1.fdebit
		                                    ,T1.fcredit
		                                    ,'√' as ischeckrelevance
		                                    ,tcr.RelevanceDate as checkrelevancedate
		                                    ,tcr.groupid as id
                                    from	 Te_CheckRelevance tcr
                                    inner join	Te_BankStatementDetail T1 on tcr.StatementId = T1.Id
                                    left join	Ac_Currency ac on ac.CId = T1.cid
                                    left join	Ac_BalanceType abt on abt.BtId = T1.FSettleId
                                    where	tcr.RelevanceDate >= '{0}' 
	                                    and	tcr.RelevanceDate <= '{1}'
                                        and T1.AccountId = '{2}'
                                    union all
                                    select	 null as detailid
                                            ,'企业未达账' as name
		                                    ,T1.CreateDate as businessdate
		                                    ,abt.FullName as fsettlename
		                                    ,T1.fsettleno
		                                    ,T1.summary
		                                    ,ac.fullname as cidfullname
		                                    ,T1.fdebit
		                                    ,T1.fcredit
		                                    ,'√' as ischeckrelevance
		                                    ,tcr.RelevanceDate as checkrelevancedate
		                                    ,tcr.groupid as id
                                    from	 Te_CheckRelevance tcr
                                    inner join	Te_AccountInTransit_Detail T1 on tcr.StatementAccountInTransitId = T1.Id
			                        inner join Te_AccountInTransit_Index I on I.ID = T1.indexid  and I.Type=1
                                    left join	Ac_Currency ac on ac.CId = I.cid
                                    left join	Ac_BalanceType abt on abt.BtId = T1.FSettleId
                                    where	tcr.RelevanceDate >= '{0}' 
	                                    and	tcr.RelevanceDate <= '{1}'
                                        and I.AccountId = '{2}'
                                    order by ID,detailid desc"
                  , EscapeSql(queryParams.GetValue<string>("startdate", DateTime.Today.ToString()))
                  , EscapeSql(queryParams.GetValue<string>("enddate", DateTime.Today.ToString()))
                  , EscapeSql(queryParams.GetValue<string>("bankaccountid", "")));

            // The finished text runs as is, and the table comes back without further shaping.
            var dt = dbHelper.ExecuteSQL(sSQL);

            return dt;
        }

        /// <summary>
        /// Doubles each single quote so a value cannot end the quoted literal it is placed in; for
        /// example, a'b becomes a''b. A null value is returned as null, which string.Format then
        /// writes as an empty string.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? value : value.Replace("'", "''");
        }
    }
}
