/*
 * Serves a member consumption listing. Initialize stores a paged source over the page parameters,
 * along with the rounded cqxf, the integer cqjf, the card code and an A8 flag. DoQuery passes
 * operator, date range, store, card id and a bill-type list to Web_VipConsumptionDetail.
 */
using System;
using System.Data;
using Carpa.Web.Ajax;
using Carpa.Web.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;



namespace CarpaServer.Nvip
{
    /// <summary>
    /// 会员消费一览查询
    /// </summary>
    public class VipConsumptionDetailService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();
            Context["VipConsumptionDetailDataSource"] = new VipConsumptionDetailDataSource(PageParams);
            // Rounds to two decimals using Math.Round's default round-half-to-even. For example,
            // 2.345 gives 2.34 and 2.355 gives 2.36.
            Context["cqxf"] = Math.Round(PageParams.GetValue<decimal>("cqxf", 0), 2);
            Context["cqjf"] = PageParams.GetValue<int>("cqjf", 0);
            Context["vipcard"] = PageParams.GetValue<string>("vipcardcode","");
            Context["v_stype"] = AppUtils.productName.ToUpper() == "A8";
        }

    }
    [Serializable]
    public class VipConsumptionDetailDataSource : XWDbPagerDataSource
    {
        /// <summary>
        /// 此构造函数是为了扩展DataSource在本服务头部初始化赋值用的
        /// </summary>
        public VipConsumptionDetailDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            // The page parameter object itself is kept, so its keys are read at query time.
            queryParams = pageParams;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            string billtypes = "";
            // With no billtypes given, V1 gets five default codes and other products get eight.
            // For example, V1 with combination products on yields "215,305,11,45,1,12,46". A list
            // the caller supplies is passed on unchanged.
            if (string.IsNullOrEmpty(queryParams.GetValue<string>("billtypes")))
            {                
                if (AppUtils.productName == "V1")
                {
                    billtypes = "215,305,11,45,1";
                }
                else
                {
                    billtypes = "215,305,11,45,1,167,168,172";
                }
                if (SysData.CombinAtionProduct)
                    billtypes += ",12,46";
            }
            else
            {
                billtypes = queryParams.GetValue<string>("billtypes");
            }
            dbHelper.AddParameter("@OperatorID", UserInfo.UserID);
            dbHelper.AddParameter("@StartDate", queryParams["startdate"]);
            dbHelper.AddParameter("@EndDate", queryParams["enddate"]);
            dbHelper.AddParameter("@STypeId", queryParams["stypeid"]);
            dbHelper.AddParameter("@vipCardId", queryParams["vipcardid"]);
            dbHelper.AddParameter("@billtypes", billtypes);
            return dbHelper.ExecuteProcedure("Web_VipConsumptionDetail");

        }
    }
}
