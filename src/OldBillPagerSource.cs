/*
 * Adapts old-bill queries to a paged data source by keeping the filter values in the inherited
 * queryParams object and running a named stored procedure on demand. The constructor records the
 * procedure name and filters, and DoQuery later fills in defaults and chooses between two argument
 * layouts, depending on that name.
 */
using System;
using System.Web;
using System.Data;
using Carpa.XiWa.Script;
using CarpaServer;

/// <summary>
/// 旧单据查询分页数据提供器。类名前面加上[Serializable]属性是必须的。
/// </summary>
[Serializable]
public class OldBillPagerSource : XWDbPagerDataSource<OldBillParams>
{
    /// <summary>
    /// Each argument is copied into queryParams unchanged, and the base class is given
    /// AppUtils.ConnectionString; defaults are not applied here but later, in DoQuery.
    /// </summary>
    public OldBillPagerSource(string strProcName, string startDate, string endDate, string dealbtypeid, string etypeid, string ktypeid, string ptypeid, string chvOperatorID, string billType, string sh, string stypeid,
        int isini, string querytype, string cid, string btypeid, string areatypeid, string checketypeid, string explain, string comment)
        : base(AppUtils.ConnectionString)
	{
        queryParams.strProcName = strProcName;
        queryParams.startDate = startDate;
        queryParams.endDate = endDate;
        queryParams.dealbtypeid = dealbtypeid;
        queryParams.etypeid = etypeid;
        queryParams.ktypeid = ktypeid;
        queryParams.ptypeid = ptypeid;
        queryParams.chvOperatorID = chvOperatorID;
        queryParams.billType = billType;
        queryParams.sh = sh;
        queryParams.stypeid = stypeid;
        queryParams.isini = isini;
        queryParams.querytype = querytype;
        queryParams.cid = cid;
        queryParams.btypeid = btypeid;
        queryParams.areatypeid = areatypeid;
        queryParams.checketypeid = checketypeid;
        queryParams.explain = explain;
        queryParams.comment = comment;
	}
	
	/// <summary>
	/// Runs on the stored values through the supplied dbHelper and returns the procedure's
	/// DataTable.
	/// </summary>
	protected override DataTable DoQuery(Carpa.Web.Script.DbHelper dbHelper)
	{
        // Null and empty type ids both end up as "", so the procedure receives an empty string
        // instead of null.
        if (string.IsNullOrEmpty(queryParams.dealbtypeid)) queryParams.dealbtypeid = "";
        if (string.IsNullOrEmpty(queryParams.etypeid)) queryParams.etypeid = "";
        if (string.IsNullOrEmpty(queryParams.ktypeid)) queryParams.ktypeid = "";
        if (string.IsNullOrEmpty(queryParams.ptypeid)) queryParams.ptypeid = "";
        // A missing start or end date falls back to AppUtils.GetCruDate(), so with neither date
        // given both bounds are the same value.
        if (string.IsNullOrEmpty(queryParams.startDate)) queryParams.startDate = AppUtils.GetCruDate();
        if (string.IsNullOrEmpty(queryParams.endDate)) queryParams.endDate = AppUtils.GetCruDate();
        if (string.IsNullOrEmpty(queryParams.btypeid)) queryParams.btypeid = "";
        // Gp_QueryOldBill expects stypeid, chvOperatorID, billType, then ptypeid, followed by
        // isini and querytype; sh is not passed.
        if (queryParams.strProcName == "Gp_QueryOldBill")
        {
            return dbHelper.ExecuteProcedure(queryParams.strProcName, queryParams.startDate, queryParams.endDate, queryParams.dealbtypeid, queryParams.etypeid, queryParams.ktypeid,
                  queryParams.stypeid, queryParams.chvOperatorID, queryParams.billType, queryParams.ptypeid, queryParams.isini, queryParams.querytype, queryParams.cid, queryParams.btypeid,
                  queryParams.areatypeid, queryParams.checketypeid, queryParams.explain, queryParams.comment);
        }
        // Any other procedure gets ptypeid before chvOperatorID and billType, receives sh, and is
        // not given querytype.
        return dbHelper.ExecuteProcedure(queryParams.strProcName, queryParams.startDate, queryParams.endDate, queryParams.dealbtypeid, queryParams.etypeid, queryParams.ktypeid,
             queryParams.stypeid, queryParams.ptypeid, queryParams.chvOperatorID, queryParams.billType, queryParams.sh, queryParams.isini, queryParams.cid, queryParams.btypeid,
             queryParams.areatypeid, queryParams.checketypeid, queryParams.explain, queryParams.comment);
	}
}
