/*
 * Backs a paged list of SMS templates. The constructor keeps the caller's page parameters, and
 * DoQuery builds one SQL statement from them and runs it through the supplied DbHelper. A
 * non-empty smsbilltype returns rows with templatetype 0 together with rows matching that bill
 * type. The V1 check can then narrow the result further, and no summary items are registered.
 */
using System;
using System.Data;
using System.Text;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using CarpaServer.Utils;

namespace CarpaServer.Service
{
    [Serializable]
    public class SMSTemplateListPagerSource : XWDbPagerDataSource
    {
        public SMSTemplateListPagerSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            var strSql = new StringBuilder();
            // Empty and null both mean no filter; the WHERE 1=1 form lets the optional AND clause
            // below append the same way in either branch.
            if (queryParams.GetValue<string>("smsbilltype") != "" && queryParams.GetValue<string>("smsbilltype") != null)
            {
                strSql.Append("SELECT * FROM SMSTemplate WHERE (templatetype=0 OR smsbilltype=@smsbilltype)");
                dbHelper.AddParameter("@smsbilltype", queryParams["smsbilltype"]);
            }
            else
                strSql.Append("SELECT * FROM SMSTemplate WHERE 1=1");

            //标准版不显示暂估单据
            if (AppUtils.IsV1Version())
            {
                strSql.Append(" AND SMSBillType NOT IN(SELECT Billtype FROM BillName WHERE BillNames='暂估类')");
            }

            return dbHelper.ExecuteSQL(strSql.ToString());
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {

        }
    }
}
