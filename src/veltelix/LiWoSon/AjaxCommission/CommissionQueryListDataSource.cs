/*
 * Feeds a paged commission list from the Web_CommissionQuery_List procedure. The constructor sets
 * the fixed and conditional parameters once, DoQuery passes them unchanged, and the grid sums
 * three columns.
 */
using System;
using CarpaServer;
using Carpa.Web.Script;
using Carpa.Web;
using Newtonsoft.Json;
using System.Web;
using Carpa.XiWa.Script;
using System.Data;

namespace CarpaServer.AdvancedCommission
{
    [Serializable]
    public class CommissionQueryListDataSource : XWDbPagerDataSource
    {
        public CommissionQueryListDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            base.queryParams = pageParams;
            base.queryParams["operatorid"] = UserInfo.UserID;
            base.queryParams["hide"] = "";
            // When etypeid is empty, dtypeid is cleared as well, so a dtypeid filter only reaches
            // the procedure together with an etypeid.
            if (pageParams["etypeid"].ToString() == "")
            {
                base.queryParams["dtypeid"] = "";
            }
            if (SysData.isuseacsystem == false)
            {
                // Sent as the string "false" when SysData.isuseacsystem is off. Otherwise the
                // page's own value, if there is one, is kept.
                base.queryParams["isvoucher"] = "false";
            }
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            DataTable dt = dbHelper.ExecuteProcedure("Web_CommissionQuery_List",this.queryParams);
            return dt;
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("qty");
            items.Add("total");
            items.Add("commissiontotal");
        }
        
    }
}
