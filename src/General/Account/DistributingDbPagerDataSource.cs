/*
 * Keeps the query parameters of a distributing pager data source where subclasses can read them.
 * SetQueryParams hands the parameters to the base first and then stores them in queryParams, which
 * GetQueryParams returns and a derived DoQuery passes on to its query.
 */
using System;
using Carpa.Web.Script;

namespace CarpaServer.Account
{
    /// <summary>
    /// 分布列表的数据，继承分布类，可添加数据
    /// </summary>
    [Serializable]
    public class DistributingDbPagerDataSource : DistributingDbPagerDataSourceBase
    {
        public DistributingDbPagerDataSource(string connectionString)
            : base(UserInfo.ConnectionString)
        {
            base.KeyField = "ptypeid";
            base.DistributingField = "ktypeid";
        }

        /// <summary>
        /// Filled by SetQueryParams and by derived constructors; a derived DoQuery reads it to run
        /// its query.
        /// </summary>
        [NeedSerialized]

        /// <summary>
        /// 查询条件
        /// </summary>
        protected IHashObject queryParams;

        /// <summary>
        /// 获取查询条件
        /// </summary>
        /// <returns></returns>
        public override object GetQueryParams()
        {
            return queryParams;
        }

        /// <summary>
        /// 设置查询条件
        /// </summary>
        /// <param name="queryParams"></param>
        public override void SetQueryParams(IHashObject queryParams)
        {
            base.SetQueryParams(queryParams);
            this.queryParams = queryParams;
        }


    }
}
