/*
 * Loads an initial commission stock list for a pager: the constructor normalizes the incoming page
 * parameters, DoQuery passes them to the GP_GetIniCommissionStock procedure, DoAfterJoin relabels
 * rows whose btypeid is 00000, and AddSummaryItems names the columns to total. The constructor
 * must run first because DoQuery reads the queryParams it fills.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using CarpaServer.Base;

namespace CarpaServer.Commission
{
    [Serializable]
    public class CommissionStartListPagerSource : XWDbPagerDataSource
    {
        /// <summary>
        /// Not serialized, so after the pager is deserialized this stays null until DoQuery runs
        /// again.
        /// </summary>
        [NonSerialized]
        private DataTable table = null;
        public CommissionStartListPagerSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams; 
            //加上业务量权限
            if (!UserConfig.BtypeAll&&queryParams["btypeid"].ToString()=="00000")
            {
                // Without permission for all units, the 00000 placeholder is swapped: type 140
                // gives 00001, and any other type gives 00002.
                queryParams["btypeid"] = queryParams["type"].ToString() == "140" ? "00001" : "00002"; 
            }
            queryParams["OperatorID"] = UserInfo.UserID;
            queryParams["EtypeID"] = "";
            queryParams["sonNum"] = 1;
            // Only a TreeSearch keeps the caller's PtypeID, which defaults to empty; every other
            // mode sends 00000.
            queryParams["PtypeID"] = queryParams["searchMode"].ToString() == "TreeSearch" ? queryParams.GetValue<string>("PtypeID", "") : "00000";
            queryParams.CheckSetValue("stypeid", "");
            queryParams.CheckSetValue("Zero", 0);
            // A null or empty stypeid is sent as an empty string.
            queryParams["stypeid"] = String.IsNullOrEmpty(queryParams.GetValue<string>("stypeid")) ? "" : queryParams.GetValue<string>("stypeid");
        }
        protected override void DoAfterJoin(DbHelper dbHelper, DataTable table)
        {
            if (table != null)
            {
                foreach (DataRow r in table.Rows)
                {
                    if (r["btypeid"].ToString().ToLower() == "00000")
                    {
                        r["btypeid_fullname"] = "全部结算单位";
                    }
                }
            }
        }
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            try
            {
                table = AppUtilsFunction.ExecuteProcedure("GP_GetIniCommissionStock", queryParams);         
                return table;
            }
            catch (Exception)
            {
                // The error label is 委托 for type 140 and 受托 otherwise; null is returned
                // afterwards.
                BaseUtils.CheckError(true, (queryParams["type"].ToString() == "140" ? "委托" : "受托") + " 期初:retValue:{0}", "");
                return null;
            } 
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("qty");
            items.Add("total");
            items.Add("state7"); //库存
            items.Add("state9"); //受托
            items.Add("state10");//委托
            items.Add("state11");//代销
            items.Add("state13");//进货
            items.Add("state14");//退货
            items.Add("state16");//调仓
            items.Add("state32");//组合拆卸
        }
    }
}
