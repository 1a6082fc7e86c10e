/*
 * Serves the page that chooses which warehouses are synchronised with the WMS. A paged data source
 * lists warehouses through a stored procedure. The web methods add or remove synchronised
 * warehouses and synchronise goods stock quantities, handing all the work to WmsSyncDealInfo.
 */
using System;
using Carpa.Web.Script;
using Carpa.Web.Ajax;
using CarpaServer.Utils;
using Carpa.XiWa.Script;
using System.Data;
using WmsTransfer.BaseSync;

namespace CarpaServer.WMS.BaseSync
{
    [NeedLogin]
    public class WmsStockService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();
            this.Context["WmsKtypeDataSource"] = new WmsKtypeDataSource(this.PageParams);
        }


        /// <summary>
        ///  保存选中的仓库同步
        /// </summary>
        [WebMethod()]
        public IHashObject saveSyncData(string typeids)
        {
            // Starts with empty title and errorinfo, so the caller gets both keys even when
            // WmsSyncDealInfo returns null.
            IHashObject _result = new HashObject();
            _result["title"] = "";
            _result["errorinfo"] = "";
            using (DbHelper db = AppUtils.CreateDbHelper())
            {
                IHashObject result = WmsSyncDealInfo.addKtypeInfo(db, typeids);
                // Only title and errorinfo are copied; any other keys in the result are dropped.
                if (result != null)
                {
                    _result["title"] = result["title"];
                    _result["errorinfo"] = result["errorinfo"];
                }
            }
            return _result;
        }

        /// <summary>
        ///  删除选中的仓库同步
        /// </summary>
        [WebMethod()]
        public void delSyncData(string typeids)
        {
            using (DbHelper db = AppUtils.CreateDbHelper())
            {
                // Returns nothing, so the caller receives no outcome for the removal.
                WmsSyncDealInfo.delKtypeSync(db, typeids);
            }
        }


        /// <summary>
        ///  商品库存数量同步
        /// </summary>
        [WebMethod()]
        public IHashObject syncGoodsStocksData()
        {
            IHashObject _result = new HashObject();
            _result["title"] = "";
            _result["errorinfo"] = "";
            using (DbHelper db = AppUtils.CreateDbHelper())
            {
                // Same result shape as saveSyncData: empty strings unless the sync returns a
                // result.
                IHashObject result = WmsSyncDealInfo.GoodsStocksSync(db);
                if (result != null)
                {
                    _result["title"] = result["title"];
                    _result["errorinfo"] = result["errorinfo"];
                }
            }
            return _result;
        }
    }

    /// <summary>
    /// 仓库同步查询
    /// </summary>
    [Serializable]
    public class WmsKtypeDataSource : XWDbPagerDataSource
    {
        public WmsKtypeDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            // queryParams is the same object as pageParams, so the operatorid and iswmssync values
            // written here also appear in the page parameters.
            this.queryParams = pageParams;
            this.queryParams["operatorid"] = UserInfo.UserID;
            this.queryParams["iswmssync"] = "0";
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // IsReporting is passed as 1 or 0, and the query runs through
            // AppUtilsFunction.ExecuteProcedure rather than the dbHelper argument.
            this.queryParams["IsReporting"] = Convert.ToInt32(IsReporting);
            return AppUtilsFunction.ExecuteProcedure("Web_QueryWmsKTypeSync", queryParams);
        }
    }




}
