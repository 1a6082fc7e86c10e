/*
 * Builds the paged list of repair opening stock by filling the caller's parameter hash with the
 * operator, a fixed Parid of "00000", the user's stypeid and default filter values, then passing
 * that hash to the GP_WxStockInitBaseQuery procedure on each query, with qty as the summary
 * column.
 */
using System;
using Carpa.XiWa;
using System.Data;
using Carpa.Web;
using Carpa.XiWa.Script;
using CarpaServer.Repair;
using CarpaServer.Base;
using Carpa.Web.Script;
using Carpa.XiWa.DataEnv;

namespace CarpaServer.Repair
{
    /// <summary>
    /// 工单期初分页数据源
    /// </summary>
    [Serializable]
    public class WxStockStartListPagerSource : XWDbPagerDataSource
    {
        public WxStockStartListPagerSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            // queryParams refers to the caller's object, so every key set below is also written
            // into pageParams.
            queryParams = pageParams;

            queryParams["OperatorID"] = UserInfo.UserID;
            queryParams["Parid"] = "00000";
            // Because both names point at one hash, these reads keep any value the caller sent and
            // fill a missing key with the default.
            queryParams["ktypeid"] = pageParams.GetValue<String>("ktypeid", string.Empty);
            queryParams["userCode"] = pageParams.GetValue<String>("userCode", string.Empty);
            queryParams["fullName"] = pageParams.GetValue<String>("fullName", String.Empty);
            queryParams["ifLine"] = pageParams.GetValue<String>("ifLine", "0");

            queryParams.CheckSetValue("stypeid", UserInfo.StypeID);
        }
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            DataTable dt = null;
            try
            {
               // The whole hash goes to the procedure, so it receives every key set in the
               // constructor plus any that the pager adds.
               dt= AppUtilsFunction.ExecuteProcedure("GP_WxStockInitBaseQuery", queryParams);
               return dt;
            }
            catch (Exception)
            { 
                // On any failure the message goes to BaseUtils.CheckError, and null is returned if
                // that call comes back.
                BaseUtils.CheckError(true, "维修期初读取失败");
                return null;
            } 
        }


        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("qty");
        }
    }
}
