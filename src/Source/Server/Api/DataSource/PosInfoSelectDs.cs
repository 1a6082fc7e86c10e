/*
 * Lists POS entries for a paged selector: those assigned to the requested branch plus those with
 * no branch, ordered by PosID.
 */
using System;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using System.Data;
namespace CarpaServer.Base
{
    [Serializable]
    public class PosInfoSelectDs : XWDbPagerDataSource
    {
        public PosInfoSelectDs(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
        }
        protected override DataTable DoQuery(DbHelper dbHelper)
        {

            string branchid = queryParams.GetValue<string>("branchid");

            // A row whose Branchid is null or empty passes the ISNULL test, so unassigned entries
            // appear for any branchid, including a null one.
            dbHelper.AddParameter("@branchid", branchid);
            string sql = "SELECT PosID,UserCode,FullName,Comment FROM PosInfo "
                        + "WHERE ISNULL(Branchid,'')='' OR branchid=@branchid ORDER BY PosID";

            return dbHelper.ExecuteSQL(sql);
        }
    }
}
