/*
 * Serves the coupon management list. Initialize gives the page a paged data source and an A8-only
 * visibility flag. The web methods call Gp_DealCouponInfo with the operator, a coupon id and an
 * action code, or call GP_CouponInfoBeUsed_Check to report which coupons are already in use. The
 * data source turns the page's checkbox values into 1/0 flags before passing them to
 * Web_QueryCouponInfoList.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Carpa.Web.Ajax;
using Carpa.Web.Script;
using Carpa.XiWa;
using Carpa.XiWa.Script;
using CarpaServer;
using CarpaServer.Utils;
using Carpa.Web.Framework.Log;
using Carpa.Web.Framework.LogEntity;
using Carpa.Utility;
using Carpa.Utility.ExceptionHandling;
using Carpa.Web;
using Carpa.Data;

namespace CarpaServer.Coupon
{
    /// <summary>
    /// “优惠券管理”单列表查询服务类。
    /// </summary>
    [NeedLogin]
    public class CouponInfoListService : PageService
    {

        public override void Initialize()
        {
            base.Initialize();
            base.Context["CouponInfoListDataSource"] = new CouponInfoListDataSource(base.PageParams);//输入给界面的生成代码动态写入JS的数据源
            // The flag is true only for the product name "A8", compared upper-cased.
            base.Context["stypeIsVisible"] = AppUtils.productName.ToUpper() == "A8" ? true : false;
        }

        /// <summary>
        /// A missing couponid is sent as "0". The procedure's row count is kept in result but not
        /// returned.
        /// </summary>
        [WebMethod]
        public void delCouponInfo(IHashObject data)
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {

                dbHelper.AddParameter("@operatorid", UserInfo.UserID);
                // The action code is "del" here; zfCouponInfo and fzfCouponInfo send "zf" and
                // "fzf" to the same procedure.
                dbHelper.AddParameter("@ntype", "del");
                dbHelper.AddParameter("@couponid", data.GetValue<string>("couponid", "0"));
                int result = dbHelper.ExecuteNonQueryProcedure("Gp_DealCouponInfo");
              
            }
        }

        #region 检查优惠券是否已操作
        /// <summary>
        /// 检查优惠券是否已操作
        /// </summary>
        /// <param name="CouponIDs">优惠券主键ID</param>
        /// <returns></returns>
        [WebMethod]
        [NeedSyncProxy]
        public IHashObject CheckCouponBeUsed(string CouponIDs)
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                // All ids go to the procedure as one string in @TypeIDs.
                dbHelper.AddParameter("@TypeIDs", CouponIDs);
                DataTable dt = dbHelper.ExecuteProcedure("GP_CouponInfoBeUsed_Check");
                IHashObject hash = new HashObject();
                // No rows means no coupon is in use: num is 0 and msg is empty.
                if (dt.Rows.Count == 0)
                {
                    hash.Add(new KeyValuePair<string, object>("num", 0));
                    hash.Add(new KeyValuePair<string, object>("msg", string.Empty));
                }
                else
                {
                    // num is the number of rows the check returned.
                    hash.Add(new KeyValuePair<string, object>("num", dt.Rows.Count));

                    System.Text.StringBuilder str = new System.Text.StringBuilder();
                    foreach (DataRow dr in dt.Rows)
                    {
                        // Only the second column of each row is collected, each followed by ";".
                        str.Append(string.Format("{0};", dr[1].ToString()));
                    }

                    // The trailing separator is trimmed, so "A;B;" becomes "A;B".
                    hash.Add("msg", str.ToString().Trim(";".ToCharArray()));
                }
                return hash;
            }
        }
        #endregion

        /// <summary>
        /// This works like delCouponInfo but with the action code "zf".
        /// </summary>
        [WebMethod]
        public void zfCouponInfo(IHashObject data)
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                dbHelper.AddParameter("@operatorid", UserInfo.UserID);
                dbHelper.AddParameter("@ntype", "zf");
                dbHelper.AddParameter("@couponid", data.GetValue<string>("couponid", "0"));
                int result = dbHelper.ExecuteNonQueryProcedure("Gp_DealCouponInfo");
            }
        }

        /// <summary>
        /// This works like delCouponInfo but with the action code "fzf".
        /// </summary>
        [WebMethod]
        public void fzfCouponInfo(IHashObject data)
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                dbHelper.AddParameter("@operatorid", UserInfo.UserID);
                dbHelper.AddParameter("@ntype", "fzf");
                dbHelper.AddParameter("@couponid", data.GetValue<string>("couponid", "0"));
                int result = dbHelper.ExecuteNonQueryProcedure("Gp_DealCouponInfo");
            }
        }



    }

    /// <summary>
    /// “优惠券管理”数据源。
    /// </summary>
    [Serializable]
    public class CouponInfoListDataSource : XWDbPagerDataSource
    {
        /// <summary>
        /// Unlike the consume report, this keeps the page's own parameters and overwrites some keys
        /// in place.
        /// </summary>
        public CouponInfoListDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {

            //获取必要的查询参数
            this.queryParams = pageParams;
            // The operator id always comes from the logged-in user, replacing any value the page
            // sent.
            queryParams["OperatorId"] = UserInfo.UserID;
            // Each checkbox value, including the expiry kinds below, becomes 1 or 0. A missing
            // value gives 0.
            queryParams["coupondjq"] = Convert.ToBoolean(queryParams["coupondjq"]) == true ? 1 : 0;
            queryParams["couponzkq"] = Convert.ToBoolean(queryParams["couponzkq"]) == true ? 1 : 0;
            queryParams["coupondhq"] = Convert.ToBoolean(queryParams["coupondhq"]) == true ? 1 : 0;
            queryParams["gdqx"] = Convert.ToBoolean(queryParams["gdqx"]) == true ? 1 : 0;
            queryParams["gdsj"] = Convert.ToBoolean(queryParams["gdsj"]) == true ? 1 : 0;
            queryParams["bsx"] = Convert.ToBoolean(queryParams["bsx"]) == true ? 1 : 0;
         
        }
        /// <summary>
        /// The passed dbHelper is not used; the procedure runs through AppUtilsFunction with
        /// queryParams.
        /// </summary>
        protected override DataTable DoQuery(DbHelper dbHelper)
        {


            return AppUtilsFunction.ExecuteProcedure("Web_QueryCouponInfoList", queryParams);
        }

        /// <summary>
        /// The override adds no summary items to the list.
        /// </summary>
        public override void AddSummaryItems(SummaryItemCollection items)
        {

        }
    }
}
