/*
 * Runs one of three stored procedures, chosen by the "reportid" page parameter (1, 2 or 3), and
 * pages its rows for the grid. The filter values come from the page parameters, and the current
 * user id is added to them. The constructor keeps the parameters and resets the page to 1. DoQuery
 * then sets the page size: 10 rows per page on screen, or one page of 9999999 rows when
 * IsReporting is true. ExpandColumn runs only on the A8 version. It reads the queried table and
 * turns each column whose name contains '%' into an expanded caption, data field and report field.
 */
using System;
using System.Data;
using Carpa.Web.Script;
namespace CarpaServer.AC
{
    [Serializable]
    public class ThreeFinancialSummaryListPagerSource:Carpa.XiWa.Script.XWDbPagerDataSource,IPagerDataColumnExpand
    {
        public ThreeFinancialSummaryListPagerSource(IHashObject pageParams)
			:base(UserInfo.ConnectionString)
		{
			//初始化参数
			queryParams=pageParams;
            // A new source always starts at the first page, whatever page number the caller
            // passed.
            queryParams["bpageno"] = 1;
		}
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // Without a "reportid" value the type defaults to 2, which selects the cash flow
            // procedure.
            int resttype = queryParams.GetValue<int>("reportid",2);
            dbHelper.AddParameter("@STypeId", queryParams["stypeid"]);
            dbHelper.AddParameter("@ReportType", resttype);
            dbHelper.AddParameter("@Fyear", queryParams["fyear"]);
            dbHelper.AddParameter("@FPeriod", queryParams["fperiod"]);
            dbHelper.AddParameter("@IsShowSType", queryParams.GetValue<int>("isshowstype", 0));
            dbHelper.AddParameter("@isShowNoAccount",queryParams.GetValue<int>("isshownoaccount"));
            dbHelper.AddParameter("@OperatorId", UserInfo.UserID);


            string proName = "";

            if (resttype == 1)//利润表
            {
                proName = "Web_QueryThreeFinancial_Profit";
            }
            else if (resttype == 2)
            {//现金流量表
                proName = "Web_QueryThreeFinancial_CashFlow";
            }
            else if (resttype == 3)
            {//资产负债表
                proName = "Web_QueryThreeFinancial_Assets";
            }

            if (IsReporting)
            {
                // For printing or export, the whole result comes back as a single page of up to
                // 9999999 rows.
                dbHelper.AddParameter("bCount", 9999999);
                dbHelper.AddParameter("bpageno", 1);
                try
                {
                    return dbHelper.ExecuteProcedure(proName);
                }
                catch (Exception)
                {
                    // Any exception from the reporting call reaches the caller as this one
                    // column-limit message.
                    throw new Exception("超过可打印的最大列数256！");
                }
            }

            dbHelper.AddParameter("bCount",10);
            // On screen each page holds 10 rows, and the page number comes from the parameters
            // (default 1).
            dbHelper.AddParameter("bpageno",queryParams.GetValue<int>("bpageno",1));
            return dbHelper.ExecuteProcedure(proName);
        }

        #region IPagerDataColumnExpand 成员

        public void ExpandColumn(ColumnExpandInfo info)
        {
            //只有A8版本才扩展
            if (AppUtils.IsA8Version())
            {
                DataTable dt = QueryData;
                //名称字段
                info.Name = "Customer";
                string[] columnArr = new string [3];
                // The first two columns are skipped. The loop stops at the base class's
                // TableColumnCount, not at dt.Columns.Count.
                for (int i = 2; i < TableColumnCount; i++)
                {
                    if (dt.Columns[i].ColumnName.Contains("%"))
                    {
                        // A matching name must have at least three '%'-separated parts. For
                        // example, "a%East%Amt" adds caption "East", data field "a%East%Amt" and
                        // report field "East_Amt".
                        columnArr = dt.Columns[i].ColumnName.Split('%');
                        // Captions are added only once even if several columns share a middle
                        // part, but every matching column adds its own data field and report
                        // field.
                        if (!info.Captions.Contains(columnArr[1]))
                            info.Captions.Add(columnArr[1]);
                        info.DataFields.Add(dt.Columns[i].ColumnName);
                        info.ReportFields.Add(columnArr[1] + "_" + columnArr[2]);
                    }
                    
                }
                
            }

        }

        #endregion
    }
}
