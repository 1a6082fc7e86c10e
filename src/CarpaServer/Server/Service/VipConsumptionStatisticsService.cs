/*
 * Serves member consumption statistics. Initialize copies the start and end dates and the store
 * switch into the context. It also adds a paged source that keeps the page parameters. DoQuery
 * passes the operator and ten filters to Web_VipConsumptionStatistics. AddSummaryItems names three
 * columns to total.
 */
using System;
using System.Data;
using Carpa.Web.Ajax;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using CarpaServer.Utils;

namespace CarpaServer.Nvip
{
    /// <summary>
    /// 会员管理-会员消费统计
    /// </summary>
    public class VipConsumptionStatisticsService : PageService
    {
         public override void Initialize()
         {
             base.Initialize();
             // The dates are passed through as given, with no default or check.
             Context["startdate"] = PageParams["startdate"];
             Context["enddate"] = PageParams["enddate"];
             Context["v_Stype"] = SysData.IfSType;
             Context["VipConsumptionStatisticsDataSource"] = new VipConsumptionStatisticsDataSource(PageParams);
         }
    }
    [Serializable]
    public class VipConsumptionStatisticsDataSource : XWDbPagerDataSource
    {
         /// <summary>
         /// 此构造函数是为了扩展DataSource在本服务头部初始化赋值用的
         /// </summary>
         public VipConsumptionStatisticsDataSource(IHashObject pageParams)
             : base(UserInfo.ConnectionString)
        {
            // The page parameter object itself is kept, so every key read in DoQuery must be
            // present in it.
            queryParams = pageParams;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            dbHelper.AddParameter("@OperatorID", UserInfo.UserID);
            dbHelper.AddParameter("@StartDate", queryParams["startdate"]);
            dbHelper.AddParameter("@EndDate", queryParams["enddate"]);           
            dbHelper.AddParameter("@STypeId", queryParams["stypeid"]);
            // Each filter goes to the procedure exactly as it appears in queryParams.
            dbHelper.AddParameter("@vipCardId",queryParams["vipcardid"] );
            dbHelper.AddParameter("@vipType",queryParams["viptype"]);
            dbHelper.AddParameter("@vipState",queryParams["vipstate"]);
            dbHelper.AddParameter("@FKetypeid", queryParams["fketypeid"]);
            dbHelper.AddParameter("@ckName", queryParams["ckname"]);
            dbHelper.AddParameter("@Tel", queryParams["tel"]);
            dbHelper.AddParameter("@Remark", queryParams["remark"]);
            return dbHelper.ExecuteProcedure("Web_VipConsumptionStatistics");
      
        }

         /// <summary>
         /// Names the three result columns to be totalled in the summary row.
         /// </summary>
         public override void AddSummaryItems(SummaryItemCollection items)
         {
             items.Add("cqxf");
             items.Add("dqxf");
             items.Add("ljxf");
         }

    }
}
