/*
 * Prepares parameters for a paged base-type lookup and runs it through BaseUtils.SearchBase. The
 * constructor stamps the current user, picks a search mode from the parent id, then fills fixed
 * filter and paging values; DoQuery later hands the whole set to the search.
 */
using System;
using CarpaServer.Base;
using CarpaServer;
using System.Data;
using ZalmeZa.Utils;
using Carpa.ComBase;
using Carpa.Web;
using Carpa.Web.Script;
using Carpa.Core;
using ZalmeZa.Base;
using Carpa.WoSon;
using PmWoSon;
using ZalmeZa.DataModel;

namespace ZalmeZa.Base
{
    /// <summary>
    /// 框架基础类型查询
    /// </summary>
    [Serializable]
    public class AtypeLinePagerDataSource : Carpa.XiWa.Script.XWDbPagerDataSource
    {
        public AtypeLinePagerDataSource(IHashObject qeryParams)
            : base(UserInfo.ConnectionString)
        {
            // Saved before ChargeAtypeType, which may replace parid with a normalized branch id.
            string parid = qeryParams.GetValue<string>("parid", "");

            queryParams = qeryParams;
            queryParams["MagEType"] = UserInfo.UserID;

            ChargeAtypeType(queryParams.GetValue<string>("parid", ""));

            // Without a usercode or fullname search, the caller's exact parid is restored; with
            // one, the normalized branch id stays, so the search covers the whole branch.
            if (!queryParams.ContainsKey("usercode") && !queryParams.ContainsKey("fullname"))
                queryParams["parid"] = parid;

            queryParams["FiltVal"] = "";
            queryParams["barcode"] = "";
            queryParams["ktypeid"] = "00000";
            queryParams["startdate"] = "";
            queryParams["enddate"] = "";
            // All three paging values get the same constant.
            queryParams["pageno"] = 0x0f423f;
            queryParams["pagecount"] = 0x0f423f;
            queryParams["pagesize"] = 0x0f423f;

            queryParams.CheckSetValue("usercode", "");
            queryParams.CheckSetValue("fullname", "");
           
        }
        
        /// <summary>
        /// 执行查询
        /// </summary>
        /// <param name="dbHelper"></param>
        /// <returns></returns>
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // The supplied dbHelper is not used; results come only from the prepared queryParams.
            return BaseUtils.SearchBase(queryParams);
            
        }

        /// <summary>
        /// 按父级编号切换查询类型
        /// </summary>
        /// <param name="parid"></param>
        private void ChargeAtypeType(string parid)
        {
            string leftParid = parid;

            // Ids other than the root are cut to their first 10 characters, e.g. "000030000300012"
            // becomes "0000300003", which selects Atype2.
            if (leftParid!="00000")
                leftParid = AppUtils.Left(leftParid, 10);


            switch (leftParid)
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
                    queryParams["mode"] = BaseTypeOfSearch.Atype3;//0000400003
                    queryParams["parid"] = "0000400003";
                    break;
                case "0000100004":
                    queryParams["mode"] = BaseTypeOfSearch.Atype1;//0000100004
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

            // Checked after the switch, so type "16" always overrides it with Atype5 and the root
            // parid.
            if (queryParams.GetValue<string>("type")=="16")
            {
                queryParams["mode"] = BaseTypeOfSearch.Atype5;
                queryParams["parid"] = "00000";
            }
        }
    }
}
