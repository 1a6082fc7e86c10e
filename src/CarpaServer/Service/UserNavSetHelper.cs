/*
 * Loads one operator's navigation settings into string-valued HashObjects for the settings page.
 * getUserNavSet starts nine navigation codes at "0" and sets each to "1" or "0" from the matching
 * UserNavSet rows. getUserNavContentSet starts ten content keys at "0" and, when the operator has
 * a UserNavContentSet row, replaces them with that row's values.
 */
using System;
using System.Linq;
using Carpa.Web.Script;

namespace CarpaServer.Service
{
    public static class UserNavSetHelper
    {
        public static IHashObject getUserNavSet(string etypeid)
        {
            // Defaults apply to any code with no stored row, so the page always gets all nine
            // keys.
            IHashObject pds = new HashObject();
            pds["grgzt"] = "0";
            pds["xsgl"] = "0";
            pds["cggl"] = "0";
            pds["ccys"] = "0";
            pds["wlgl"] = "0";
            pds["cbfy"] = "0";
            pds["zzgl"] = "0";
            pds["xtgl"] = "0";
            pds["yyzx"] = "0";

            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                dbHelper.AddParameter("@etypeid", etypeid);
                System.Data.DataTable dt = dbHelper.ExecuteSQL("select * from UserNavSet where etypeid = @etypeid");
                foreach (System.Data.DataRow dr in dt.Rows)
                {
                    // navcode is compared after lowering case, so "XSGL" also matches. Codes
                    // outside the nine are ignored. If one code has several rows, the last row
                    // read wins.
                    if (dr["navcode"].ToString().ToLower() == "grgzt")
                    {
                        pds["grgzt"] = Convert.ToBoolean(dr["ischecked"]) ? "1" : "0";
                    }
                    if (dr["navcode"].ToString().ToLower() == "xsgl")
                    {
                        pds["xsgl"] = Convert.ToBoolean(dr["ischecked"]) ? "1" : "0";
                    }
                    if (dr["navcode"].ToString().ToLower() == "cggl")
                    {
                        pds["cggl"] = Convert.ToBoolean(dr["ischecked"]) ? "1" : "0";
                    }
                    if (dr["navcode"].ToString().ToLower() == "ccys")
                    {
                        pds["ccys"] = Convert.ToBoolean(dr["ischecked"]) ? "1" : "0";
                    }
                    if (dr["navcode"].ToString().ToLower() == "wlgl")
                    {
                        pds["wlgl"] = Convert.ToBoolean(dr["ischecked"]) ? "1" : "0";
                    }
                    if (dr["navcode"].ToString().ToLower() == "cbfy")
                    {
                        pds["cbfy"] = Convert.ToBoolean(dr["ischecked"]) ? "1" : "0";
                    }
                    if (dr["navcode"].ToString().ToLower() == "zzgl")
                    {
                        pds["zzgl"] = Convert.ToBoolean(dr["ischecked"]) ? "1" : "0";
                    }
                    if (dr["navcode"].ToString().ToLower() == "xtgl")
                    {
                        pds["xtgl"] = Convert.ToBoolean(dr["ischecked"]) ? "1" : "0";
                    }
                    if (dr["navcode"].ToString().ToLower() == "yyzx")
                    {
                        pds["yyzx"] = Convert.ToBoolean(dr["ischecked"]) ? "1" : "0";
                    }
                }
            }
            return pds;
        }

        public static IHashObject getUserNavContentSet(string etypeid)
        {
            // Without a stored row, every key stays "0". With one, each value is the column's
            // text, so a NULL column becomes an empty string rather than "0".
            IHashObject pds2 = new HashObject();
            pds2["oftenmenu"] = "0";
            pds2["business"] = "0";
            pds2["alarm"] = "0";
            pds2["viewrep1"] = "0";
            pds2["rep1value"] = "0";
            pds2["viewrep2"] = "0";
            pds2["rep2value"] = "0";
            pds2["viewrep3"] = "0";
            pds2["rep3value"] = "0";
            pds2["mulrange"] = "0";
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                dbHelper.AddParameter("@etypeid", etypeid);
                // Only the first matching row is used.
                System.Data.DataRow dr = dbHelper.ExecuteFirstRowSQL("select * from UserNavContentSet where etypeid = @etypeid");
                if (dr != null)
                {
                    pds2["oftenmenu"] = dr["oftenmenu"].ToString();
                    pds2["business"] = dr["business"].ToString();
                    pds2["alarm"] = dr["alarm"].ToString();
                    pds2["viewrep1"] = dr["viewrep1"].ToString();
                    pds2["rep1value"] = dr["rep1value"].ToString();
                    pds2["viewrep2"] = dr["viewrep2"].ToString();
                    pds2["rep2value"] = dr["rep2value"].ToString();
                    pds2["viewrep3"] = dr["viewrep3"].ToString();
                    pds2["rep3value"] = dr["rep3value"].ToString();
                    pds2["mulrange"] = dr["mulrange"].ToString();
                }
            }
            return pds2;
        }
    }
}
