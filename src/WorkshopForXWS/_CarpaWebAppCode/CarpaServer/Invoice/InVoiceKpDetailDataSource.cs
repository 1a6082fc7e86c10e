/*
 * Returns invoice statistics detail rows for paging from one of three stored procedures, chosen
 * from the ywtype and type page parameters. The summary columns are picked by the same ywtype
 * switch. The constructor adds the current user's ID and copies type into nType before any query
 * runs.
 */
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using System.Data;

namespace CarpaServer.Invoice
{
    [System.Serializable]
    public class InVoiceKpDetailDataSource : XWDbPagerDataSource
    {
        public InVoiceKpDetailDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
            //此处是需要添加的参数支持  如下面的队列参数  还有bind的队列参数 OperatorId 就是当前用户ID
            queryParams["OperatorId"] = UserInfo.UserID;
            // nType carries the same value as type under a second key in the parameters sent to
            // the procedure.
            queryParams["nType"] = queryParams["type"];
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            string strSqlProc = "";
            // A missing ywtype counts as 1, so the statistics branch is the default. For example,
            // a type of "buy" selects Web_BuyInvoiceStatDetail, and any other type, including
            // none, selects the sale procedure.
            if (queryParams.GetValue<int>("ywtype", 1) == 1)//采购进货统计
            {
                if (queryParams.GetValue<string>("type") == "buy") //采购统计
                {
                    strSqlProc = "Web_BuyInvoiceStatDetail";
                }
                else
                {
                    strSqlProc = "Web_SaleInvoiceStatDetail";
                }
            }


            // A ywtype of 0 selects the purchase and sale invoice query.
            if (queryParams.GetValue<int>("ywtype", 1) == 0)//销售采购发票
            {
                strSqlProc = "Web_XsCgFpTjQueryDetail";
            }
            return AppUtilsFunction.ExecuteProcedure(strSqlProc, queryParams);
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            // This uses the same ywtype default as DoQuery, so the summed columns match the
            // procedure that was run. A ywtype of 0 also sums the sk and c column groups.
            if (queryParams.GetValue<int>("ywtype", 1) == 1)//采购进货统计
            {
                items.Add(@"qty");
                items.Add(@"total");
                items.Add(@"ntotal");
                items.Add(@"kqty");
                items.Add(@"ktotal");
                items.Add(@"nktotal");
                items.Add(@"wqty");
                items.Add(@"wtotal");
                items.Add(@"nwtotal");
            }

            if (queryParams.GetValue<int>("ywtype", 1) == 0)//销售采购发票
            {
                items.Add(@"qty");
                items.Add(@"total");
                items.Add(@"kqty");
                items.Add(@"ktotal");
                items.Add(@"wqty");
                items.Add(@"wtotal");
                items.Add(@"nktotal");
                items.Add(@"nwtotal");
                items.Add(@"skqty");
                items.Add(@"sktotal");
                items.Add(@"nsktotal");
                items.Add(@"cqty");
                items.Add(@"ctotal");
                items.Add(@"nctotal");

                items.Add(@"ntotal");
            }
        }

    }
}
