/*
 * Shows a paged list from the Web_QueryBranderAnalyseList procedure. The login-protected page
 * service creates the data source over its page parameters. The data source maps page filters to
 * the procedure's parameter names and declares which columns receive summary totals.
 */
using System;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using System.Data;
using Carpa.Web.Ajax;

namespace CarpaServer.Account
{
    /// <summary>
    /// 部件供应商分析列表
    /// </summary>
	[NeedLogin]
	public class BrandAnalyseListBaseService : PageService
    {
		public override void Initialize()
        {
			base.Initialize();
            this.Context["BrandDataSource"] = new BrandAnalyDataSource(this.PageParams);
		}
	}
    /// <summary>
    /// 部件供应商分析数据源
    /// </summary>
    [Serializable]
    public class BrandAnalyDataSource : XWDbPagerDataSource
    {
        public BrandAnalyDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
            this.queryParams["OperatorId"] = UserInfo.UserID;
            // Copies the ptypelanvatoid filter into BranderId and chvBilltype into BillType, each
            // defaulting to an empty string. Because queryParams is the page parameter object,
            // these keys are added to it as well.
            this.queryParams["BranderId"] = pageParams.GetValue("ptypelanvatoid","");
            this.queryParams["BillType"] = pageParams.GetValue("chvBilltype","");
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
		{
            return dbHelper.ExecuteProcedure("Web_QueryBranderAnalyseList", this.queryParams);
		}

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("saletotal");
            items.Add("salecost");
            items.Add("maoli");
            items.Add("othertotal");
            items.Add("expense");
            items.Add("backmoney");
            items.Add("bqmaoli");
        }
    }
}
