/*
 * Backs a paged list of personal messages. The base pager calls DoQuery, which passes the work to
 * BBS_PersonalMessageDataSourceHelper together with the page parameters stored by the constructor.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using GraspXi.Busines.System;

namespace CarpaServer.NewOA
{
    /// <summary>
    /// 个人消息数据源
    /// </summary>
    [Serializable]
    public class BBS_PersonalMessageDataSource : XWDbPagerDataSource
    {
        public BBS_PersonalMessageDataSource(IHashObject pageParams)
            : base(AppUtils.ConnectionString)
        {
            this.queryParams = pageParams;
        }


        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // The helper is built on the base class's DbHelper, so it reads through the same
            // connection.
            BBS_PersonalMessageDataSourceHelper helper = new BBS_PersonalMessageDataSourceHelper(dbHelper);

            return helper.DoQuery(queryParams);
        }
    }
}
