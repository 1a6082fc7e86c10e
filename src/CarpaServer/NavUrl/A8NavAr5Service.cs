/*
 * Fills a navigation chart selector page from the user's saved navigation settings: a top value
 * and a chart mode code.
 */
using System;
using Carpa.Web.Script;
using CarpaServer.Service;
using Carpa.Web.Ajax;
using Carpa.XiWa.Script;
using System.Data;
using CarpaServer.Utils;
using CarpaServer.Dtmod;
using CarpaServer.Common;

namespace CarpaServer.NavUrl
{
    public class A8NavAr5SelectorService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();

            DataRow row = NavUtils.getUserNavContentSet();

            this.Context["rep2top"] = row["rep2top"].ToString();
            // The mode is compared without regard to case: "bar" gives "0", "doughnut" gives "1",
            // and any other value gives "2".
            this.Context["rep2mode"] = (row["rep2mode"].ToString().ToLower() == "bar" ? "0"
                                      : row["rep2mode"].ToString().ToLower() == "doughnut" ? "1" : "2");

          
        }

    }
}
