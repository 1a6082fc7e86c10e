/*
 * Prepares the member points detail page. Initialize puts the formatted opening amount and points,
 * the card code and an A8 flag in Context. VipJfDetailDataSource pages the rows that the
 * Web_VipCardIntegralDetail procedure returns for the page's filters.
 */
using System;
using System.Collections.Generic;
using CarpaServer.Utils;
using Carpa.XiWa.Script;
using Carpa.Web.Script;
using System.Web;
using Carpa.Web.Core;
using Carpa.Web.Json;
using System.Data;
using Carpa.Web.Ajax;


namespace CarpaServer.Nvip
{
    /// <summary>
    /// 会员积分明细
    /// </summary>
    public class VipJfDetailService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();

            Context["VipCardDetailDataSource"] = new VipJfDetailDataSource(PageParams);

            //期初金额格式化
            Context["qcje"] = PageParams.GetValue<Decimal>("inimoney", 0.0M).ToTotal();
            Context["cqjf"] = PageParams.GetValue<Decimal>("begincent", 0.0M).ToTotal();
            Context["vipcard"] = PageParams.GetValue<string>("vipcardcode", "");
            // This is true only when the product name is "A8", ignoring case.
            Context["v_stype"] = AppUtils.productName.ToUpper() == "A8";
        }
    }

    [Serializable]
    public class VipJfDetailDataSource : XWDbPagerDataSource
    {
        public VipJfDetailDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            // queryParams is the same object as pageParams, so the defaults written below also
            // land in the page's parameters. Absent dates become 1990-01-01 and 2999-01-01, and
            // absent bill types become an empty string.
            queryParams = pageParams;

            (queryParams as IDictionary<string, object>)["startdate"] = pageParams.GetValue<string>("startdate", "1990-01-01");
            (queryParams as IDictionary<string, object>)["enddate"] = pageParams.GetValue<string>("enddate", "2999-01-01");
            (queryParams as IDictionary<string, object>)["billtypes"] = pageParams.GetValue<string>("billtypes", "");
        }

        protected override System.Data.DataTable DoQuery(DbHelper dbHelper)
        {
            dbHelper.AddParameter("@OperatorID", UserInfo.UserID);
            dbHelper.AddParameter("@StartDate", queryParams["startdate"]);
            dbHelper.AddParameter("@EndDate", queryParams["enddate"]);
            // stypeid and vipcardid get no defaults and are passed exactly as found in the
            // parameters.
            dbHelper.AddParameter("@STypeId", queryParams["stypeid"]);
            dbHelper.AddParameter("@vipCardId", queryParams["vipcardid"]);
            dbHelper.AddParameter("@BillType", queryParams["billtypes"]);

            return dbHelper.ExecuteProcedure("Web_VipCardIntegralDetail");
        }
    }
}
