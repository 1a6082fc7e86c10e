/*
 * Prepares a stock selection input page and counts the stocks chosen on it. Initialize reads durl
 * from the page parameters and stores it in the session. It then derives the page's in and out
 * parameter strings from durl and two distribution limits. CheckStockCount reads durl back from
 * the session, so Initialize must have run in the same session first, and that durl decides which
 * employee and stype ids go to Web_QueryStockListCount.
 */
using System;
using System.Data;
using Carpa.Web.Ajax;
using Carpa.Web.Framework;
using Carpa.Web.Script;
using System.Web;

using CarpaServer.Common;
using System.Web.SessionState;
using CarpaServer.Util;

namespace CarpaServer.Stock
{
    /// <summary>
    /// description:库存调库单表单
    /// </summary>
    [NeedLogin]
    public class StockStatusListInputService : PageService
    {
        private string url;
        public override void Initialize()
        {
            #region 代码
            base.Initialize();
            url = PageParams["durl"].ToString();
            // The session keeps durl so that CheckStockCount, a separate web call, can tell which
            // list page opened this input.
            HttpContext.Current.Session["StockStatusListInputService.durl"] = url;
            // etypeid falls back to the current user only when the caller gave none.
            if(!PageParams.ContainsKey("etypeid"))
                PageParams["etypeid"] = UserInfo.UserID;

            Context["etypeid"] = PageParams["etypeid"].ToString();
            
            Context["sysInputCount"] = 30;
            // On the distributing and fact-stocks-disc lists without the distribute right, inparms
            // points to StockStatusInput.gaml. The six listed pages otherwise pass
            // showstockstopcheck=0, and any other page gets an empty string.
            if ((url == "~/Stock/StockDistributingList.gaml" || url == "~/Stock/FactStocksDiscList.gaml") && !Limit.LIMIT_GOODSSTOCK_DISTRIBUTE)
            {
                Context["inparms"] = @"durl=StockStatusInput.gaml,showstockstopcheck=0";
            }
            else
            {
                if (url == "~/Stock/StockStatusList.gaml" || url == "~/Stock/VirtualStockStausList.gaml" || url == "~/Stock/MultiStockStatusList.gaml" || url == "~/Stock/StockDistributingList.gaml" || url == "~/Stock/FactStocksDiscList.gaml" || url == "~/Stock/FactStocksList.gaml")
                    Context["inparms"] = "showstockstopcheck=0";
                else
                    Context["inparms"] = "";
            }


            // This is the same choice for outparms, but it is gated by the stype distribute right
            // instead.
            if ((url == "~/Stock/StockDistributingList.gaml" || url == "~/Stock/FactStocksDiscList.gaml") && !Limit.LIMIT_GOODSSTOCK_DISTRIBUTE_STYPE)
            {
                Context["outparms"] = @"durl=StockStatusInput.gaml,showstockstopcheck=0";
            }
            else
            {
                if (url == "~/Stock/StockStatusList.gaml" || url == "~/Stock/VirtualStockStausList.gaml" || url == "~/Stock/MultiStockStatusList.gaml" || url == "~/Stock/StockDistributingList.gaml" || url == "~/Stock/FactStocksDiscList.gaml" || url == "~/Stock/FactStocksList.gaml")
                    Context["outparms"] = "showstockstopcheck=0"; 
                else
                    Context["outparms"] = "";
            }
            Context["itypefullname"] = SysData.UseAtypeFrom;
          #endregion
        }

        [WebMethod]
        [NeedSyncProxy]
        public Int32 CheckStockCount(String strStockList, String etypeid, String stypeid)
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                DataTable dataTable;
                string url = Convert.ToString(HttpContext.Current.Session["StockStatusListInputService.durl"]);

                // These ids are used only for the distributing and fact-stocks-disc pages. Without
                // the stype right, stypeid becomes empty, and without the distribute right,
                // etypeid becomes "00001". Other pages pass the caller's ids unchanged.
                var initStype = Limit.LIMIT_GOODSSTOCK_DISTRIBUTE_STYPE ? stypeid : "";
                var initEtype = Limit.LIMIT_GOODSSTOCK_DISTRIBUTE ? etypeid : "00001";
                if (url == "~/Stock/StockDistributingList.gaml" || url == "~/Stock/FactStocksDiscList.gaml")
                {
                    dataTable = dbHelper.ExecuteProcedure("Web_QueryStockListCount", strStockList, initEtype, initStype);
                }
                else
                {
                    dataTable = dbHelper.ExecuteProcedure("Web_QueryStockListCount", strStockList, etypeid, stypeid);
                }
                // The count is the number of rows returned, not a value read from them. A result
                // of 100000 rows or more throws instead of returning.
                if (dataTable.Rows.Count >= 100000)
                {
                    throw new Exception("选中仓库不能超过100000个！");
                }

                return Convert.ToInt32(dataTable.Rows.Count);
            }
        }
    }
}
