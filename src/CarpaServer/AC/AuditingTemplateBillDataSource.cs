/*
 * Finds the default approval template for each department and bill type, and returns it as a paged
 * data source. DoQuery picks a query shape from the "commission" parameter. In mode 0 it also
 * checks whether bill ids or department ids were supplied. It then runs the finished text on the
 * DbHelper it is given. Parameter values are written into the SQL text, so id lists pass through
 * EscapeSqlText and bill-type lists through NumberList first.
 */
using System;
using System.Text;
using Carpa.XiWa.Script;
using Carpa.Web.Script;
using System.Data;

namespace CarpaServer.AC
{
    [Serializable]
    public class AuditingTemplateBillDataSoucre : XWDbPagerDataSource
    {
        /// <summary>
        /// Keeps the caller's parameter hash as queryParams, which DoQuery reads later, so keys
        /// such as billids, verifyids, billtype and commission must be set by then.
        /// </summary>
        public AuditingTemplateBillDataSoucre(IHashObject pageParams):base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            StringBuilder sb = new StringBuilder();
            // A missing key gives mode 0, and any value other than 0 to 3 leaves the builder
            // empty.
            int commission = queryParams.ContainsKey("commission") ? queryParams.GetValue<int>("commission", 0) : 0;
            string billtype = "";
            if (commission == 0)
            {
                // Bill ids take priority over department ids, and with neither, mode 0 also leaves
                // the query empty.
                if (!string.IsNullOrEmpty(queryParams.GetValue<string>("billids")))
                {
                    sb.Append(@"SELECT distinct a.BillType,b.BillName,c1.typeid AS stypeid,c1.FullName AS sfullname,t.atid,t.fullname,a.AdPriceType,isnull(t.audittype,0) as audittype  FROM dbo.BillIndex a ");
                    sb.Append(@"INNER JOIN dbo.BillName b ON a.BillType = b.Billtype ");
                    sb.Append(@"INNER JOIN dbo.SType c ON a.Stypeid = c.TypeId ");
                    sb.Append(@"INNER JOIN dbo.SType c1 ON c.verifyid = c1.TypeId ");
                    //资产使用类型
                    sb.Append(@"LEFT JOIN dbo.Ac_AssetBusinessType bt ON bt.stypeid = c1.TypeId  and bt.id = a.AssetBusinessTypeId ");
                    // Matches the department's default template whose InOutType equals the bill's
                    // AdPriceType and whose AuditType equals the asset business type's. ISNULL
                    // turns missing values into 0, so a bill with no asset business type row from
                    // the left join only matches a template with AuditType 0 or null.
                    sb.Append(@"INNER JOIN dbo.Ac_Auditing_Template T ON c.verifyid = t.StypeId AND  t.billtype = b.billtype and t.IsDefault = 1 and ISNULL(t.InOutType,0) = a.AdPriceType and isnull(t.AuditType,0)=ISNULL(bt.AuditType,0) ");
                    sb.AppendFormat("WHERE a.BillNumberId IN (SELECT * FROM dbo.f_split('{0}',',')) ", EscapeSqlText(queryParams["billids"]));
                    sb.Append(" AND a.Billtype IN (147,11,45,160,305,139,140,142,141,34,6,161,126,144,146,145,21,187,188,201,202,9,14,16,116,115,128,129,4,189,66,190,148,150,149,151,36,84,85,78,158,77,93,5,10,57,205,181,183,166,167,168,170,172,159,173,174,215,312,400,401,402,403,414,212,213,214)");
                    sb.Append("order by Stypeid");
                }
                else if (!string.IsNullOrEmpty(queryParams.GetValue<string>("verifyids")))
                {
                    billtype = queryParams.GetValue<string>("billtype");
                    // "-1" or an empty value means every listed bill type, and 84, 85 and 78 are
                    // added only when SysData.Assets is 0, so the list then ends
                    // "...,414,84,85,78".
                    billtype = billtype == "-1" || string.IsNullOrEmpty(billtype) ? string.Format("147,11,45,160,305,139,140,142,141,34,6,161,126,144,146,145,21,187,188,201,202,9,14,16,116,115,128,129,4,189,66,190,148,150,149,151,36,158,77,93,5,10,57,205,181,183,166,167,168,170,172,159,173,174,215,400,401,402,403,414{0}", SysData.Assets == 0 ? ",84,85,78" : "") : billtype;//加载所有
                    sb.Append(@"SELECT DISTINCT T1.Billtype,T1.BillName,T3.TypeId AS stypeid,T3.FullName AS sfullname,t2.atid,t2.fullname ");
                    sb.Append(@"FROM dbo.BillName T1 ");
                    sb.Append(@"INNER JOIN dbo.Ac_Auditing_Template T2 ON T1.Billtype = T2.BillType AND T2.IsDefault= 1 ");
                    sb.Append(@"INNER JOIN dbo.SType T3 ON T2.STypeId = T3.TypeId ");
                    // Types 212, 213 and 214 are excluded even when the caller asks for them.
                    sb.AppendFormat("WHERE T2.BillType IN ({0})  AND T2.BillType NOT IN (212,213,214)", NumberList(billtype));//单据类型
                    sb.AppendFormat("AND T3.TypeId IN (SELECT * FROM dbo.f_split('{0}',',')) ", EscapeSqlText(queryParams["verifyids"]));//部门id
                }
            }
            else if(commission==1)
            {
                // Commission bills carry the fixed bill type 311, so the BillName join and the
                // template lookup use that constant.
                sb.Append(@"SELECT distinct 311 as BillType,b.BillName,c1.typeid AS stypeid,c1.FullName AS sfullname,t.atid,t.fullname  FROM dbo.CommissionBillNew a ");
                sb.Append(@"INNER JOIN dbo.BillName b ON b.BillType = 311 ");
                sb.Append(@"INNER JOIN dbo.SType c ON a.Stypeid = c.TypeId ");
                sb.Append(@"INNER JOIN dbo.SType c1 ON c.verifyid = c1.TypeId ");
                sb.Append(@"INNER JOIN dbo.Ac_Auditing_Template T ON c.verifyid = t.StypeId AND  t.billtype = b.billtype and t.IsDefault = 1 ");
                sb.AppendFormat("WHERE a.BillNumberId IN (SELECT * FROM dbo.f_split('{0}',',')) ", EscapeSqlText(queryParams["billids"]));
                sb.Append("order by Stypeid");
            }
            else if (commission==2)
            {
                // Unlike the other branches there is no DISTINCT, so repeated combinations are not
                // merged.
                sb.Append(@"SELECT a.BillType,b.BillName,c1.typeid AS stypeid,c1.FullName AS sfullname,t.atid,t.fullname  FROM dbo.ReceiptBillIndex a ");
                sb.Append(@"INNER JOIN dbo.BillName b ON b.BillType = a.billtype ");
                sb.Append(@"INNER JOIN dbo.SType c ON a.Stypeid = c.TypeId ");
                sb.Append(@"INNER JOIN dbo.SType c1 ON c.verifyid = c1.TypeId ");
                sb.Append(@"INNER JOIN dbo.Ac_Auditing_Template T ON c.verifyid = t.StypeId AND  t.billtype = b.billtype and t.IsDefault= 1 ");
                sb.AppendFormat("WHERE a.BillNumberId IN (SELECT * FROM dbo.f_split('{0}',',')) ", EscapeSqlText(queryParams["billids"]));
                sb.Append("order by Stypeid");
            }
            else if (commission == 3) //审批流打印
            {
                // Unlike the verifyids path of mode 0, the bill type is used as given, with no
                // default list and no exclusion of 212 to 214.
                billtype = queryParams.GetValue<string>("billtype");
                sb.Append(@"SELECT DISTINCT T1.Billtype,T1.BillName,T3.TypeId AS stypeid,T3.FullName AS sfullname,t2.atid,t2.fullname ");
                sb.Append(@"FROM dbo.BillName T1 ");
                sb.Append(@"INNER JOIN dbo.Ac_Auditing_Template T2 ON T1.Billtype = T2.BillType AND T2.IsDefault= 1 ");
                sb.Append(@"INNER JOIN dbo.SType T3 ON T2.STypeId = T3.TypeId ");
                sb.AppendFormat("WHERE T2.BillType IN ({0}) ", NumberList(billtype));//单据类型
                sb.AppendFormat("AND T3.TypeId IN (SELECT * FROM dbo.f_split('{0}',',')) ", EscapeSqlText(queryParams["verifyids"]));//部门id
            }
            return dbHelper.ExecuteSQL(sb.ToString());
        }

        private static string EscapeSqlText(object value)
        {
            // Doubles each single quote so the value stays inside its quoted literal, for example
            // a'b becomes a''b, and Convert.ToString turns null into an empty string.
            return Convert.ToString(value).Replace("'", "''");
        }

        private static string NumberList(string value)
        {
            // Null or empty input is returned unchanged.
            if (string.IsNullOrEmpty(value))
                return value;
            StringBuilder result = new StringBuilder();
            foreach (char ch in value)
            {
                // Keeps only digits, commas, minus signs and spaces, so "147, 11;x" becomes "147,
                // 11".
                if (char.IsDigit(ch) || ch == ',' || ch == '-' || ch == ' ')
                    result.Append(ch);
            }
            return result.ToString();
        }
    }
}
