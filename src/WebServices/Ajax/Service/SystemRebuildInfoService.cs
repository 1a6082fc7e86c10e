/*
 * Gives the system cost-rebuild check page its grid. Initialize registers
 * SystemRebuildInfoDataSource in Context, and each query of that source runs the
 * Web_BeforeRebuildCheck procedure with the page parameters as passed.
 */
using System;
using Carpa.Web.Ajax;
using Carpa.Web.Script;
using System.Data;
using Carpa.XiWa.Script;

namespace CarpaServer.Service
{
    /// <summary>
    /// 系统成本重建校验信息
    /// </summary>
    [NeedLogin]
    public class SystemRebuildInfoService : PageService
    {
       // 初始化
        public override void Initialize()
        {
            base.Initialize();
            this.Context["SystemRebuildInfoDataSource"] = new SystemRebuildInfoDataSource(PageParams);//字段
        }
    }
    /// <summary>
    /// 系统成本重建校验信息
    /// </summary>
    [Serializable]
    public class SystemRebuildInfoDataSource : XWDbPagerDataSource
    {
        public SystemRebuildInfoDataSource(IHashObject pageParams) : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;          
        }

        /// <summary>
        /// 查询时调用
        /// </summary>
        /// <param name="dbHelper"></param>
        /// <returns></returns>
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // The page parameters go to the procedure unchanged, and its table is returned without
            // any column being added or masked.
            return AppUtilsFunction.ExecuteProcedure("Web_BeforeRebuildCheck", queryParams);
        }
    }
      
}
