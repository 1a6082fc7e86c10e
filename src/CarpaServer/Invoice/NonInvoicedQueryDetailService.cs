/*
 * Backs the detail page for goods that have not been invoiced, with `ywtype` choosing the layout.
 * For value 1, the default, the page shows only purchase or sale figures, decided by `type`. For
 * value 0, it shows combined sale-and-purchase figures. The page service sets column visibility
 * and titles from the same parameters, and the data source uses `ywtype` to pick the stored
 * procedure and the summary columns. The two classes must agree on these values so that the shown
 * columns match the procedure's result.
 */
using System;
using Carpa.Web.Script;
using CarpaServer.Service;
using Carpa.Web.Ajax;
using Carpa.XiWa.Script;
using System.Data;
using Msnet;
using CarpaServer.Utils;
using CarpaServer.ExportExcel;
using CarpaServer.Vch;

namespace CarpaServer.Invoice
{
	 
	public class NonInvoicedQueryDetailService:PageService
	{	
		public override  void Initialize()
		{
			base.Initialize();

            // `ywtype` is read with a default of 1, so a missing value gives the single-direction
            // layout with the six extra columns hidden. Only the values 0 and 1 set these flags.
            if (PageParams.GetValue<int>("ywtype",1) == 1)
            {
                this.Context["cqtyshow"] = false;
                this.Context["ctotalshow"] = false;
                this.Context["nctotalshow"] = false;
                this.Context["skqtyshow"] = false;
                this.Context["sktotalshow"] = false;
                this.Context["nsktotalshow"] = false;
            }
            if (PageParams.GetValue<int>("ywtype",1) == 0)
            {
                this.Context["cqtyshow"] = true;
                this.Context["ctotalshow"] = true;
                this.Context["nctotalshow"] = true;
                this.Context["skqtyshow"] = true;
                this.Context["sktotalshow"] = true;
                this.Context["nsktotalshow"] = true;
            }
            // `typeflag` is true only when the parameter is the string "1"; the default is "0".
            this.Context["typeflag"] = (PageParams.GetValue<string>("typeflag", "0") == "1");
			this.Context["NonInvoicedQueryDetailDataSource"] = new NonInvoicedQueryDetailDataSource(PageParams);			
            this.Context["IsForeignCurrency"] = SysData.IsForeignCurrency;
	    
            SetContext(PageParams);
	    }

        /// <summary>
        /// Formats the date range, looks up the partner's full name, and chooses titles from
        /// `type`. "sale" gives the outbound/sales wording, and any other value gives the
        /// inbound/purchase wording.
        /// </summary>
        private void SetContext(IHashObject PageParams)
        {
            this.Context["startdate"] = CarpaServer.Utils.StringHelper.DateToStr(PageParams["startdate"]);
            this.Context["enddate"] = CarpaServer.Utils.StringHelper.DateToStr(PageParams["enddate"]);
            string type = PageParams["type"].ToString();
            string btypeid = PageParams["btypeid"].ToString();
            this.Context["BtypeName"] = AppUtils.GetBaseFullName("btype", btypeid);
            
            this.Context["cTitle"] = (type == "sale" ? "出库" : "入库");
            this.Context["title"] = (type == "sale" ? "销售" : "采购");
            // In the QP product the sale-side column title uses the sales wording in place of the
            // outbound wording.
            if (type == "sale" && AppUtils.productName == "QP")
            {
                this.Context["cTitle"] = "销售";
            }
            // Cost amounts are masked as "****" only for purchases viewed by a user without the
            // cost-price right.
            this.Context["passWordText"] = (!Limit.LIMIT_CHECKCOSTPRICE && type == "buy") ? "****" : "";
        }

	}
	
	[Serializable]
	public class NonInvoicedQueryDetailDataSource : XWDbPagerDataSource
	{
		public NonInvoicedQueryDetailDataSource(IHashObject pageParams)
			: base(UserInfo.ConnectionString)
		{
			this.queryParams = pageParams;
			this.queryParams["OperatorId"] = UserInfo.UserID;
            // The procedures read the business direction as `nType`, so the value of `type` is
            // copied to that key.
            this.queryParams["nType"] = this.queryParams["type"];
		}
		protected override DataTable DoQuery(DbHelper dbHelper)
		{
            string sp = "";
            // With `ywtype` 1, `type` "buy" uses the purchase procedure and any other value uses
            // the sale procedure. With `ywtype` 0, the combined procedure is used whatever the
            // `type`.
            if (queryParams.GetValue<int>("ywtype",1) == 1)
            {
                if (queryParams.GetValue<string>("type") == "buy")
                {
                    sp = "Web_BuyNonInvoicedDetail";
                }
                else
                {
                    sp = "Web_SaleNonInvoicedDetail";
                }
            }
            if (queryParams.GetValue<int>("ywtype",1) == 0)
            {
                sp = "Web_SaleBuyNonInvoicedDetail";
            }
            return dbHelper.ExecuteProcedure(sp, this.queryParams);
		}
		
		/// <summary>
		/// The summary columns must match the columns of the chosen procedure. The combined layout
		/// (0) adds the six extra quantity and amount columns to the nine columns of the single
		/// layout.
		/// </summary>
		public override void AddSummaryItems(SummaryItemCollection items)
		{
            if (queryParams.GetValue<int>("ywtype",1) == 1)
            {
                items.Add("qty");
                items.Add("total");
                items.Add("ntotal");
                items.Add("kqty");
                items.Add("ktotal");
                items.Add("nktotal");
                items.Add("wqty");
                items.Add("wtotal");
                items.Add("nwtotal");
            }
            if (queryParams.GetValue<int>("ywtype",1) == 0)
            {
                items.Add("qty");
                items.Add("total");
                items.Add("kqty");
                items.Add("ktotal");
                items.Add("wqty");
                items.Add("wtotal");
                items.Add("nktotal");
                items.Add("nwtotal");
                items.Add("skqty");
                items.Add("sktotal");
                items.Add("nsktotal");
                items.Add("cqty");
                items.Add("ctotal");
                items.Add("nctotal");
                items.Add("ntotal");
            }
		}
	}
	
}
