/*
 * Serves a VIP consumption summary detail page: Initialize publishes the paged data source and
 * echoes startdate, enddate and sfullname to the page, and v_stype is true when productName,
 * upper-cased, is A8. The data source passes the date range, VIP card filters, state, stypeid and
 * a bill type list to Web_VipConsumptionSummaryDetail.
 */
using System;
using System.Web;
using System.Data;
using Carpa.XiWa.Script;
using Carpa.Web.Ajax;
using Carpa.Web.Script;

namespace CarpaServer.Nvip
{
    public class VipConsumptionSummaryDetailService : PageService
    {
	    public override void Initialize()
	    {
		    base.Initialize();
            Context["VipConsumptionSummaryDetailDataSource"] = new VipConsumptionSummaryDetailDataSource(PageParams);
            Context["startdate"] = PageParams.GetValue<string>("startdate");
            Context["enddate"] = PageParams.GetValue<string>("enddate");
            // The stypeid context key is filled from sfullname, while the query below reads
            // stypeid.
            Context["stypeid"] = PageParams.GetValue<string>("sfullname");
            Context["v_stype"] = AppUtils.productName.ToUpper() == "A8";
	    }
    }

    [Serializable]
    public class VipConsumptionSummaryDetailDataSource : XWDbPagerDataSource
    {
        public VipConsumptionSummaryDetailDataSource(IHashObject pageParams) : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
        }

        protected override System.Data.DataTable DoQuery(DbHelper dbHelper)
        {
            string billTypes = "";
            // Without billtypes the list is chosen here; the V1 check, unlike the A8 one, is
            // case-sensitive. Outside V1 with CombinAtionProduct set, the list becomes
            // 215,305,11,45,1,167,168,172,12,46. A given billtypes is passed on unchanged.
            if (string.IsNullOrEmpty(queryParams.GetValue<string>("billtypes")))
            {
                if (AppUtils.productName == "V1")
                {
                    billTypes = "215,305,11,45,1" ;
                    
                }
                else 
                {
                    billTypes = "215,305,11,45,1,167,168,172";
                }
                if (SysData.CombinAtionProduct) billTypes+=",12,46";
            }
            else
            {
                billTypes = queryParams.GetValue<string>("billtypes");
            }
            dbHelper.AddParameter("@OperatorID", UserInfo.UserID);
            dbHelper.AddParameter("@StartDate",queryParams["startdate"]);
            dbHelper.AddParameter("@EndDate", queryParams["enddate"]);
            dbHelper.AddParameter("@billtypes", billTypes);
            dbHelper.AddParameter("@vipcardid", queryParams.GetValue<string>("vipcardid"));
            dbHelper.AddParameter("@vipcardtypeid", queryParams.GetValue<string>("vipcardtypeid"));
            dbHelper.AddParameter("@vipState", queryParams.GetValue<string>("vipstate"));
            dbHelper.AddParameter("@STypeId", queryParams.GetValue<string>("stypeid"));
            return dbHelper.ExecuteProcedure("Web_VipConsumptionSummaryDetail");
        }
    }
}
