/*
 * Serves a paged stock flow list by renaming page parameters into the keys the stock flow
 * procedure takes, then running the report through the switch helper under "K03008" when that
 * switch is on. It falls back to calling "WEB_Stock_Flow_List" directly if the switch is off, the
 * switched call throws, or it returns null.
 */
using Carpa.Web.Script;
using Carpa.XiWa;
using Carpa.XiWa.Script;
using System;
using System.Data;

namespace CarpaServer.Stock
{
    [Serializable]
    public class StockFlowListSource : XWDbPagerDataSource
    {
        public StockFlowListSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
        }

        protected override DataTable DoQuery(Carpa.Web.Script.DbHelper dbHelper)
        {
            // The operator ID always comes from UserInfo and overwrites any caller-supplied value.
            this.queryParams["chvOperatorID"] = UserInfo.UserID;
            // The original lowercase keys stay in the hash, so both old and renamed entries reach
            // the procedure.
            this.queryParams["chvPTypeID"] = this.queryParams["ptypeid"];
            this.queryParams["chvKTypeID"] = this.queryParams["ktypeid"];
            this.queryParams["chvStartDate"] = this.queryParams["startdate"];
            this.queryParams["chvEndDate"] = this.queryParams["enddate"];
            this.queryParams["intRange"] = this.queryParams["Range"];

            bool b = false;
            DataTable _dt = null;
            try
            {
                if (CarpaServer.Help.ReportSwitchHelper.Switch("K03008"))
                    _dt = CarpaServer.Help.ReportSwitchHelper.Exec("K03008", "WEB_Stock_Flow_List", this.queryParams, false);
                else
                    b = true;
            }
            catch
            {
                // Any exception from the switched path is swallowed and only triggers the
                // fallback.
                b = true;
            }
            if (b || _dt == null)
                return AppUtilsFunction.ExecuteProcedure("WEB_Stock_Flow_List", this.queryParams);
            else
                return _dt;
        }
    }
}
