/*
 * The constructor stores the page parameters as queryParams, and DoQuery passes them to
 * VipCardLxSetDataSourceHelper.
 */
using System;
using Carpa.XiWa.Script;
using System.Data;
using Carpa.Web.Script;

namespace CarpaServer.QP.Nvip
{
    /// <summary>
    /// VipCard_LxSet(类型设置)数据源
    /// </summary>
    [Serializable]
    public class VipCardLxSetDataSource : XWDbPagerDataSource
    {
        public VipCardLxSetDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // The helper is built per query around the supplied dbHelper, and its table is
            // returned as is.
            VipCardLxSetDataSourceHelper helper = new VipCardLxSetDataSourceHelper(dbHelper);
            return helper.DoQuery(queryParams);
        }
    }
}
