/*
 * Copies the page's parameters under the argument names that Web_QueryGoodCompleteTotalBill
 * expects, then returns its rows ordered by billdate ascending.
 */
using System;
using CarpaServer;
using System.Data;


using Carpa.Web.Script;
using Carpa.XiWa;
using Carpa.XiWa.Script;
namespace ZalmeZa.Account
{
    [Serializable]
    public class PTypeJsCxDetailDataSource : XWDbPagerDataSource
    {
        /// <param name="pageParams"></param>
        public PTypeJsCxDetailDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            queryParams["OperatorId"] = UserInfo.UserID;
            queryParams["GBTypeId"] = queryParams["btypeid"];
            // An ntype of "0" gives QueryType 0, and any other value, such as "2", gives 1. A null
            // ntype throws on ToString.
            queryParams["QueryType"] = queryParams["ntype"].ToString() == "0" ? 0 : 1;
            queryParams["BillTypeId"] = queryParams["billtypes"];
            queryParams["OrderField"] = "billdate";
            queryParams["OrderType"] = "asc";
        }
        /// <summary>
        /// 执行查询
        /// </summary>
        /// <param name="dbHelper"></param>
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            DataTable dt = AppUtilsFunction.ExecuteProcedure("Web_QueryGoodCompleteTotalBill", queryParams);
            return dt;
        }
    }
}
