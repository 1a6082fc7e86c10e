/*
 * Serves a paged query over a date range. DoQuery binds eight named parameters onto dbHelper, with
 * the operator taken from UserInfo and the rest from the page parameters, then runs
 * Qp_Web_VipAddValuesQuery. AddSummaryItems lists ssje, yhje and czje as the summed columns.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.QP.Nvip
{
    [Serializable]
    public class VipCzQueryDataSourse : XWDbPagerDataSource
    {
        public VipCzQueryDataSourse(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // Nothing is written into queryParams here, because each value is bound directly on
            // dbHelper before the call.
            dbHelper.AddParameter("@OperatorID",UserInfo.UserID);
            dbHelper.AddParameter("@StartDate",queryParams["startdate"]);
            dbHelper.AddParameter("@EndDate",queryParams["enddate"]);
            dbHelper.AddParameter("@vipCardId", queryParams["vipcardid"]);
            dbHelper.AddParameter("@vipType",queryParams["viptype"]);
            dbHelper.AddParameter("@STypeId", queryParams["stypeid"]);
            dbHelper.AddParameter("@etypeid", queryParams["etypeid"]);
            // The page key vipcardtypeid feeds the @vipcardtype parameter, so the key and
            // parameter names differ.
            dbHelper.AddParameter("@vipcardtype", queryParams["vipcardtypeid"]);
            return dbHelper.ExecuteProcedure("Qp_Web_VipAddValuesQuery");
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("ssje");
            items.Add("yhje");
            items.Add("czje");
        }
    }
}
