/*
 * Serializable holder of the single ID that selects which forum thread to show.
 */
using System;

namespace CarpaServer.NewOA
{
    /// <summary>
    /// 论坛帖子详情的查询参数：主帖的 ID
    /// </summary>
    [Serializable]
    public class BBS_ArticleDetailDataSourceQueryParams
    {
        public int threadIssueId;
    }
}
