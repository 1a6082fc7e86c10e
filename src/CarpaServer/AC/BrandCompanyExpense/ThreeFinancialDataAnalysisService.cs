/*
 * Builds the breakdown for one line of a financial report and puts it, with the item name and the
 * formatted sum, into the page context. Initialize reads the page parameters and calls
 * getDataAnalysis. That method first looks up the item's child items and their signs in the
 * formula tables. When formula rows exist, it matches each child against the grid rows the client
 * sent and reads the requested data field from the matching row. When there are none, it returns
 * the result of a stored procedure chosen by report type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Carpa.Web.Script;
using System.Data;
using CarpaServer.Utils;

namespace CarpaServer.AC
{
    /// <summary>
    /// 三大财务表报数据分析
    /// </summary>
    public class ThreeFinancialDataAnalysisService : Carpa.Web.Ajax.PageService
    {
        public override void Initialize()
        {
            base.Initialize();
            Context["itemname"] = PageParams.GetValue<string>("itemname", "");
            Context["sumtotal"] = PageParams.GetValue<decimal>("sumtotal", 0).ToTotalDiaplay();
            Context["griddata"] = getDataAnalysis(PageParams);
        }

        /// <summary>
        /// 获取数据分析
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        private DataTable getDataAnalysis(IHashObject param)
        {
            // reportid picks the procedure: 3 gives the assets procedure, 2 gives cash flow, and
            // any other value (including the default 1) gives profit.
            int reportType = param.GetValue<int>("reportid", 1);

            string strProName = reportType == 3 ? "Web_QueryThreeFinancialDataAnalysis_Assets" :
                reportType == 2 ? "Web_QueryThreeFinancialDataAnalysis_CashFlow" : "Web_QueryThreeFinancialDataAnalysis_Profit";

            // The sign/formula/total table is only filled and returned when formula rows are found
            // below.
            DataTable Tab = new DataTable();
            Tab.Columns.Add("sign", Type.GetType("System.String"));
            Tab.Columns.Add("formula", Type.GetType("System.String"));
            Tab.Columns.Add("total", Type.GetType("System.Decimal"));

            // The client-sent grid rows are copied into a typed list so the LINQ search below can
            // match them by item id.
            IList griddata = param.GetValue<IList>("griddata");
            IList<IHashObject> data = new List<IHashObject>();
            foreach (IHashObject gridItem in griddata)
            {
                data.Add(gridItem);
            }
            using (DbHelper db = AppUtils.CreateDbHelper())
            {
                // Single quotes in stypeid are doubled before it is placed in the SQL text. A
                // stored sign of 1 is shown as '+', and every other value as '-'.
                var list = db.Select(string.Format("SELECT CASE p.[sign] WHEN 1 THEN '+' ELSE '-' END AS [sign],sonitemid,i.itemfullname FROM ThreeFinancialItemParent_stype p " +
                                                   "INNER JOIN ThreeFinancialItem_stype I ON i.itemid = p.sonitemid AND i.stypeid=p.stypeid AND i.reporttype=p.reporttype " +
                                                   "WHERE p.stypeid='{0}' AND p.reporttype={1} AND p.parItemid = {2} AND p.formulatype = {3}", 
                                                    Convert.ToString(param["stypeid"]).Replace("'", "''"), reportType, param.GetValue<int>("itemid", 0), param.GetValue<int>("formulatype", 0)));

                #region 如果没有取出公式数据则按采用报表数据模式取数据
                // With no formula children for this item, the stored procedure's table is returned
                // directly, in whatever shape the procedure gives.
                if (list == null || list.Count==0)
                {
                    db.AddParameter("@STypeId", param["stypeid"]);
                    db.AddParameter("@itemid", param["itemid"]);
                    db.AddParameter("@formulatype", param["formulatype"]);
                    db.AddParameter("@Fyear", param["fyear"]);
                    db.AddParameter("@FPeriod", param["fperiod"]);
                    db.AddParameter("@isShowNoAccount", param["isshownoaccount"]);
                    db.AddParameter("@OperatorId", UserInfo.UserID);                    
                    return db.ExecuteProcedure(strProName);
                }
                #endregion
                foreach (IHashObject item in list)
                {
                    // A grid row matches a child when either its itemid or its itemid1 equals the
                    // child's sonitemid. Only the first matching row is used.
                    IHashObject ret = data.Where(o => o.GetValue<int>("itemid", 0) == item.GetValue<int>("sonitemid", 0) ||
                                                        o.GetValue<int>("itemid1", 0) == item.GetValue<int>("sonitemid", 0)).FirstOrDefault();
                    // Children with no matching grid row produce no output row.
                    if (ret == null)
                    {
                        continue;
                    }
                    DataRow dr = Tab.NewRow();
                    dr["sign"] = item["sign"];
                    dr["formula"] = item["itemfullname"];
                    // datafield names the grid column to read. An empty or missing value gives 0,
                    // so a row whose 'total' is '' yields 0 before ToTotal is applied.
                    dr["total"] = (ret.GetValue<string>(param.GetValue<string>("datafield", ""), "") == "" ? 0 : ret.GetValue<decimal>(param.GetValue<string>("datafield", ""), 0)).ToTotal();
                    Tab.Rows.Add(dr);
                }
            }
            return Tab;
        }
    }
}
