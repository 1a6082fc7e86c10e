/*
 * Runs Qp_QueryLoseBtypeAnsi for the current user and adds a computed decimal column nts to the
 * returned table. Each nts value comes from that row's WyeTs.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Carpa.XiWa.Script;
using Carpa.Web.Script;
namespace CarpaServer.QP.Stat
{
    /// <summary>
    /// StatLoseBtypeAnsiDataSource 的摘要说明
    /// </summary>
    [Serializable]
    public class StatLoseBtypeAnsiDataSource : XWDbPagerDataSource 
    {

        public StatLoseBtypeAnsiDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        { 
            queryParams = pageParams;
            // OperatorId is overwritten with the current user's ID whatever the caller put there.
            queryParams["OperatorId"] = UserInfo.UserID;
        }


        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            DataTable ansiDt = AppUtilsFunction.ExecuteProcedure("Qp_QueryLoseBtypeAnsi", queryParams);
            // The column is added before the loop so each row can be assigned. For an empty
            // result, the table is returned with the extra column and no rows.
            ansiDt.Columns.Add("nts", typeof(decimal));
            foreach (DataRow dr in ansiDt.Rows)
            {
                // Each row's WyeTs goes through FormatNumberZeroQty with a second argument of 0,
                // and the result is stored in nts.
                dr["nts"] = AppUtils.FormatNumberZeroQty(dr["WyeTs"],0);
            }
            return ansiDt;
        }

    }
   

}
