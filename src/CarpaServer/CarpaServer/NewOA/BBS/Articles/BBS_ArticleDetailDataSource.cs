/*
 * Builds a paged list of one forum thread's articles for the current user. DoPrepare looks up the
 * thread's first article, binds the thread id, user id and that article's id as parameters, and
 * sets the select, order and key field that the pager base class runs against the application
 * connection string.
 */
using System;
using System.Web;
using Carpa.Web.Script;

namespace CarpaServer.NewOA
{
    [Serializable]
    public class BBS_ArticleDetailDataSource : SqlPagerDataSource<BBS_ArticleDetailDataSourceQueryParams>
    {
        public BBS_ArticleDetailDataSource(BBS_ArticleDetailDataSourceQueryParams queryParams)
            : base(AppUtils.ConnectionString)
        {
            this.queryParams = queryParams;
        }

        protected override void DoPrepare(DbHelper dbHelper, SqlPagerParams pagerParams)
        {
            BBS_ArticleHelper articleHelper = new BBS_ArticleHelper(dbHelper);
            // The thread id is passed as a string, and the returned object's "id" value becomes
            // @firstid.
            IHashObject firstArticle = articleHelper.DoQuery(queryParams.threadIssueId.ToString());
            dbHelper.AddParameter("@id", queryParams.threadIssueId);
            dbHelper.AddParameter("@userid", UserInfo.UserID);
            dbHelper.AddParameter("@firstid", firstArticle["id"]);
            // AND binds before OR, so the row whose ID is @id appears only when it differs from
            // @firstid, while rows whose ParentID is @id always appear. The LEFT JOINs keep
            // articles that have no employee, catalog, attachment or vote, with ISNULL supplying
            // defaults, and the vote join matches only the current user's record.
            string selectClause = "SELECT A.*,ISNULL(B.[FullName],'职员名空') AS [EmployeeName],ISNULL(C.[IsFlowCheck],0)" + 
            " AS [IsFlowCheck],ISNULL(C.[IsCascadeCheck],0) AS [IsCascadeCheck],ISNULL(C.[Name],'分类名空') AS [CatalogName],ISNULL(D.[FileName],'NULL')" +
            " AS [AttachmentFileName], ISNULL(D.[FileSize],0) AS [AttachmentFileSize], ISNULL(D.[ContentType],'NULL') AS [AttachmentContentType]," + 
            " ISNULL(D.[ID],0) AS [AttachmentID], ISNULL(E.[ETypeID],'') AS [ETypeIDVote] FROM OA_PublicDB AS A" +
            " LEFT JOIN Employee AS B ON A.[ETypeID_CreatorTypeID] = B.[typeId] LEFT JOIN OA_Catalog AS C" + 
            " ON A.[CatalogID] = C.[TypeID] LEFT JOIN OA_Attachment AS D ON A.[ID] = D.[FatherID] " +
            " LEFT JOIN OA_Vote_EmployeeVoteInfo AS E ON A.[ID] = E.[VoteID] AND E.[ETypeID] = @userid" +
            " WHERE A.[ID] = @id AND A.[ID] <> @firstid OR A.[ParentID] = @id";
            pagerParams.SelectClause = selectClause;
            // Paged rows come back oldest first.
            pagerParams.OrderClause = " ORDER BY CreateDate";
            pagerParams.PrimaryField = "ID";
        }
    }
}
