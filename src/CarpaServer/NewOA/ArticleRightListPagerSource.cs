/*
 * Builds the rows of an article list by passing the query parameters to
 * ArticleRightListDataSourceHelper and then marking each row with the logged-in user's rights. The
 * constructor has to fill in default filter values before DoQuery runs. GetResultTable adds seven
 * boolean columns and fills each one by checking the row's RightString text with OA_IsRightCatalog
 * against one rights constant.
 */
using System;
using Carpa.XiWa.Script;
using Carpa.Web.Script;
using System.Data;
using System.Windows;
using Carpa;
using Carpa.Common.CommMgr;
using CarpaServer.Common;


namespace CarpaServer.NewOA
{
    /// <summary>
    /// 输出文章列表分页数据
    /// </summary>
    [Serializable]
    public class ArticleRightListPagerSource : XWDbPagerDataSource
    {
        public ArticleRightListPagerSource(IHashObject pageParams)
            : base(AppUtils.ConnectionString)
        {
            // queryParams refers to the same hash object the caller passed, so the defaults added
            // below also appear in the caller's object.
            queryParams = pageParams;
            // Any missing filter key gets an empty string, so the helper always finds all four
            // keys.
            if (!pageParams.ContainsKey("typeid"))
                queryParams["typeid"] = "";
            if (!pageParams.ContainsKey("userid"))
                queryParams["userid"] = "";
            if (!pageParams.ContainsKey("username"))
                queryParams["username"] = "";
            if (!pageParams.ContainsKey("deptypeid"))
                queryParams["deptypeid"] = "";
        }

        override protected DataTable DoQuery(DbHelper dbHelper)
        {
            ArticleRightListDataSourceHelper helper = new ArticleRightListDataSourceHelper(dbHelper);
            return GetResultTable(helper.DoQuery(queryParams));
        }

        public DataTable GetResultTable(DataTable dt)
        {
            // Columns.Add throws if the table already has a column with that name, so each table
            // must pass through here only once.
            dt.Columns.Add("bread", typeof(System.Boolean));
            dt.Columns.Add("bwrite", typeof(System.Boolean));
            dt.Columns.Add("bviewright", typeof(System.Boolean));
            dt.Columns.Add("bdel", typeof(System.Boolean));
            dt.Columns.Add("bdocking", typeof(System.Boolean));
            dt.Columns.Add("btitle", typeof(System.Boolean));
            dt.Columns.Add("bcote", typeof(System.Boolean));
            // Every row needs a RightString column. Each flag comes from checking that text for
            // one rights constant on the current logged-in user.
            foreach (DataRow dr in dt.Rows)
            {
                dr["bread"] = AppUtils.LoginUserInfo.OA_IsRightCatalog(OperatorLimit.BBS_RIGHT_READ, dr["RightString"].ToString());
                dr["bwrite"] = AppUtils.LoginUserInfo.OA_IsRightCatalog(OperatorLimit.BBS_RIGHT_WRITE, dr["RightString"].ToString());
                dr["bviewright"] = AppUtils.LoginUserInfo.OA_IsRightCatalog(OperatorLimit.BBS_RIGHT_VIEWRIGHT, dr["RightString"].ToString());
                dr["bdel"] = AppUtils.LoginUserInfo.OA_IsRightCatalog(OperatorLimit.BBS_RIGHT_DEL, dr["RightString"].ToString());
                dr["bdocking"] = AppUtils.LoginUserInfo.OA_IsRightCatalog(OperatorLimit.BBS_RIGHT_DOCKING, dr["RightString"].ToString());
                dr["btitle"] = AppUtils.LoginUserInfo.OA_IsRightCatalog(OperatorLimit.BBS_RIGHT_BATCHDEL, dr["RightString"].ToString());
                dr["bcote"] = AppUtils.LoginUserInfo.OA_IsRightCatalog(OperatorLimit.BBS_RIGHT_VIEWEMULATE, dr["RightString"].ToString());
            }
            return dt;
        }
    }
} 
