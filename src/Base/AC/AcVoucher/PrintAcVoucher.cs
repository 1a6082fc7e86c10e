/*
 * Two paged data sources feed an account-voucher print view, one for voucher rows and one for
 * their detail lines. Each constructor keeps the page parameters as the query parameters. Each
 * DoQuery passes them to a stored procedure through AppUtilsFunction.ExecuteProcedure and does not
 * use the dbHelper argument.
 */
using System;
using System.Data;
using Carpa.Web.Base;
using Carpa.Web.Common;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using Carpa.Web.Framework;
using Carpa.Web.Script.BLL;
using GraspFx.Common.DatabaseProxy;

namespace CarpaServer.AC
{
    [Serializable]
    public class PrintGrid : Carpa.XiWa.Script.XWDbPagerDataSource
    {
        public PrintGrid(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
        }
        override protected DataTable DoQuery(DbHelper dbHelper)
        {
            DataTable dt = AppUtilsFunction.ExecuteProcedure("Web_QueryPrintAcVoucher", queryParams);
            // When the product name is "V3", sfullname is blanked in every row; a null or empty
            // table is returned untouched.
            if ((AppUtils.productName == "V3") && dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    dt.Rows[i]["sfullname"] = "";
                }
            }
            return dt;
        }
    }

    [Serializable]
    public class PrintGridDetails : Carpa.XiWa.Script.XWDbPagerDataSource
    {
        public PrintGridDetails(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
        }
        override protected DataTable DoQuery(DbHelper dbHelper)
        {
            // Any caller-supplied operatorid is overwritten with the current user's ID before each
            // query.
            queryParams["operatorid"] = UserInfo.UserID;
            return AppUtilsFunction.ExecuteProcedure("Web_PrintAcVoucherDetails", queryParams);
        }
        #region IDataSource Members

        /// <summary>
        /// Debit and credit totals are registered as the grid's summary columns.
        /// </summary>
        public override void AddSummaryItems(Carpa.Web.Script.SummaryItemCollection items)
        {
            items.Add("fdebittotal");
            items.Add("fcredittotal");
        }

        #endregion
    }
}
