/*
 * Lists voucher currency groups through Web_QueryAcCurrencyGroup and switches the procedure's type
 * parameter when the page supplies search text.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.Common
{
    [Serializable]
    public class GetAcVoucherGroupDDataSource : XWDbPagerDataSource
    {
        public GetAcVoucherGroupDDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            // A non-empty search such as "abc" gives type 2; a missing or empty search gives 0.
            queryParams["type"] = (pageParams.ContainsKey("search") && pageParams["search"].ToString() != "") ? 2 : 0;
            // vgid is always sent as null, whatever value the page passed.
            queryParams["vgid"] = null;            
        }


        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return AppUtilsFunction.ExecuteProcedure("Web_QueryAcCurrencyGroup", queryParams);
        }
    }
}
