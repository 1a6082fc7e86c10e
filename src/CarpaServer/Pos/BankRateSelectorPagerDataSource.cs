/*
 * Queries the enabled bank rate records, adding the full names of their bank and payment items,
 * with an optional filter on bank item id.
 */
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using System;
using System.Data;
using System.Linq;
using System.Text;

namespace CarpaServer.Pos
{
    /// <summary>
    /// 银行费率选择器数据源
    /// </summary>
    [Serializable]
    public class BankRateSelectorPagerSource : XWDbPagerDataSource
    {
        public BankRateSelectorPagerSource(IHashObject pageParams) : base(UserInfo.ConnectionString)
        {
            // DoQuery reads bankitemid from these stored parameters.
            this.queryParams = pageParams;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            StringBuilder Strsql = new StringBuilder();
            // ratestatedisplay gives 0 one label and any other value the other, so with the
            // ratestate=1 filter every row gets the second.
            Strsql.Append(" SELECT p.*,ac.fullname as bankitemfullname,ac1.fullname as payitemfullname,case when p.ratestate=0 then '禁用' else '启用' end ratestatedisplay ");
            Strsql.Append(" FROM POSBankRateInfo p  ");
            // LEFT JOIN keeps rates with no matching item, leaving the full name null.
            Strsql.Append(" LEFT JOIN AC_Items ac ON ac.nid=p.bankitemid ");
            Strsql.Append(" LEFT JOIN AC_Items ac1 ON ac1.nid=p.payitemid ");
            
            // A missing or empty bankitemid becomes '', which turns this filter off and returns
            // all enabled rates.
            Strsql.Append(" Where p.ratestate=1 and (@bankitemid='' or @bankitemid=p.bankitemid)");
            dbHelper.AddParameter("@bankitemid", queryParams.GetValue<string>("bankitemid", ""));
          
            return dbHelper.ExecuteSQL(Strsql.ToString());
        }
    }
}
