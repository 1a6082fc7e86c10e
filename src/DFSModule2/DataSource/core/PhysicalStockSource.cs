/*
 * Loads paged rows from the Gp_PhyStockIni stored procedure for the current user and adds a qty
 * total to the page summary. The constructor stamps OperatorID and calls CheckSetValue with an
 * empty string for four filter keys. DoQuery turns any exception from the procedure into a
 * BaseUtils.CheckError call.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using CarpaServer.Base;

namespace CarpaServer.Service
{   
    [Serializable]
    public class PhysicalStockSource : XWDbPagerDataSource
    {
	    public PhysicalStockSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
	    {
	        queryParams = pageParams;
	        queryParams["OperatorID"] = UserInfo.UserID;
            queryParams.CheckSetValue("usercode", "");
            queryParams.CheckSetValue("fullname", "");
            queryParams.CheckSetValue("ifline", "");
            queryParams.CheckSetValue("stypeid", "");
        }
        
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            try
            {
                return AppUtilsFunction.ExecuteProcedure("Gp_PhyStockIni", queryParams);
            }
            catch (Exception)
            {
                int _retValue = 0;
                // The caught exception is discarded, so the message holds only the fixed text and
                // a retValue of 0; the condition passed is always true.
                BaseUtils.CheckError((true), "Gp_PhyStockIni 实物库存期初异常:retValue:{0}", (object)_retValue);
            }
            // Reached only if CheckError returns without throwing, in which case the page gets no
            // table.
            return null;
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            // qty is the only column registered for the summary row.
            items.Add("qty");
        }
    }
}
