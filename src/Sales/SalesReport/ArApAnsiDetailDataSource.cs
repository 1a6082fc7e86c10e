/*
 * Pages a receivable and payable balance detail query. The constructor adds fixed and default
 * entries to the caller's parameter object. DoQuery passes that same object to a helper that
 * builds the result table. AddSummaryItems chooses which columns get totals.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa;
using Carpa.XiWa.Script;

namespace CarpaServer.Account
{
    /// <summary>
    /// 往来余额明细账查询类
    /// </summary>
    [Serializable]
    public class ArApAnsiDetailDataSource : XWDbPagerDataSource
    {
        public ArApAnsiDetailDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            // The caller's object is kept by reference, so the entries set below also show up in
            // the caller's object.
            queryParams = pageParams;
            queryParams["showredword"] = "0";
            queryParams["OperatorID"] = UserInfo.UserID;// 增加UserID
            queryParams.CheckSetValue("stypeid", "");
            queryParams["expensetoar"] = SysData.expensetoar;
            queryParams.CheckSetValue("dtypeid", "");
            queryParams.CheckSetValue("dtypeisvisible", false);
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            ArApAnsiDetailDataSourceHelper dataHelper = new ArApAnsiDetailDataSourceHelper(dbHelper);
            return dataHelper.DoQuery(queryParams);

        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("arreduce");
            items.Add("aradd");
            items.Add("apreduce");
            items.Add("apadd");
            items.Add("qty");
            // The n-prefixed totals are added only when cid is nonzero or foreign currency is off;
            // for example, cid 0 with foreign currency on skips them.
            if (queryParams.GetValue<int>("cid", 0) != 0 || !SysData.IsForeignCurrency)
            {
                items.Add("narreduce");
                items.Add("naradd");
                items.Add("napreduce");
                items.Add("napadd");
            }
        }
    }
}
