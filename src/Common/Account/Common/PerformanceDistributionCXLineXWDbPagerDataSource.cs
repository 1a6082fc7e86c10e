/*
 * Declares two pager data processors whose DoAfterJoin overrides have empty bodies. The joined
 * table is passed on unchanged after the join step. The base XWDbPagerDataProcessor supplies all
 * other behaviour.
 */
using System;
using Carpa.Web.Script;
using System.Data;
using Carpa.Core;
using Carpa.Core.Config;
using Carpa.Core.Config.Web;
using Carpa.Web;
using Carpa.Web.UI;
using Carpa.Web.UI.Data;
using Carpa.Web.UI.Support;
using Carpa.XiWa.Script;

namespace CarpaServer.Account
{
    [Serializable]
    public class queryPerformanceDistributionlistDbPagerDataProcessor : XWDbPagerDataProcessor       
    {
        protected override void DoAfterJoin(DbHelper dbHelper, DataTable table)
        {
         
        }
    }

    [Serializable]
    public class PerformanceDistributionCXLineXWDbPagerDataProcessor : XWDbPagerDataProcessor
    {
        protected override void DoAfterJoin(DbHelper dbHelper, DataTable table)
        {

        }
    }
}
