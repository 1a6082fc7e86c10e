/*
 * Serves a page of ar, ap and pre balances. Initialize first calls GetPreTotal with the page
 * parameters, which runs the Gp_GetPreTotal procedure to obtain opening totals in base and foreign
 * currency. It then puts those totals into the page context as rounded display strings and stores
 * the raw decimals back into the page parameters. The ArApAnsiBillDataSource created afterwards
 * keeps that same parameter object, so its query helper can start every running balance from those
 * opening totals. GetPreTotal must therefore run before the data source is built.
 */
using System;
using System.Data;
using Carpa.Web.Ajax;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.Account
{
    public class ArApAnsiBillService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();

            // GetPreTotal receives PageParams itself and writes into it, so the zeroed totals it
            // sets there are replaced by the procedure results a few lines below.
            IHashObject preTotal = GetPreTotal(this.PageParams);
            // The rounding digits affect only the display strings in Context, while PageParams
            // keeps the unrounded decimals for the running-balance calculation.
            int rountDigit = DigitConfig.GetRountDigit(DigitType.Total);
            this.Context["pretotal"] = AppUtils.FormatNumberZero(preTotal.GetValue<decimal>("pretotal"), rountDigit);
            this.Context["npretotal"] = AppUtils.FormatNumberZero(preTotal.GetValue<decimal>("npretotal"), rountDigit);
            this.PageParams["pretotal"] = preTotal.GetValue<decimal>("pretotal");
            this.PageParams["npretotal"] = preTotal.GetValue<decimal>("npretotal");
            this.Context["artotal"] = AppUtils.FormatNumberZero(preTotal.GetValue<decimal>("artotal"), rountDigit);
            this.Context["nartotal"] = AppUtils.FormatNumberZero(preTotal.GetValue<decimal>("nartotal"), rountDigit);
            this.PageParams["artotal"] = preTotal.GetValue<decimal>("artotal");
            this.PageParams["nartotal"] = preTotal.GetValue<decimal>("nartotal");
            this.Context["aptotal"] = AppUtils.FormatNumberZero(preTotal.GetValue<decimal>("aptotal"), rountDigit);
            this.Context["naptotal"] = AppUtils.FormatNumberZero(preTotal.GetValue<decimal>("naptotal"), rountDigit);
            this.PageParams["aptotal"] = preTotal.GetValue<decimal>("aptotal");
            this.PageParams["naptotal"] = preTotal.GetValue<decimal>("naptotal");
            // Expects btypeid among the page parameters, and looks up its full name for display.
            this.Context["btypename"] = AppUtils.GetBaseFullName("btype", this.PageParams["btypeid"].ToString());
            // Built after the totals are written back, because the data source keeps this same
            // parameter object and its helper reads artotal, aptotal, pretotal and their
            // n-prefixed forms from it.
            this.Context["ArApAnsiBillDataSource"] = new ArApAnsiBillDataSource(base.PageParams);

            this.Context["billTypes"] = AppUtils.GetBillTypeList();

            this.Context["IsForeignCurrency"] = SysData.IsForeignCurrency;
        }

        [WebMethod()]
        public IHashObject GetPreTotal(IHashObject queryParams)
        {
            // Changes the caller's hash in place. It fixes showredword to 0, records the current
            // user and passes stypeid to CheckSetValue. It then resets all six totals to decimal
            // zero before the procedure call.
            queryParams["showredword"] = "0";
            queryParams["OperatorID"] = UserInfo.UserID;
            queryParams.CheckSetValue("stypeid", "");
            queryParams["pretotal"] = new decimal(0);
            queryParams["npretotal"] = new decimal(0);
            queryParams["artotal"] = new decimal(0);
            queryParams["nartotal"] = new decimal(0);
            queryParams["aptotal"] = new decimal(0);
            queryParams["naptotal"] = new decimal(0);
            // Normalizes cid to a string, using "0" when it is absent.
            queryParams["cid"] = queryParams.GetValue<string>("cid", "0");
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                // Initialize reads pretotal, npretotal, artotal, nartotal, aptotal and naptotal
                // from the hash this returns.
                IHashObject result = dbHelper.ExecuteOutputParameterProcedure("Gp_GetPreTotal", queryParams);
                return result;
            }
        }
    }

    #region ArApAnsiBillDataSource
    [Serializable]
    public class ArApAnsiBillDataSource : XWDbPagerDataSource
    {
        public ArApAnsiBillDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            // Keeps a reference to the page parameters rather than a copy, so the keys set below
            // also appear in the page's own parameters.
            this.queryParams = pageParams;
            this.queryParams["showredword"] = "0";
            this.queryParams["OperatorID"] = UserInfo.UserID;
            this.queryParams.CheckSetValue("stypeid", "");
            //是否将费用挂供应商往来
            this.queryParams["expensetoar"] = SysData.expensetoar;
            this.queryParams.CheckSetValue("dtypeid",string.Empty);
            this.queryParams.CheckSetValue("dtypeisvisible", 0);
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // Runs the query on the DbHelper supplied to DoQuery, and the helper appends the
            // running-balance columns to the result.
            ArApAnsiBillDataSourceHelper arApAnsiBillDataSourceHelper = new ArApAnsiBillDataSourceHelper(dbHelper);

            return arApAnsiBillDataSourceHelper.DoQuery(this.queryParams);
        }

        /// <summary>
        /// 增加合计项
        /// </summary>
        /// <param name="items"></param>
        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("arreduce");
            items.Add("aradd");
            items.Add("apreduce");
            items.Add("apadd");
            items.Add("qty");

            // Foreign-currency summary columns are added when a nonzero cid is chosen or when the
            // system is not in foreign-currency mode. For example, cid 0 with foreign currency on
            // yields only the five items above.
            if (this.queryParams.GetValue<int>("cid", 0) != 0 || !SysData.IsForeignCurrency)
            {
                items.Add("narreduce");
                items.Add("naradd");
                items.Add("napreduce");
                items.Add("napadd");
            }
        }
    }
     #endregion
}
