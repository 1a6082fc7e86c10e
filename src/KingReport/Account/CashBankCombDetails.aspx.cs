/*
 * Shows cash and bank combined detail lines for one account item, for a querytype of settlement
 * unit (B), employee (E) or department (D). Initialize turns the page parameters into header
 * values and hands them to a paged source. That source passes them, with defaults, to
 * Gp_QueryCombMxCashBank and asks the pager to total four amount columns.
 */
using System;
using Carpa.Web.Ajax;
using Carpa.XiWa.Script;
using Carpa.Web.Script;
using System.Data;
using Dao;

namespace CarpaServer.Account
{
    [NeedLogin]
    public class CashBankCombDetailsService : PageService
    {        
        public override void Initialize()
        {
            base.Initialize();
            string querytype = PageParams.GetValue<string>("querytype", "");
            // Only B, E and D set a title; any other querytype, including a missing one, leaves
            // Context["title"] unset. For example, querytype E gives the employee label.
            switch (querytype)            
            {
                case "B":
                    Context["title"] = "结算单位";
                    break;
                case "E":
                    Context["title"] = "职员";
                    break;
                case "D":
                    Context["title"] = "部门";
                    break;
    
            }
            Context["atypeName"] = PageParams["itemname"];//科目
            Context["StartDate"] = PageParams.GetValue<DateTime>("startdate").ToShortDateString();
            Context["EndDate"] = PageParams.GetValue<DateTime>("enddate").ToShortDateString();
            Context["cidname"] = PageParams["accfullname"];
            Context["list"] = new CashBankCombDetailsSource(PageParams);
        }

    }
    [Serializable]
    public class CashBankCombDetailsSource : XWDbPagerDataSource
    {
        decimal total = 0;

        public CashBankCombDetailsSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
        }
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // Each missing parameter falls back to a default: the dates run from 1900-01-01 to
            // today's short date string in the server's culture format, stypeid is 00001, cid is
            // 1, chkred is 0, and the rest are empty strings, so a request with no filters still
            // supplies every parameter.
            dbHelper.AddParameter("typeid", queryParams.GetValue<string>("typeid",""));
            // OperatorId is always the logged-in user, never a page value.
            dbHelper.AddParameter("OperatorId", UserInfo.UserID);
            dbHelper.AddParameter("queryType", queryParams.GetValue<string>("querytype",""));
            dbHelper.AddParameter("StartDate", queryParams.GetValue<string>("startdate", "1900-01-01"));
            dbHelper.AddParameter("EndDate", queryParams.GetValue<string>("enddate", DateTime.Now.ToShortDateString()));
            dbHelper.AddParameter("ItemTypeID", queryParams.GetValue<string>("itemtypeid", ""));
            dbHelper.AddParameter("StypeId",queryParams.GetValue<string>("stypeid", "00001"));            
            dbHelper.AddParameter("DealBTypeId", queryParams.GetValue<string>("dealbtypeid", ""));
            dbHelper.AddParameter("BTypeId", queryParams.GetValue<string>("btypeid", ""));
            dbHelper.AddParameter("ETypeID", queryParams.GetValue<string>("etypeid", ""));
            dbHelper.AddParameter("DTypeID", queryParams.GetValue<string>("dtypeid", ""));
            dbHelper.AddParameter("Cid", queryParams.GetValue<int>("cid", 1));
            dbHelper.AddParameter("OrderBy", queryParams.GetValue<string>("sortfield", ""));
            dbHelper.AddParameter("chkRed", queryParams.GetValue<int>("chkred", 0));
            return dbHelper.ExecuteProcedure("Gp_QueryCombMxCashBank");
        }
        /// <summary>
        /// Registers the four amount columns the pager sums into its summary row.
        /// </summary>
        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("addtotal");
            items.Add("addtotalfor");
            items.Add("dectotal");
            items.Add("dectotalfor");
        }

    }

}
