/*
 * Prepares a paged price-tracking query for the current user: the constructor fills the caller's
 * parameter object with the operator id, blank code and name filters, a default category
 * permission and, unless all units are allowed, a default btypeid, and DoQuery passes these
 * parameters to PriceTrackCxDataSourceHelper to run on the pager's DbHelper.
 */
using System;
using System.Data;
using CarpaServer.Base;
using Carpa.XiWa.Script;
using Carpa.Web.Script;
using System.Web;
using CarpaServer.BaseInfo;
using CarpaServer.PriceInfo;

namespace CarpaServer.PriceInfo
{
    [Serializable]
    public class PriceTrackCxDataSource : XWDbPagerDataSource
    {
        public PriceTrackCxDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            AppUtils.setDefaultValue(queryParams, "ptypeid", UserInfo.PublicManPty);//默认设置物资类别权限

            queryParams["chrOperatorID"] = UserInfo.UserID;
            queryParams["busercode"] = "";
            queryParams["bfullname"] = "";
            queryParams["pusercode"] = "";
            queryParams["pfullname"] = "";
            if (!UserConfig.BtypeAll)
            {
                // A blank or absent btypeid becomes "00001" when lx is 0, 1, 4 or 6 and "00002"
                // for any other lx, while a non-empty value is kept.
                if (queryParams["lx"].ToString() == "0" || queryParams["lx"].ToString() == "1" || queryParams["lx"].ToString() == "4" || queryParams["lx"].ToString() == "6")
                    queryParams["btypeid"] = queryParams.GetValue<string>("btypeid", "") == "" ? "00001" : queryParams["btypeid"];
                else
                    queryParams["btypeid"] = queryParams.GetValue<string>("btypeid", "") == "" ? "00002" : queryParams["btypeid"];
            }
        }
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            var helper = new PriceTrackCxDataSourceHelper(dbHelper);
            return helper.DoQuery(queryParams);

        }

    }
}
