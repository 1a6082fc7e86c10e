/*
 * Hands each paged query to an IntercourseSettingPagerSourceHelper, together with the caller's
 * unchanged parameter object. Unlike the other sources here, it connects through
 * AppUtils.ConnectionString and sets neither an operator ID nor summary columns.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using CarpaServer.Utils;

namespace CarpaServer.QP.Stat
{
    /// <summary>
    /// 之前查询汇总功能,
    /// 通过查询sql返回查询结果
    /// </summary>
    [Serializable]
    public class IntercourseSettingPagerSource : XWDbPagerDataSource
    {
        /// <summary>
        /// 查询参数
        /// </summary>
        /// <param name="pageParams"></param>
        public IntercourseSettingPagerSource(IHashObject pageParams)
            : base(AppUtils.ConnectionString)
        {
            queryParams = pageParams;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // A new helper is built on every query, so it always works with that call's dbHelper.
            IntercourseSettingPagerSourceHelper helper = new IntercourseSettingPagerSourceHelper(dbHelper);
            return helper.DoQuery(queryParams);
        }

    }
}
