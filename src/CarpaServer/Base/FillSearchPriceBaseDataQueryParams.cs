/*
 * Holds the search filters for FillSearchPriceBaseDataSource as plain public string fields, one
 * per filter, and is marked Serializable so instances can be serialized.
 */
using System;

namespace CarpaServer.Base
{
    /// <summary>
    /// FillSearchPriceBaseDataSource 的查询参数
    /// </summary>
    [Serializable]
    public class FillSearchPriceBaseDataQueryParams
    {
        public string priceusercode;
        public string pricefullname;
        public string cid;
        public string stypeid;
        public string state;
        public string explain;
        public string comment;
    }
}
