/*
 * Lists each employee with the full name of the commission type assigned to them, optionally
 * limited to commission types whose id starts with a given parent id.
 */
using System;
using Carpa.XiWa.Script;
using Carpa.Web.Script;
using System.Data;

namespace CarpaServer.AdvancedCommission
{
    [Serializable]
    public class SetEtypeCommissionTypeDataProcessor : XWDbPagerDataSource
    {
        public SetEtypeCommissionTypeDataProcessor(IHashObject pageParams) : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            string parid = queryParams.GetValue<string>("parid");
            string sql = string.Empty;
            // "00000" lists every assignment, while any other parid keeps only type ids that start
            // with it.
            if (parid == "00000")
                sql = string.Format(@"SELECT a.ETypeID,b.FullName 
                                        FROM EtypeCommissionType a 
                                        INNER JOIN CommissionType b ON a.CommissionTypeID = b.TypeID");
            else
                sql = string.Format(@"SELECT a.ETypeID,b.FullName 
                                        FROM EtypeCommissionType a 
                                        INNER JOIN CommissionType b ON a.CommissionTypeID = b.TypeID 
                                        where b.typeid like '{0}%' ", EscapeSqlText(parid));
            // Runs through AppUtilsFunction.ExecuteSQL rather than the dbHelper passed in.
            return AppUtilsFunction.ExecuteSQL(sql);
        }

        private static string EscapeSqlText(string value)
        {
            // A null parid becomes empty, so the filter becomes LIKE '%' and matches every
            // non-null type id.
            return (value ?? string.Empty).Replace("'", "''");
        }
    }
}
