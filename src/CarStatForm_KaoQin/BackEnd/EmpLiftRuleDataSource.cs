/*
 * Supplies paged rows of employee commission rules. The constructor fixes the query parameters,
 * DoQuery runs the query through EmpLiftRuleHelper on the supplied DbHelper, and DoAfterJoin then
 * rewrites the "00000" wildcard ids into readable labels.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web.UI.WebControls;
using CarpaServer.Pager;
using Carpa.XiWa;
using Carpa.XiWa.BackEnd;
using Carpa.XiWa.Script;
using Carpa.Web.Script;

/// <summary>
/// 职员提成数据源
/// </summary>
/// 

namespace CarpaServer.Stat
{
    [Serializable]
    public class EmpLiftRuleDataSource : XWDbPagerDataSource
    {
        public EmpLiftRuleDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            // Overwrites any ifhidebill value passed in pageParams, so each query starts with that
            // option set to "0".
            queryParams["ifhidebill"] = "0";//默认不隐藏往来单位欠款为0
        }

        /// <summary>
        /// 查询后数据替换
        /// </summary>
        protected override void DoAfterJoin(DbHelper dbHelper, DataTable table)
        {
            if (table != null)
            {
                foreach (DataRow row in table.Rows)
                {
                    //00000为显示全部
                    if (row["typeid"].ToString().ToLower() == "00000")
                    {
                        row["typeid_usercode"] = "0";
                        row["typeid_fullname"] = "全部商品";
                    }

                    if (row["etypeid"].ToString().ToLower() == "00000")
                    {
                        row["etypeid_fullname"] = "全部经手人";
                    }
                }
            }
        }


        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // The timeout is raised before the helper runs its query on this same DbHelper.
            dbHelper.CommandTimeout = 2000;
            EmpLiftRuleHelper helper = new EmpLiftRuleHelper(dbHelper);
            return helper.DoQuery(queryParams);
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {

        }
    }
}
