/*
 * Builds the paged report data for this query: the constructor keeps the caller's parameters and
 * supplies a default bill-type list, DoQuery hands those same parameters to EmpLiftHelper on the
 * supplied DbHelper, and AddSummaryItems names the columns to be totalled.
 */
using System;
using Carpa.XiWa;
using Carpa.XiWa.Script;
using Carpa.Web.Script;
using System.Data;

namespace CarpaServer.Stat {
    [Serializable]
    public class EmpLiftDataSource : XWDbPagerDataSource
    {
        public EmpLiftDataSource(IHashObject pageParams) : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            //临时添加组装入口
            string tmpBillType= "11,45,305,141,160,4,215";
            // When SysData.CombinAtionProduct is true, the default becomes
            // "11,45,305,141,160,4,215,12,46".
            if (SysData.CombinAtionProduct)
            {
                tmpBillType += ",12,46";
            }
            AppUtils.setDefaultValue(queryParams,"billType", tmpBillType);
            
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // Raised before the helper runs so that it uses this longer timeout for its commands.
            dbHelper.CommandTimeout = 2000;
            EmpLiftHelper lifter = new EmpLiftHelper(dbHelper);
            return lifter.DoQuery(queryParams);
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            // These names have to match column names in the table that EmpLiftHelper returns.
            items.Add("qty");
            items.Add("total");
            items.Add("taxtotal");
            items.Add("costtotal");
            items.Add("maoli");
            items.Add("lifttotal");
            items.Add("sktbotal");
        }
    }

}
