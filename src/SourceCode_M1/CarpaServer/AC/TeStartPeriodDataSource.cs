/*
 * Loads start-period data for the current operator through the Web_TeStartPeriod stored procedure
 * and adds display text columns. The constructor adds the operator id to the page parameters,
 * DoQuery passes them to the procedure, and ProcessData fills the text columns row by row.
 */
using System;
using System.Web;
using System.Data;
using Carpa.Synergistic;
using Carpa.Web.Entity;
using Carpa.Web.Script;
using Carpa.XiWa.Script;

namespace CarpaServer.AC
{
    [Serializable]
    public class TeStartPeriodDataSource : XWDbPagerDataSource
    {
        public TeStartPeriodDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            queryParams = pageParams;
            // Overwrites any OperatorId passed in with the logged-in user's id.
            queryParams["OperatorId"] = UserInfo.UserID;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            DataTable dt = dbHelper.ExecuteProcedure("Web_TeStartPeriod", this.queryParams);
            return this.ProcessData(dt);
        }
        private DataTable ProcessData(DataTable dt)
        {
            // Text is written as year, 年, period, 期, so year 3 and period 7 give 3年7期.
            dt.Columns.Add("starttext", typeof(string));
            dt.Columns.Add("connecttext", typeof(string));
            dt.Columns.Add("currenttext", typeof(string));
            foreach (DataRow item in dt.Rows)
            {
                // A zero start year leaves starttext empty and currenttext unset, and the cast
                // needs a non-null int column.
                if ((int)item["sfyear"] != 0)
                {
                    item["starttext"] = item["sfyear"] + "年" + item["sfperiod"] + "期";
                    item["currenttext"] = item["currentfyear"] + "年" + item["currentfperiod"] + "期";
                }
                else
                {
                    item["starttext"] = "";
                }
                if ((int)item["cfyear"] != 0)
                {
                    item["connecttext"] = item["cfyear"] + "年" + item["cfperiod"] + "期";
                }
                else
                {
                    item["connecttext"] = "";
                }
            }
            return dt;
        }
    }
}
