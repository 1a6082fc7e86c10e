/*
 * Exposes web methods for matching WMS suppliers to ERP suppliers: download the WMS-side supplier
 * data and save the mapping list. Each method opens its own DbHelper, delegates to
 * WmsTransfer.WmsUtils, and disposes the helper when the call returns, so the two calls share no
 * state.
 */
using System.Collections.Generic;
using Carpa.Web.Script;
using Carpa.Web.Ajax;
using System.Collections;
using Carpa.FastReport;
using Carpa.Web.Framework;
using Carpa.XiWa.Script;

namespace CarpaServer.WMS.BaseSetting
{
    [NeedLogin]
    public class WmsErpSupplierContrastSettingService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();
        }
        /// <summary>
        ///第一次下载信息
        /// </summary>
        /// <param name="type">类型</param>
        /// <returns></returns>
        [WebMethod]
        public IHashObjectList doDownInfo(int type)
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                IHashObjectList downInfo = WmsTransfer.WmsUtils.GetSupplierInfo(dbHelper, type);
                return downInfo;
            }
        }
        /// <summary>
        /// 保存设置信息
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        [WebMethod]
        public bool doSaveSetting(IList list)
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                return WmsTransfer.WmsUtils.SaveSupplier(dbHelper, list);
            }
        }
    }
}
