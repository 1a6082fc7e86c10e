/*
 * Paged data source for the account analysis by type. The constructor keeps the caller's
 * parameters and stamps OperatorId with the current user. It also passes defaults for
 * ifshowzeroqty, usercode and fullname to CheckSetValue. DoQuery then runs Web_QueryQP_BInteAnsi
 * through the DbHelper it receives. AddSummaryItems picks which columns are totalled, based partly
 * on the cid parameter and the foreign-currency setting.
 */
using System;
using System.Data;
using Carpa.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
namespace CarpaServer.QP.Stat
{
    /// <summary>
    /// 往来分析表(按类型)
    /// </summary>
    [Serializable]
    public class BInteAnsiLineDataSource : XWDbPagerDataSource
    {
        public BInteAnsiLineDataSource(IHashObject pageParams)
            :
            base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
             this.queryParams["OperatorId"] = UserInfo.UserID;
            this.queryParams.CheckSetValue("ifshowzeroqty", 1);
            this.queryParams.CheckSetValue("usercode", "");
            this.queryParams.CheckSetValue("fullname", "");
        }
        /// <summary>
        /// 真实的查询方法
        /// </summary>
        /// <param name="dbHelper"></param>
        /// <returns></returns>
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return dbHelper.ExecuteProcedure("Web_QueryQP_BInteAnsi", this.queryParams);
        }

        /// <summary>
        /// 描述汇总项
        /// </summary>
        /// <param name="items"></param>
        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("credit");
            items.Add("buytotalmoney");
            items.Add("saletotal");
            items.Add("wxtotal");
            items.Add("arretotal");
            items.Add("apretotal");
            items.Add("paytotalinmoney");
            items.Add("rectotalinmoney");
            items.Add("artotal");
            items.Add("aptotal");
            items.Add("qmtotal");    //期末余额
            items.Add("qcartotal");
            items.Add("qcaptotal");
            items.Add("qctotal"); //期初余额
            //如果同时统计才出汇总
            if (queryParams.GetValue<int>("cid", 0) != 0 || !SysData.IsForeignCurrency)
            {
                // These 13 n-prefixed columns are added only when cid is non-zero or foreign
                // currency is off. Example: a missing cid reads as 0, so with foreign currency on
                // the list has 15 items, and with it off it has 28.
                items.Add("nbuytotalmoney");
                items.Add("nsaletotal");
                items.Add("nwxtotal");
                items.Add("narretotal");
                items.Add("napretotal");
                items.Add("npaytotalinmoney");
                items.Add("nrectotalinmoney");
                items.Add("nartotal");
                items.Add("naptotal");
                items.Add("nqmtotal");    //期末余额
                items.Add("nqcartotal");
                items.Add("nqcaptotal");
                items.Add("nqctotal"); //期初余额
            }
            // kycredit is added last in both cases, after any n-prefixed columns.
            items.Add("kycredit");
        }

        
    }
}
