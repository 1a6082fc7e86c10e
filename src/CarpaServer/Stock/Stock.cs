/*
 * Declares the page service for the delivery in and out check query; it only runs the base page
 * service initialization and adds no members.
 */
using Carpa.Web.Ajax;
using Carpa.Web;
using Carpa.Common;
using Carpa.Web.Script;
using System.Data.SqlClient;
using System.Web;

namespace CarpaServer.Stock
{
    /// <summary>
    /// 配送出入库核对查询服务类
    /// </summary>
    public class DeliveryCheckQueryService : PageService
    {
        #region 初始化
        public override void Initialize()
        {
            base.Initialize();
        }
        #endregion
    }
}
