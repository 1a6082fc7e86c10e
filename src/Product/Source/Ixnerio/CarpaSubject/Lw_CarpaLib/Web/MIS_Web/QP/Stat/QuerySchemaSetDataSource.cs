/*
 * Lists every query scheme in SchemeIndex with its id, name, explanation, default flag and rule
 * type for a paged grid.
 */
using System;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using System.Data;


namespace CarpaServer.QP.Stat
{
    /// <summary>
    /// 查询方案设置
    /// </summary>
    [Serializable]
    public class QuerySchemaSetDataSource : XWDbPagerDataSource
    {
        public QuerySchemaSetDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
        }

        protected override System.Data.DataTable DoQuery(Carpa.Web.Script.DbHelper dbHelper)
        {
           
            // No filter or parameter is applied, so the page parameters stored by the constructor
            // do not change the result.
            string sqlCmd = string.Format(
                "SELECT ID,SchemeName,SchemeExplain,IsDefault , RuleType FROM SchemeIndex "
                );
            DataTable dt = dbHelper.ExecuteSQL(sqlCmd);
            return dt;
        }

       
    }
}
