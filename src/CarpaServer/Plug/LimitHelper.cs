/*
 * Lists the permission items of one plug and shows whether a given employee holds each item, for a
 * paged grid. The constructor takes the employee id from the "typeid" page parameter. DoQuery then
 * finds the plug with the lowest id and joins its limit list with that employee's granted limits.
 */
using System;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using System.Data;

namespace CarpaServer.Plug
{
    [Serializable]
    public class LimitHelper : XWDbPagerDataSource
    {


        private string EtypeId = string.Empty;
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="pageParams"></param>
        public LimitHelper(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            EtypeId = queryParams["typeid"].ToString();
        }
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            object id = dbHelper.ExecuteScalerSQL("select top 1 id from [SysDataDB].dbo.Ord_Plug order by id");
            dbHelper.AddParameter("@PlugId", id);
            dbHelper.AddParameter("@etypeid", EtypeId);
            // The left join keeps every limit item, and isnull turns items with no row for this
            // employee into lim 0.
            DataTable dt = dbHelper.ExecuteSQL(@"select a.id,a.plugid,a.qxname,isnull(b.lim,0) as lim 
from [SysDataDB].dbo.Ord_LimitList as a left join Ord_PlugLimitFooting as b
on(a.id = b.LimitId and b.EtypeId = @etypeid) where a.PlugId = @PlugId");
            return dt;
        }
        /// <summary>
        /// The override is empty, so the grid gets no summary rows.
        /// </summary>
        public override void AddSummaryItems(SummaryItemCollection items)
        {
        }
    }
}
