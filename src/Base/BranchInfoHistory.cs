/*
 * Pages through BranchInfo rows for one user code whose EndTime is set, adding names looked up
 * from Stype and Stock and a text label for the state. The constructor stores the page parameters,
 * and DoQuery later reads "usercode" from them.
 */
using System;
using Carpa.XiWa.Script;
using System.Data;
using Carpa.Web.Script;

namespace CarpaServer.Base
{
    [Serializable]
    public class BranchInfoHistoryPagerSource : XWDbPagerDataSource
    {
        public BranchInfoHistoryPagerSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            // DoQuery expects a "usercode" key here.
            queryParams = pageParams;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            dbHelper.AddParameter("@usercode", queryParams["usercode"]);
            // ISNULL(EndTime,'')<>'' drops rows whose EndTime is null or empty, and a STATE
            // outside 0 to 2 gives a NULL state.
            string strsql = @"SELECT branchid,UserCode,FullName,Stypeid,(SELECT S.FullName FROM Stype S WHERE S.typeid = BranchInfo.Stypeid) AS sfullname,Ktypeid,(SELECT K.FullName FROM Stock K WHERE K.typeid = BranchInfo.Ktypeid) AS kfullname,Address,Tel,CAST(StartTime AS DATETIME) AS starttime,CAST(EndTime AS DATETIME) AS endtime,
                           CASE WHEN STATE = 0 THEN '新建' 
                                WHEN STATE = 1 THEN '启用'
					            WHEN STATE = 2 THEN '停用'
                           END AS state,
					       Comment
                           FROM BranchInfo 
                           WHERE UserCode=@usercode AND ISNULL(EndTime,'')<>''";
            return dbHelper.ExecuteSQL(strsql);
        }
    }

}
