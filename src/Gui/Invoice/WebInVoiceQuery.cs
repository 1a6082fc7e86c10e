/*
 * Serves invoice issue and receipt detail queries through a paged data source that picks a stored
 * procedure from the ywtype parameter and the buy or sale type. The data source passes the page
 * parameters plus the current user's ID to that procedure. It also declares which quantity and
 * total columns the summary row adds up for each procedure.
 */
using System;
using System.Data;
using System.Security.Cryptography;
using System.Web;
using System.Web.SessionState;
using System.Collections;
using Carpa;
using Carpa.XiWa.Report;
using Carpa.Web;
using Carpa.Web.Report;
using Carpa.Web.UI;
using Carpa.Web.UI.HtmlControls;
using Carpa.Web.Script;
using Carpa.XiWa;
using Carpa.XiWa.Script;
using CarpaServer;
using CarpaServer.Utils;
using System.Collections.Generic;
using Enyim.Caching.Memcached;
using Microsoft.VisualBasic;
using System.Security.Cryptography.X509Certificates;

namespace CarpaServer.Invoice
{
    /// <summary>
    /// 发票开票、收票明细查询数据源
    /// </summary>
    [Serializable()]
    public class InVoiceKpDataSource : XWDbPagerDataSource
    {
        public InVoiceKpDataSource(IHashObject pageParams) : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            ((System.Collections.Generic.IDictionary<string, object>)queryParams)["OperatorId"] = UserInfo.UserID;
            ((System.Collections.Generic.IDictionary<string, object>)queryParams)["nType"] = ((System.Collections.Generic.IDictionary<string, object>)queryParams)["type"];
        }
        /// <summary>
        /// 执行查询
        /// </summary>
        protected override System.Data.DataTable DoQuery(DbHelper dbHelper)
        {
            String sp = "";
            // ywtype defaults to 1 when absent; then type "buy" selects the purchase procedure,
            // and any other type, including none, selects the sales one.
            if (queryParams.GetValue<Int32>("ywtype", 1) == 1)
            { if (queryParams.GetValue<String>("type") == "buy") sp = "Web_BuyInvoiceStat"; else sp = "Web_SaleInvoiceStat";
            }

            // ywtype 0 selects the combined sales and purchase procedure instead.
            if (queryParams.GetValue<Int32>("ywtype", 1) == 0)
            {sp = "Web_XsCgFpTjQuery"; }
            return AppUtilsFunction.ExecuteProcedure(sp, queryParams);
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            // Summary columns follow the same ywtype choice: 1 adds k and w pairs to qty and
            // total, while 0 also adds the sk and c pairs.
            if (queryParams.GetValue<Int32>("ywtype", 1) == 1) 
            { items.Add("qty"); items.Add("total");items.Add("kqty");items.Add("ktotal"); items.Add("wqty");items.Add("wtotal"); }
            if (queryParams.GetValue<Int32>("ywtype", 1) == 0) 
            { items.Add("qty"); items.Add("total");items.Add("kqty");items.Add("ktotal"); items.Add("skqty");items.Add("sktotal"); 
              items.Add("wqty");items.Add("wtotal");items.Add("cqty");items.Add("ctotal");
            }
        }
 
    }
}
