/*
 * A paged data source listing leaf account items of type B that the current operator may manage,
 * with a sync column shown as a check mark; it opens its database through the user's connection
 * string.
 */
using System;
using System.Linq;
using Carpa.Web.Script;
using System.Data;

namespace CarpaServer.WdShop
{
    [Serializable]
    public class AccountInfoPagerSource : Carpa.XiWa.Script.XWDbPagerDataSource
    {
        public AccountInfoPagerSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // The current user's ID feeds the join function, so only items that user manages are
            // returned.
            dbHelper.AddParameter("@OperatorID", UserInfo.UserID);
            // In the CASE, wdsyncflag 1 becomes a check mark and 0 becomes blank; any other value,
            // including null, yields null.
            DataTable dt = dbHelper.ExecuteSQL(
@"select case wdsyncflag  when 1 then '√' when 0 then '' end as isSync ,nTypeId,UserCode,fullname,Comment,Deleted from Ac_Items INNER JOIN F_GetAllManagerBaseTypeId('',5,@OperatorID) ON F_GetAllManagerBaseTypeId.TypeId = nid WHERE SonNum = 0 and TypeName='B'");
            return dt;
        }
    }
}
