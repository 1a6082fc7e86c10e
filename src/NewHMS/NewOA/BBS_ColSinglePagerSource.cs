/*
 * Backs a paged list query: the constructor fills in any missing filter keys, and DoQuery hands
 * the parameters to BBS_ColSingleDataSourceHelper and returns its table.
 */
using System;
using Carpa.Data;
using Carpa.Web;
using System.Data;
using Carpa.Utility;
using Carpa.Web.Script;
using Carpa.XiWa;
using Carpa.XiWa.Script;

namespace CarpaServer.NewOA
{
    /// <summary>
    /// 贴吧列表  Source
    /// </summary>
    [Serializable]
    public class BBS_ColSinglePagerSource : XWDbPagerDataSource
    {
        /// <summary>
        /// 初始构造化
        /// </summary>
        /// <param name="pageParams"></param>
        public BBS_ColSinglePagerSource(IHashObject pageParams)
            : base(AppUtils.ConnectionString)
        {

            this.queryParams = pageParams;
            // Each absent filter key defaults to an empty string, so the helper can read typeid,
            // userid, username and deptypeid without checking for them; keys already present, even
            // with null values, are left untouched.
            if (!pageParams.ContainsKey("typeid"))
                queryParams["typeid"] = "";
            if (!pageParams.ContainsKey("userid"))
                queryParams["userid"] = "";
            if (!pageParams.ContainsKey("username"))
                queryParams["username"] = "";
            if (!pageParams.ContainsKey("deptypeid"))
                queryParams["deptypeid"] = "";
        }


        protected override DataTable DoQuery(DbHelper dbHelper)
        {

            BBS_ColSingleDataSourceHelper helper = new BBS_ColSingleDataSourceHelper(
                        dbHelper);

            DataTable result = helper.DoQuery(queryParams);
			
            // GetResultTable returns its argument as it is, so this is the helper's table.
            return GetResultTable(result);
        }

        public  DataTable GetResultTable(DataTable dt) 
        {
            return dt;
        }
    }
}
