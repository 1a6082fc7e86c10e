/*
 * Builds the arguments for Web_QueryMoneyBtypeXiangQing once, in the constructor, and DoQuery just
 * passes them on. Two of the resulting columns are totalled.
 */
using System;
using CarpaServer;
using System.Text;
using System.Data;


using Carpa.Web.Script;
using Carpa.XiWa;
using Carpa.XiWa.Script;
namespace ZalmeZa.Account
{
    [Serializable]
    public class DwHkFxDetailDataSource : XWDbPagerDataSource
    {
        public DwHkFxDetailDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;

            // Only when expensetoar is 1, the comma-separated billtypeid is rebuilt into
            // BillTypeId with every "36" entry dropped. For example, "11,36,45" becomes "11,45".
            // An empty billtypeid splits to one empty entry and ends as an empty BillTypeId.
            if (SysData.expensetoar == 1)
            {
                string str = queryParams.GetValue<string>("billtypeid", string.Empty);
                string[] aryBilltypeid = str.Split(',');

                StringBuilder sb = new StringBuilder();

                for (int i = 1; i <= aryBilltypeid.Length; i++)
                {
                    if (aryBilltypeid[i - 1] == "36") { }
                    else
                    {
                        sb.Append(aryBilltypeid[i - 1]);
                        sb.Append(",");
                    }
                }
                queryParams["BillTypeId"] = sb.ToString().Trim(',');
            }
            // These two keys are overwritten whatever the caller sent.
            queryParams["OperatorID"] = UserInfo.UserID;
            queryParams["szOrderBy"] = "";
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            return AppUtilsFunction.ExecuteProcedure("Web_QueryMoneyBtypeXiangQing", queryParams);
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("sum_total");
            items.Add("nsum_total");
        }
    }
}
