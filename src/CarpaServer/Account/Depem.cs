/*
 * Supplies paged list queries and a product-download save routine for the web server. Each of the
 * three data sources fills its query parameters in the constructor, starting with the logged-in
 * user's id and then adding per-source filters. DoQuery passes that same dictionary to a named
 * stored procedure, and AddSummaryItems names the columns the pager totals. The page service
 * returns downloaded product records. Its save method sends each record, with units and free items
 * packed into DataTables, to a stored procedure over one DbHelper, then syncs and updates stock
 * for every record the procedure accepts, collecting problems as lines of the returned text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using Carpa.Web.Script;
using Carpa.Web.Ajax;
using Carpa.XiWa.Script;
using System.Text;
using System.Data;

namespace CarpaServer.Account
{
    [Serializable]
    public class DepYsCxListDataSource : XWDbPagerDataSource
    {
        /// <summary>
        /// The caller's dictionary object itself becomes queryParams, so the keys written below
        /// also appear in pageParams.
        /// </summary>
        public DepYsCxListDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
            // Any OperatorId sent by the client is overwritten with the logged-in user's id.
            this.queryParams["OperatorId"] = UserInfo.UserID;
            // Type is fixed at 1 here, while DepEmployeeArApLineDataSource takes it from the
            // caller's ntype.
            this.queryParams["Type"] = 1;
        }
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return AppUtilsFunction.ExecuteProcedure("Web_QueryDepartmentList", this.queryParams);
        }
        public override void AddSummaryItems(SummaryItemCollection items)
        {
            // The pager totals the leftmoney column across the query result.
            items.Add("leftmoney");
        }
    }
    [Serializable]
    public class DepEmployeeArApLineDataSource : XWDbPagerDataSource
    {
        public DepEmployeeArApLineDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
            this.queryParams["OperatorId"] = UserInfo.UserID;
            this.queryParams.CheckSetValue("usercode", "");
            this.queryParams.CheckSetValue("fullname", "");
            // showzero is forced to "0" whatever the caller sent.
            this.queryParams["showzero"] = "0";
            // Copying ntype into Type lets the caller choose the kind of lines the procedure
            // returns.
            this.queryParams["Type"] = this.queryParams["ntype"];
        }
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return AppUtilsFunction.ExecuteProcedure("Web_QueryDepartmentEmployeeLine", this.queryParams);
        }
        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("leftmoney");
        }
    }
    [Serializable]
    public class ArapHistoryCx_ListDataSource : XWDbPagerDataSource
    {
        public ArapHistoryCx_ListDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
            this.queryParams["OperatorID"] = UserInfo.UserID;
            // A missing stypeid becomes an empty string, so the procedure always receives the key.
            this.queryParams["stypeid"] = pageParams.GetValue<string>("stypeid", "");
            // Worked cases: with BtypeAll true and no btypeid sent, "00000" is used; with BtypeAll
            // false, flag "a" picks PublicManBty and any other flag picks PublicManBty2, and flag
            // must then be present because ToString is called on it.
            string btypeid = "00000";
            if (!UserConfig.BtypeAll)
                btypeid = this.queryParams["flag"].ToString() == "a" ? UserInfo.PublicManBty : UserInfo.PublicManBty2;

            // A non-empty btypeid from the caller overrides every default chosen above.
            if (!string.IsNullOrEmpty(queryParams.GetValue<string>("btypeid"))) btypeid = queryParams.GetValue<string>("btypeid");

            this.queryParams["btypeid"] = btypeid;
        }
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return AppUtilsFunction.ExecuteProcedure("Web_QueryArApHistoryList", this.queryParams);
        }
        public override void AddSummaryItems(SummaryItemCollection items)
        {
            // These four columns are totalled by the pager; their names must match the procedure's
            // result columns.
            items.Add("sqtotal");
            items.Add("bqtotal");
            items.Add("qmtotal");
            items.Add("arlimit");
        }

    }
}

namespace CarpaServer.WdShop
{
    [NeedLogin]
    public class PtypeInfoDownloadService : Carpa.Web.Ajax.PageService
    {
        public override void Initialize()
        {
            base.Initialize();
            // Clears any list kept in the page context when the service starts.
            this.Context["list"] = null;
        }

        //刷新数据

        [WebMethod]
        public IHashObjectList DoSyncDownPtype()
        {
            // The downloaded product list is returned unchanged to the page, which later posts the
            // chosen items back to doSaveErpPtyp.
            return WDAppUtils.PtypeInfoDownLoad();
        }

        //保存
        [WebMethod]
        public string doSaveErpPtyp(IList list)
        {
            // Collects one line per product that the procedure rejected or that failed to sync; it
            // stays empty when every item succeeds.
            StringBuilder sb = new StringBuilder();
            string ptypeId = "";//商品指针
            using (DbHelper db = AppUtils.CreateDbHelper())
            {
                string errMsg = "";//错误信息
                string pid = "";//商品指针
                // For each item, all parameters are added and Gp_AddWdDownLoadPtype runs once, on
                // the same DbHelper for the whole list.
                foreach (IHashObject item in list)
                {
                    // The Replace chain swaps the apostrophe, square brackets and percent sign for
                    // full-width characters, so "A[1]%" is stored as "A【1】％".
                    db.AddParameter("@UserCode", item.GetValue<string>("usercode", "").Replace("'", "‘").Replace("[", "【").Replace("]", "】").Replace("%", "％"));
                    db.AddParameter("@FullName", item.GetValue<string>("fullname", "").Replace("'", "‘").Replace("[", "【").Replace("]", "】").Replace("%", "％"));
                    db.AddParameter("@standard", item.GetValue<string>("standard", "").Replace("'", "‘").Replace("[", "【").Replace("]", "】").Replace("%", "％"));
                    db.AddParameter("@baseUnitFullName", item.GetValue<string>("baseunitfullname", "").Replace("'", "‘").Replace("[", "【").Replace("]", "】").Replace("%", "％"));
                    db.AddParameter("@Comment", item.GetValue<string>("comment", "").Replace("'", "‘").Replace("[", "【").Replace("]", "】").Replace("%", "％"));
                    db.AddParameter("@EntryCode", item.GetValue<string>("entrycode", "").Replace("'", "‘").Replace("[", "【").Replace("]", "】").Replace("%", "％"));
                    // ErrorMsg and PTypeID go in empty and are read back from the procedure's
                    // output values below.
                    db.AddInputOutputParameter("@ErrorMsg", errMsg);
                    db.AddInputOutputParameter("@PTypeID", pid);

                    // A missing units list still yields an empty table with the expected columns.
                    IList units = item.GetValue<IList>("units");
                    db.AddParameter("@units", CreateUnitsTable(units));

                    IList freeItems = item.GetValue<IList>("freeitems");
                    db.AddParameter("@FreeItems", CreateFreeItemsTable(freeItems));

                    db.AddParameter("@OperatorID", UserInfo.UserID);
                    IHashObject outputParam = db.ExecuteOutputParameterProcedure("Gp_AddWdDownLoadPtype");
                    // An empty ErrorMsg means the procedure accepted the product, and its new id
                    // is taken from @PTypeID.
                    if (string.IsNullOrEmpty(outputParam.GetValue<string>("@ErrorMsg", "")))
                    {
                        ptypeId = outputParam.GetValue<string>("@PTypeID");
                        bool isSuccess = WDAppUtils.ProductInfoSync(ptypeId);
                        // Stock is updated for the saved product whether or not the sync above
                        // succeeded; only the sync result produces a message.
                        WDAppUtils.Kuncun(ptypeId, false, UserInfo.ConnectionString);
                        if (!isSuccess)
                            sb.AppendLine("商品编号【" + item.GetValue<string>("usercode") + "】同步过程中异常！");
                    }
                    else
                        sb.AppendLine(outputParam.GetValue<string>("@ErrorMsg"));
                }
            }
            // Returns the collected messages, or an empty string when nothing failed or the list
            // was empty.
            return sb.ToString();
        }

        private static DataTable CreateUnitsTable(IList list)
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("UnitName", typeof(string));
            dt.Columns.Add("BarCode", typeof(string));
            dt.Columns.Add("Rate", typeof(decimal));
            if (list != null && list.Count > 0)
            {
                foreach (IHashObject unit in list)
                {
                    DataRow dr = dt.NewRow();
                    dr["UnitName"] = unit.GetValue<string>("unitname", "").Replace("'", "‘").Replace("[", "【").Replace("]", "】").Replace("%", "％");
                    dr["BarCode"] = unit.GetValue<string>("barcode", "").Replace("'", "‘").Replace("[", "【").Replace("]", "】").Replace("%", "％");
                    // A missing rate becomes 0.
                    dr["Rate"] = unit.GetValue<decimal>("rate", 0m);
                    dt.Rows.Add(dr);
                }
            }
            return dt;
        }

        private static DataTable CreateFreeItemsTable(IList list)
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("SkuCode", typeof(string));
            dt.Columns.Add("SkuName", typeof(string));
            dt.Columns.Add("BarCode", typeof(string));
            dt.Columns.Add("Weight", typeof(decimal));
            dt.Columns.Add("Size", typeof(decimal));
            dt.Columns.Add("Price", typeof(decimal));
            dt.Columns.Add("Price2", typeof(decimal));
            dt.Columns.Add("Price3", typeof(decimal));
            dt.Columns.Add("Price4", typeof(decimal));
            dt.Columns.Add("Price5", typeof(decimal));
            if (list != null && list.Count > 0)
            {
                foreach (IHashObject item in list)
                {
                    DataRow dr = dt.NewRow();
                    // Unlike the other text fields, SkuCode is stored without the character
                    // replacement.
                    dr["SkuCode"] = item.GetValue<string>("SkuCode", "");
                    dr["SkuName"] = item.GetValue<string>("SkuName", "").Replace("'", "‘").Replace("[", "【").Replace("]", "】").Replace("%", "％");
                    dr["BarCode"] = item.GetValue<string>("BarCode", "").Replace("'", "‘").Replace("[", "【").Replace("]", "】").Replace("%", "％");
                    // Weight, size and every price default to 0 when the key is absent.
                    dr["Weight"] = item.GetValue<decimal>("Weight", 0m);
                    dr["Size"] = item.GetValue<decimal>("Size", 0m);
                    dr["Price"] = item.GetValue<decimal>("Price", 0m);
                    dr["Price2"] = item.GetValue<decimal>("Price2", 0m);
                    dr["Price3"] = item.GetValue<decimal>("Price3", 0m);
                    dr["Price4"] = item.GetValue<decimal>("Price4", 0m);
                    dr["Price5"] = item.GetValue<decimal>("Price5", 0m);
                    dt.Rows.Add(dr);
                }
            }
            return dt;
        }
    }
}
