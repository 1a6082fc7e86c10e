/*
 * Runs a paged query by filling the shared parameter hash with fixed and derived values and
 * passing it to a stored procedure. The constructor keeps the caller's parameters, and DoQuery
 * adds the operator, filter and update keys before each call.
 */
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using System;
using System.Data;
using Newtonsoft.Json;

namespace CarpaServer.PriceInfo
{
    /// <summary>
    /// 采购进价查询
    /// </summary>
    [Serializable]
    public class PmPriceInfoDataSource : XWDbPagerDataSource
    {
        public PmPriceInfoDataSource(IHashObject pageParams) : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            // The hash is the caller's object, so the caller's instance also gets displayzero set
            // to 1.
            queryParams["displayzero"] = 1;

        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            string sotherconditon = " 1=1 ";
            // A null or empty othercon keeps the always-true " 1=1 " filter.
            if (queryParams["othercon"] != null && (string)queryParams["othercon"]!="")
            {
                sotherconditon = queryParams["othercon"] as string;
            }
            if (!queryParams.ContainsKey("units"))
            {
                queryParams["units"] = "";
            }
            queryParams["operatorid"] = UserInfo.UserID;
            queryParams["parid"] = "";
            queryParams["querymode"] = queryParams["showzeroqty"];
            queryParams["sotherconditon"] = sotherconditon;
            queryParams["ifupdate"] = 0;
            queryParams["updatesql"] = "";
            queryParams["updatezero"] = "";

            // The procedure receives the whole hash, including the keys DoQuery has just written.
            return dbHelper.ExecuteProcedure("QP_GP_Priceinfo", queryParams);
        }
    }
}
