/*
 * Pager data source for a selector list: it sets the type and vgid entries on the page parameters,
 * then queries through the Web_QueryAcCurrencyGroup stored procedure.
 */
namespace CarpaServer.Common
{
    using System;
    using Carpa.Web.Script;
    using Carpa.XiWa.Script;
    [Serializable]
    public class GetSelectorDataSource : XWDbPagerDataSource {
        public GetSelectorDataSource(IHashObject pageParams) : base(UserInfo.ConnectionString) {
            this.queryParams = pageParams;
            // Type is 2 when a non-empty search term is present, otherwise 0.
            this.queryParams["type"] = (pageParams.ContainsKey("search") && (pageParams["search"].ToString() != "")) ? 2 : 0;
            this.queryParams["vgid"] = null;
        }
        protected override System.Data.DataTable DoQuery(Carpa.Web.Script.DbHelper dbHelper) {
            return AppUtilsFunction.ExecuteProcedure("Web_QueryAcCurrencyGroup", this.queryParams);
        }
    }
}
