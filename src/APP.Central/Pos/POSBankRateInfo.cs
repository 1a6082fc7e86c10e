/*
 * Pages through bank-rate rows for the POS module and adds readable names for the two referenced
 * account items plus a display text for the rate state. The caller's paging parameters are kept at
 * construction, and DoQuery later reads the optional code and name filters from them.
 */
using System;
using System.Text;

using Carpa.XiWa.Script;

using Carpa.Web.Framework;
using Carpa.Web.Framework.Config;
using Carpa.Web.Framework.Data;
using Carpa.Web.Framework.NativeUI;
using Carpa.Web.Framework.Threading;

using CarpaServer.Common;

namespace CarpaServer.Pos
{
    [Serializable]
    public class POSBankRateLinePagerSource : XWDbPagerDataSource
    {
        public POSBankRateLinePagerSource(Carpa.Web.Script.IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            // DoQuery reads its filter values from this stored hash, so the parameters must be
            // supplied here.
            queryParams = pageParams;
        }
        override protected System.Data.DataTable DoQuery(Carpa.Web.Script.DbHelper dbHelper)
        {
            StringBuilder sql = new StringBuilder();
            // A ratestate of 0 displays as disabled ('禁用'); every other value, including NULL,
            // falls to the else branch and displays as enabled.
            sql.Append(" SELECT p.*,ac.fullname as bankitemfullname,ac1.fullname as payitemfullname,case when p.ratestate=0 then '禁用' else '启用' end ratestatedisplay ");
            sql.Append(" FROM POSBankRateInfo p  ");
            sql.Append(" LEFT JOIN AC_Items ac ON ac.nid=p.bankitemid ");
            sql.Append(" LEFT JOIN AC_Items ac1 ON ac1.nid=p.payitemid ");
            // Each filter switches itself off when its parameter is an empty string, so the same
            // statement serves filtered and unfiltered queries.
            sql.Append(" WHERE (p.usercode=@usercode or @usercode='') and (p.fullname=@fullname or @fullname='') ");

            // A missing key defaults to "", which makes the matching condition true for every row.
            dbHelper.AddParameter("@usercode",queryParams.GetValue<string>("usercode",""));
            dbHelper.AddParameter("@fullname", queryParams.GetValue<string>("fullname", ""));
            return dbHelper.ExecuteSQL(sql.ToString());
        }
    }
}
