/*
 * Supplies a paged list of sale bills read through a stored procedure, plus web methods that sync
 * one product and its stock and pass pre-order upload and lookup calls on to WdShopAPIforERP.
 * Initialize builds the data source from the page parameters. The data source's constructor
 * overwrites several filter keys with defaults before any query runs. DoQuery then passes that
 * same parameter object to the procedure on every refresh.
 */
using System;
using Carpa.Web.Ajax;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using Carpa.Web.Script.RestSql;
using System.Data;
using CarpaServer.Utils;

namespace CarpaServer.WdShop
{
    public class JcOrderBillService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();
            // The data source keeps a reference to PageParams rather than a copy, so the defaults
            // written in its constructor also appear in PageParams itself.
            Context["list"] = new JcOrderBillDataSource(PageParams);
        }
        /// <summary>
        /// 单个商品不进行需求更新
        /// </summary>
        [WebMethod]
        public bool DoPtypeSyncService(string typesid)
        {
            // The returned value reflects only this sync; the stock refresh below runs whatever
            // its result, and its own outcome is not reported to the caller.
            bool rs = WDAppUtils.ProductInfoSync(typesid);
            //更新库存
            WDAppUtils.Kuncun(typesid, needRefreshInWidget: false, connectionString: UserInfo.ConnectionString);
            return rs;
        }

        [WebMethod]
        public IHashObject UploadPreOrder(string billnumberids)
        {
            return WdShopAPIforERP.UploadPreOrder(billnumberids);
        }

        [WebMethod]
        public IHashObject GetPreOrderByOrderId(string PreOrderId)
        {
            return WdShopAPIforERP.GetPreOrderByOrderId(PreOrderId);
        }
    }

    [Serializable]
    public class JcOrderBillDataSource : XWDbPagerDataSource
    {
        public JcOrderBillDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            //pageParams需要保存到querParams。刷新的时候会再次用到。
            this.queryParams = pageParams;

            queryParams["operatorid"] = UserInfo.UserID;
            // The start date is text from the server clock minus 30 days, in the current culture's
            // short date format, while the end date comes from SysData.CruDate.
            queryParams["startdate"] = DateTime.Now.AddDays(-30).ToShortDateString();
            queryParams["enddate"] = SysData.CruDate;
            queryParams["ptypeid"] = "";
            queryParams["xsbillcode"] = "";
            queryParams["yddbillcode"] = "";
            queryParams["spglzt"] = "9";
            queryParams["sczt"] = "9";
            queryParams["sfdmf"] = "9";
            queryParams["dmzfzt"] = "9";
        }

        protected override DataTable DoQuery(Carpa.Web.Script.DbHelper dbHelper)
        {
            // queryParams is the whole parameter set, including the operator id and every filter
            // default set in the constructor.
            return dbHelper.ExecuteProcedure("Web_eshopQuerySaleBill", queryParams);
        }
    }
}
