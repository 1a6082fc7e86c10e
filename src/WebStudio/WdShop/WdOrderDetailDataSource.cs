/*
 * Supplies online-store order rows to a pager by passing the page's parameter hash, stored by the
 * constructor, to the stored procedure Gp_QueryWdOrder. DoQuery reads each key with a default
 * where one is given and returns the procedure's table unchanged.
 */
using System;
using Carpa.Web.Script;
using System.Data;

namespace CarpaServer.WdShop
{
    /// <summary>
    /// 订单资料
    /// </summary>
    [Serializable]
    [DelayQuery]
    public class WdOrderDetailDataSource : Carpa.XiWa.Script.XWDbPagerDataSource
    {
        /// <summary>
        /// 应对前台传递的字符与SqlDateType不符问题
        /// </summary>
        HashObject resulttemp = new HashObject();
        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="pageParams"></param>
        public WdOrderDetailDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
            
        }
        /// <summary>
        /// 数据库操作
        /// </summary>
        /// <param name="dbHelper"></param>
        /// <returns></returns>
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            
            // Missing keys get defaults: bstype and BillInfoState become 0, and the store and
            // operator codes become empty strings. The page key wdname feeds @eshopid, and
            // BillInfoState is read with a capital B.
            dbHelper.AddParameter("@bstype", queryParams.GetValue<int>("bstype", 0));//业务类型   0:全部   1:验货状态   2:开单状态   9:无   
            // Both dates default to today at midnight as yyyy-MM-dd HH:mm:ss, so with neither
            // given, start and end are the same instant.
            dbHelper.AddParameter("@startdate", this.queryParams.GetValue<string>("startdate",DateTime.Now.Date.ToString("yyyy-MM-dd HH:mm:ss")));//开始时间
            dbHelper.AddParameter("@enddate", this.queryParams.GetValue<string>("enddate",DateTime.Now.Date.ToString("yyyy-MM-dd HH:mm:ss")));//结束时间
            dbHelper.AddParameter("@eshopid", this.queryParams.GetValue<string>("wdname",String.Empty));//网店
            dbHelper.AddParameter("@etypeid", this.queryParams.GetValue<string>("etypeid", string.Empty));//开单人员编码
            dbHelper.AddParameter("@ordersourcecodes", this.queryParams.GetValue<string>("ordersourcecodes", string.Empty));//订单来源
            // tradeids and billGeneState are read without an explicit default.
            dbHelper.AddParameter("@tradeids", this.queryParams.GetValue<string>("tradeids"));//订单列表
            dbHelper.AddParameter("@billGeneState", this.queryParams.GetValue<int>("billGeneState"));//单据状态
            dbHelper.AddParameter("@billInfoState", this.queryParams.GetValue<int>("BillInfoState",0));//验货
            // SQL功能代码样式查询
            System.Data.DataTable dt = dbHelper.ExecuteProcedure("Gp_QueryWdOrder");
           
            return dt;
        }
    }
}
