/*
 * Runs the Web_SearchAccount stored procedure for a paged account picker. It turns the keys in
 * queryParams, plus the current user's id and store, into procedure arguments, and the pager base
 * class calls DoQuery to fetch each page.
 */
using System;
using Carpa.XiWa.Script;
using System.Data;

namespace  CarpaServer.Common
{
[Serializable]
public class AccountPageerDataSource:XWDbPagerDataSource
{ 
public AccountPageerDataSource (Carpa.Web.Script.IHashObject pageParams)
      :base(UserInfo.ConnectionString)
{
       this.queryParams=pageParams;
}

/// <summary>
        /// 获取分页数据
        /// </summary> 
     protected override  DataTable DoQuery(Carpa.Web.Script.DbHelper dbHelper)
      {
          //删除会话过期数据
          base.RemoveOldSession();

          queryParams.CheckSetValue("stypeid", UserInfo.StypeID);
          queryParams.CheckSetValue("typeid", "");
          // The query key is spelled datafiled, but the procedure argument it feeds is @datafield,
          // so callers must send the key as datafiled.
          queryParams.CheckSetValue("datafiled", "");
          dbHelper.AddParameter("@chvOperatorID", UserInfo.UserID);
          dbHelper.AddParameter("@stypeid", queryParams["stypeid"]);
          dbHelper.AddParameter("@typeid", queryParams["typeid"]);
          dbHelper.AddParameter("@datafield", queryParams["datafiled"]);
          dbHelper.AddParameter("@filter", queryParams["filter"]);

          // cid and billtype reach the procedure only as a pair. captiontype is added, defaulting
          // to an empty string, only when billtype is "310".
          if (queryParams.ContainsKey("cid") && queryParams.ContainsKey("billtype"))
          {
              dbHelper.AddParameter("@cid", queryParams["cid"]);
              dbHelper.AddParameter("@billtype", queryParams["billtype"]);

              //单据类型为参考日常收 美业日常收
              if (queryParams.GetValue<string>("billtype").Equals("310"))
              {
                  dbHelper.AddParameter("@captiontype", queryParams.GetValue<string>("captiontype", ""));
              }
          }

          DataTable dt = dbHelper.ExecuteProcedure("Web_SearchAccount");

          return dt;
      }
}
}
