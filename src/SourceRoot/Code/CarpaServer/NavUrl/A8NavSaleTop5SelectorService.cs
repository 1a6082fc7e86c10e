/*
 * Fills the page context from the user's navigation settings row: rep1top is passed through as
 * text, and rep1mode is mapped case-insensitively to "0" for bar, "1" for doughnut and "2" for any
 * other value, e.g. "Pie" gives "2".
 */
using System;
using System.Data;
using System.Web;
using Carpa.Web;
using Carpa.Web.Script;
using Carpa.Web.Ajax;
using Carpa.XiWa;
using Carpa.XiWa.Script;
using CarpaServer.Utils;
using CarpaServer.QP.Base.Report;

namespace CarpaServer.NavUrl
{
    public class A8NavSaleTop5SelectorService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();
            DataRow selectdr = NavUtils.getUserNavContentSet();
            //饼状图TOP选择
            Context["rep1top"] = selectdr["rep1top"].ToString();
            //图形选择
            Context["rep1mode"]=selectdr["rep1mode"].ToString().ToLower() == "bar" ? "0" : (selectdr["rep1mode"].ToString().ToLower() == "doughnut" ? "1" : "2");

        }
    }
}
