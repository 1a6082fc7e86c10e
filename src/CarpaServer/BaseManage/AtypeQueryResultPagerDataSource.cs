/*
 * Builds the parameter set for an account-type search and serves it as a pager data source through
 * BaseUtils.SearchBase. The constructor copies the caller's parameters and picks a search mode
 * from the leading ten characters of the parent id. It then fixes the remaining filters and paging
 * values, and DoQuery later hands the whole set to the search.
 */
using Carpa.Web.Script;
using Carpa.Web.Script.Data;
using Carpa.XiWa.Script;
using System;
using System.Data;
namespace CarpaServer.Base
{
    [Serializable]
    public class AtypeQueryResultPagerDataSource : XWDbPagerDataSource
    {
        public AtypeQueryResultPagerDataSource(IHashObject qeryParams)
            : base(UserInfo.ConnectionString)
        {
            // The id is kept before ChargeAtypeType rewrites parid, so it can be restored below.
            string id = qeryParams.GetValue<string>("parid", "");
            this.queryParams = qeryParams;
            this.queryParams["MagEType"] = UserInfo.UserID;
            ChargeAtypeType(queryParams.GetValue<string>("parid", ""));
            // When neither usercode nor fullname was supplied, parid goes back to the caller's
            // full id, replacing the ten-character root that ChargeAtypeType wrote, while the
            // chosen mode stays.
            if (!queryParams.ContainsKey("usercode") && !queryParams.ContainsKey("fullname"))
                this.queryParams["parid"] = id;
            this.queryParams["FiltVal"] = "";
            this.queryParams["barcode"] = "";
            this.queryParams["ktypeid"] = "00000";
            this.queryParams["startdate"] = "";
            this.queryParams["enddate"] = "";
            this.queryParams["pageno"] = 999999;
            this.queryParams["pagecount"] = 999999;
            this.queryParams["pagesize"] = 999999;
            queryParams.CheckSetValue("usercode", "");
            queryParams.CheckSetValue("fullname", "");
            
        }

        /// <summary>
        /// 查询需要返回的内容。
        /// </summary>
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return BaseUtils.SearchBase(this.queryParams);
        }

        /// <summary>
        /// 按父级编号切换查询模式
        /// </summary>
        /// <param name="parid"></param>
        private void ChargeAtypeType(string parid)
        {
            string rackType = parid;
            // "00000" is matched whole, and any other id is cut to its first ten characters:
            // "000030000300001" becomes "0000300003" and selects Atype2.
            if (parid != "00000")
            {
                rackType = AppUtils.Left(parid, 10);
            }
            switch (rackType)
            {
                case "00000":
                    queryParams["mode"] = BaseTypeOfSearch.Atype5;
                    queryParams["parid"] = "00000";
                    break;
                case "0000300003":
                    queryParams["mode"] = BaseTypeOfSearch.Atype2;
                    queryParams["parid"] = "0000300003";
                    break;
                case "0000400003":
                    queryParams["mode"] = BaseTypeOfSearch.Atype3;
                    queryParams["parid"] = "0000400003";
                    break;
                case "0000100004":
                    queryParams["mode"] = BaseTypeOfSearch.Atype1;
                    queryParams["parid"] = "0000100004";
                    break;
                case "0000100002":
                    queryParams["mode"] = BaseTypeOfSearch.Atype4;
                    queryParams["parid"] = "0000100002";
                    break;
                // An unmatched prefix leaves mode and parid as they were.
                default:
                    break;
            }
            // Type "16" overrides the prefix choice and forces Atype5 at root "00000".
            if (queryParams.GetValue<string>("type") == "16")
            {
                queryParams["mode"] = BaseTypeOfSearch.Atype5;
                queryParams["parid"] = "00000";
            }
        }
    }
}
