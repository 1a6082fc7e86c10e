/*
 * Drives downloading of WMS bills into the ERP. The page gets a paged bill list plus web methods
 * that download bills, delete draft bills and create ERP detail bills. Each method delegates to
 * WmsTransfer.WmsUtils with a newly created DbHelper. The list source is built with init set to 1,
 * so its query returns an empty table without touching the database. Web_QueryWmsDownBillList runs
 * only once the parameters hold some other init value.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.Web.Ajax;
using Carpa.FastReport;
using Carpa.Web.Framework;
using Carpa.XiWa.Script;

namespace CarpaServer.WMS.BillSync
{
    [NeedLogin]
    public class WmsBillDownloadService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();
            Context["list"] = new WmsBillDownloadDataSource(PageParams);
        }

        /// <summary>
        ///下载单据信息
        /// </summary>
        /// <param name="par">参数</param>
        /// <returns></returns>
        [WebMethod]
        public IHashObject doDownLoadBill(IHashObject par)
        {
            return WmsTransfer.WmsUtils.DownLoadBill(AppUtils.CreateDbHelper(), UserInfo.ConnectionString, par); ;
        }

        [WebMethod]
        public IHashObject doDeleteDrafBill(IHashObject par)
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                return WmsTransfer.WmsUtils.DeleteDrafBill(dbHelper, par); ;
            }
        }

        [WebMethod]
        public IHashObject doCreateErpDetailsBill(IHashObject par)
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                return WmsTransfer.WmsUtils.CreateErpDetailsBill(dbHelper, UserInfo.ConnectionString, par); ;
            }
        }
    }

    [System.Serializable]
    public class WmsBillDownloadDataSource : XWDbPagerDataSource
    {
        public WmsBillDownloadDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            queryParams["operatorid"] = UserInfo.UserID;//当前单据操作员
            queryParams["init"] = 1;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // A missing init key reads as 0, and the procedure runs.
            if (queryParams.GetValue<int>("init", 0) == 1)
            {
                // The empty table has no columns and no rows.
                return new DataTable();
            }
            return dbHelper.ExecuteProcedure("Web_QueryWmsDownBillList", queryParams);
        }
    }

}
