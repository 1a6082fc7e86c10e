/*
 * Shows a summary page whose data come from Web_GetLanvatoARDetailSummary. Initialize creates the
 * data source over the page parameters and sets display flags from billtype, treating 300 and 313
 * as order bills. The data source builds each procedure parameter explicitly from the page
 * parameters with its own defaults. GetBrandTable turns the brandinfo array into a table parameter
 * for the procedure.
 */
using System;
using Carpa.Web.Script;
using Carpa.Web.Ajax;
using Carpa.XiWa.Script;
using System.Data;
namespace CarpaServer.Common
{
    /// <summary>
    /// 向导-订货 -> 合作伙伴应收
    /// </summary>
    [NeedLogin]
    public class LanvatoARDetailSummaryService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();
            this.Context["LanvatoARDetailSummaryDataSource"] = new LanvatoARDetailSummaryDataSource(PageParams);

            // Uses 11 when billtype is absent.
            int billtype = PageParams.GetValue("billtype", 11);

            //界面显示控制
            this.Context["TaxTotalCaption"] = billtype == 300 || billtype == 313 ? "订货金额" : "发货金额";
            this.Context["notOrderBill"] = billtype != 300 && billtype != 313;
            // Credit columns are hidden for bill types 300 and 313; otherwise they show only when
            // LanvatoControlLineOfCredit is 0. For example, billtype 11 with setting 0 gives true,
            // while billtype 300 gives false whatever the setting.
            this.Context["ShowCredit"] = billtype == 300 || billtype == 313 ? false : SysData.LanvatoControlLineOfCredit == 0;
            this.Context["LanvatoControlLineOfCredit"] = SysData.LanvatoControlLineOfCredit == 0;
        }
    }

    #region dataSource
    [Serializable]
    public class LanvatoARDetailSummaryDataSource : XWDbPagerDataSource
    {
        /// <summary>
        /// 定义一个数据源类
        /// </summary>
        public LanvatoARDetailSummaryDataSource(IHashObject pageParams)
            : base(UserInfo.DataOperateServerConnectionString)
        {
            this.queryParams = pageParams;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // Parameters are added one by one, so keys in queryParams not listed here are not
            // passed. Defaults are empty strings for stypeid, btypeid and lanvatostr, cid 1, rate
            // 1 and billtype 0.
            dbHelper.AddParameter("stypeid", queryParams.GetValue<string>("stypeid", ""));
            dbHelper.AddParameter("btypeid", queryParams.GetValue<string>("btypeid", ""));
            dbHelper.AddParameter("lanvatostr", queryParams.GetValue<string>("lanvatostr", ""));
            dbHelper.AddParameter("cid", queryParams.GetValue<int>("cid", 1));
            dbHelper.AddParameter("operatorid", UserInfo.UserID);
            // mulbrand is a table parameter; an absent brandinfo gives an empty table that still
            // has the six columns.
            dbHelper.AddParameter("mulbrand", GetBrandTable(queryParams["brandinfo"]));
            dbHelper.AddParameter("rate", queryParams.GetValue<decimal>("rate", new decimal(1)));
            dbHelper.AddParameter("billtype", queryParams.GetValue<int>("billtype", 0));
            return dbHelper.ExecuteProcedure("Web_GetLanvatoARDetailSummary");
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("ystotal");
            items.Add("artotal");
            items.Add("taxtotal");
            items.Add("preferencemoney");
            items.Add("totalinmoney");
            items.Add("ystotalinmoney");
            items.Add("theorderartotal");
            items.Add("ljar");
            items.Add("ljarys");
            items.Add("credit");
            items.Add("kycredit");
        }

        public DataTable GetBrandTable(Object brandinfo)
        {
            DataTable tableBrand = new DataTable();
            tableBrand.Columns.Add("LanvatoTypeID", typeof(string));
            tableBrand.Columns.Add("NTaxTotal", typeof(decimal));
            tableBrand.Columns.Add("NPreferenceMoney", typeof(decimal));
            tableBrand.Columns.Add("NTotalinMoney", typeof(decimal));
            tableBrand.Columns.Add("NYSTotalinMoney", typeof(decimal));
            tableBrand.Columns.Add("NTheOrderARTotal", typeof(decimal));
            if (brandinfo != null)
            {
                // brandinfo must be an object array. Any other non-null type leaves _list null and
                // the foreach throws, and each element is cast to HashObject.
                object[] _list = brandinfo as object[];

                HashObject _ham = null;
                DataRow _dr = null;
                foreach (object _tem in _list)
                {
                    _ham = (HashObject)_tem;
                    _dr = tableBrand.NewRow();
                    // lanvatotypeid is copied as is, while any missing amount defaults to 0.
                    _dr["LanvatoTypeID"] = _ham["lanvatotypeid"];
                    _dr["NTaxTotal"] = _ham.GetValue<decimal>("ntaxtotal", new decimal(0));
                    _dr["NPreferenceMoney"] = _ham.GetValue<decimal>("npreferencemoney", new decimal(0));
                    _dr["NTotalinMoney"] = _ham.GetValue<decimal>("ntotalinmoney", new decimal(0));
                    _dr["NYSTotalinMoney"] = _ham.GetValue<decimal>("nystotalinmoney", new decimal(0));
                    _dr["NTheOrderARTotal"] = _ham.GetValue<decimal>("ntheorderartotal", new decimal(0));
                    tableBrand.Rows.Add(_dr);
                }
            }
            return tableBrand;
        }
    }
    #endregion
}
