/*
 * Pages the payment configuration list by running the stored procedure Gp_GetAllPayConfigInfo,
 * filtered to the AliPay pay type and the current operator.
 */
using System;
using Carpa.XiWa.Script;
using System.Data;
using Carpa.Web.Script;

namespace CarpaServer.Service
{
    [Serializable()]
    public class AliPayConfigInfoPagerSource : XWDbPagerDataSource
    {
        public AliPayConfigInfoPagerSource() : base(UserInfo.ConnectionString)
        {
            // The pay type is fixed in the constructor, and DoQuery reads it back from queryParams
            // for each query.
            this.queryParams["paytype"] = PayType.AliPay;
        }
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            dbHelper.AddParameter("@paytype", this.queryParams["paytype"]);
            dbHelper.AddParameter("@chvOperatorId", UserInfo.UserID);
            return dbHelper.ExecuteProcedure("Gp_GetAllPayConfigInfo");
        }
    }
}
