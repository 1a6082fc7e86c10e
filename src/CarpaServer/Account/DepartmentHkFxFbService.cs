/*
 * Backs the department settlement write-off allocation ratio page. Initialize puts a paged data
 * source into the page context, along with the full department name for dtypeid and the
 * foreign-currency flag. The data source keeps the page parameters and, when expensetoar is 1,
 * removes bill type 36 from the bill type list. It also stamps the current user as OperatorID.
 * Each query runs the Web_QueryDepartmentPaymentsDistribute procedure, and the sum_total and
 * nsum_total columns are summed.
 */
using System;
using System.Linq;
using System.Text;
using Carpa.Web.Script;
using Carpa.XiWa;
using Carpa.XiWa.Script;
using System.Data;
using CarpaServer.Session;
using CarpaServer.Account;
using CarpaServer.Base;

//部门核销-分摊比例
namespace CarpaServer.Account
{
    [Carpa.Web.Script.NeedLogin]
    public class DepartmentHkFxFbService : Carpa.Web.Ajax.PageService
    {
        public override void Initialize()
        {
            base.Initialize();
            this.Context["list"] = new DepartmentHkFxFbDetailDataSource(PageParams);
            string skzy = AppUtils.GetBaseFullName("department", this.PageParams["dtypeid"].ToString());
            this.Context["skzy"] = skzy;

            this.Context["IsForeignCurrency"] = SysData.IsForeignCurrency;
        }
    }

    /// <summary>
    /// 部门结算单据核销分摊比例明细查询源数据
    /// </summary>
    [Serializable]
    public class DepartmentHkFxFbDetailDataSource : Carpa.XiWa.Script.XWDbPagerDataSource
    {
        public DepartmentHkFxFbDetailDataSource(Carpa.Web.Script.IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            //分摊配置为运费总金额部分，排除非中转项目部分
            if (CarpaServer.SysData.expensetoar == 1)
            {
                // Example with the setting on: billtypeId "12,36,45" splits into three entries.
                // The 36 entry is skipped and the others are joined as "12,45,", then trimmed to
                // "12,45". An empty value gives one empty entry, so the result is an empty list.
                string BillTypeId = queryParams.GetValue<string>("billtypeId", string.Empty);
                string[] BillTypeArray = BillTypeId.Split(',');
                StringBuilder sbbillType = new StringBuilder();
                for (int i = 1; i <= BillTypeArray.Length; i++)
                {
                    if (BillTypeArray[i - 1] == "36")
                    {
                        continue;
                    }
                    else
                    {
                        sbbillType.Append(BillTypeArray[i - 1]);
                        sbbillType.Append(",");
                    }
                }
                queryParams["BillTypeId"] = sbbillType.ToString().Trim(',');

            }
            // OperatorID is set whether or not the bill type filter ran, so every query carries
            // the current user.
            queryParams["OperatorID"] = UserInfo.UserID;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return AppUtilsFunction.ExecuteProcedure("Web_QueryDepartmentPaymentsDistribute", queryParams);
        }
        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("sum_total");
            items.Add("nsum_total");
        }
    }
}
