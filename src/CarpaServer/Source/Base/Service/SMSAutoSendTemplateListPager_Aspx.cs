/*
 * Pages the SMSBillType table for a list grid and defines no summary totals; in the V1 version,
 * one bill category is left out.
 */
using System;
using Carpa.XiWa.Script;
using System.Data;
using Carpa.Web.Script;

namespace CarpaServer.Service
{
    [Serializable()]
    public class SMSAutoSendTemplateListPagerSource : XWDbPagerDataSource
    {

        public SMSAutoSendTemplateListPagerSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            String sql = "SELECT * FROM SMSBillType";
            // In V1, bill types that BillName lists under that category name are filtered out, and
            // other versions return every row.
            if (AppUtils.IsV1Version())
            {
                sql += " WHERE SMSBillType NOT IN(SELECT Billtype FROM BillName WHERE BillNames='暂估类')";
            }
            return dbHelper.ExecuteSQL(sql);
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
        }

    }
}
