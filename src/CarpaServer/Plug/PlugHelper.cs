/*
 * Lists the pop-up pages with the employee's one-character permission flag for each, for a paged
 * grid. The flag is cut out of loginuser.lim at the offset of the matching webmenu entry.
 */
using System;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using System.Data;

namespace CarpaServer.Plug
{
    /// <summary>
    /// 对应的流程权限查看帮助类
    /// </summary>
    [Serializable]
    public class PlugHelper : XWDbPagerDataSource
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="pageParams"></param>
        public PlugHelper(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
        }
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            dbHelper.AddParameter("@etypeid", queryParams["typeid"]);
            // T-SQL substring is 1-based, so Offset 5 takes the fifth character of lim. loginuser
            // is joined only on etypeid, so every page row repeats once for each matching login
            // row.
            DataTable dt = dbHelper.ExecuteSQL(@"select a.id,a.plugid,a.name,substring(c.lim,b.Offset,1) as lim,a.offset 
from [SysDataDB].dbo.Ord_PopUpPage as a inner join webmenu as b
on(a.Offset = b.Offset)
inner join loginuser as c on(c.etypeid = @etypeid)");
            return dt;
        }
        /// <summary>
        /// The override is empty, so no summary items are added.
        /// </summary>
        public override void AddSummaryItems(SummaryItemCollection items)
        {
           
        }
    }
}
