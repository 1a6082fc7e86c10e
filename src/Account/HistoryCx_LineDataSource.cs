/*
 * Builds the parameters for a paged query over the stored procedure Web_QueryArApHistoryLine and
 * names the result columns that get summary totals. The constructor fills the parameters, and
 * DoQuery later passes them to the procedure.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using AjaxPro;

namespace CarpaServer.Account
{
    [Serializable]
    public class ArapHistoryCx_LineDataSource : XWDbPagerDataSource
    {
        public ArapHistoryCx_LineDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            queryParams.CheckSetValue("usercode", "");
            queryParams.CheckSetValue("fullname", "");
            queryParams["OperatorID"] = UserInfo.UserID;
            queryParams.CheckSetValue("stypeid", "");
            // The type id starts as "00000". When UserConfig.BtypeAll is false, flag "a" picks
            // PublicManBty and any other flag picks PublicManBty2. A non-empty btypeid overrides
            // both choices.
            string typeId = "00000";
            if (!UserConfig.BtypeAll) typeId = queryParams["flag"].ToString() == "a" ? UserInfo.PublicManBty : UserInfo.PublicManBty2;
            if (!string.IsNullOrEmpty(queryParams.GetValue<string>("btypeid"))) typeId = queryParams.GetValue<string>("btypeid");
            queryParams["typeid"] = typeId;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // The dbHelper argument is not used here. The procedure gets the whole queryParams,
            // including the typeid and OperatorID set in the constructor.
            return AppUtilsFunction.ExecuteProcedure("Web_QueryArApHistoryLine", queryParams);
        }
        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("sqtotal");
            items.Add("bqtotal");
            items.Add("qmtotal");
            items.Add("arlimit");
        }
    }
}
