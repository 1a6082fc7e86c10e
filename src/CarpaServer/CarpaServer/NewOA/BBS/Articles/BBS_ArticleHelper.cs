/*
 * Fetches one forum post row by ID through a helper the caller supplies and owns.
 */
using Carpa.Web.Script;

namespace CarpaServer.NewOA
{
    /// <summary>
    /// 论坛帖子
    /// </summary>
    public class BBS_ArticleHelper
    {
        private readonly DbHelper dbHelper;

        public BBS_ArticleHelper(DbHelper dbHelper)
        {
            this.dbHelper = dbHelper;
        }

        /// <summary>该 ID 的帖子（OA_PublicDB 的一行）；没有时为空的哈希</summary>
        public IHashObject DoQuery(string id)
        {
            dbHelper.AddParameter("@id", id);
            // If no row has that ID, an empty HashObject is returned, so callers never get null.
            return dbHelper.SelectFirstRow("SELECT * FROM OA_PublicDB WHERE ID=@id") ?? new HashObject();
        }
    }
}
