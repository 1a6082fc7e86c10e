/*
 * Runs the stored procedure Web_QueryQP_BInteAnsiTree with the page's parameters and picks the
 * columns that get summed for the result grid. The constructor keeps a reference to the caller's
 * parameter object and adds the current user to it. DoQuery hands that same object to the
 * procedure. AddSummaryItems adds a fixed set of totals, plus a second n-prefixed set depending on
 * cid and the foreign-currency setting.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using CarpaServer;

/*统计主菜单（包括原来的欠款统计导航和欠款统计）【4】*/
namespace CarpaServer.QP.Stat
{
    [Serializable]
    public class QP_BInteAnsiTreeDataSource : XWDbPagerDataSource
    {
        public QP_BInteAnsiTreeDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;

            // This overwrites any OperatorId the caller passed, so the procedure always receives
            // the logged-in user's ID; the caller's own parameter object gets this key too.
            this.queryParams["OperatorId"] = UserInfo.UserID;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return dbHelper.ExecuteProcedure("Web_QueryQP_BInteAnsiTree", queryParams);
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("credit");
            items.Add("buytotalmoney");
            items.Add("saletotal");
            items.Add("wxtotal");
            items.Add("arretotal");
            items.Add("apretotal");
            items.Add("paytotalinmoney");
            items.Add("rectotalinmoney");
            items.Add("artotal");
            items.Add("aptotal");
            items.Add("qmtotal");
            items.Add("qcartotal");
            items.Add("qcaptotal");
            items.Add("qctotal");

            //2010.10.14,特殊处理

            if (queryParams.GetValue<int>("cid", 0) != 0 || !SysData.IsForeignCurrency)
            {
                // These 13 n-prefixed totals are added only when cid is nonzero or foreign
                // currency is off; for example, with cid absent (read as 0) and foreign currency
                // on, they are skipped.
                items.Add("nbuytotalmoney");
                items.Add("nsaletotal");
                items.Add("nwxtotal");
                items.Add("narretotal");
                items.Add("napretotal");
                items.Add("npaytotalinmoney");
                items.Add("nrectotalinmoney");
                items.Add("nartotal");
                items.Add("naptotal");
                items.Add("nqmtotal");
                items.Add("nqcartotal");
                items.Add("nqcaptotal");
                items.Add("nqctotal");
            }
            // kycredit is summed in both cases.
            items.Add("kycredit");
        }
            
    }
}
