/*
 * Paged employee payment detail query. When SysData.expensetoar is 1, the constructor drops bill
 * type 36 from the comma-separated billtypeId list and writes the rest to BillTypeId. It then sets
 * OperatorID to the current user, and DoQuery passes these parameters to
 * Web_QueryMoneyEtypeXiangQing.
 */
using System;
using System.Text;
using System.Data;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.Account
{
    [System.Serializable]
    public class EmpHkFxFbDetailDataSource : XWDbPagerDataSource
    {
        public EmpHkFxFbDetailDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
            if (SysData.expensetoar == 1)
            {
                // A missing billtypeId gives an empty string, which splits into one empty entry;
                // that entry is kept and ends up as an empty result after trimming.
                string[] operateid = this.queryParams.GetValue("billtypeId", string.Empty).Split(',');
                StringBuilder stringBuilder = new StringBuilder();
                // Example: "12,36,45" appends "12," and "45,", giving "12,45,", which the Trim
                // below turns into "12,45".
                for (int i = 1; i <= operateid.Length; i++)
                {
                    if (operateid[i - 1] == "36")
                    {
                        continue;
                    }
                    else
                    {
                        stringBuilder.Append(operateid[i - 1]);
                        stringBuilder.Append(",");
                    }
                    
                }
                this.queryParams["BillTypeId"] = stringBuilder.ToString().Trim(',');
            }
            // OperatorID is always overwritten here, whatever the caller passed.
            this.queryParams["OperatorID"] = UserInfo.UserID;
            
        }

        protected override DataTable DoQuery(Carpa.Web.Script.DbHelper dbHelper)
        {
            DataTable result = AppUtilsFunction.ExecuteProcedure("Web_QueryMoneyEtypeXiangQing", queryParams);
            return result;
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("sum_total");
            items.Add("nsum_total");
        }
    }
}
