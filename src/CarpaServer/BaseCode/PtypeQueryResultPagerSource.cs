/*
 * Runs the Web_SearchPtypeBase stored procedure to list records that match the caller's text
 * filters. The constructor writes fixed search settings into the hash it was given. DoQuery
 * publishes that hash through the static param field and then executes the procedure.
 */
using System;
using System.Data;

using Carpa.Web.Script;
using Carpa.Web.Framework;
using Carpa.Web.Framework.HtmlHelpers;
using Carpa.XiWa.Script;
using CarpaServer.Base;

namespace CarpaServer.Base
{
    [Serializable]
    public class PtypeQueryResultPagerDataSource : XWDbPagerDataSource
    {
        /// <summary>
        /// Because this field is static, one slot is shared by all instances. It holds the
        /// parameters of whichever DoQuery ran last, and it is null before any has run.
        /// </summary>
        public static IHashObject param;

        public PtypeQueryResultPagerDataSource(IHashObject qeryParams)
            : base(UserInfo.ConnectionString)
        { 
            this.queryParams = qeryParams;
            // The indexer overwrites these keys unconditionally, so any parid, date or paging
            // value the caller put in the shared hash is replaced.
            this.queryParams["MagEType"] = UserInfo.UserID ;
            this.queryParams["mode"] =BaseTypeOfSearch.Ptype;
            this.queryParams["parid"] = "00000";
            this.queryParams["FiltVal"] = "";
            this.queryParams["ktypeid"] = "00000";
            this.queryParams["startdate"] = "";
            this.queryParams["enddate"] = "";
            this.queryParams["pageno"] = 999999;
            this.queryParams["pagecount"] = 999999;
            this.queryParams["PageNumber"] = 0;
            this.queryParams["PageNumberCount"] = 0;
            this.queryParams["PageRows"] = 0;
            this.queryParams["pagesize"] = UserInfo.UserDeRowCount ;
            this.queryParams["ifDeleted"] = 1;
            // qeryParams and queryParams are the same object, so these lines re-store the caller's
            // filters, with an empty string as the fallback given to GetValue.
            this.queryParams["entrycode"] = qeryParams.GetValue<string>("entrycode", "");
            this.queryParams["operateid"] = UserInfo.UserID ;
            this.queryParams["usercode"] = qeryParams.GetValue<string>("usercode", "");
            this.queryParams["fullname"] = qeryParams.GetValue<string>("fullname", "");
            this.queryParams["standard"] = qeryParams.GetValue<string>("standard", "");
            this.queryParams["type"] = qeryParams.GetValue<string>("type", "");
            this.queryParams["name"] = qeryParams.GetValue<string>("name", "");
            this.queryParams["pycode"] = qeryParams.GetValue<string>("pycode", "");
            this.queryParams["area"] = qeryParams.GetValue<string>("area", "");
            this.queryParams["vpathVisible"] = 1;
        }
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // This is set before the procedure runs, so param already points at this query's
            // parameters even if the call throws.
            PtypeQueryResultPagerDataSource.param = this.queryParams;
          
            return AppUtilsFunction.ExecuteProcedure("Web_SearchPtypeBase", this.queryParams);
        }
    }
}
