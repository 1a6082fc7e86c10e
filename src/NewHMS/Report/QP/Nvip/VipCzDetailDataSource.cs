/*
 * Runs the member-card top-up and spending detail query through the stored procedure
 * Qp_Web_VipCzXfDetail, binding the current operator and the page's filter values as named
 * parameters, and registers the columns to be totalled.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.Data;
using Carpa.XiWa;
using Carpa.XiWa.Script;

namespace CarpaServer.QP.Nvip
{
    /// <summary>
    /// 会员卡充值消费明细查询
    /// </summary>
    [Serializable]
    public class VipCzDetailDataSourse : XWDbPagerDataSource
    {
        public VipCzDetailDataSourse(IHashObject pageParams)	:	base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // The operator comes from UserInfo rather than the page, so the procedure always gets
            // the logged-in user's ID; the other eight values are read straight from queryParams
            // with no defaults.
            dbHelper.AddParameter("@OperatorID", UserInfo.UserID);
            dbHelper.AddParameter("@StartDate", queryParams["startdate"]);
            dbHelper.AddParameter("@EndDate", queryParams["enddate"]);
            dbHelper.AddParameter("@vipCardId", queryParams["vipcardid"]);
            dbHelper.AddParameter("@vipType", queryParams["viptype"]);
			dbHelper.AddParameter("@stypeid", queryParams["stypeid"]);
            dbHelper.AddParameter("@vipcardtypeid", queryParams["vipcardtypeid"]);
            dbHelper.AddParameter("@billtype", queryParams["billtype"]);
            dbHelper.AddParameter("@etypeid", queryParams["etypeid"]);

            return dbHelper.ExecuteProcedure("Qp_Web_VipCzXfDetail");

        }
        /// <summary>
        /// Registers these six result columns as summary items.
        /// </summary>
        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("ssje");
            items.Add("yhje");
            items.Add("czje");
            items.Add("xfje");
            items.Add("czcs");
            items.Add("xfcs");
        }



    }
}
