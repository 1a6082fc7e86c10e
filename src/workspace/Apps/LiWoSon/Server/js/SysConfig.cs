/*
 * Four serializable paged data sources each tie a stored procedure to the current user's
 * connection string. Each constructor keeps the caller's page parameter object as queryParams and
 * sometimes adds keys to it. The overridden DoQuery later runs the procedure with those values
 * through the supplied DbHelper. Because queryParams is the caller's own object, keys written in a
 * constructor are also visible to the caller.
 */
using System;
using System.Web;
using Carpa.XiWa.Script;
using Carpa.Web.Script;
using System.Data;
using Newtonsoft.Json;
using Carpa.XiWa;
using System.Web.UI;
namespace CarpaServer
{
    /// <summary>
    /// VIP会员生日
    /// </summary>
    [Serializable]
    public class VipBirthdayDataSource : XWDbPagerDataSource
    {
        public VipBirthdayDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;

            // A missing filter becomes an empty string, so DoQuery can read this key without a
            // lookup failure.
            this.queryParams["wherestring"] = pageParams.ContainsKey("wherestring") ? pageParams["wherestring"].ToString() : "";
            this.queryParams["vipbirthdaybj"] = UserConfig.VipBirthDayBj.ToString();
        }
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // Arguments are passed by position, so the user ID, filter and birthday setting must
            // stay in the order the procedure expects.
            return dbHelper.ExecuteProcedure("Web_QueryVipBirthday", UserInfo.UserID, this.queryParams["wherestring"], this.queryParams["vipbirthdaybj"]);
        }
    }
    [Serializable]
    public class GetInterCouseSettingDataSource : XWDbPagerDataSource
    {
        public GetInterCouseSettingDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;

            this.queryParams["OperatorId"] = UserInfo.UserID;
            // The flag is stored as the text true or false rather than as a boolean.
            this.queryParams["ifstype"] = SysData.IfSType ? "true" : "false";
            this.queryParams["isloginhit"] = 0;
        }
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // The whole parameter object, including the keys added in the constructor, is handed
            // to the procedure.
            return dbHelper.ExecuteProcedure("Web_GetIntercourseSetting", this.queryParams);
        }
    }


    # region  消费贡献分析

    [Serializable]
    public class GetSalesContributionAnalysis : XWDbPagerDataSource
    {
        public GetSalesContributionAnalysis(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return dbHelper.ExecuteProcedure("Web_SalesContributionAnalysis", this.queryParams);
        }
    }

    [Serializable]
    public class GetSalesContributionAnalysissum : XWDbPagerDataSource
    {
        public GetSalesContributionAnalysissum(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return dbHelper.ExecuteProcedure("Web_SalesContributionAnalysissum", this.queryParams);
        }
    }

    # endregion
}
