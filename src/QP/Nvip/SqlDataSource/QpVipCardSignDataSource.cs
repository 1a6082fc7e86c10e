/*
 * Paged, sortable data source over a stored-procedure pager. SetOrders writes the first sort order
 * into queryParams as OrderBy. DoQuery passes the parameters and the row window to a helper, which
 * also outputs a total count. DoSum returns that count with an empty totals object, so it reports
 * 0 unless DoQuery has already run on this instance.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;


namespace CarpaServer.QP.Nvip
{
    [Serializable]
    public class QpVipCardSignDataSource : XWSpPagerDataSource, IPagerDataSort
    {
        #region"变量"
        /// <summary>
        /// Written by DoQuery and read back by DoSum.
        /// </summary>
        int Vipitemcount = 0;
        #endregion
        #region 构造函数
        public QpVipCardSignDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
        }

        #endregion
        /// <summary>
        /// 设置排序
        /// </summary>
        override public void SetOrders(DataOrder[] orders)
        {
            // With no orders, OrderBy is left as it was and the base is not told.
            if (orders.Length == 0) return;

            string sOrders = "";

            // Only the first order is used; for example, DataField Amount with Ascending false
            // yields "Amount desc".
            DataOrder o = orders[0];
            sOrders = o.DataField;
            if (o.Ascending == false)
            {
                sOrders += " desc";
            }
            queryParams["OrderBy"] = sOrders;
            base.SetOrders(orders);
        }

        protected override DataTable DoQuery(DbHelper dbHelper, int first, int count)
        {
            QpVipCardSignDataSourceHelper Sh = new QpVipCardSignDataSourceHelper(dbHelper);

            return Sh.DoQuery(queryParams, first, count,out Vipitemcount);
        }

        /// <summary>
        /// 实现此方法加载合计信息
        /// </summary>
        protected override IHashObject DoSum(DbHelper dbHelper , out int itemCount)
        {           
            itemCount = Vipitemcount;
            // An empty object, so no total columns are supplied.
            return new HashObject();
        }

    }
}
