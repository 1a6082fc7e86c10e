/*
 * Prepares parameters for the Web_QueryForeignCurrencyDetail stored procedure and names four total
 * columns for summary rows. The constructor writes fixed values and defaults into the shared
 * queryParams before any query runs. DoQuery then passes the whole map unchanged to the procedure.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using Carpa.XiWa.Script;
using Carpa.Web.Script;
using CarpaServer.Account;

namespace CarpaServer.Account
{
    /// <summary>
    /// 外币明细查询数据源
    /// </summary>
    [Serializable]
    public class ForeignCurrencyDetailXWDbPagerDataProcessor : XWDbPagerDataSource
    {
        public ForeignCurrencyDetailXWDbPagerDataProcessor(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
            // These three keys are set on every construction, so any values the caller gave for
            // OperatorID, nozero or ifunite are replaced.
            queryParams["OperatorID"] = UserInfo.UserID;
            queryParams["nozero"] = "0";
            queryParams["ifunite"] = 0;
            string btypeid = "00000";
            string querytype = "inout";
            queryParams.CheckSetValue("stypeid", "");


            // When BtypeAll is false, a flag of a gives in and any other flag gives out. When
            // BtypeAll is true, querytype stays inout.
            if(!UserConfig.BtypeAll){
                querytype = queryParams["flag"].ToString() == "a" ? "in" : "out";
            }

           // A missing or empty btypeid falls back to 00000.
           if (!string.IsNullOrEmpty(queryParams.GetValue<string>("btypeid"))) btypeid = queryParams["btypeid"].ToString();
           queryParams["btypeid"] = btypeid;
           queryParams["querytype"] = querytype;

           // An existing etypeid is kept, and etypeid and dtypeid are set to empty text when
           // absent.
           queryParams["etypeid"] = queryParams.ContainsKey("etypeid") ? queryParams["etypeid"] : "";
           queryParams["dtypeid"] = queryParams.GetValue<string>("dtypeid", "");
        }

        protected override System.Data.DataTable DoQuery(DbHelper dbHelper)
        {
            return dbHelper.ExecuteProcedure("Web_QueryForeignCurrencyDetail", queryParams);
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            // These names are the four total columns the pager adds up for summary rows.
            items.Add("qctotal");
            items.Add("bqOvertotal");
            items.Add("bqLowertotal");
            items.Add("qmtotal");
        }
    }
}
