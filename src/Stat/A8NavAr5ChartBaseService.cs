/*
 * Requires login and sets up a pie-chart page, giving it a chart data source and a report title
 * taken from navigation query info 2, with every "TOP" removed from the name.
 */
using System;
using System.Collections.Generic;
using Carpa.Web.Ajax;
using Carpa.Web.Script;
using CarpaServer;
using Carpa.XiWa.Script;
using CarpaServer.NavUrl;

namespace CarpaServer.Stat
{
    /// <summary>
    /// 公用饼图页面功能
    /// 根据导航分析配置GetUrl设置报表名称，调用的存储过程名称
    /// </summary>
    [NeedLogin]
    public class A8NavAr5ChartBaseService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();
            Context["DataSource"] = new A8NavAr5ChartDataSource(PageParams);
            IDictionary<string, object> objInfo = NavUtils.getNavQueryInfo(2);
            // Replace removes every "TOP" in the name, so a title like "TOP10 X" shows as "10 X";
            // a missing "repname" key throws.
            Context["repname"] = objInfo["repname"].ToString().Replace("TOP","");
        }
    }
}
