/*
 * Lists balances per unit for a department by calling "Web_QueryDepartmentBTypeList" with the
 * page's parameter hash. The constructor fills that hash with the user ID, Type 2 and fixed
 * defaults, and restricts the unit range to the user's own when CheckBtypeAll returns 0.
 */
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using CarpaServer.MySafeCenter;

namespace CarpaServer.Account
{
    /// <summary>
    /// 往来单位统计
    /// </summary>
    [Serializable]
    public class DepYfCxDwListDataSource : XWDbPagerDataSource
    {
        public DepYfCxDwListDataSource(Carpa.Web.Script.IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
            // A result of 0 uses the user's PublicManBty2 value. Any other result uses "00000".
            if (AccountUtils.CheckBtypeAll() == 0)
                this.queryParams["btypeid"] = UserInfo.PublicManBty2;
            else
                this.queryParams["btypeid"] = "00000";
            this.queryParams["OperatorId"] = UserInfo.UserID;
            this.queryParams["Type"] = 2;
            // These four assignments overwrite whatever the page sent for these keys, so the text
            // filters start blank and showzero is always "0".
            this.queryParams["usercode"] = "";
            this.queryParams["fullname"] = "";
            this.queryParams["timepoint"] = "";
            this.queryParams["showzero"] = "0";
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return AppUtilsFunction.ExecuteProcedure("Web_QueryDepartmentBTypeList", this.queryParams);
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            // Only these two columns are summed.
            items.Add("leftmoney");
            items.Add("arlimit");
        }
    }
}
