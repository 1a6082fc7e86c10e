/*
 * Pages money-detail rows for business units: the caller's paging parameters, stamped with the
 * current user, go to the Web_QueryMoneyBtypeDetail stored procedure, and the total columns to sum
 * are declared.
 */
using System;
using System.Data;
using Carpa;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using Carpa.Server.Script;

namespace CarpaServer.Account
{
    /// <summary>
    /// 往来单位款项明细
    /// </summary>
    [Serializable]
    public class DwHkFxFbDataSource : XWDbPagerDataSource
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="pageParams">分页参数</param>
        public DwHkFxFbDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
            // The caller's own parameter object is filled in, so these keys travel with its keys.
            this.queryParams["OperatorID"] = UserInfo.UserID;
            this.queryParams["szOrderBy"] =""; 
           
        }
        /// <summary>
        /// 执行查询
        /// </summary>
        /// <param name="dbHelper">数据库访问助手</param>
        /// <returns>查询得到的表</returns>
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            if (SysData.expensetoar == 1)
            {
                // When expensetoar is 1, bill type 36 is appended to the comma-separated list, so
                // "11,34" becomes "11,34,36".
                string strtemp = queryParams.GetValue<string>("billtypeid");
                strtemp += ",36";
                queryParams["BillTypeId"] = strtemp;
            }
            return AppUtilsFunction.ExecuteProcedure("Web_QueryMoneyBtypeDetail", this.queryParams);
        }

        /// <summary>
        /// 添加结果集的求和功能（选择了币种或未启用外币时加入本币合计）
        /// </summary>
        /// <param name="items">求和项队列</param>
        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("sum_total");
            // cid falls back to 0 when absent, so with foreign currency on and no currency chosen
            // only sum_total is summed.
            if ((this.queryParams.GetValue<int>("cid", 0) != 0) || (!SysData.IsForeignCurrency))
                items.Add("nsum_total");

        }
    }
}
