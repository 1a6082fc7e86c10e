/*
 * Supplies a pager data source listing the top-level posts of one catalog from OA_PublicDB, with
 * creator and catalog names joined in and optional filter text appended. The constructor stores
 * the page parameters. DoQuery reads them, builds and runs the SQL, then rewrites each row's
 * emotion image into a path under images/OA/.
 */
using System;
using System.Data;
using System.Web;
using Carpa.Web.Script;
using CarpaServer.Common;
using Carpa.Web;
using Carpa.XiWa.Script;

namespace CarpaServer.NewOA
{
    [Serializable]
    public class ListPagerDataSource : XWDbPagerDataSource
    {
        public ListPagerDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
        }
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // Single quotes are doubled so the catalog id stays inside its quoted literal; a null
            // value becomes an empty string.
            string typeId = Convert.ToString(queryParams["typeid"]).Replace("'", "''");
            string s = @"SELECT A.[ID],A.[CatalogID],A.[Title],A.[CreateDate],A.[ETypeID_CreatorTypeID],A.[ClickNumber],A.[ReplyNumber],A.[EmotionImg],A.[Docking],A.[Emulate] ,ISNULL(A.[ReplyNumber],0) AS [ReplyNumber], ISNULL(B.[FullName],'职员名空') AS [EmployeeName],ISNULL(C.[Name],'分类名空') AS [CatalogName] FROM OA_PublicDB AS A LEFT JOIN Employee AS B ON A.[ETypeID_CreatorTypeID] = B.[typeId] LEFT JOIN OA_Catalog AS C ON A.[CatalogID] = C.[TypeID] WHERE A.[CatalogID] = '" + typeId + @"'AND A.[ParentID] = 0 ";
            // The filter text is inserted unchanged after "ParentID = 0 " and directly before
            // ORDER BY, so it must supply its own leading keyword, such as AND, and its own
            // trailing space.
            if (queryParams.ContainsKey("filt")
                && queryParams["filt"] != null
                && queryParams["filt"].ToString() != "")
            {
                s += queryParams["filt"];
            }
            // Rows with a higher Docking value come first, then higher IDs.
            s += "ORDER BY A.[Docking] DESC,A.[ID] DESC";
            DataTable dt = dbHelper.ExecuteSQL(s);
            foreach (DataRow dr in dt.Rows)
            {
                // The value is written back into the EmotionImg column, because DataRow column
                // names match regardless of case.
                dr["emotionimg"] = "images/OA/" + OAUtils.ProcessImgExtension(dr["EmotionImg"].ToString());
            }
            return dt;
        }
    }
}
