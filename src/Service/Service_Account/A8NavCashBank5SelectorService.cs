/*
 * Reads the user's navigation settings row and exposes rep3top unchanged and rep3mode as a code,
 * ignoring case: "bar" gives "0", "doughnut" gives "1", and any other value gives "2".
 */
using System;
using Carpa.Web.Ajax;

namespace CarpaServer.NavUrl {
    public class A8NavCashBank5SelectorService : PageService {
        public override void Initialize() {
            base.Initialize();

            System.Data.DataRow dr = NavUtils.getUserNavContentSet();
            
            Context["rep3top"] = dr["rep3top"].ToString();
            Context["rep3mode"] = dr["rep3mode"].ToString().ToLower()=="bar"?"0":dr["rep3mode"].ToString().ToLower()=="doughnut"?"1":"2";
        }
    }

}
