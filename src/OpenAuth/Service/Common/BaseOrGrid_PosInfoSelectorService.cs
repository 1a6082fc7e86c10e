/*
 * Serves a selector list of POS records from the stored procedure
 * Web_QueryPosInfoColumnSelectorList. Initialize puts an ifMulti flag and a paged data source into
 * the page context. The paged list and the single lookup both call that procedure, and each adds
 * the current user's id as operatorid before the call. The single lookup is meant for
 * single-select mode: it resolves one record directly from the caller's parameters.
 */
using System;
using System.Data;
using System.Web;
using System.Runtime.Serialization.Json;
using CarpaServer.XiWa;
using Carpa.XiWa.Script;
using Carpa.Web.Script;
using Carpa.Web.Ajax;
using Carpa.Data;
using Carpa.IO;
using CarpaServer.BD;
using Carpa.Web.Form;

#region 摘    要：POS机列定义器选择服务
namespace CarpaServer.Common
{
    /// <summary>
    /// POS机列定义器选择服务
    /// </summary>
    public class BaseOrGrid_PosInfoSelectorService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();

            // ifMulti defaults to false when the page gives no "ifmulti" parameter, so the page is
            // in single-select mode unless asked otherwise.
            Context["ifMulti"] = PageParams.GetValue<bool>("ifmulti", false);

            Context["list"] = new BaseOrGrid_PosInfoSelector(PageParams);
        }

        /// <summary>
        /// 单选模式获取单一结果
        /// </summary>
        /// <param name="par"></param>
        /// <returns></returns>
        [WebMethod, NeedSyncProxy]
        public IHashObject GetSingleOne(IHashObject par)
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                // This overwrites any operatorid the caller sent, so the results are always scoped
                // to the logged-in user.
                par["operatorid"] = UserInfo.UserID;

                IHashObjectList r = dbHelper.ProcedureSelect("Web_QueryPosInfoColumnSelectorList", par);
                // Only an exact match counts: zero rows or two or more rows both give null, so an
                // ambiguous lookup is treated like a miss.
                return r != null && r.Count == 1 ? r[0] : null;
            }
        }
    }
}

namespace CarpaServer.Common
{
    /// <summary>
    /// POS机列定义器列表数据源
    /// </summary>
    [Serializable]
    public class BaseOrGrid_PosInfoSelector : XWDbPagerDataSource
    {
        public BaseOrGrid_PosInfoSelector(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            // The data source keeps the page parameter object itself as its query parameters, so
            // every later query sees those same values.
            queryParams = pageParams;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // operatorid is set again on each query, because queryParams is the page's own
            // parameter object and may still hold a value sent by the client.
            queryParams["operatorid"] = UserInfo.UserID;
            return AppUtilsFunction.ExecuteProcedure("Web_QueryPosInfoColumnSelectorList", queryParams);
        }

    }
}
#endregion
