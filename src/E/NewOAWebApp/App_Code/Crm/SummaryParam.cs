/*
 * Serializable holder for the summary query's date range, title and content, all kept as strings.
 */
using System;

namespace CarpaServer.Crm
{
    /// <summary>
    /// 高级汇总的查询参数
    /// </summary>
    [Serializable]
    public class SummaryParam
    {
        public string dateFrom;
        public string dateTo;
        public string title;
        public string content;
    }
}
