/*
 * Paged detail query for dealings with a supplier or customer. The constructor fills missing
 * parameters with defaults and picks a stored procedure name from ntype. It stores that name and a
 * fixed sort order in queryParams, and DoQuery hands them to ArapCx_DetailQhDataSourceHelper.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using Carpa.XiWa;

namespace CarpaServer.Account
{
    /// <summary>
    ///     往来单详情-供应商/客户
    /// </summary>
    [System.Serializable]
    public class ArapCx_DetailQhDataSource : XWDbPagerDataSource
    {
        public ArapCx_DetailQhDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
            this.queryParams.CheckSetValue("dtypeid", "");
            this.queryParams.CheckSetValue("dtypeisvisible", 0);
            // ntype must be present and non-null, since its value is read directly and converted
            // with ToString.
            string ntype = ((IDictionary<string, object>)pageParams)["ntype"].ToString();
            var name = "";

            name = "Web_QueryArApWldz_Gsqh_GYS_YH_TY";

            // Only the string "1" selects the second procedure; any other ntype keeps the first
            // one.
            if (ntype == "1") name = "Web_QueryArApWldz_Gsqh_YH_TY";



            ((IDictionary<string, object>)this.queryParams)["procname"] = name;
            this.queryParams["sortfield"] = "billdate,billtype,billcode,id";
            // showredword falls back to "0" when the caller did not supply it.
            this.queryParams["showredword"] = pageParams.GetValue("showredword", "0");
        }

        protected override DataTable DoQuery(Carpa.Web.Script.DbHelper dbHelper)
        {
            ArapCx_DetailQhDataSourceHelper helper = new ArapCx_DetailQhDataSourceHelper(dbHelper);
            return helper.DoQuery(this.queryParams);
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("aradd");
            items.Add("arreduce");
            // The n-prefixed totals are summed only when cid is non-zero or foreign currency is
            // off.
            if (this.queryParams.GetValue<int>("cid", 0) != 0 || !SysData.IsForeignCurrency)
            {
                items.Add("naradd");
                items.Add("narreduce");
            }
            items.Add("qty");
        }
    }
}
