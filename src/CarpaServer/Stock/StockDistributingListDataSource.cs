/*
 * Provides two paged stock data sources. StockDistributingListDataSource shows stock spread across
 * warehouses as repeated column groups, and it runs its procedure through ReportSwitchHelper when
 * the K03004 switch allows it, falling back to dbHelper otherwise. ExpandColumn then turns each
 * warehouse's columns into a caption and a set of permission-filtered fields.
 * FillInOutStockDetailDataSource runs Comm_StockChangeRep_Mx and adds in-quantity, out-quantity
 * and running-balance columns, each balance starting from the quantity and cost before the start
 * date.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Carpa.XiWa;
using Carpa.XiWa.Script;
using Carpa.Web.Script;
using CarpaServer.Service;
using CarpaServer.Help;
using System.Data.SqlClient;

/// <summary>
/// 库存分布查询页面数据源
/// </summary>
namespace CarpaServer.Stock
{
    [Serializable]
    public class StockDistributingListDataSource : XWDbPagerDataSource, IPagerDataColumnExpand
    {

        public StockDistributingListDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            FieldNameIgnoreCase = false;

            // queryParams is the caller's object, so the resets below also change pageParams.
            queryParams = pageParams;
            queryParams["intBpageNo"] = 1;
            queryParams["usercode"] = "";
            queryParams["fullname"] = "";
            queryParams["entrycode"] = "";
            queryParams["OperatorID"] = UserInfo.UserID;
            // ptypeid is always replaced with UserInfo.PublicManPty here, whatever the caller
            // sent.
            queryParams["ptypeid"] = UserInfo.PublicManPty;
            queryParams.CheckSetValue("stypeid", "");

            queryParams["sort"] = queryParams.GetValue<string>("sort", "");
            queryParams.CheckSetValue("ptypecategoryid", "");
        }


        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            try
            {
                // Rows are requested in one page of 9999999. The warehouse page number is copied
                // from intBpageNo with a warehouse page size of 10, and reporting widens this to
                // page 1 with 9999999.
                queryParams["PageRows"] = 9999999;
                queryParams["StockPageRows"] = 10;
                queryParams["GoPageNo"] = 1;
                queryParams["Flag"] = 1;
                queryParams["Index"] = 1;
                queryParams.CheckSetValue("ptypeid", UserInfo.PublicManPty);

                queryParams["StockPageNo"] = queryParams["intBpageNo"];
                queryParams["srcKTypeId"] = queryParams["ktypeid"];
                // When the caller gave no unitconvert, the string "3" is used.
                queryParams["unitconvert"] = queryParams.ContainsKey("unitconvert") ? queryParams.GetValue<string>("unitconvert", "3") : "3";
                queryParams["showstockstop"] = queryParams.GetValue<int>("showstockstop", 0);

                String procedureName = "Web_QueryStockDistributingList";
                if (IsReporting)
                {
                    queryParams["StockPageNo"] = 1;
                    queryParams["StockPageRows"] = 9999999;
                }

                // flag marks a fallback to a direct dbHelper call. It is set when the K03004
                // switch is off or its check throws, and a null result from Exec causes the
                // fallback too.
                bool flag = false;
                DataTable value = null;
                try
                {
                    if (ReportSwitchHelper.Switch("K03004"))
                        value = ReportSwitchHelper.Exec("K03004", procedureName, queryParams, false);
                    else
                        flag = true;
                }
                catch
                {
                    flag = true;
                }

                if (flag || value == null)
                    value = dbHelper.ExecuteProcedure(procedureName, queryParams);

                // The ptypeid column is dropped from the returned table, so the column indexes
                // used in AddSummaryItems and ExpandColumn count from the table without it.
                if (value.Columns.Contains("ptypeid")) {
                    value.Columns.Remove("ptypeid");
                }
                return value;
            }
            catch {
                throw new Exception("系统执行出错，请检查！");
            }
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            DataTable dt = QueryData;
            items.Add("总计账面库存");
            items.Add("总计成本金额");
            // Columns from index 14 are summed, except average-cost and unit-name columns, because
            // an average or a unit name gives no meaningful total.
            for (int i = cCustomerColumnStartIndex; i < TableColumnCount; ++i)
            {
                if (dt.Columns[i].ColumnName.EndsWith("成本均价")
                    || dt.Columns[i].ColumnName.EndsWith("unitname"))
                    continue;

                items.Add(dt.Columns[i].ColumnName);
            }
            // The customer-count summary comes from the kcount value in queryParams, not from the
            // table.
            items.Add("_customercount", Convert.ToInt32(queryParams["kcount"]));
        }

        #region IPagerDataColumnExpand 成员

        public void ExpandColumn(ColumnExpandInfo info)
        {
            OperatorBillAuthority Obill = new OperatorBillAuthority(UserInfo.UserID, "stockDistributing");
            DataTable dt = QueryData;
            info.Name = "Customer";
            // Each warehouse group has one quantity column plus an optional floating-quantity,
            // average-cost and cost-amount column, each flag being 0 or 1. With all three flags
            // set to 1 the step is 4, and with all three at 0 the step is 1.
            int step = int.Parse(queryParams["fzsl"].ToString()) + int.Parse(queryParams["cbjj"].ToString()) + int.Parse(queryParams["cbje"].ToString()) + 1;
            for (int i = cCustomerColumnStartIndex; i < TableColumnCount; i += step)
            {
                string field = dt.Columns[i].ColumnName;
                // The first column of each group ends in the four characters 账面库存, so 主仓账面库存
                // yields 主仓. An empty result or a repeated caption is skipped.
                field = field.Substring(0, field.Length - 4);
                if (info.Captions.Contains(field) || string.Equals(field, string.Empty))
                    continue;

                info.Captions.Add(field);
                // On screen every field is added, but in a report each one appears only if
                // OperatorBillAuthority allows that column for stockDistributing.
                if (Obill.CanShow("qty") || !IsReporting)
                    info.DataFields.Add(field + "账面库存");
                if ((UserConfig.DoubleUnit && Obill.CanShow("nqty")) || !IsReporting)
                    info.DataFields.Add(field + "浮动数量");
                if (Obill.CanShow("price") || !IsReporting)
                    info.DataFields.Add(field + "成本均价");
                if (Obill.CanShow("total") || !IsReporting)
                    info.DataFields.Add(field + "成本金额");
            }
        }
        #endregion

        private const int cCustomerColumnStartIndex = 14;
    }


    /// <summary>
    /// 仓库出入明细页面数据源
    /// </summary>
    [Serializable]
    public class FillInOutStockDetailDataSource : XWDbPagerDataSource
    {
        public FillInOutStockDetailDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            queryParams["sortfield"] = "ByDate_a";
        }


        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // These values are reset on every query, and PtypeId copies the caller's ptypeid.
            queryParams["AtypeId"] = "0000100001";//科目-库存商品
            queryParams["BtypeId"] = 0;
            queryParams["cMode"] = "";
            queryParams["PreQty"] = 0;
            queryParams["PreTotal"] = 0;
            queryParams["OperatorId"] = UserInfo.UserID;
            queryParams.CheckSetValue("stypeid", UserInfo.StypeID);
            queryParams["PtypeId"] = queryParams["ptypeid"];

            // The procedure runs through AppUtilsFunction rather than the dbHelper argument. Its
            // rows then get balance columns seeded from the same product, warehouse, employee and
            // stypeid filters.
            return GetResultTable(AppUtilsFunction.ExecuteProcedure("Comm_StockChangeRep_Mx", queryParams), queryParams["startdate"].ToString(),
                queryParams["ptypeid"].ToString(),
                queryParams["ktypeid"].ToString(), queryParams["etypeid"].ToString(),
                queryParams.GetValue<string>("stypeid", UserInfo.StypeID));
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        { 
            items.Add("rqty");
            items.Add("cqty");
        }

        /// <summary>
        /// predqty and predTotal start as the balances before startdate, with the last argument 0
        /// for quantity and 1 for total. Each row in procedure order then adds its qty and
        /// costtotal. For example, a start of 10 followed by rows of 5 and -3 gives rqty 5 and
        /// leftqty 15, then cqty 3 and leftqty 12.
        /// </summary>
        public DataTable GetResultTable(DataTable dt, string startdate, string typeid, string ktypeid, string etypeid, string stypeid)
        {
            dt.Columns.Add("rqty", typeof(decimal));
            dt.Columns.Add("cqty", typeof(decimal));
            dt.Columns.Add("leftqty", typeof(decimal));
            dt.Columns.Add("lefttotal", typeof(decimal));
            decimal predqty = StockUtils.GetPreDateQtyOrTotal(startdate, UserInfo.UserID, typeid, ktypeid, etypeid, stypeid, 0);
            decimal predTotal = StockUtils.GetPreDateQtyOrTotal(startdate, UserInfo.UserID, typeid, ktypeid, etypeid, stypeid, 1);
            foreach (DataRow dr in dt.Rows)
            {
                // The casts need qty and costtotal to be non-null decimals, because DBNull would
                // throw. Only one of rqty and cqty is filled for each row, and the other stays
                // DBNull.
                if ((decimal)dr["qty"] >= 0)
                {
                    dr["rqty"] = (decimal)dr["qty"];
                }
                else
                {
                    dr["cqty"] = Math.Abs((decimal)dr["qty"]);
                }
                predqty += (decimal)dr["qty"];
                predTotal += (decimal)dr["costtotal"];
                dr["leftqty"] = predqty;
                dr["lefttotal"] = predTotal;
            }
            return dt;
        }
    }
}
