/*
 * Defines a serializable XWDbPagerDataProcessor subclass whose DoAfterJoin override does nothing,
 * so the joined table is left unchanged.
 */
using Carpa.Web;
using System;
using System.Data;
using Carpa.Web.Script;
using Carpa.Web.Command;
using CarpaServer.Stock;
using CarpaServer.Utils;
using Carpa.Web.Framework;
using Carpa.XiWa.Script;
namespace CarpaServer.Stat
{
    [Serializable]
    public class StatChuRuKuDanXWDbPagerDataProcessor : XWDbPagerDataProcessor
    {
        protected override void DoAfterJoin(DbHelper dbHelper, DataTable table)
        {
        }

        
    }
}
