/*
 * Pages rows for a selection list by passing the stored page parameters to
 * ChooseReceiptOneTypePagerSourceHelper, which runs the query on the DbHelper the base pager
 * supplies.
 */
using System;
using Carpa.XiWa.Script;
using System.Data;
using Carpa.Web.Script;

namespace CarpaServer.Base
{
    /// <summary>
    /// 一线要货类型选择
    /// </summary>
     [Serializable()]
    public class ChooseReceiptOneTypePagerSource : XWDbPagerDataSource
    {
        public ChooseReceiptOneTypePagerSource(IHashObject pageParams)
            : base(AppUtils.ConnectionString)
        {
            // Kept on the instance so that DoQuery, which the base pager calls later, can read it.
            this.queryParams = pageParams;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            ChooseReceiptOneTypePagerSourceHelper handler = new ChooseReceiptOneTypePagerSourceHelper(dbHelper);
            return handler.DoQuery(queryParams);

        }
    }
}
