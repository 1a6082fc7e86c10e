/*
 * Supplies a paged data source whose query filters are initialised in the constructor, including
 * pptypeid from UserInfo.PublicManPty, and whose query is run by a helper built on the pager's
 * DbHelper.
 */
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using System;
using System.Data;
using System.Web;

namespace CarpaServer.PriceProtect
{
    [Serializable]
    public class PTypeDbmSetDataSource : XWDbPagerDataSource
    {
        public PTypeDbmSetDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            // These defaults overwrite any same-named entries already in pageParams.
            queryParams["pptypeid"] = UserInfo.PublicManPty;
            queryParams["btypeid"] = "";
            queryParams["ptypeid"] = "";
            queryParams["bfullname"] = "";
            queryParams["usercode"] = "";
            queryParams["fullname"] = "";
            queryParams["querytype"] = 1;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // The helper shares the pager's DbHelper and receives queryParams as its filters.
            PTypeDbmSetDataSourceHelper nhelper = new PTypeDbmSetDataSourceHelper(dbHelper);
            return nhelper.DoQuery(queryParams);
        }
    }
}
