/*
 * Backs a paged picker of voucher templates: the page parameters pass unchanged to the stored
 * procedure Web_QueryGetDropTemplet.
 */
using System;
using System.Data;
using Carpa.XiWa.Script;
using Carpa.Web.Script;
using Carpa.Data;
using CarpaServer;
using CarpaServer.Utils;

namespace CarpaServer.Common
{
    /// <summary>
    ///  get templet by business type
    /// </summary>
    [Serializable]
    public class TempletByBusinessTypeSelector : XWDbPagerDataSource
    {
        /// <summary>
        /// 根据指定业务类型获取凭证模版数据
        /// </summary>
        /// <param name="pageParams"></param>
        public TempletByBusinessTypeSelector(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            // Whatever keys the page sent, such as the business type, are the procedure's inputs
            // as they stand.
            queryParams = pageParams;
        }

        /// <summary>
        /// The given dbHelper is not used. AppUtilsFunction.ExecuteProcedure runs the procedure
        /// with queryParams and returns its table.
        /// </summary>
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            //调用存储查询
            return AppUtilsFunction.ExecuteProcedure("Web_QueryGetDropTemplet", queryParams);
        }
    }
}
