/*
 * Runs the OA full-text search in several steps. The Web_OA_FullTextSearch procedure builds a SQL
 * statement from the page parameters, and that statement is then run on the same DbHelper. Emotion
 * image names are turned into paths under images/OA/. Rows are kept only where the current user
 * has read or batch-delete rights in the row's catalog, or created the row.
 */
using System;
using Carpa.XiWa.Script;
using Carpa.Web.Script;
using System.Data;
using CarpaServer.Common;

namespace CarpaServer.NewOA
{
    [Serializable]
    public class FullTextSearchResultPagerDataSource : XWDbPagerDataSource
    {
        public FullTextSearchResultPagerDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
        }
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            string strKeyWord = "";
            // Search classes 0, 3 and 4 ignore any keyword, and class 5 uses the keyword or an
            // empty string. Any other class falls back to the user name, so searchclass 1 with
            // keyword "" searches for UserInfo.UserName.
            if (queryParams["searchclass"].ToString().Equals("3") || queryParams["searchclass"].ToString().Equals("4") || queryParams["searchclass"].ToString().Equals("0"))
            {
                strKeyWord = "";
            }
            else if (queryParams["searchclass"].ToString().Equals("5"))
            {
                strKeyWord = queryParams.ContainsKey("keyword") ? queryParams["keyword"].ToString() : "";
            }
            else
            {
                strKeyWord = (queryParams.ContainsKey("keyword") && (queryParams["keyword"].ToString() != "")) ? queryParams["keyword"].ToString() : UserInfo.UserName;
            }
            string strAuthor = queryParams.ContainsKey("author") ? queryParams["author"].ToString() : "";
            string strArticle = queryParams.ContainsKey("content") ? queryParams["content"].ToString() : "";
            // authororcontent, date, sort and sortmode are read without a ContainsKey check,
            // unlike author, content and catalogid, so callers must send them.
            string strAuthorOrContent = queryParams["authororcontent"].ToString();
            string strDate = queryParams["date"].ToString();
            string strCatalogID = queryParams.ContainsKey("catalogid") ? queryParams["catalogid"].ToString() : "All";
            string strSort = queryParams["sort"].ToString();
            string strSortMode = queryParams["sortmode"].ToString();
            System.Data.DataTable tmpTable = dbHelper.ExecuteProcedure("Web_OA_FullTextSearch",
                new object[] { strKeyWord, strAuthorOrContent, strAuthor, strArticle,
                    strDate, strCatalogID, strSort, strSortMode });
            //执行SQL获取datatable
            string strSQL = tmpTable.Rows[0]["sql"].ToString();
            // The procedure returns the SQL text in the sql column of its first row, and only that
            // row is read before the text is run here.
            System.Data.DataTable dataTable = dbHelper.ExecuteSQL(strSQL);
            foreach (System.Data.DataRow row in dataTable.Rows)
            {
                row["emotionimg"] = "images/OA/" + OAUtils.ProcessImgExtension(row["EmotionImg"].ToString());
            }
            /*****权限过滤开始*****/
            System.Data.DataTable filterDataTable = dataTable.Clone();
            // Clone copies only the schema, so filterDataTable starts empty with the same columns.
            string catalogRight = "";
            object[] itemObjs = null;
            foreach (System.Data.DataRow row in dataTable.Rows)
            {
                catalogRight = AppUtils.LoginUserInfo.OA_GetRightString(row["CatalogID"].ToString(), UserInfo.UserID);
                if (AppUtils.LoginUserInfo.OA_IsRight(OperatorLimit.BBS_RIGHT_READ, catalogRight)
                    || AppUtils.LoginUserInfo.OA_IsRight(OperatorLimit.BBS_RIGHT_BATCHDEL, catalogRight)
                    || row["ETypeID_CreatorTypeID"].ToString() == UserInfo.UserID)
                {
                    // A DataRow belongs to one table, so its values are copied through ItemArray
                    // into a new row of the filtered table.
                    itemObjs = row.ItemArray;
                    filterDataTable.Rows.Add(itemObjs);
                }
            }
            /*****权限过滤结束*****/

            return filterDataTable;
        }
    }
}
