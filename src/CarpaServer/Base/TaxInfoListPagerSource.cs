/*
 * Builds the tax-rate list for a paged grid from the taxinfo table. Optional substring filters on
 * code and full name come from the page parameters.
 */
using System;
using Carpa.XiWa.Script;
using System.Data;
using Carpa.Web.Script;

namespace CarpaServer.Base
{
    /// <summary>
    /// 税率信息列表-查询数据源
    /// </summary>
    [Serializable]
    public class TaxInfoListPagerSource : XWDbPagerDataSource
    {
        public TaxInfoListPagerSource(IHashObject pageParams) : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            string sql = string.Empty;
            // WHERE 1=1 lets each optional filter be appended with AND. A taxtype of 0 is shown as
            // 价内税 and any other value as 价外税.
            sql = "SELECT taxid,usercode,fullname, case when taxtype=0 then '价内税' else '价外税' end  as taxtype,tax,comment,pycode FROM taxinfo WHERE 1=1 ";

            // A blank or missing value skips the filter. For example, usercode O'K adds AND
            // usercode LIKE '%O''K%', where the doubled quote keeps the value inside the literal.
            if (!string.IsNullOrEmpty(queryParams.GetValue<string>("usercode")))
                sql = sql + " AND usercode LIKE '%" + queryParams.GetValue<string>("usercode").Replace("'", "''") + "%' ";
            if (!string.IsNullOrEmpty(queryParams.GetValue<string>("fullname")))
                sql = sql + " AND fullname LIKE '%" + queryParams.GetValue<string>("fullname").Replace("'", "''") + "%' ";

            return AppUtilsFunction.ExecuteSQL(sql);
        }
    }
}
