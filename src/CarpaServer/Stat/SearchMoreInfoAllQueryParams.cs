/*
 * Holds the values of one search query as plain public fields, marked Serializable so that
 * instances can be serialized.
 */
using System;

namespace CarpaServer.Stat
{
    /// <summary>
    /// SearchMoreInfoAllDataSource 的查询参数
    /// </summary>
    [Serializable]
    public class SearchMoreInfoAllQueryParams
    {
        public string strFlag;
        public string strBaseId;
        public string FilterStr;
        public string BTypeLx;
        public string userid;
        public string ntype;
    }
}
