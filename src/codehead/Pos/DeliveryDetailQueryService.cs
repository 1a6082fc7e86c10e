/*
 * Sets up the delivery detail query page. Empty filters get default labels or values, and chosen
 * ids are turned into display names. A paged data source then runs Web_QueryDeliveryDetail with
 * the page parameters plus the operator and stype.
 */
using System;
using System.Data;
using Carpa.Web.Ajax;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.Pos
{
	public class DeliveryDetailQueryService :PageService
	{
		public override void Initialize()
		{
			base.Initialize();
            // An empty product filter falls back to the user's PublicManPty before the name lookup
            // at the end.
            if (string.IsNullOrEmpty(PageParams["ptypeid"].ToString()))
                PageParams["ptypeid"] = UserInfo.PublicManPty;
			if(string.IsNullOrEmpty(PageParams["etypeid"].ToString()))
			{
				Context["etype"]="全部经手人";
			}
			else
			{
                Context["etype"] = AppUtils.GetUserSelectNameFromId(PageParams["etypeid"].ToString(), "employee");
			}
            if (string.IsNullOrEmpty(PageParams["ktypeid"].ToString()))
            {
                Context["ktype"] = "全部仓库";
            }
            else
            {
                Context["ktype"] = AppUtils.GetUserSelectNameFromId(PageParams["ktypeid"].ToString(), "stock");
				}
            // Both branches show the all-warehouses label for an empty second warehouse filter.
            if (string.IsNullOrEmpty(PageParams["ktypeid1"].ToString()))
            {
                if (Limit.LIMIT_AUDITING_BILL_STOCK)
                {
                    Context["ktype1"] = "全部仓库";
                }
                else
                {
                    Context["ktype1"] = "全部仓库";
                }
            }
            else
            {
                Context["ktype1"] = AppUtils.GetUserSelectNameFromId(PageParams["ktypeid1"].ToString(), "stock");
			}
            // Defaults redword to 0 when the page did not pass one.
            if(!PageParams.ContainsKey("redword"))
            {
                PageParams.Add( "redword",  "0" );
            }
            Context["ptype"] = AppUtils.GetBaseFullName("ptype", PageParams["ptypeid"].ToString());
            Context["DeliveryDetailDataSource"] = new DeliveryDetailDataSource(PageParams);

            
		}
	}
 
    [Serializable]
    public class DeliveryDetailDataSource : XWDbPagerDataSource
    {
        public DeliveryDetailDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            // Keeps the same object as the page parameters, so the keys set here are added to
            // PageParams too. stypeid goes through CheckSetValue with the user's StypeID.
            this.queryParams = pageParams;
            queryParams["OperatorID"] = UserInfo.UserID;
            queryParams["billtype"]="";
            queryParams.CheckSetValue("stypeid", UserInfo.StypeID);
        }
        /// <summary>
        /// Rows come from Web_QueryDeliveryDetail, called through AppUtilsFunction with
        /// queryParams.
        /// </summary>
        protected override System.Data.DataTable DoQuery(Carpa.Web.Script.DbHelper dbHelper)
        {
            return AppUtilsFunction.ExecuteProcedure("Web_QueryDeliveryDetail", queryParams);
        }
        

        #region IPagerDataSource Members

        /// <summary>
        /// Columns totalled in the pager's summary row.
        /// </summary>
        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("deliveryqty");
            items.Add("checkqty");
            items.Add("noacceptqty");
            items.Add("backqty");
            items.Add("draftqty");
            items.Add("deliverytotal");
            items.Add("deliverycost");
            items.Add("qty");
        }    
        #endregion
    }

}
