/*
 * Serves pages of succor types by handing the caller's page parameters straight to the
 * QP_Web_SuccorType procedure through AppUtilsFunction; the DbHelper that DoQuery receives goes
 * unused.
 */
using System;
using System.Data;

using Carpa.XiWa.Script;
using Carpa.Web.Script;

namespace CarpaServer.QP.Base
{
    /// <summary>
    /// 救援类型
    /// </summary>
    [Serializable]
    public class SuccorType : XWDbPagerDataSource
    {
        public SuccorType(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            // The hash object is kept as passed, so each query sees exactly the caller's keys.
            queryParams = pageParams;
        }

        protected override System.Data.DataTable DoQuery(DbHelper dbHelper)
        {
            return AppUtilsFunction.ExecuteProcedure("QP_Web_SuccorType", queryParams);
        }
    }
}
