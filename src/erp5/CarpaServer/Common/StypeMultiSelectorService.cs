/*
 * Feeds a multi-select list of system categories. Initialization registers a paged data source and
 * a fixed category count of 5 in the page context. The source's constructor adds the operator to
 * the parameters and calls CheckSetValue for parid with "00000". Each query passes the whole
 * parameter object to Web_QueryStypeMultiSelector.
 */
#region
using System.Data;
using Carpa.Web.Ajax;
using Carpa.Web.Common;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

#endregion

namespace CarpaServer.Common
{
    /// <summary>
    /// 系统分类多选界面的显示类
    /// </summary>
    [NeedLogin]
    public class StypeMultiSelectorService : PageService
    {
        /// <summary>
        /// 重写 初始化
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            Context["StypeMultiSelectorDataSource"] = new StypeMultiSelectorDataSource(PageParams);
            Context["sysCount"] = 5; //系统分类的数量
        }
    }

    /// <summary>
    ///系统分类多选界面的数据配置
    /// </summary>
    [System.Serializable]
    public class StypeMultiSelectorDataSource : XWDbPagerDataSource
    {
        /// <summary>
        /// 设置数据源
        /// </summary>
        /// <param name="pageParams">js的数据传输过来的数据</param>
        public StypeMultiSelectorDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            queryParams["operatorid"] = UserInfo.UserID;
            queryParams.CheckSetValue("parid", "00000");
        }

        /// <summary>
        /// 设置查询数据
        /// </summary>
        /// <param name="dbHelper">数据源</param>
        /// <returns></returns>
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // The query opens its own DbHelper, disposed once the procedure returns, rather than
            // running on the helper the pager passes in.
            using (DbHelper sysAccHelper = AppUtils.CreateDbHelper())
            {
                return sysAccHelper.ExecuteProcedure("Web_QueryStypeMultiSelector", queryParams);
            }
        }
    }
}
