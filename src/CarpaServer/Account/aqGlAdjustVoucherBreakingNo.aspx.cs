/*
 * A paged grid data source that runs the stored procedure Web_AcVoucherQueryForAdjustBreakingNo
 * with the page's parameters plus the current user's ID as operatorid, and returns its rows as a
 * DataTable.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Carpa;
using Carpa.XiWa.Design;
using Carpa.XiWa.Script;
using AppUtils = CarpaServer.AppUtils;

namespace CarpaServer.Account
{
    [Serializable]
    public class AdjustVoucherBreakingNoDataSource : XWDbPagerDataSource
    {
        public AdjustVoucherBreakingNoDataSource(Carpa.Web.Script.IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            queryParams["operatorid"] = UserInfo.UserID;
        }

        protected override System.Data.DataTable DoQuery(Carpa.Web.Script.DbHelper dbHelper)
        {
            try
            {
                // When AppUtils.productName is "V3", stypeid and stypeid1 are overwritten here, so
                // values the page sent for them are ignored.
                if (AppUtils.productName == "V3")
                {
                    ((Carpa.Web.Script.IHashObject)queryParams)["stypeid"] = "00001";
                    ((Carpa.Web.Script.IHashObject)queryParams)["stypeid1"] = "";
                }
                DataTable dt = dbHelper.ExecuteProcedure("Web_AcVoucherQueryForAdjustBreakingNo", queryParams);
                return dt;
            }
            catch (Exception)
            {
                // Any failure, SQL errors included, is replaced by a new exception that carries
                // only a fixed retry message; the original exception and its stack trace are
                // dropped.
                throw new Exception("网络异常，请重试！");
            }
        }
    }
}
